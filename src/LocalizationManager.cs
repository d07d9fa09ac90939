using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Game texts by id from a tab-separated table (id, then one column per language; the first row
/// names the languages). The language is kept under "SelectedLanguage".
/// </summary>
public class LocalizationManager : TSingleton<LocalizationManager>
{
	public string tablePath = "Localization/strings";
	public Font[] fonts;

	private Dictionary<string, string[]> m_texts;
	private int m_languages;
	private int m_language;

	protected override void Awake()
	{
		base.Awake();
		if (ms_Singleton != this)
		{
			return;
		}
		DontDestroyOnLoad(gameObject);

		m_texts = new Dictionary<string, string[]>();
		TextAsset table = (TextAsset)Resources.Load(tablePath, typeof(TextAsset));
		foreach (string line in table.text.Split('\n'))
		{
			string[] columns = line.TrimEnd('\r').Split('\t');
			if (columns.Length > 1)
			{
				m_texts[columns[0]] = columns;
				m_languages = Mathf.Max(m_languages, columns.Length - 1);
			}
		}
		m_language = Mathf.Clamp(PlayerPrefsWrapper.GetIntSecure("SelectedLanguage", 0), 0, m_languages - 1);
	}

	/// <summary>
	/// Returns the id itself when the table has no text for it.
	/// </summary>
	public string GetText(string id)
	{
		string[] columns;
		if (m_texts.TryGetValue(id, out columns) && m_language + 1 < columns.Length)
		{
			return columns[m_language + 1];
		}
		return id;
	}

	public void SwitchLanguage()
	{
		m_language = (m_language + 1) % m_languages;
		PlayerPrefsWrapper.SetIntSecure("SelectedLanguage", m_language);
		BuildFont();
		foreach (LocalizationTextMesh text in FindObjectsOfType(typeof(LocalizationTextMesh)))
		{
			text.ResetText();
		}
	}

	/// <summary>
	/// Puts the characters of the current language into the fonts.
	/// </summary>
	public void BuildFont()
	{
		StringBuilder characters = new StringBuilder();
		foreach (string[] columns in m_texts.Values)
		{
			if (m_language + 1 < columns.Length)
			{
				characters.Append(columns[m_language + 1]);
			}
		}
		foreach (Font font in fonts)
		{
			font.RequestCharactersInTexture(characters.ToString());
		}
	}
}
