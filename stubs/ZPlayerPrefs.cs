// Stand-in for ZPlayerPrefs, encrypted prefs on top of PlayerPrefs. Keys and values are stored
// AES-encrypted with a key derived from the password and salt, so a value written under one password
// is not found under another.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static Aes aes;

    public static void Initialize(string newPassword, string newSalt)
    {
        byte[] key = Rfc2898DeriveBytes.Pbkdf2(newPassword, Encoding.UTF8.GetBytes(newSalt), 1000, HashAlgorithmName.SHA256, 48);
        aes = Aes.Create();
        aes.Key = key[..32];
        aes.IV = key[32..];
    }

    public static int GetInt(string key) { return GetInt(key, 0, true); }

    public static int GetInt(string key, int defaultValue, bool isDecrypt)
    {
        if (!isDecrypt) return PlayerPrefs.GetInt(key, defaultValue);
        string stored = PlayerPrefs.GetString(Encrypt(key), null);
        return stored == null ? defaultValue : int.Parse(Decrypt(stored));
    }

    public static void SetInt(string key, int value) { PlayerPrefs.SetString(Encrypt(key), Encrypt(value.ToString())); }

    public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

    private static string Encrypt(string text)
    {
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
    }

    private static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), aes.IV));
    }
}
