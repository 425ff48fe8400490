// Checks a signed answer of the purchase verification server: an RSA signature over SHA-256 with the
// public key given as base64 (X.509 SubjectPublicKeyInfo). A key that can't be read fails the check.
using System;
using System.Security.Cryptography;

namespace PM.Utils
{
	public static class PMSecurityUtils
	{
		public static bool VerifyRSADataWithSHA256(byte[] data, byte[] signature, string publicKey)
		{
			try
			{
				using (RSA rsa = RSA.Create())
				{
					rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
					return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
