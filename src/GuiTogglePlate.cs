/*
 * Slides the plate toward its starting local position, or that position shifted by hideOffset,
 * whichever Show or Hide last chose.
 */
using UnityEngine;

/// <summary>
/// A plate that slides away by hideOffset and back.
/// </summary>
public class GuiTogglePlate : MonoBehaviour
{
	public Vector3 hideOffset = new Vector3(0.0f, 3.0f, 0.0f);

	private Vector3 m_shownPosition;
	private Vector3 m_targetPosition;

	void Awake()
	{
		m_shownPosition = m_targetPosition = transform.localPosition;
	}

	void Update()
	{
		// Closes a tenth of the remaining gap each frame, so the pace follows the frame rate.
		transform.localPosition = Vector3.Lerp(transform.localPosition, m_targetPosition, 0.1f);
	}

	public void Show()
	{
		m_targetPosition = m_shownPosition;
	}

	public void Hide()
	{
		m_targetPosition = m_shownPosition + hideOffset;
	}
}
