/*
 * Draws progress by setting the x texture scale of _BarTex on the bar's material to 1/(2 × value),
 * so 0.25 gives 2 and 1 gives 0.5. SetValue stores the clamped value for Update, and the bar
 * deactivates itself when Loader raises EventGameLaunched.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour 
{
	public Renderer _Bar;

	private Material m_Material;

	private float	 m_fTargetValue = 0.001f;

	private Vector2  m_vTextureScale = new Vector2(0,1);

	/// <summary>
	/// Fetched from the renderer the first time it is used.
	/// </summary>
	private Material material { get { 
				  
		if(m_Material == null)
		{
			m_Material = _Bar.material;
		}
		
		return m_Material; 
		} }

	void Start () 
	{
		m_vTextureScale.x = 256;
		material.SetTextureScale("_BarTex", m_vTextureScale);

		Loader.EventGameLaunched += EvGameLaunched;		

	}

	void OnDestroy()
	{
		Loader.EventGameLaunched -= EvGameLaunched;
	}
	
	void Update () 
	{
		m_vTextureScale.x = 1.0f/(m_fTargetValue * 2.0f);

		material.SetTextureScale("_BarTex", m_vTextureScale);

	}
	
	public void SetValue(float fVal)
	{
			// Values are clamped to the starting value..1, since Update divides by the value.
			m_fTargetValue = Mathf.Clamp(fVal, 0.001f, 1.0f);
	}
	
	void EvGameLaunched()
	{
		gameObject.SetActive(false);

		// Unsubscribes right away so the handler runs a single time.
		Loader.EventGameLaunched -= EvGameLaunched;
	}
}
