/// <summary>
/// The XML form of a light animation's blend curve (see LightManager.LoadLightAnim).
/// </summary>
public class LightAnim
{
	public class Curve
	{
		public Keyframe[] keys;
	}

	public Curve lerpAnim;
}
