/// <summary>
/// Called with no arguments once a camera move or a fade has finished.
/// </summary>
public delegate void Callback();
