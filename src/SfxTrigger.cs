/*
 * Plays a random hitAudio clip on this object's AudioSource when something enters its trigger or
 * collides with it. With hitWithBall set, only objects tagged ball whose squared speed is above 1
 * count.
 */
using UnityEngine;

public class SfxTrigger : MonoBehaviour
{
	public CustomAudioSourceData hitAudio;
	public bool hitWithBall = true;
	
	void Awake()
	{
		// Adds an AudioSource when none exists, since both handlers play through audio.
		if ( !audio )
		{
			gameObject.AddComponent<AudioSource>();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		bool valid = true;
		
		if ( hitWithBall )
		{
			if ( other.gameObject.CompareTag("ball") && other.rigidbody.velocity.sqrMagnitude > 1 )
			{
				valid = true;
			}
			else
			{
				valid = false;
			}
		}
		
		if ( valid )
		{
			hitAudio.PlayRandom(audio);
		} 
											  
	}

	void OnCollisionEnter(Collision collision)
	{
		// Only the first contact's collider is checked.
		Collider other = collision.contacts[0].otherCollider;
		bool valid = true;
		
		if ( hitWithBall )
		{
			if ( other.gameObject.CompareTag("ball") && other.rigidbody.velocity.sqrMagnitude > 1 )
			{
				valid = true;
			}
			else
			{
				valid = false;
			}
		}
		
		if ( valid )
		{
			hitAudio.PlayRandom(audio);
		} 
		
	}
}
