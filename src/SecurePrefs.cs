using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Save keys and values are kept in PlayerPrefs encoded: XOR with a fixed key, written as hex.
/// The same form names the keys in the cloud store, so its keys are read back with Decrypt.
/// </summary>
public class SecurePrefs
{
	private static readonly byte[] m_vKey = Encoding.UTF8.GetBytes("puszka3");

	public static string Encrypt(string text)
	{
		return Convert.ToHexString(Xor(Encoding.UTF8.GetBytes(text)));
	}

	public static string Decrypt(string text)
	{
		return Encoding.UTF8.GetString(Xor(Convert.FromHexString(text)));
	}

	private static byte[] Xor(byte[] data)
	{
		for(int i = 0; i < data.Length; i++)
			data[i] ^= m_vKey[i % m_vKey.Length];
		return data;
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetString(Encrypt(key), Encrypt(value.ToString()));
	}

	public static int GetInt(string key, int defaultValue)
	{
		return ToInt(PlayerPrefs.GetString(Encrypt(key), string.Empty), defaultValue);
	}

	// An encoded value back to a number; missing or unreadable gives the default.
	public static int ToInt(string data, int defaultValue)
	{
		int value;
		if(string.IsNullOrEmpty(data) || !int.TryParse(Decrypt(data), out value))
			return defaultValue;
		return value;
	}
}
