using UnityEngine;

/// <summary>
/// The stage being played and the saved progress of the stages, which count from 1. Kept across
/// scene loads, so the stage picked before a reload survives it.
/// </summary>
public class StageManager : SingletonDontDestroy<StageManager> {
	private const string HIGHEST_STAGE_KEY = "HIGHESTSTAGE";
	private const string STAR_OF_STAGE_KEY = "STAROFSTAGE";

	[SerializeField] private int stageCount;
	// One entry per stage, from stage 1: the turns before the finish and the car's speed.
	[SerializeField] private int[] stageTurns;
	[SerializeField] private float[] stageSpeeds;
	[SerializeField] private float endlessSpeed;

	private int currentStage = 1;
	private int perfectCount;

	public void SetStage(int stage)
	{
		currentStage = stage;
	}

	public int GetCurrentStage()
	{
		return currentStage;
	}

	public int GetMaxStage()
	{
		return stageCount;
	}

	public int GetHighestStage()
	{
		return Mathf.Max(1, PlayerPrefs.GetInt(HIGHEST_STAGE_KEY, 1));
	}

	/// <summary>
	/// The best stars saved for the stage, 0 if it was never won.
	/// </summary>
	public int GetStarOfStage(int stage)
	{
		return PlayerPrefs.GetInt(STAR_OF_STAGE_KEY + stage, 0);
	}

	public void StartGame()
	{
		perfectCount = 0;
	}

	public void AddPerfect(int count)
	{
		perfectCount += count;
	}

	public int GetRoadTurnOfThisStage()
	{
		return OfStage(stageTurns, currentStage);
	}

	public float GetSpeedOfThisStage()
	{
		if (GameplayController.instance.GetGameType() == GameType.STAGE)
			return OfStage(stageSpeeds, currentStage);

		return endlessSpeed;
	}

	/// <summary>
	/// 1 to 3 stars from the share of the stage's turns taken perfectly, e.g. 6 perfects in 10
	/// turns give 3.
	/// </summary>
	public int GetStarOfThisStage()
	{
		float ratio = (float)perfectCount / Mathf.Max(1, GetRoadTurnOfThisStage());
		if (ratio >= Constant.THREE_STAR_RATIO)
			return 3;
		if (ratio >= Constant.TWO_STAR_RATIO)
			return 2;
		return 1;
	}

	public int GetRewardGoldOfStage(int star, int stage)
	{
		if (star >= 3)
			return Constant.GOLD_THREE_STARS;
		if (star == 2)
			return Constant.GOLD_TWO_STARS;
		return Constant.GOLD_ONE_STARS;
	}

	/// <summary>
	/// Keeps the best star of the stage and unlocks the next one, never past the last stage.
	/// </summary>
	public void OnPassAStage(int stage, int star)
	{
		if (star > GetStarOfStage(stage))
			PlayerPrefs.SetInt(STAR_OF_STAGE_KEY + stage, star);

		int next = Mathf.Min(stage + 1, GetMaxStage());
		if (next > GetHighestStage())
			PlayerPrefs.SetInt(HIGHEST_STAGE_KEY, next);

		PlayerPrefs.Save();
	}

	// Stages past the end of a list use its last entry.
	private static T OfStage<T>(T[] values, int stage)
	{
		return values[Mathf.Clamp(stage - 1, 0, values.Length - 1)];
	}
}
