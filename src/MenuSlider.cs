/*
 * Pages a world-selection menu by moving guiCamera between slots spaced step apart, from
 * startPosition to startPosition plus range. LateUpdate grabs on a collider hit, follows the drag
 * with damped overshoot past the ends and commits to a neighbouring slot from the drag direction.
 * On release it eases the camera to that slot, lights its dot and may fire side, up or down
 * buttons when the camera overshoots. Positions are kept relative to localMenu.GetOffset(), and
 * the offset is added back when the camera is placed. No grab starts while MenuScroll.scroll is
 * set, the camera is zooming, or menu input is disabled.
 */
using UnityEngine;

public class MenuSlider : GuiComponent {
	public float slidingSpeed = 0.4f;
	public float step;
	public float range;
	public GameObject guiCamera;
	public MenuBack homeIcon;
	private Camera raycastCamera;
	public GameObject arrowRight;
	public GameObject arrowLeft;
	public MenuButton activateLeft;
	public MenuButton activateRight;
	public MenuButton activateUp;
	public MenuButton activateDown;
	public AudioClip customSlideSfx;
	public GuiDot[] dots;
	public MenuWorld[] worldList;
	
	private bool isSliding;
	private bool grabbed;
	private Vector3 grabPoint;
	private Vector3 startPosition;
	public Vector3 targetPosition;
	private Vector3 endPosition;

	private Vector2 invScreenSize;

	private int activeSlot;
	private int selectedSlot;
	private Vector2 speed;
	[HideInInspector]
	public float dotTimeout;

	private bool playSlideSfx;
	
	private MenuSlideState slideState;
	[HideInInspector]
	public bool acticated;

	private MenuObject localMenu;
	private Renderer[] dotRenderers;

	protected override void Awake () {
		base.Awake ();

		localMenu = gameObject.GetComponent<MenuObject>();

		slideState = MenuSlideState.None;
		grabbed = false;
		acticated = false;
		isSliding = false;
		
		startPosition = transform.position;
		startPosition.z = -5;
		targetPosition = startPosition;
		endPosition = startPosition;
		endPosition.x += range;
		
		selectedSlot = -1;
		dotTimeout = 0.0f;
		
		raycastCamera = Camera.main;
		invScreenSize = new Vector3(1.0f / Screen.width, 1.0f / Screen.height, 1.0f);

		AudioManager.LoadSFX(ref customSlideSfx);
		playSlideSfx = false;

		// A step below 1 is replaced by 10, so slot divisions never use a zero or tiny step.
		if(step < 1)
			step = 10;
	}
	
	public void ActivateSlide(bool enable) {
		acticated = enable;
	}

	void LateUpdate () {
		if(Input.GetMouseButtonUp(0)) {
			grabbed = false;
			if(playSlideSfx) {
				playSlideSfx = false;
				AudioSource.PlayClipAtPoint(customSlideSfx, Vector3.zero);
			}
		}		
		if(!acticated || !guiCamera) return;
		
		if(dotTimeout > 0) {
			dotTimeout -= Time.deltaTime;
		}

		if(MenuManager.instance.IsInputEnabled() && !MenuScroll.scroll && !CameraPivotMove.isZooming) {
			RaycastHit hit;
			if (dotTimeout <= 0 && Input.GetMouseButtonDown(0) &&  collider.Raycast(Camera.main.ScreenPointToRay(GameSettings.CorrectTouchPosition(Input.mousePosition)), out hit, 100.0f)) {
				grabPoint = hit.point;
				// activeSlot is the slot nearest the camera when the grab starts. For example,
				// camera x 23 with start 0 and step 10 rounds to 2. The choice made below is
				// clamped to activeSlot plus or minus 1, so one drag moves at most one slot.
				activeSlot = Mathf.RoundToInt((guiCamera.transform.position.x - localMenu.GetOffset().x - startPosition.x) / step);
				speed = Vector2.zero;
				grabbed = true;
			}
			if (dotTimeout <= 0 && grabbed && Input.GetMouseButton(0)) {
				if (collider.Raycast(Camera.main.ScreenPointToRay(GameSettings.CorrectTouchPosition(Input.mousePosition)), out hit, 100.0f)) {
					Vector3 cursorPosition = hit.point;
					// speed holds the total drag from grabPoint, not a per-frame velocity. The
					// axis locks once the dominant component exceeds 0.15, and it stays locked
					// until the slider settles after release.
					speed = cursorPosition - grabPoint;
					
					if(slideState == MenuSlideState.None) {
						if(Mathf.Abs(speed.x) > Mathf.Abs(speed.y)) {
							if(Mathf.Abs(speed.x) > 0.15f)
								slideState = MenuSlideState.Horizontal;
						} else {
							if(Mathf.Abs(speed.y) > 0.15f)
								slideState = MenuSlideState.Vertical;
						} 
					}
					
					isSliding = true;
					
					Vector3 tempPosition = guiCamera.transform.position - localMenu.GetOffset();
					if(slideState == MenuSlideState.Horizontal) {
						tempPosition.x -= speed.x;
	
						// Past either end, the position is averaged with the limit, which halves
						// the overshoot. With start 0, an x of -4 becomes -2.
						if(tempPosition.x < startPosition.x) {
							tempPosition.x = (tempPosition.x + startPosition.x) * 0.5f;
						} else if (tempPosition.x > startPosition.x + range) {
							tempPosition.x = (tempPosition.x + startPosition.x + range) * 0.5f;
						}
					} else if (slideState == MenuSlideState.Vertical) {
						tempPosition.y -= speed.y;
						// Vertical drags are always halved toward startPosition.y, giving a
						// resisting pull that can still overshoot enough to trigger the up or down
						// button.
						tempPosition.y = (tempPosition.y + startPosition.y) * 0.5f;
					}
					

					targetPosition = tempPosition;
				}
			} else {
				isSliding = false;
			}
		}

		float nextX = targetPosition.x;
		float nextY = targetPosition.y;

		if(slideState == MenuSlideState.Horizontal && isSliding && Mathf.Abs(speed.x) > 0.2f) {
			float result = Mathf.Round((nextX - startPosition.x) / step);

			// A drag beyond 0.2 commits to the adjacent slot in the drag direction. With
			// activeSlot 1 at x 10, a rightward drag of 0.5 gives nextX 9.5, so 0.95 is ceiled to
			// 1 and then decremented to slot 0.
			if(speed.x > 0) {
				result = Mathf.Ceil((nextX - startPosition.x) / step);
				result--;
			} else {
				result = Mathf.Floor((nextX - startPosition.x) / step);
				result++;
			}
			result = Mathf.Clamp(result, activeSlot -1, activeSlot +1);

			// The selection is limited to 0..finalWorld-1. World buttons carry ids that are one
			// higher, hence selection + 1.
			int selection = Mathf.Clamp(Mathf.RoundToInt(result), 0, GameSettings.instance.finalWorld - 1);
			if (selectedSlot != selection) {

				if(MenuManager.instance.currentMenu.menuType == MenuType.SelectWorld) {
					MenuWorld world = GetWorld(selection +1);
					if(world != null) {
						activateUp = null;
						activateDown = null;
						MenuLight.instance.SetupLight(world.lightColor, world.lightIntensity, world.lightRange);
						if(!world.buttons[0].locked)
							activateUp = world.buttons[0];
					} else {
						ShowUnlockAll(false);
					}
					if(selection >= 0 && selection < dots.Length) {
						playSlideSfx = true;
					}
				}
				selectedSlot = selection;
			}
		}

		// On release, an overshoot of more than 0.5 past an end fires the matching button. The
		// camera then springs toward the selected slot.
		if(!isSliding) {
			Vector3 temp = guiCamera.transform.position - localMenu.GetOffset();
			if(slideState == MenuSlideState.Horizontal) {
				if(temp.x < startPosition.x - 0.5f) {
					ActivateButton(activateLeft);
				} else if (temp.x > endPosition.x + 0.5f) {
					ActivateButton(activateRight);
				}
			} else if(slideState == MenuSlideState.Vertical) {
				if(temp.y < startPosition.y - 0.5f) {
					ActivateButton(activateDown);
				} else  if(temp.y > endPosition.y + 0.5f) {
					ActivateButton(activateUp);
				}
			}

			nextX = startPosition.x + selectedSlot * step;
			nextX = Mathf.Clamp(nextX, startPosition.x, endPosition.x);
			
			// The value SmoothDamp returns is discarded. Only the velocity it writes into speed is
			// used, and it is integrated here into targetPosition.
			Mathf.SmoothDamp(targetPosition.x, nextX, ref speed.x, slidingSpeed);
			targetPosition.x += speed.x * Time.deltaTime;

			nextY = startPosition.y;
			// endPosition.y equals startPosition.y, so nextY always settles on startPosition.y.
			nextY = Mathf.Clamp(nextY, startPosition.y, endPosition.y);
			Mathf.SmoothDamp(targetPosition.y, nextY, ref speed.y, slidingSpeed);
			targetPosition.y += speed.y * Time.deltaTime;

			int dotIndex = -1;
			// The selected dot lights only once the camera is within 0.2 of its slot, and every
			// other dot is cleared.
			if(Mathf.Abs(nextX - targetPosition.x) <= 0.2f && dots.Length > 0 && selectedSlot >= 0) {
				dotIndex = Mathf.Clamp(selectedSlot, 0, dots.Length - 1);
				dots[dotIndex].Select(true);
			}

			for(int i = 0; i < dots.Length; i++) {
				if(dotIndex != i)
					dots[i].Select(false);
			}

			// Clearing slideState lets the next drag choose its axis afresh.
			slideState = MenuSlideState.None;
		}

		if(localMenu != null) {
			Vector3 offset = localMenu.GetOffset();
			// A NaN target is not applied, so the camera keeps its last position that frame, and
			// it keeps its own z.
			if(!float.IsNaN(targetPosition.x) && !float.IsNaN(targetPosition.y) && !float.IsNaN(targetPosition.z)) {
				Vector3 tempPosition = targetPosition + offset;
				tempPosition.z = guiCamera.transform.position.z;
				guiCamera.transform.position = tempPosition;
			}
		}

	}

	private void ActivateButton(MenuButton button) {
		if(button != null) {
			MenuManager.instance.HandleButton(button, 0.0f, false);
		}
	}

	public Vector3 GetTargetPosition() {
		return GetTargetPosition(true);
	}

	public Vector3 GetTargetPosition(bool move_camera) {
		Vector3 result = targetPosition;
		// Calls GetSlotPosition, which also updates selectedSlot, activateUp and the light as side
		// effects.
		result.x = startPosition.x + GetSlotPosition(move_camera) * step;
		result.y = startPosition.y;
		return result;
	}

	public void ResetPosition() {
		startPosition = targetPosition = endPosition = transform.position;
	}
	
	protected override void EvFadeIn() {
		playSlideSfx = false;
		foreach(GuiDot dot in dots) {
			dot.Reset();
		}
		
		if (homeIcon && MenuManager.instance.targetMenu && MenuManager.instance.targetMenu.menuType != MenuType.Main) {
			homeIcon.Show(true);
		}

		int worldUnlock = MenuManager.WorldUnlock;
		int endlessUnlock = MenuManager.EndlessUnlock;
		// A positive WorldUnlock schedules one sequence, the endless unlock after 3 s if
		// EndlessUnlock is positive and otherwise the world unlock after 2 s. A negative value
		// runs unlock-all at once and clears the flag. Invoke finds these methods by name.
		if(worldList.Length > 0) {
			if(worldUnlock > 0) {
				if(endlessUnlock > 0) {
					// do endless unlock
					Invoke("DelayedUnlockEndless", 3.0f);
				} else {
					// do world unlock only
					Invoke("DelayedUnlock", 2.0f);
				}
			} else if(worldUnlock < 0){
				Invoke("DelayedUnlockWorlds", 0.0f);
				MenuManager.WorldUnlock = 0;
			} 

		}
		if(MenuManager.instance.currentMenu.menuType == MenuType.SelectWorld) { 
			// Called for its side effects: it aims the camera at the selected world's slot and
			// sets its button and light.
			GetTargetPosition(true);
		}
	}
	
	protected override void EvFadeOut() {
		ActivateSlide(false);
		selectedSlot = -1;
		// Holding the camera's current x keeps the camera from jumping on the next frame after the
		// fade.
		targetPosition.x = guiCamera.transform.position.x - localMenu.GetOffset().x;
	}

	/// <summary>
	/// Returns the index in worldList of the world whose first button id is selectedWorld + 1, or 0
	/// if none matches. Without camera movement, an unmatched world above 1 returns the id itself
	/// and leaves selectedSlot unchanged.
	/// </summary>
	private int GetSlotPosition(bool move_camera) {
		int result = 0;
		int worldId = GameSettings.instance.selectedWorld + 1;
		for(int i = 0; i < worldList.Length; i++) {
			if(worldList[i].buttons[0].intValue == worldId) {
				result = i;
				break;
			}
		}

		if(!move_camera && worldId > 1 && result == 0 && MenuManager.instance.currentMenu.menuType == MenuType.SelectWorld) {
			result = worldId;
		} else {
			selectedSlot = result;
		}

		MenuWorld world = GetWorld(Mathf.RoundToInt(result) +1);
		if(world != null) {
			if(!world.buttons[0].locked)
				activateUp = world.buttons[0];
			MenuLight.instance.SetupLight(world.lightColor, world.lightIntensity, world.lightRange);
		} else 
			ShowUnlockAll(false);

		if(move_camera) {
			targetPosition.x = startPosition.x + result * step;
			targetPosition.y = startPosition.y;
		}
		return result;
	}

	public void SetSlot(int slot) {
		// A repeated slot is a no-op. Otherwise dotTimeout blocks new grabs for 0.35 s, and the
		// dots stay dark until the camera settles.
		if(selectedSlot == slot) {
			return;
		}
		selectedSlot = slot;
		dotTimeout = 0.35f;
		playSlideSfx = true;
		foreach(GuiDot dot in dots) {
			dot.Select(false);
		}
		MenuWorld world = GetWorld(Mathf.RoundToInt(slot) +1);
		activateUp = null;
		activateDown = null;
		if(world != null) {
			if(!world.buttons[0].locked)
				activateUp = world.buttons[0];
		} else
			ShowUnlockAll(false);
	}
	
	private void ShowUnlockAll(bool show) {
	}

	/// <summary>
	/// Returns the first world whose first button id matches, or null if none does.
	/// </summary>
	private MenuWorld GetWorld(int worldId) {
		MenuWorld result = null;

		foreach(MenuWorld world in worldList) {
			if(world.buttons[0].intValue == worldId) {
				result = world;
				break;
			}
		}
		
		return result;
	}

	private void DelayedUnlock() {
		MenuManager.instance.UnlockWorld();
	}

	private void DelayedUnlockEndless() {
		MenuManager.instance.UnlockEndless();
	}

	private void DelayedUnlockWorlds() {
		MenuManager.instance.UnlockAllSequence();
	}
}
