// Stands in for the phone dialogs plug-in (EtceteraAndroid), its JSON helper and its GUI base class.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour { }

	// Dialogs go to the console; a host or test answers an alert with EtceteraAndroidManager.ClickAlertButton.
	public static class EtceteraAndroid
	{
		public static void showToast(string text, bool useShortDuration) { Debug.Log("[Toast] " + text); }

		public static void showAlert(string title, string message, string positiveButton) { showAlert(title, message, positiveButton, null); }

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Debug.Log("[Alert] " + title + ": " + message + " [" + positiveButton + "]" + (negativeButton != null ? " [" + negativeButton + "]" : ""));
		}

		public static void showProgressDialog(string title, string message) { Debug.Log("[Progress] shown " + title + " " + message); }

		public static void hideProgressDialog() { Debug.Log("[Progress] hidden"); }

		public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton) { Debug.Log("[WebView] " + url); }
	}

	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;

		// The player pressed the alert button with this text (called by hosts and tests).
		public static void ClickAlertButton(string buttonText) { alertButtonClickedEvent?.Invoke(buttonText); }
	}

	// Objects decode to Dictionary<string,object>, arrays to List<object>, integral numbers to long, others to double.
	public static class Json
	{
		public static object decode(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return FromElement(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string encode(object obj) { return JsonSerializer.Serialize(obj); }

		static object FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = FromElement(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(FromElement(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
