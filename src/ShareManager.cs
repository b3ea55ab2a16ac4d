/*
 * Holds the last-awakened instance statically and shares a screenshot with shareMessage through a
 * coroutine.
 */
using UnityEngine;

public class ShareManager : MonoBehaviour {

	public string shareMessage;

	public static ShareManager instance;

	void Awake()
	{
		instance = this;
	}

	public void share()
	{
        StartCoroutine(NativeShare.ShareScreenshotWithText(shareMessage));
    }
}
