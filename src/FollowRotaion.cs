using UnityEngine;

/// <summary>
/// Turns this object smoothly after the target's z rotation, keeping a pending offset that feeds a
/// speed times deltaTime share into the applied angle each frame.
/// </summary>
public class FollowRotaion : MonoBehaviour
{
	[SerializeField] private Transform target;
	[SerializeField] private float speed;
	private Vector3 currentRotation = Vector3.zero;
	private float lastGetRotation;
	private float offsetVec;
	private float tmpVec;
	private float tmpFirstFloat;
	private float tmpSecondFloat;

	void Awake()
	{
		currentRotation = target.eulerAngles;
		lastGetRotation = currentRotation.z;
	}

	void Update()
	{
		offsetVec += target.eulerAngles.z - lastGetRotation;

		// When the target's angle wraps, for example from 350 to 10, the offset becomes -340.
		// Shifting the tracked angle by -360 and the offset to 20 makes the turn take the short
		// way.
		if (offsetVec >= 180)
		{
			currentRotation = new Vector3(0, 0, 360 + currentRotation.z);
			offsetVec -= 360;
		}else if (offsetVec <= -180)
		{
			currentRotation = new Vector3(0, 0, -360 + currentRotation.z);
			offsetVec += 360;
		}  
		lastGetRotation = target.eulerAngles.z;
		tmpVec = offsetVec * Time.deltaTime * speed;
		currentRotation += new Vector3(0, 0, tmpVec);
		transform.eulerAngles = currentRotation;
		offsetVec -= tmpVec;
	}
}
