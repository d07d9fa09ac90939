using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the GUI camera (its own object) to a menu over time, then calls back.
/// </summary>
public class CameraAnimator : MonoBehaviour
{
	public float moveTime = 0.4f;

	public void MoveCamera(Vector3 position, Vector3 offset, Vector3 rotation)
	{
		MoveCamera(position, offset, rotation, null, 1.0f, moveTime, 0.0f, null);
	}

	/// <summary>
	/// The move takes time * timeModifier seconds after delay, eased by curve (smooth step when
	/// null). The camera keeps its depth.
	/// </summary>
	public void MoveCamera(Vector3 position, Vector3 offset, Vector3 rotation, AnimationCurve curve,
							float timeModifier, float time, float delay, Callback callback)
	{
		StopAllCoroutines();
		StartCoroutine(MoveCameraC(position + offset, Quaternion.Euler(rotation), curve, time * timeModifier, delay, callback));
	}

	IEnumerator MoveCameraC(Vector3 toPos, Quaternion toRot, AnimationCurve curve, float time, float delay, Callback callback)
	{
		if (delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}

		Vector3 fromPos = transform.position;
		Quaternion fromRot = transform.rotation;
		toPos.z = fromPos.z;
		for (float t = 0.0f; t < time; t += Time.deltaTime)
		{
			float k = curve != null ? curve.Evaluate(t / time) : Mathf.SmoothStep(0.0f, 1.0f, t / time);
			transform.position = Vector3.Lerp(fromPos, toPos, k);
			transform.rotation = Quaternion.Slerp(fromRot, toRot, k);
			yield return null;
		}
		transform.position = toPos;
		transform.rotation = toRot;

		if (callback != null)
		{
			callback();
		}
	}
}
