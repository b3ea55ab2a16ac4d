using System;
using UnityEngine;

/// <summary>
/// This run's score and the saved gems (special points).
/// </summary>
public class ScoreHandler : MonoBehaviour
{
	public static ScoreHandler instance;

	// Raised with the new total on every change of the gems.
	public static event Action<int> onSpecialPointUpdated;

	private const string SPECIAL_POINTS_KEY = "SPECIALPOINTS";

	private int _score;

	/// <summary>
	/// Each change is written to the in-game score text, when there is one.
	/// </summary>
	public int score
	{
		get { return _score; }
		set
		{
			_score = value;
			if (InGameGUI.instance)
			{
				InGameGUI.instance.scoreText.text = _score.ToString();
			}
		}
	}

	public int specialPoints
	{
		get { return PlayerPrefs.GetInt(SPECIAL_POINTS_KEY, 0); }
		set
		{
			PlayerPrefs.SetInt(SPECIAL_POINTS_KEY, value);
			if (onSpecialPointUpdated != null)
			{
				onSpecialPointUpdated(value);
			}
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// A new scene is a new run, so the score text starts from 0.
		score = 0;
	}
}
