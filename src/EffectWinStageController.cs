using UnityEngine;

/// <summary>
/// Plays the win particle system, children included, from PlayEffect or when OnStateChanged
/// receives WIN_STAGE.
/// </summary>
public class EffectWinStageController : Singleton<EffectWinStageController>
{
	#region - Field -

	[SerializeField] ParticleSystem parWin;

	#endregion

	#region - Public -

	public void PlayEffect()
	{
		parWin.Play(true);
	}
	#endregion

	#region - Check -

	void OnStateChanged(states state)
	{
		if (state == states.WIN_STAGE)
		{
			parWin.Play(true);
		}
	}

	#endregion
}
