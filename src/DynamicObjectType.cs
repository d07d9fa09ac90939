/// <summary>
/// Can is the zero default, so a DynamicObject left unset counts as a target.
/// </summary>
public enum DynamicObjectType { Can, Ball }
