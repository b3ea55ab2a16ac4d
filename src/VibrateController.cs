/*
 * Stores a vibration setting in PlayerPrefs, on by default, and vibrates the handheld device on
 * request only while the setting is on.
 */
using UnityEngine;

public class VibrateController : SingletonDontDestroy<VibrateController> {
    private bool status = true;
    string VIBRATE_KEY = "vibrate_key";
    public bool Vibrate {
        get {
            return PlayerPrefs.GetInt(VIBRATE_KEY, 1) == 1;
        }
        set {
            PlayerPrefs.SetInt(VIBRATE_KEY, value ? 1 : 0);
        }
    }
    void Start() {
        // Loads the saved setting into status, which ActiveVibrate checks instead of reading
        // PlayerPrefs each time.
        SetVibrate(Vibrate);
    }
    public void SetVibrate(bool isVibrate) {
        status = isVibrate;
        Vibrate = isVibrate;
    }
    public void ActiveVibrate() {
        if (status) {
            Debug.Log("VIBRATE");
            Handheld.Vibrate();
        }
    }
}
