using UnityEngine;

/// <summary>
/// A loose object of the stage: a ball or a target the balls knock down.
/// </summary>
public class DynamicObject : MonoBehaviour
{
	public DynamicObjectType type;
	// How far a target must move from where it stood to count as knocked.
	public float knockDistance = 0.5f;

	private Vector3 m_startPosition;

	void Awake()
	{
		m_startPosition = transform.position;
	}

	public bool IsKnocked()
	{
		return Vector3.Distance(transform.position, m_startPosition) > knockDistance;
	}
}
