using System;
using System.Security.Cryptography;
using System.Text;

public static class EncryptHelper
{
    const string KeyChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static int NowTimestamp()
    {
        return (int)TimeHelper.ToUnixTime(DateTime.Now);
    }

    public static string RandomEncryptKey(int length)
    {
        StringBuilder sb = new StringBuilder(length);
        for (int i = 0; i < length; i++)
            sb.Append(KeyChars[UnityEngine.Random.Range(0, KeyChars.Length)]);
        return sb.ToString();
    }

    /// <summary>
    /// Lower-case hex MD5 of the bytes.
    /// </summary>
    public static string MD5_bytes(byte[] bytes)
    {
        StringBuilder sb = new StringBuilder();
        foreach (byte b in MD5.Create().ComputeHash(bytes))
            sb.Append(b.ToString("x2"));
        return sb.ToString();
    }

    /// <summary>
    /// Hot-resource configs are encrypted with the channel salt to hide the game's own resources;
    /// no decoder for them is shipped, only the plain configs in Resources/Data are read.
    /// </summary>
    public static string DES_Decrypt(byte[] bytes, string key)
    {
        throw new NotSupportedException("Encrypted hot-resource configs are not decoded; the plain configs in Resources/Data are used.");
    }
}
