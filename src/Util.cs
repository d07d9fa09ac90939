using UnityEngine;
using System;
using System.IO;
using System.Text;

public class Util
{
	public static bool CheckInternetConnection()
	{
		// Only says whether a network is available, not whether a server answers.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void WriteAllBytes(string path, byte[] bytes)
	{
		File.WriteAllBytes(path, bytes);
	}

	public static string GetString(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes);
	}

	public static byte[] GetBytes(string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}

	/// <summary>
	/// Hands the picture and the text to the phone's share sheet. The sheet tells nothing back, so the
	/// share counts as done once handed over.
	/// </summary>
	public static void ShareImage(string imagePath, string title, string subject, string chooserTitle, string text, string url, Action onCanceled, Action<string> onCompleted)
	{
		// The Android Java classes only work on an Android device. Each Java reference is released
		// when its using block ends.
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		using (AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri"))
		using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
		using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.SEND"))
		{
			intent.Call<AndroidJavaObject>("setType", "image/jpeg");
			intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uri.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath));
			intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", subject);
			// The link goes after the text, separated by one space.
			intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text + " " + url);
			activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, chooserTitle));
		}
		// Called with the text as soon as the chooser opens, even if the user backs out of it.
		if(onCompleted != null)
			onCompleted(text);
	}
}
