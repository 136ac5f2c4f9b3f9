using System;
using System.Security.Cryptography;
using System.Text;

public static class Crypto
{
	/// <summary>
	/// AES (CBC, PKCS7) to base64 and back. The key and IV are the environment settings AES_KEY and AES_IV (base64);
	/// without them a key made for the run is used, which serves what is encrypted and decrypted in one run.
	/// </summary>
	public static class AES
	{
		private static byte[] _key;
		private static byte[] _iv;

		private static void InitKey()
		{
			if (_key != null)
			{
				return;
			}

			string key = Global.Instance.GetEnvironmentConfig("AES_KEY");
			string iv = Global.Instance.GetEnvironmentConfig("AES_IV");
			if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(iv))
			{
				_key = Convert.FromBase64String(key);
				_iv = Convert.FromBase64String(iv);
				return;
			}

			using (Aes aes = Aes.Create())
			{
				_key = aes.Key;
				_iv = aes.IV;
			}
		}

		public static string Encrypt(string plainText)
		{
			if (string.IsNullOrEmpty(plainText))
			{
				return string.Empty;
			}

			InitKey();
			using (Aes aes = Aes.Create())
			{
				aes.Key = _key;
				aes.IV = _iv;
				byte[] plain = Encoding.UTF8.GetBytes(plainText);
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
				}
			}
		}

		public static string Decrypt(string cipherText)
		{
			if (string.IsNullOrEmpty(cipherText))
			{
				return string.Empty;
			}

			InitKey();
			using (Aes aes = Aes.Create())
			{
				aes.Key = _key;
				aes.IV = _iv;
				byte[] cipher = Convert.FromBase64String(cipherText);
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
				}
			}
		}
	}
}
