namespace Welrinor
{
	/// <summary>
	/// The symmetric crypter: the same AES as WelrinorCrypter, under its other name.
	/// </summary>
	public static class WelrinorCrypterSym
	{
		public static string Encrypt(string plain)
		{
			return WelrinorCrypter.Encrypt(plain);
		}

		public static string Decrypt(string cipher)
		{
			return WelrinorCrypter.Decrypt(cipher);
		}
	}
}
