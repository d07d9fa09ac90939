/*
 * Awake pulls both barriers inward on screens narrower than 3:4 and shifts the ball spawn point by
 * the aspect ratio. OnTriggerExit reports each ball leaving on the Balls layer a single time.
 */
using UnityEngine;

public class ShootArea : MonoBehaviour
{
	public GameObject leftBarrier;
	public GameObject rightBarrier;
	public GameObject ballSpawnPoint;

	void Awake()
	{
		float width = Screen.width;
		float height = Screen.height;
		// aspect is width/height relative to 3:4: 768x1024 gives 1, and 640x1136 gives about 0.75.
		float aspect = width / height / ((3.0f / 4.0f));
		
		// For aspect 0.75 the offset is 0.2 × 0.25 × 4 = 0.2; wider screens give a negative value,
		// which is clamped to 0.
		float offset = 0.2f * (1.0f - aspect) * 4.0f;
		if ( offset < 0 ) offset = 0;
		
		Vector3 pos = leftBarrier.transform.position;
		pos.x = pos.x + offset;
		leftBarrier.transform.position = pos;
		
		pos = rightBarrier.transform.position;
		pos.x = pos.x - offset;
		rightBarrier.transform.position = pos;
		
		pos = ballSpawnPoint.transform.position;
		pos.x = pos.x + aspect;
		ballSpawnPoint.transform.position = pos;
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Balls"))
		{
			Ball ball = other.gameObject.GetComponent<Ball>();
			
			if ( ball && !ball.removed )
			{
				// removed stops a second exit from counting the same ball again.
				ball.removed = true;
				GameStatusSingleplayer.instance.RemoveBall();
			}
		} 
	}
}
