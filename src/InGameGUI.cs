/*
 * In-game HUD holding the score text and a static instance; tutorial and pause buttons play the
 * click sound, then open GUIManager screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameGUI : MonoBehaviour
{
	public static InGameGUI instance;
	public Text scoreText;

	void Awake()
	{
		instance = this;
	}	
	
	public void OnTutorialButtonClick()
	{
		SoundsManager.instance.PlayMenuButtonSound();
		GUIManager.instance.ShowTutorialGUI();
	}
	
	public void OnPauseButtonClick()
	{
		SoundsManager.instance.PlayMenuButtonSound();
		GUIManager.instance.ShowPauseGUI();
	}
}
