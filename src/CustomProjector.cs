using UnityEngine;

/// <summary>
/// Projects the level lightmap onto the background.
/// </summary>
public class CustomProjector : MonoBehaviour
{
}
