/*
 * Push applies force along direction to body at this object's position, and does nothing when
 * there is no body.
 */
using UnityEngine;

public class PushObject : MonoBehaviour
{
	public float force;
	public Rigidbody body;
	public Vector3 direction = Vector3.forward;
	
	void Push()
	{
		if ( body )
		{
			body.AddForceAtPosition(direction * force, transform.position);
		}
	}
}
