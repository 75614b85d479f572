/*
 * On each enable this enlarges and tilts the object; the other two methods reset its transform or
 * hide it.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class BelieverFlash : MonoBehaviour
{
	void OnEnable()
	{
		transform.localScale = Vector3.one * 1.2f;
		// Unity's integer Random.Range excludes its maximum, so the tilt is -10 to 24 degrees.
		transform.localEulerAngles = Vector3.forward * Random.Range(-10, 25);
	}

	void ResetRotation()
	{
		transform.localScale = Vector3.one;
		transform.rotation = Quaternion.identity;
	}

	void DisableGameObject()
	{
		gameObject.SetActive(false);
	}
}
