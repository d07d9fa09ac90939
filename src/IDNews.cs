using UnityEngine;

/// <summary>
/// The news icon: animates until the current news page has been opened.
/// </summary>
public class IDNews : MonoBehaviour
{
	public int newsVersion = 1;
	public string newsURL;
	public Animation iconAnim;

	public void DisableIconAnim()
	{
		if (iconAnim && PlayerPrefs.GetInt("NewsVersion", 0) >= newsVersion)
		{
			iconAnim.Stop();
		}
	}

	public void OpenNewsPage()
	{
		PlayerPrefs.SetInt("NewsVersion", newsVersion);
		Application.OpenURL(newsURL);
		DisableIconAnim();
	}
}
