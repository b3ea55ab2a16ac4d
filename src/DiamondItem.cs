/*
 * A collectible diamond that runs the collect callback when a Player-tagged collider enters its
 * trigger and plays the diamond sound if audio is enabled. If it is disabled without being
 * collected, it destroys its own GameObject.
 */
using UnityEngine;


public class DiamondItem : MonoBehaviour {

	System.Action<DiamondItem> onDestroyCallback;
	System.Action<DiamondItem> onCollectCallback;

	bool isCollected = false;

	public void Init(System.Action<DiamondItem> onDestroyCallback = null,  System.Action<DiamondItem> onCollectCallback = null)
	{
		this.onDestroyCallback = onDestroyCallback;
		this.onCollectCallback = onCollectCallback;

		isCollected = false;
	}

	void OnDisable() {
		if (isCollected)
			return;
		Destroy (this.gameObject);
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.tag.Equals ("Player")) {
			isCollected = true;
			if (onCollectCallback != null)
				onCollectCallback (this);
			
			if (SoundsManager.EnableAudio) {
				// The clip plays from a new GameObject that is destroyed after 3 seconds, so
				// playback does not depend on the diamond.
				var obj = new GameObject ();
				var source = obj.AddComponent<AudioSource> ();
				source.clip = SoundsManager.instance.DiamondSound.clip;
				source.volume = SoundsManager.instance.DiamondSound.volume;
				source.Play ();

				Destroy (obj, 3.0f);
			}
		}
	}
}
