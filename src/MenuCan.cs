/*
 * Makes a menu can react to touches: a tap on its collider pushes it with a random impulse and
 * plays its sound. It detaches from its parent once moving, sounds on hard collisions and once
 * when it drops below -30, and is deactivated below -40.
 */
using UnityEngine;

public class MenuCan: MonoBehaviour
{
	int dynamicLayer;
	bool floor = false;
	CustomAudioSource customAudioSource = null;
	
	void Awake()
	{
		dynamicLayer = 1 << LayerMask.NameToLayer("Dynamic");
		customAudioSource = gameObject.GetComponent<CustomAudioSource>();
	}
	
	void Update()
	{
		RaycastHit hitInfo;
		if(Input.GetMouseButtonDown(0)
			&& collider.Raycast(Camera.mainCamera.ScreenPointToRay(GameSettings.CorrectTouchPosition(Input.mousePosition)), out hitInfo, 100))
		{
			// The push points away from the camera and into the surface, halved, then scaled by a
			// random 60 to 100.
			Vector3 pushDirection = (rigidbody.position - Camera.mainCamera.transform.position).normalized - hitInfo.normal;
			pushDirection *= 0.5f;
			Vector3 pushForce = pushDirection * Random.Range(60.0f, 100.0f);
			
			rigidbody.AddForceAtPosition(pushForce, hitInfo.point, ForceMode.Impulse);
			
			if(customAudioSource != null)
			{
				customAudioSource.Play();
			}
		}
		
		// A squared speed above 2 (speed about 1.41) frees the can from its parent.
		if(rigidbody.velocity.sqrMagnitude > 2.0f && transform.parent != null)
		{
			transform.parent = null;
		}
		
		if(rigidbody.position.y <= -40.0f)
		{
			rigidbody.gameObject.SetActive(false);
		}
		else if(rigidbody.position.y <= -30.0f)
		{
			if(!floor)
			{
				if(customAudioSource != null)
				{
					floor = true;
					customAudioSource.Play();
				}
			}
		}
		else
		{
			// Resetting above -30 lets the floor sound play once per drop; it is only marked when
			// an audio source exists.
			floor = false;
		}
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		if(customAudioSource != null && collision.impactForceSum.sqrMagnitude > 1.0f)
		{
			customAudioSource.Play();
		}
	}
}
