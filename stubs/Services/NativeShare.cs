// Stand-in for the NativeShare plugin (not its code): the phone's share sheet. The screenshot is taken at the end of
// the frame, as on a phone; what would be shared is logged.
using System.Collections;
using UnityEngine;

public static class NativeShare
{
    public static IEnumerator ShareScreenshotWithText(string text)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("NativeShare: sharing a screenshot with the text: " + text);
    }
}
