/*
 * Encrypts and decrypts strings with AES-CBC under one key that key() loads or creates on the
 * first Encrypt or Decrypt call and then caches for the helper's lifetime. Encrypt draws a fresh
 * IV on every call and puts it ahead of the ciphertext. Decrypt splits that layout back apart. The
 * lock in key() makes concurrent first calls share one key and write the key file at most once per
 * instance.
 */
using System;
using System.IO.Abstractions;
using System.Security.Cryptography;
using System.Text;

namespace PriraTor.WebApps.Encryption
{
    /// <summary>
    /// AES encryption of settings secrets with a site key kept beside the settings
    /// (~/App_Data/_internal/encryption.key, 32 random bytes made on first use). A value is written
    /// as Base64 of the random IV followed by the ciphertext.
    /// </summary>
    public class LegacyEncryptionHelper : IEncryptionHelper
    {
        public const string KeyPath = "~/App_Data/_internal/encryption.key";

        private readonly IFileSystem _fileSystem;
        private readonly string _keyPath;
        private readonly object _sync = new object();
        /// <summary>
        /// Null until the first key() call; after that, every call returns this array, even if the
        /// file changes on disk.
        /// </summary>
        private byte[] _key;

        public LegacyEncryptionHelper(IFileSystem fileSystem) : this(fileSystem, KeyPath)
        {
        }

        public LegacyEncryptionHelper(IFileSystem fileSystem, string keyPath)
        {
            _fileSystem = fileSystem;
            _keyPath = keyPath;
        }

        public string Encrypt(string value)
        {
            if (value == null)
            {
                return null;
            }

            using var aes = Aes.Create();
            aes.Key = key();
            aes.GenerateIV();
            // EncryptCbc pads with PKCS7, so the ciphertext is the UTF-8 length rounded up to the
            // next multiple of 16. For example, "hello" gives 16 bytes, and an empty string also
            // gives 16.
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
            // For "hello" this is 16 IV bytes plus 16 ciphertext bytes, 32 in all, which Base64
            // turns into 44 characters.
            var result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Throws FormatException or CryptographicException for text that this helper did not write.
        /// </summary>
        public string Decrypt(string value)
        {
            if (value == null)
            {
                return null;
            }

            // The first 16 bytes are the IV that Encrypt stored, since an AES IV is one 16-byte
            // block. Everything after them is ciphertext.
            var data = Convert.FromBase64String(value);
            using var aes = Aes.Create();
            aes.Key = key();
            var iv = data.AsSpan(0, 16).ToArray();
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16).ToArray(), iv));
        }

        private byte[] key()
        {
            lock (_sync)
            {
                if (_key != null)
                {
                    return _key;
                }

                if (_fileSystem.File.Exists(_keyPath))
                {
                    _key = _fileSystem.File.ReadAllBytes(_keyPath);
                    return _key;
                }

                var directory = _fileSystem.Path.GetDirectoryName(_keyPath);
                // Creates the parent folder only when the path names one and it is absent, so that
                // WriteAllBytes below has a directory to write into.
                if (!string.IsNullOrEmpty(directory) && !_fileSystem.Directory.Exists(directory))
                {
                    _fileSystem.Directory.CreateDirectory(directory);
                }

                // 32 bytes selects AES-256, and writing them out lets later instances read the
                // same key.
                _key = RandomNumberGenerator.GetBytes(32);
                _fileSystem.File.WriteAllBytes(_keyPath, _key);
                return _key;
            }
        }
    }
}
