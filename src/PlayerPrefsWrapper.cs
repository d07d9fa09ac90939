using UnityEngine;

/// <summary>
/// Encoded save values: the local ones in PlayerPrefs, the cloud ones through iCloudPrefsWrapper, both
/// under the encoded key.
/// </summary>
public class PlayerPrefsWrapper
{
	public static void SetIntSecure(string key, int value)
	{
		SecurePrefs.SetInt(key, value);
	}

	public static int GetIntSecure(string key, int defaultValue)
	{
		return SecurePrefs.GetInt(key, defaultValue);
	}

	public static void SetIntSecureCloud(string key, int value)
	{
		iCloudPrefsWrapper.setString(SecurePrefs.Encrypt(key), SecurePrefs.Encrypt(value.ToString()));
	}

	/// <summary>
	/// A key absent from the cloud gives defaultValue without decoding anything.
	/// </summary>
	public static int GetIntSecureCloud(string key, int defaultValue)
	{
		string k = SecurePrefs.Encrypt(key);
		if(!iCloudPrefsWrapper.hasKey(k))
			return defaultValue;
		return SecurePrefs.ToInt(iCloudPrefsWrapper.getString(k), defaultValue);
	}

	public static void DeleteKeySecure(string key)
	{
		// Clears the same encoded key that the string methods below use.
		PlayerPrefs.DeleteKey(SecurePrefs.Encrypt(key));
	}

	public static void DeleteKeySecureCloud(string key)
	{
		iCloudPrefsWrapper.removeObjectForKey(SecurePrefs.Encrypt(key));
	}

	public static void SetStringSecure(string key, string value)
	{
		PlayerPrefs.SetString(SecurePrefs.Encrypt(key), SecurePrefs.Encrypt(value));
	}

	public static string GetStringSecure(string key, string defaultValue)
	{
		// A missing key reads as empty here, and so gives defaultValue.
		string data = PlayerPrefs.GetString(SecurePrefs.Encrypt(key), string.Empty);
		return data == string.Empty ? defaultValue : SecurePrefs.Decrypt(data);
	}
}
