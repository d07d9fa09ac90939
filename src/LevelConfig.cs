using UnityEngine;

/// <summary>
/// Settings of one stage, placed in the stage scene.
/// </summary>
public class LevelConfig : MonoBehaviour
{
	public bool showTurorial;
	public int balls = 3;
}
