/*
 * Pushes rigidbodies inside the trigger with a wind force chosen once in Awake. Each axis is
 * random between forceMin and forceMax, and randomDirection may flip the x sign; particle systems
 * are mirrored when x is negative and sped up as x grows. OnTriggerEnter lists each DynamicObject
 * with a rigidbody once and OnTriggerExit removes it. While the game is not paused, Update gives
 * each listed object an impulse scaled by frame time and by the object's speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindArea : MonoBehaviour
{
	public Vector3 forceMin;
	public Vector3 forceMax;
	public LayerMask layers;
	public ParticleSystem[] particleSystems;
	public bool randomDirection;
	
	private List<DynamicObject> dynamicObjects;
	private Vector3 force;
	public Vector3 nonBallObjectMultiplier = Vector3.one;
	
	void Awake()
	{
		dynamicObjects = new List<DynamicObject>();
		force = new Vector3(Random.Range(forceMin.x, forceMax.x),
							Random.Range(forceMin.y, forceMax.y),
							Random.Range(forceMin.z, forceMax.z));

		if ( randomDirection )
		{
			// Half of the time the x force is reversed.
			float dir = Random.value > 0.5f ? 1 : -1;
			force.x *= dir;
		}
		
		foreach ( ParticleSystem ps in particleSystems )
		{
			if (ps != null)
			{
				if ( force.x < 0 )
				{
					Vector3 pos = ps.transform.position;
					// Mirrors the emitter across x = 0 and turns it 180 degrees about y so it
					// blows the other way.
					pos.x *= -1;
					ps.transform.position = pos;
					ps.transform.rotation = Quaternion.Euler(0, 180, 0) * ps.transform.rotation;
				}
				// Playback speed is |force.x| / 15000 kept within 0.6..1: 9000 gives 0.6 and 12000
				// gives 0.8.
				ps.playbackSpeed = Mathf.Clamp(Mathf.Abs(force.x) / 15000f, 0.6f, 1f);
			}
		}
	}

	void Update()
	{
		if ( Mathf.Abs(force.sqrMagnitude) > float.Epsilon && GameStatusSingleplayer.instance.IsPaused() == false )
		{
			foreach ( DynamicObject dObj in dynamicObjects )
			{
				if ( dObj && dObj != null && dObj.rigidbody != null )
				{
					// The impulse grows with speed, so an object at rest gets none; force 1000,
					// frame time 0.02 and speed 5 give 1000 × 0.02 × 0.05 = 1.
					Vector3 addForce = force * Time.deltaTime * (dObj.rigidbody.velocity.magnitude / 100f);
					if ( dObj.type != DynamicObjectType.Ball )
					{
						// For objects that are not balls, each axis is scaled by
						// nonBallObjectMultiplier.
						addForce = Vector3.Scale(addForce, nonBallObjectMultiplier);
					}
					dObj.rigidbody.AddForce(addForce, ForceMode.Impulse);
				}
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		bool exist = false;
		
		DynamicObject dObj = other.gameObject.GetComponent<DynamicObject>();
		
		if ( dObj && dObj.rigidbody != null )
		{
			// The search keeps an object from being listed twice.
			foreach ( DynamicObject d in dynamicObjects )
			{
				if ( d && d == dObj )
				{
					exist = true;
					break;
				}
			}
			
			if ( !exist )
			{
				dynamicObjects.Add(dObj);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		foreach ( DynamicObject dObj in dynamicObjects )
		{
			// Matches by rigidbody, so any collider on the same body removes the entry.
			if ( dObj && dObj.rigidbody == other.rigidbody )
			{
				dynamicObjects.Remove(dObj);
				// The break is needed because the list was just changed, and continuing the
				// foreach would throw.
				break;
			}
		}
	}
}
