/*
 * Base behaviour for popup UI objects. Awake caches the GameObject, and Show and Hide use it to
 * reject a popup that was destroyed or never created. Show and Hide look up an animation delegate
 * from PopupManager by AnimationType, then pass it to DoShow or DoHide. These either run the
 * delegate or switch the object on or off at once. Hiding reports to PopupManager.Hide before any
 * animation and calls RemovePopup only once hiding has finished, ahead of the caller's callback.
 */
using UnityEngine;
using System;

public interface IPopup
{
    int seq { get; set; }
    bool isEnableBackButtonAction { get; set; }

    PopupAnimationsType AnimationType { get; set; }

    void ShowWithAnimation(Action callback = null, PopupAnimationsType startAnim = PopupAnimationsType.NONE);
    void Show (Action didShowCallback = null);
    void Hide (Action didHideCallback = null);
}

[RequireComponent(typeof(CanvasGroup))]
public abstract class PopupBase : MonoBehaviour, IPopup
{
	protected GameObject cachedGO;

    private int _seq;
    public int seq{ 
        get {  return _seq; }
        set { _seq = value; }
    }

    private bool _isEnableBackButtonAction;
    public bool isEnableBackButtonAction
    {
        get { return _isEnableBackButtonAction; }
        set { _isEnableBackButtonAction = value; }
    }

    public PopupAnimationsType AnimationType { get; set; }

    #region Init

    /// <summary>
    /// Subclasses override AwakeEx rather than Awake so that cachedGO is always set before their
    /// own setup runs.
    /// </summary>
    protected virtual void Awake() {
		cachedGO = gameObject;
        AwakeEx();
    }

    protected virtual void AwakeEx() { }

    #endregion

	// call by PopupManager
    public void ShowWithAnimation(Action callback = null, PopupAnimationsType type = PopupAnimationsType.NONE)
    {
        // The stored type is also read by a later Hide, so the hide uses the same animation family
        // as the show.
        AnimationType = type;

        Show (callback);
    }

    public virtual void Show(Action didShowCallback = null) {
		if (cachedGO == null) { return; }
        Debug.Log ("Show [" + cachedGO.name + "]PopupMgr");
			
        // The returned delegate may be null, and DoShow then falls back to plain activation with
        // alpha 1.
        DoShow (didShowCallback, PopupManager.Instance.GetAnimationsByType(AnimationType));
    }

    public virtual void Hide(Action didHideCallback = null) {
		if (cachedGO == null) { Debug.LogError ("Can not call Hide(). Popup is null, it's either you call Hide() 2 times, or you didn't create this popup ever"); return; }
        Debug.Log ("Hide [" + cachedGO.name + "]PopupMgr");

        DoHide (didHideCallback, PopupManager.Instance.GetAnimationsByType(AnimationType));
    }

    protected virtual void DoShow(Action callback, PopupManager.animationDelegate customAnimations = null)
    {
        var canvasGroup = gameObject.GetComponent<CanvasGroup>();
		// RequireComponent normally supplies the CanvasGroup; this adds one if it is still
		// missing.
		if (canvasGroup == null) {
			canvasGroup = gameObject.AddComponent<CanvasGroup> ();
		}
        

        if (customAnimations != null)
        {
            // The delegate gets true for showing and becomes responsible for activating the object
            // and invoking the callback.
            customAnimations(gameObject, true, callback);
        }
        else
        {
			cachedGO.SetActive (true);
			canvasGroup.alpha = 1f;
            if (callback != null) { callback(); }
        }
    }

    protected virtual void DoHide(Action callback, PopupManager.animationDelegate customAnimations = null)
    {
        // Wrapping removal in onHidden delays RemovePopup until the hide animation ends, and it
        // runs before the caller's callback.
        Action onHidden = () =>
        {
            PopupManager.Instance.RemovePopup(this);

            if (callback != null) { callback(); }
        };

        PopupManager.Instance.Hide(gameObject);

        if (customAnimations != null)
        {
            customAnimations(gameObject, false, onHidden);
        }
        else
        {
			cachedGO.SetActive (false);
            onHidden();
        }
    }

    protected bool IsVisible () {
		// A popup that was never cached or has been destroyed counts as not visible.
		if (cachedGO == null) { return false; }
		// 자식객체에서의 체크가 모호한 경우를 제외하고 parent까지 체크할 필요는 없다고 본다
		return cachedGO.activeInHierarchy;
    }
}
