/*
 * Shows a one-button message: SetUp fills whichever labels are assigned and stores the callback
 * that the dismiss button later passes to Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class PopupMessage : PopupBase
{
	public Text messageContent;
	public Text textDismiss;
	private Action _callDismiss;

	protected override void Awake()
	{
		base.Awake();
	}

	public void SetUp(string key, string dismissText = "OK", Action dismissCallBack = null)
	{
		if (messageContent != null)
		{
			messageContent.text = key;
		}
		if (textDismiss != null)
		{
			textDismiss.text = dismissText;
		}
		_callDismiss = dismissCallBack;
	}

	public void OnClick_Dismiss()
	{
		Hide(_callDismiss);
	}
}
