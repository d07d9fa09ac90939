/*
 * Turns a swipe on this collider into a menu button press. A press on the collider stores the grab
 * point; while held, the current hit is compared with it, and the dominant axis beyond
 * activationDistance picks the left, right, up or down button, sent to MenuManager.
 */
using UnityEngine;

public class MenuDrag: MonoBehaviour
{
	public float activationDistance = 0.25f;
	
	public Camera guiCamera;
	
	public MenuButton activateLeft;
	public MenuButton activateRight;
	public MenuButton activateUp;
	public MenuButton activateDown;
	
	Vector3 grabPosition;
	
	bool grabbed = false;
	
	bool playSfx = false;
	
	void Start()
	{
	}
	
	void Update()
	{
		// Disabled input also cancels any grab in progress.
		if(MenuManager.instance == null || !MenuManager.instance.IsInputEnabled())
		{
			grabbed = false;
			return;
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			grabbed = false;
		}
		
		RaycastHit hitInfo;
		if(Input.GetMouseButtonDown(0) && collider.Raycast(guiCamera.ScreenPointToRay(GameSettings.CorrectTouchPosition(Input.mousePosition)), out hitInfo, 100))
		{
			grabbed = true;
			grabPosition = hitInfo.point;
		}
		
		if(!grabbed)
		{
			return;
		}
		
		RaycastHit newHitInfo;
		if(grabbed && Input.GetMouseButton(0) && collider.Raycast(guiCamera.ScreenPointToRay(GameSettings.CorrectTouchPosition(Input.mousePosition)), out newHitInfo, 100))
		{
			Vector3 direction = newHitInfo.point - grabPosition;
			
			// Example: a drag of (0.3, -0.1) is mostly horizontal and 0.3 exceeds 0.25, so
			// activateRight fires.
			if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
			{
				if(direction.x < -activationDistance)
				{
					ActivateButton(activateLeft);
				}
				else if(direction.x > activationDistance)
				{
					ActivateButton(activateRight);
				}
			}
			else
			{
				if(direction.y < -activationDistance)
				{
					ActivateButton(activateDown);
				}
				else if(direction.y > activationDistance)
				{
					ActivateButton(activateUp);
				}
			}
		}
	}
	
	void ActivateButton (MenuButton button)
	{
		if(button != null)
		{
			// Clearing the grab makes one swipe press one button; with no button assigned the grab
			// stays active.
			grabbed = false;
			MenuManager.instance.HandleButton(button, 0, false);
		}
	}
}
