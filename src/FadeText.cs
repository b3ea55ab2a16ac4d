/*
 * Fades the attached Text from opaque white to fully transparent white and back, over and over.
 * Each half takes effectTime seconds, and the loop starts each time the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeText : MonoBehaviour {
	public float effectTime = 1f;

	void OnEnable() {
		StartCoroutine (routineEffect());
	}

	IEnumerator routineEffect() {
		Text textModel = GetComponent<Text> ();

		Color fromColor = Color.white;
		Color toColor = fromColor;
		toColor.a = 0;

		float lerper = 0;
		// With effectTime 0 each step adds infinity, so every half ends after a single frame.
		float lerperTime = effectTime;

		while (true) {
			while (lerper <= 1f) {
				lerper += Time.deltaTime / lerperTime;
				yield return new WaitForEndOfFrame ();
				// lerper may pass 1 on the last step, and Color.Lerp clamps it, so each half ends
				// exactly on its target colour.
				textModel.color = Color.Lerp (fromColor, toColor, lerper);
			}

			lerper = 0;
			while (lerper <= 1f) {
				lerper += Time.deltaTime / lerperTime;
				yield return new WaitForEndOfFrame ();
				textModel.color = Color.Lerp (toColor, fromColor, lerper);
			}

			lerper = 0;
		}
	}
}
