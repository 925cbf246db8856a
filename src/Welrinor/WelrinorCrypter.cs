using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Welrinor
{
	/// <summary>
	/// AES encryption to base64 text: a random IV, then the cipher text. An empty key means the
	/// built-in key, which Decrypt uses.
	/// </summary>
	public static class WelrinorCrypter
	{
		private static byte[] builtInKey;

		public static void Initialize()
		{
			if (builtInKey == null)
			{
				builtInKey = KeyFrom("Welrinor.WelrinorCrypter");
			}
		}

		private static byte[] KeyFrom(string key)
		{
			return SHA256.HashData(Encoding.UTF8.GetBytes(key));
		}

		public static string Encrypt(string plain)
		{
			return Encrypt(plain, string.Empty);
		}

		public static string Encrypt(string plain, string key)
		{
			Initialize();
			using (Aes aes = Aes.Create())
			{
				aes.Key = string.IsNullOrEmpty(key) ? builtInKey : KeyFrom(key);
				var output = new MemoryStream();
				output.Write(aes.IV, 0, aes.IV.Length);
				byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
				output.Write(data, 0, data.Length);
				return Convert.ToBase64String(output.ToArray());
			}
		}

		/// <summary>
		/// Gives null for text that this crypter did not make.
		/// </summary>
		public static string Decrypt(string cipher)
		{
			Initialize();
			try
			{
				byte[] data = Convert.FromBase64String(cipher);
				using (Aes aes = Aes.Create())
				{
					aes.Key = builtInKey;
					byte[] iv = new byte[16];
					Array.Copy(data, iv, 16);
					return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), iv));
				}
			}
			catch (Exception e)
			{
				WelrinorLog.Warn("WelrinorCrypter.Decrypt: " + e.Message);
				return null;
			}
		}
	}
}
