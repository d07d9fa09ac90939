/// <summary>
/// A curve key in the XML form of LightAnim; LightManager copies it into a UnityEngine.Keyframe.
/// </summary>
public class Keyframe
{
	public float time;
	public float value;
	public float inTangent;
	public float outTangent;
	public int tangentMode;
}
