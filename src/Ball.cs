using UnityEngine;

public class Ball : MonoBehaviour
{
	// Screen distance (inches) a drag must pass to count as a power shot; GameSettings sets it.
	public static float powerShotMargin;

	// Set once the ball has left the shoot area and been counted out.
	public bool removed;
}
