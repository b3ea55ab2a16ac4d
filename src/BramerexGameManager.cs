using System.Collections;
using UnityEngine;

public class BramerexGameManager : MonoBehaviour
{
	public static BramerexGameManager instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// After the delay the death panel shows with the second-chance countdown, then the rating
	/// prompt gets its check.
	/// </summary>
	public void GameOver(float delay)
	{
		StartCoroutine(C_GameOver(delay));
	}

	private IEnumerator C_GameOver(float delay)
	{
		yield return new WaitForSeconds(delay);
		UIController.Instance.ShowDeathPanel();
		GameplayController.instance.CheckToShowRating();
	}
}
