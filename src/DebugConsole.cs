using UnityEngine;

public class DebugConsole : MonoBehaviour
{
	// A world index of 0 or more makes the level loader open that world's scene instead.
	public static int forceWorldIdx = -1;
}
