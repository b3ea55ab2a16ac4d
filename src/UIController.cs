using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// Switches the game and death panels when GameplayController changes state and handles play,
/// reload and second-chance input. ShowDeathPanel starts a countdown that drains the fill image
/// from 1 to 0 over _timeSecondChance seconds. Second chance resets the car to the last entered
/// section, runs the counting screen and then resumes play. Level-up shows a panel for _levelUpTime
/// seconds and changes the camera colour.
/// </summary>
public class UIController : Singleton<UIController>
{
	#region Field

	[SerializeField] private GameObject _panelGame;
	[SerializeField] private GameObject _panelDeath;

	[SerializeField] private Image _imageFillSecondChance;
	[SerializeField] private GameObject _buttonSecondChance;

	[SerializeField] private GameObject _panelLevelUp;
	[SerializeField] private float _levelUpTime;

	[SerializeField] private float _timeSecondChance;
	private float timer;

	[Header("Perfect Effect")]
	[SerializeField] Animator animPrefect;
	[SerializeField] TextMeshPro lbPerfect;

	#endregion

	#region - Unity -

	private void Start()
	{
		// The handler is added in Start and removed in OnDestroy, but only while
		// GameplayController still exists.
		GameplayController.instance.onSatateChanged += OnStateChanged;
	}

	void OnDestroy()
	{
		if (GameplayController.instance)
		{
			GameplayController.instance.onSatateChanged -= OnStateChanged;

		}
	}

	private void OnStateChanged(states state)
	{
		switch (state)
		{
			case states.MENU:
				_panelGame.SetActive(false);
				_panelDeath.SetActive(false);
				break;
			case states.PLAY:
				_panelGame.SetActive(true);
				_panelDeath.SetActive(false);
				break;
			case states.DEATH:
				// DEATH hides only the game panel; the death panel appears through ShowDeathPanel.
				_panelGame.SetActive(false);
				break;
			case states.LOSE_STAGE:
				_panelGame.SetActive(false);
				GUIManager.instance.ShowEndStage(false);
				break;
			case states.WIN_STAGE:
				_panelGame.SetActive(false);
				GUIManager.instance.ShowEndStage(true);
				break;
		}
	}

	#endregion

	#region - Event -

	public void OnClickPlay()
	{
		GameplayController.instance.Play();
	}

	public void OnClickSecondChance()
	{
		SecondChanceCallback();
		// Zeroing the timer ends the countdown loop at its next check.
		timer = 0;
	}

	public void OnClickReload()
	{
		GameplayController.instance.Reload();
	}

	public void ShowDeathPanel()
	{
		_panelDeath.SetActive(true);
		StartCoroutine(SecondChance());
	}

	#endregion

	#region - Check -

	private void SecondChanceCallback()
	{
		LevelController.instance.ResetCar();
		GUIManager.instance.StartCountingScreen(() =>
		{
			GameplayController.instance.Play();
		});
	}


	public void LeveUp()
	{
		StartCoroutine(LevelUpShow());
		ColorsManager.instance.ChangeCameraColor();
	}

	private IEnumerator SecondChance()
	{
		timer = 1f;
		_buttonSecondChance.SetActive(true);
		while (timer > 0)
		{
			_imageFillSecondChance.fillAmount = timer;
			// With _timeSecondChance 5, each second takes 0.2 off the fill, so it empties in 5
			// seconds.
			timer -= Time.deltaTime * (1/_timeSecondChance);
			yield return null;
		}
	}

	private IEnumerator LevelUpShow()
	{
		_panelLevelUp.SetActive(true);
		yield return new WaitForSeconds(_levelUpTime);
		_panelLevelUp.SetActive(false);
	}

	#endregion

	#region  - Public -

	public void SetPerfectCount(int count)
	{
		// Counts of zero or less show nothing.
		if (count <= 0) return;

		lbPerfect.text = "PREFECT x " + count;
		animPrefect.SetTrigger("Show");
	}
	#endregion
}
