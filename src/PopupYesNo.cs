/*
 * Two-button confirm popup: SetUp fills whichever labels are assigned and keeps separate OK and
 * cancel callbacks, and each button hands its own callback to Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class PopupYesNo : PopupBase
{
	public Text messageContentLabel;

	public Text cancelLabel;

	public Text okLabel;

	private Action _cancelCallback;

	private Action _okCallback;

	protected override void Awake()
	{
		base.Awake();
	}

	public void SetUp(string key, string cancelText = "Cancel", string okText = "OK", Action okCallback = null, Action cancelCallback = null)
	{
		if (messageContentLabel)
		{
			messageContentLabel.text = key;
		}
		if (cancelLabel)
		{
			cancelLabel.text = cancelText;
		}
		if (okLabel)
		{
			okLabel.text = okText;
		}
		// Both callbacks are replaced on every SetUp, so an omitted one becomes null.
		_cancelCallback = cancelCallback;
		_okCallback = okCallback;
	}

	public void OnClick_Cancel()
	{
		Hide(_cancelCallback);
	}

	public void OnClick_OK()
	{
		Hide(_okCallback);
	}
}
