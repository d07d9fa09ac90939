using UnityEngine;

/// <summary>
/// Text shown through the TextMesh on its object.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class CustomTextMesh : MonoBehaviour
{
	public string text
	{
		get { return GetComponent<TextMesh>().text; }
		set { SetText(value); }
	}

	public void SetText(string value)
	{
		GetComponent<TextMesh>().text = value;
	}
}
