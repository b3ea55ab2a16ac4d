using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays a colour-change burst: two sprites take the new colour at a given point and grow from zero
/// to six times size over 0.75 seconds, while the background one also fades in. When the background
/// growth ends, the camera background takes the colour and both sprites are hidden.
/// </summary>
public class EffectChangeColor : Singleton<EffectChangeColor>
{
	#region - Field -

	[SerializeField] private Camera cam;
	[SerializeField] private SpriteRenderer spriteEffectBG;
	[SerializeField] private SpriteRenderer spriteEffectCar;

	#endregion

	#region - Public -

	public void PlayChangeColor(Vector3 position, Color col)
	{
		spriteEffectBG.color = col;
		spriteEffectCar.color = col;
		spriteEffectBG.transform.position = position;
		spriteEffectCar.transform.position = position;


		DoScale(spriteEffectCar.transform);
		DoFade(spriteEffectBG);

		DoScale(spriteEffectBG.transform, () => {
			cam.backgroundColor = col;
			spriteEffectBG.gameObject.SetActive(false);
			spriteEffectCar.gameObject.SetActive(false);

		});
	}

	#endregion

	#region - Animation -

	private void DoScale(Transform trans, System.Action callback = null)
	{
		trans.gameObject.SetActive(true);
		trans.localScale = Vector3.zero;
		// Killing running tweens first lets a new call restart the scale from zero instead of
		// running alongside an older tween.
		trans.DOKill();
		trans.DOScale(Vector3.one * 6f, 0.75f).SetEase(Ease.Linear).OnComplete(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});
	}

	private void DoFade(SpriteRenderer sprite)
	{
		sprite.DOKill();
		sprite.DOFade(1f, 0.35f);
	}
	#endregion

}
