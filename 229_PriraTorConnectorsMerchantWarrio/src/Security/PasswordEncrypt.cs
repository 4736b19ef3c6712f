/*
 * Reversibly encrypts a short string for storage in a setting and recovers it later.
 * EncryptPassword writes the text through an AES CryptoStream and Base64-encodes the bytes, and
 * DecryptPassword reverses both steps. Both directions build the provider from the same static KEY
 * and IV fields, so a stored value decrypts only while those fields stay unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace PriraTor.Connectors.MerchantWarrior.Security;

internal class PasswordEncrypt
{
	private static readonly byte[] KEY = new byte[32];
	private static readonly byte[] IV = new byte[16];

	private static AesCryptoServiceProvider CreateCryptoServiceProvider()
	{
		return new AesCryptoServiceProvider()
		{
			Key = KEY,
			IV = IV
		};
	}

	/// <summary>
	/// Null or empty input returns null here instead of reaching EncryptStringToBytes, which throws
	/// for it.
	/// </summary>
	public static string? EncryptPassword(string input_value)
	{
		// Sanity check.
		if (input_value == null || input_value.Length == 0)
			return null;
		byte[] encrypted = EncryptStringToBytes(input_value);
		return Convert.ToBase64String(encrypted);
	}

	public static string? DecryptPassword(string input_value)
	{
		// Sanity check.
		if (string.IsNullOrEmpty(input_value))
			return null;
		byte[] encrypted = Convert.FromBase64String(input_value);
		return DecryptStringFromBytes(encrypted);
	}

	private static byte[] EncryptStringToBytes(string plain_text)
	{
		if (plain_text == null || plain_text.Length == 0)
			throw new ArgumentNullException(nameof(plain_text));
		using (AesCryptoServiceProvider aes = CreateCryptoServiceProvider())
		{
			// Create an encryptor to perform the stream transform.
			ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
			// Create the streams used for encryption.
			using (MemoryStream memory_stream = new MemoryStream())
			{
				using (CryptoStream crypto_stream = new CryptoStream(memory_stream, encryptor, CryptoStreamMode.Write))
				{
					// Disposing the writer disposes the CryptoStream, which writes the final
					// padded block, so ToArray must come after this line. A MemoryStream still
					// allows ToArray once closed. With the default PKCS7 padding, a 10-byte UTF-8
					// input becomes 16 bytes, or 24 Base64 characters.
					using (StreamWriter stream_writer = new StreamWriter(crypto_stream))
						stream_writer.Write(plain_text);
					return memory_stream.ToArray();
				}
			}
		}
	}

	private static string DecryptStringFromBytes(byte[] encrypted_text)
	{
		if (encrypted_text == null || encrypted_text.Length == 0)
			throw new ArgumentNullException(nameof(encrypted_text));
		using (AesCryptoServiceProvider aes = CreateCryptoServiceProvider())
		{
			// Create a decryptor to perform the stream transform.
			ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
			// Create the streams used for decryption.
			using (MemoryStream memory_stream = new MemoryStream(encrypted_text))
			{
				using (CryptoStream crypto_stream = new CryptoStream(memory_stream, decryptor, CryptoStreamMode.Read))
				{
					using (StreamReader stream_reader = new StreamReader(crypto_stream))
						return stream_reader.ReadToEnd();
				}
			}
		}
	}
}
