/*
 * Moves this object along direction by a scalar offset. The player drags that offset over
 * scrollCollider, and otherwise it drifts at a speed easing toward maxSpeed. Update turns the drag
 * into offset and speed, and UpdateScroll speeds up the rewind past maxOffset, wraps to minOffset
 * past twice maxOffset and places the transform. Reset puts child rigidbodies back at their start
 * positions shifted by the offset and reparents the cans. MenuSlider reads the static scroll flag
 * and ignores input while it is set.
 */
using UnityEngine;

public class MenuScroll : MonoBehaviour {
	public float startSpeed;
	public Vector3 direction = Vector3.up;
	public float maxSpeed = 1.0f;
	public float startOffset = 1.0f;
	public float maxOffset = 10.0f;
	public float minOffset;

	public MenuCan[] cans;

	public Collider scrollCollider;
	
	private float offset;
	private float speed;
	private float rewindSpeed;
	private Vector3 previousPosition;
	
	private Vector3 startPosition;

	private Rigidbody[] rigidbodies;
	private Vector3[] startPositions;

	public static bool scroll;

	void Awake() {
		rewindSpeed = 1;
		scroll = false;
		startPosition = transform.position;

		rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		startPositions = new Vector3[rigidbodies.Length];
		for(int i = 0; i < rigidbodies.Length; i++) {
			startPositions[i] = rigidbodies[i].transform.position;
		}
		Reset(startOffset);

	}

	void Update() {
		if(Input.GetMouseButton(0)) {
			RaycastHit hit;
			Vector3 mousePosition = Input.mousePosition;
			
			if (scrollCollider.Raycast(Camera.main.ScreenPointToRay(GameSettings.CorrectTouchPosition(mousePosition)), out hit, 100.0f)) {
				if(Input.GetMouseButtonDown(0)) {
					previousPosition = hit.point;
					scroll = true;
				}
				if(scroll) {
					// Scaling by direction keeps only the drag along the scroll axis, and the dot
					// sign makes dragging against direction negative. For example, with direction
					// up, a drag from y 2 to y 1.5 gives delta -0.5.
					Vector3 newDistance = Vector3.Scale(direction, hit.point - previousPosition);
					float delta = newDistance.magnitude;
					if(delta > 0) {
						float dot = Vector3.Dot(direction, newDistance);
						if(dot < 0)
							delta *= -1;
					}
					previousPosition = hit.point;
					offset += delta;
					if(Time.deltaTime > 0)
						speed = delta / Time.deltaTime;
					else
						speed = 0;
				}
			} else {
				scroll = false;
			}
		}
		if(Input.GetMouseButtonUp(0)) {
			scroll = false;
		}
		
		if(!scroll) {
			// After release, speed eases toward maxSpeed. It eases by 20% per frame when its
			// magnitude exceeds maxSpeed and by 4% otherwise, so a hard fling settles quickly but
			// a stopped scroll recovers slowly.
			if(Mathf.Abs(speed) > maxSpeed) 
				speed = Mathf.Lerp(speed, maxSpeed, 0.2f);
			else
				speed = Mathf.Lerp(speed, maxSpeed, 0.04f);
			
			offset += Time.deltaTime * speed * rewindSpeed;
		}
		UpdateScroll();
	}

	void OnDisable() {
		scroll = false;
	}
	
	private void UpdateScroll() {

		// Past maxOffset, rewindSpeed climbs toward 40 so the offset races onward. Past twice
		// maxOffset, the whole scroll wraps back to minOffset through Reset.
		if(offset > 2.0f * maxOffset) {
			Reset(this.minOffset);
		} else if(offset > maxOffset) {
			rewindSpeed = Mathf.Lerp(rewindSpeed, 40.0f, 0.3f);
			speed = startSpeed;
		} else {
			rewindSpeed = Mathf.Lerp(rewindSpeed, 1.0f, 0.1f);
		}
		
		if(offset < minOffset) {
			offset = minOffset;
			speed = startSpeed;
		}
		
		transform.position = startPosition + (direction * offset);
	}

	public void Reset() {
		Reset(this.startOffset);
	}

	private void Reset(float reset_offset) {
		offset = reset_offset;
		transform.position = startPosition + (direction * offset);
		for(int i = 0; i < rigidbodies.Length; i++) {
			Rigidbody body = rigidbodies[i];
			// Kinematic bodies are skipped. The others are made kinematic while they are
			// teleported and rotated, so the jump is not simulated, and their velocities are then
			// cleared.
			if(body && !body.isKinematic) {
				body.isKinematic = true;

				body.transform.position = startPositions[i] + (direction * offset);
				body.transform.localRotation = Quaternion.identity;
				
				body.isKinematic = false;
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
		}

		foreach(MenuCan can in cans) {
			can.gameObject.SetActive(true);
			can.transform.parent = transform;
		}
	}
}
