using UnityEngine;

public class ShopItemContainer : MonoBehaviour
{
    public static ShopItemContainer instance;
    /// <summary>
    /// The last instance to wake becomes the global access point.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
