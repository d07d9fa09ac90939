/// <summary>
/// Kind of light setup; Custom is the only value defined.
/// </summary>
public enum LightSetupType { Custom }
