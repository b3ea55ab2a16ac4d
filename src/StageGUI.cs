/*
 * Fade panel for stages that initializes its scroll view before every show; the back button hides
 * it.
 */
using System;
using UnityEngine;

public class StageGUI : UIFadeAnimate
{
    [SerializeField] private StageScrollView scrollView;

    public override void Show(Action callback = null)
    {
        scrollView.Init();
        base.Show(callback);
    }

    public void OnTouch_BackToHome()
    {
        this.Hide();
    }
}
