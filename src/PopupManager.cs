using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up and shows the popups and keeps the list of the popups on screen.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance;

    public delegate void animationDelegate(GameObject go, bool isShow, Action callback);

    [SerializeField] private PopupYesNo popupYesNo;

    // In the order they were shown; a popup leaves the list when it starts to hide.
    private readonly List<IPopup> popups = new List<IPopup>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// NONE, the only type, has no animation, so a popup shows and hides at once.
    /// </summary>
    public animationDelegate GetAnimationsByType(PopupAnimationsType type)
    {
        return null;
    }

    public void ShowYesNo(string message, string okText, string cancelText, Action okCallback, Action cancelCallback)
    {
        popupYesNo.SetUp(message, cancelText, okText, okCallback, cancelCallback);
        if (!popups.Contains(popupYesNo))
        {
            popups.Add(popupYesNo);
        }
        // An inactive popup has not woken yet; activating it runs its Awake before it shows.
        popupYesNo.gameObject.SetActive(true);
        popupYesNo.ShowWithAnimation();
    }

    /// <summary>
    /// Called as the popup on go starts to hide: it is no longer on screen.
    /// </summary>
    public void Hide(GameObject go)
    {
        popups.RemoveAll(p => p is Component c && c.gameObject == go);
    }

    /// <summary>
    /// Called when a popup's hide has ended: it is off the list even if Hide was not called.
    /// </summary>
    public void RemovePopup(IPopup popup)
    {
        popups.Remove(popup);
    }
}
