// Stands in for the EncryptedPlayerPrefs utility: PlayerPrefs whose key names are hashed and whose values are AES-encrypted.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	private static readonly byte[] aesKey = Encoding.UTF8.GetBytes("StandInPrefsKey1");
	private static readonly byte[] iv = Encoding.UTF8.GetBytes("StandInPrefsIV01");

	public static bool HasKey(string key) {
		return PlayerPrefs.HasKey(Hash(key));
	}

	public static int GetInt(string key, int defaultValue) {
		return HasKey(key) ? int.Parse(GetString(key, string.Empty)) : defaultValue;
	}

	public static void SetInt(string key, int value) {
		SetString(key, value.ToString());
	}

	public static string GetString(string key, string defaultValue) {
		if(!HasKey(key)) {
			return defaultValue;
		}
		using(Aes aes = Aes.Create()) {
			aes.Key = aesKey;
			byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(Hash(key), string.Empty));
			return Encoding.UTF8.GetString(aes.DecryptCbc(data, iv));
		}
	}

	public static void SetString(string key, string value) {
		using(Aes aes = Aes.Create()) {
			aes.Key = aesKey;
			byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv);
			PlayerPrefs.SetString(Hash(key), Convert.ToBase64String(data));
		}
	}

	private static string Hash(string key) {
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key)));
	}
}
