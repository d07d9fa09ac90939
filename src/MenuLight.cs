using UnityEngine;

/// <summary>
/// The menu light: eases to the colour, intensity and range of the selected world.
/// </summary>
public class MenuLight : MonoBehaviour
{
	public static MenuLight instance;

	public float speed = 3.0f;

	private Color m_color;
	private float m_intensity;
	private float m_range;

	void Awake()
	{
		instance = this;
		m_color = light.color;
		m_intensity = light.intensity;
		m_range = light.range;
	}

	public void SetupLight(Color color, float intensity, float range)
	{
		m_color = color;
		m_intensity = intensity;
		m_range = range;
	}

	void Update()
	{
		float k = Mathf.Clamp01(Time.deltaTime * speed);
		light.color = Color.Lerp(light.color, m_color, k);
		light.intensity = Mathf.Lerp(light.intensity, m_intensity, k);
		light.range = Mathf.Lerp(light.range, m_range, k);
	}
}
