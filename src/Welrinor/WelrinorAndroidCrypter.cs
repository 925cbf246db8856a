/*
 * Checks an RSA PKCS#1 v1.5 signature over the SHA-1 hash of the data, building the public key by
 * copying fixed byte ranges out of a raw key array. VerifySignature hashes the data, calls
 * GetRsaParameters for the modulus and exponent, imports them into a 2048-bit provider and checks
 * the hash against the signature.
 */
using System;
using System.Security.Cryptography;

namespace Welrinor
{
	[Obsolete("Not working")]
	public class WelrinorAndroidCrypter : WelrinorSingleton<WelrinorAndroidCrypter>
	{
		#region IAP_RSA_Verification

		public RSAParameters GetRsaParameters_2048_Bit_PKCS1_v1_5(byte[] publicKey)
		{
			RSAParameters rsaParameters = new RSAParameters();

			// publicKey must hold at least 294 bytes (291 + 3), or the copy loops throw
			// IndexOutOfRangeException. Bytes 33 through 288 become the modulus.
			int keyBinaryDataOffset = 33;
			int keyBinaryDataLength = 256;
			int exponentDataOffset = 291;
			int exponentDataLength = 3;

			byte[] key = new byte[keyBinaryDataLength];
			for (int i = 0; i < keyBinaryDataLength; i++)
			{
				key[i] = publicKey[keyBinaryDataOffset + i];
			}

			byte[] exponent = new byte[exponentDataLength];
			for (int i = 0; i < exponentDataLength; i++)
			{
				exponent[i] = publicKey[exponentDataOffset + i];
			}

			rsaParameters.Modulus = key;
			rsaParameters.Exponent = exponent;

			return rsaParameters;
		}

		public bool VerifySignature_2048_Bit_PKCS1_v1_5(byte[] data, byte[] signature, byte[] publicKey)
		{
			UnityEngine.Debug.Log("Verifying signature:");

			SHA1 hashAlgo = SHA1.Create();
			byte[] hash = hashAlgo.ComputeHash(data);

			UnityEngine.Debug.Log("Verifying 1:");

			RSAParameters rsaParameters = GetRsaParameters_2048_Bit_PKCS1_v1_5(publicKey);
			// import the public key
			UnityEngine.Debug.Log("2 :");
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
			rsa.ImportParameters(rsaParameters);
			UnityEngine.Debug.Log("333 :");
			//verify with received signature
			RSAPKCS1SignatureDeformatter signatureDeformatter = new RSAPKCS1SignatureDeformatter(rsa);
			signatureDeformatter.SetHashAlgorithm("SHA1");

			UnityEngine.Debug.Log("4444 :");

			bool res = signatureDeformatter.VerifySignature(hash, signature);
			UnityEngine.Debug.Log("Res= " + res);

			return res;
		}

		#endregion
	}

}
