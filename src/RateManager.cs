using UnityEngine;

public class RateManager : MonoBehaviour
{
    public static RateManager instance;
    public string androidAppStoreUrl;
    public string iOSAppStoreUrl;
    
    void Awake()
    {
        instance = this;
    }

    public void rateGame()
    {
        string url = string.Empty;

        #if UNITY_ANDROID
        url = androidAppStoreUrl;

        #elif UNITY_IOS
            url = iOSAppStoreUrl;

        #endif

        Application.OpenURL(url);
    }
}
