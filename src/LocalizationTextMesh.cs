using UnityEngine;

/// <summary>
/// Shows the text of textID in the TextMesh on its object each time it is enabled, unless the text is forced by code.
/// A text longer than maxChars gets smaller characters to keep its width.
/// </summary>
public class LocalizationTextMesh : MonoBehaviour
{
	public string textID;
	public int maxChars;

	private TextMesh m_textMesh;
	private float m_characterSize;
	private bool m_forced;

	void Awake()
	{
		m_textMesh = GetComponent<TextMesh>();
		m_characterSize = m_textMesh.characterSize;
	}

	void OnEnable()
	{
		ResetText();
	}

	public void SetForced(bool forced)
	{
		m_forced = forced;
	}

	public void ResetText()
	{
		if (!m_forced && !string.IsNullOrEmpty(textID))
		{
			m_textMesh.text = LocalizationManager.singleton.GetText(textID);
		}
		UpdateCharacterSize();
	}

	public void UpdateCharacterSize()
	{
		int length = m_textMesh.text != null ? m_textMesh.text.Length : 0;
		if (maxChars > 0 && length > maxChars)
		{
			m_textMesh.characterSize = m_characterSize * maxChars / length;
		}
		else
		{
			m_textMesh.characterSize = m_characterSize;
		}
	}
}
