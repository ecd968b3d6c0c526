using System;
using System.Security.Cryptography;
using System.Text;

public static class SecurityHelper
{
	/// <summary>
	/// AES with the 32-character key; the result is base64 of the random IV followed by the
	/// cipher text, so it is at least 44 characters long.
	/// </summary>
	public static string AES_Encrypt(string pData, string pKey)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Encoding.UTF8.GetBytes(pKey);
			byte[] data = Encoding.UTF8.GetBytes(pData);
			byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
			byte[] output = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(output, 0);
			cipher.CopyTo(output, aes.IV.Length);
			return Convert.ToBase64String(output);
		}
	}

	public static string AES_Decrypt(string pData, string pKey)
	{
		using (Aes aes = Aes.Create())
		{
			byte[] data = Convert.FromBase64String(pData);
			aes.Key = Encoding.UTF8.GetBytes(pKey);
			aes.IV = data.AsSpan(0, 16).ToArray();
			return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
		}
	}

	/// <summary>
	/// Lower-case hex, as PHP's md5() gives.
	/// </summary>
	public static string Md5Sum(string pText)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(pText)));
	}
}
