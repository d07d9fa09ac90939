/*
 * Moves this object so its renderer's bounds sit flush against a screen edge as seen by GUICamera,
 * then adds Offset. Vertical picks the top or bottom edge and Horizontal the right or left one,
 * and both may apply. UpdateLepy runs from Start when glueOnStart is set, otherwise on the first
 * EvFadeIn, and glued stops later fade-ins from moving the object again.
 */
using UnityEngine;

public class IconGlue : GuiComponent 
{
	public Camera GUICamera;
	
	public Transform _transform;
	public eLepyVertical Vertical;
	public eLepyHorizontal Horizontal;
	public bool	glueOnStart;
	public bool offsetWithAspect;

	public Vector3 Offset = Vector3.zero;

	public GameObject Pivot;

	/// <summary>
	/// Bounds are measured on the Pivot's renderer when Pivot is set, else on this object's own
	/// renderer.
	/// </summary>
	Renderer _renderer;
	
	bool glued = false;

	void Start () 
	{
	
		glued = false;

		if(_transform == null)
			_transform = transform;
		
		if(Pivot == null)
			_renderer = renderer;
		else
			_renderer = Pivot.renderer;

		// Offset.y is scaled by width/height; at 1920x1080 the factor is about 1.78, so 0.1
		// becomes about 0.178.
		if (offsetWithAspect)
		{
			float aspect = (float)Screen.width/(float)Screen.height;
			Offset.y *= 	aspect;
		}

		if(glueOnStart)
			UpdateLepy();

	}
	
	protected override void EvFadeIn()
	{
		if(!glued)
			UpdateLepy();
	}

	[ContextMenu("UpdateLepy")]	
	public void UpdateLepy()
	{
		
		// Returns before glued is set, so a later EvFadeIn tries again.
		if(_renderer == null || _transform == null)
		{
			return;
		}
		
		glued = true;
		
		if(Vertical == eLepyVertical.Gora)
		{
			// Takes the bounds' max corner to screen space, builds a world point on the top screen
			// row at the same depth, and shifts y by the gap between that point and the bounds.
			Vector3 newPos = GUICamera.WorldToScreenPoint(_renderer.bounds.max);
			Vector3 newScreenPos = GUICamera.ScreenToWorldPoint( new Vector3(newPos.y,Screen.height,newPos.z) );
			Vector3 pos = _transform.position;
			pos.y += newScreenPos.y - _renderer.bounds.max.y;
			pos += Offset;
			_transform.position = pos;
		}
		
		if(Vertical == eLepyVertical.Dol)
		{
			Vector3 newPos = GUICamera.WorldToScreenPoint(_renderer.bounds.min);
			Vector3 newScreenPos = GUICamera.ScreenToWorldPoint( new Vector3(newPos.y,0,newPos.z) );
			Vector3 pos = _transform.position;
			pos.y += newScreenPos.y - _renderer.bounds.min.y;
			pos += Offset;
			_transform.position = pos;
		}
		
		// Each matching branch adds Offset, so a vertical match and a horizontal match together
		// add it twice.
		if(Horizontal == eLepyHorizontal.Prawo)
		{
			Vector3 newPos = GUICamera.WorldToScreenPoint(_renderer.bounds.max);
			Vector3 newScreenPos = GUICamera.ScreenToWorldPoint( new Vector3(Screen.width,newPos.y,newPos.z) );
			Vector3 pos = _transform.position;
			pos.x += newScreenPos.x - _renderer.bounds.max.x;
			pos += Offset;
			_transform.position = pos;
		}
		
		if(Horizontal == eLepyHorizontal.Lewo)
		{
			Vector3 newPos = GUICamera.WorldToScreenPoint(_renderer.bounds.min);
			Vector3 newScreenPos = GUICamera.ScreenToWorldPoint( new Vector3(0,newPos.y,newPos.z) );
			Vector3 pos = _transform.position;
			pos.x += newScreenPos.x - _renderer.bounds.min.x;
			pos += Offset;
			_transform.position = pos;
		}
	}
}
