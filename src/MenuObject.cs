/*
 * Describes one menu screen: its type, its back navigation, and the layout, pivot and light
 * settings used when it is shown. Fading in hides the GuiPause panels listed in hideMenus and
 * fading out shows them again. Each fade raises its own event, and outside the game the object is
 * switched off after fading out. The placement offset is blended between the two offsets by screen
 * aspect ratio.
 */
using System;
using UnityEngine;

public class MenuObject : MonoBehaviour
{
	// -------------------------------------------------------------------------
	public MenuType			menuType;
	public MenuObject		previousMenu;
	public MenuButton		backButton;
	public bool				disableOnAwake		= true;
	
	public bool				showStars;
	
	public GameObject[]		hideMenus;
	
	public Vector3			offset				= Vector3.zero;
		public GameObject[]		pivots;
	public Vector3			offsetWideScreen;
	public Vector3			rotation;
	
	[HideInInspector]
	public MenuSlider		slider;
	[HideInInspector]
	public Vector3			startPosition;
	
	#region Lights parameters
		public	Color			lightColor;
		public	float			lightIntensity;
		public	float			lightRange;
	
	public	Vector3		lightOffset;
	public	Vector3		lightOffsetSelection;

	public	bool		ignoreLightSetup;
	#endregion

	// -------------------------------------------------------------------------
	public event Action FadeInEvent;
	public event Action FadeOutEvent;
	
	private MenuLevel[]	levels;
	
	private void Awake()
	{
		// Records where the menu was placed in the scene before anything moves it.
		startPosition = transform.position;
		
			if( menuType == MenuType.SelectLevel )
			{
				levels = gameObject.GetComponentsInChildren<MenuLevel>();
			}
			
		slider = gameObject.GetComponent<MenuSlider>();
	}

	public void FireFadeInEvent()
	{		
		// hiding additional planes
		if( hideMenus != null && hideMenus.Length > 0 )
		{
			foreach( GameObject hideMenu in hideMenus )
			{
				GuiPause gui = hideMenu.GetComponent<GuiPause>();
				if( gui )
				{
					gui.HideQuick();
				}
			}
		}
		
		if( FadeInEvent != null )
		{
			FadeInEvent();
		}
	}
	
	public void FireFadeOutEvent()
	{
		if( hideMenus != null && hideMenus.Length > 0 )
		{
			foreach( GameObject hideMenu in hideMenus )
			{
				GuiPause gui = hideMenu.GetComponent<GuiPause>();
				if( gui )
				{
					gui.ShowQuick();
				}
			}
		}
		
		if( FadeOutEvent != null )
		{
			FadeOutEvent();
		}
		
		// Menus are switched off only outside the game, so in-game menus stay active after fading
		// out.
		if (!MenuManager.isGame)
		{
			gameObject.SetActive(false);
		}
	}
	
	#region GetTargetPosition
	
	public void ShowPlates( bool show )
	{
		foreach( GameObject plate in pivots )
		{
			if( plate )
			{
				// Calls SetActive only on plates whose state differs; null entries are skipped.
				if( plate.activeSelf != show )
				{
					plate.SetActive(show);
				}
			}
		}
	}
	
	public Vector3 GetTargetPosition()
	{
		Vector3 result = transform.position;
		if (slider != null)
		{
			// Only the world-select menu takes the slider's position; other menus reset their
			// slider and keep their own position.
			if (menuType == MenuType.SelectWorld)
				result = slider.GetTargetPosition();
			else slider.ResetPosition();
		}
			
		return result;
	}
	#endregion 
	
	#region GetOffset
	public Vector3 GetOffset()
	{
        float ratio = (float)Screen.height / (float)Screen.width;
		
		// Uses height over width, clamped between 4:3 and 16:9; e.g. 1080 wide and 1800 tall gives
		// 1.667, about 0.75 of the way to offsetWideScreen.
		float lerper = Mathf.InverseLerp(1.333f /*4:3*/, 1.778f /*16:9*/, ratio);
		
		return Vector3.Lerp(offset, offsetWideScreen, lerper);
	}
	#endregion
}
