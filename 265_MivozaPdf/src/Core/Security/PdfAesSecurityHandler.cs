/*
 * Encrypts and decrypts PDF strings and streams with AES and builds the matching Encrypt
 * dictionary. With 128-bit keys, each object gets its own key from GetObjectEncryptionKey, salted
 * with the fixed salt bytes. With 256-bit keys, InitializeDocumentSecurity creates a random
 * 32-byte file key, wraps it under hashes of the user and owner passwords, and uses that one key
 * for every object. Reading a file runs the other way: InitializeObjectSecurity hashes the
 * password again and unwraps the key. Decryption expects a 16-byte initialization vector at the
 * start of each string or stream, and chunked encryption keeps its state in encryptionConfig from
 * InitializeStreamSecurity to FinishStreamEncryption.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.Core.Security
{
    /// <summary>
    /// Represents an AES(Advanced Encryption Standard) security handler.
    /// </summary>
    public partial class PdfAesSecurityHandler : PdfStandardSecurityHandler
    {
        #region Private Fields

        /// <summary>
        /// Set through UseEnhancedPasswordValidation. When true, the password hashes made for a new
        /// document go through ComputeStrongHash, and the dictionary reports revision 6 instead of
        /// 5.
        /// </summary>
        private bool useEnhancedPsswordValidation;
        /// <summary>
        /// Shared by the user and owner wrapping steps. Each DeployDatabase call sets it up again
        /// before the two OpenMemory calls that wrap the 32-byte file key.
        /// </summary>
        private Mivoza.Pdf.NETStandard.ComponentProvider aesAlgorithmProvider;
        /// <summary>
        /// Holds the file key. It is random 32 bytes when a 256-bit document is created, is
        /// unwrapped from a stored entry when reading, or is the value passed to the byte[]
        /// overload of InitializeObjectSecurity. It is used directly for every object only when
        /// KeySize is 256.
        /// </summary>
        private byte[] encryptionKey;
        /// <summary>
        /// The 32-byte file key wrapped under the user password hash, written as /UE.
        /// </summary>
        private byte[] userEncryptionKey;
        /// <summary>
        /// The 32-byte file key wrapped under the owner password hash, written as /OE.
        /// </summary>
        private byte[] ownerEncryptionKey;
        /// <summary>
        /// The 16-byte encrypted permissions block, written as /Perms.
        /// </summary>
        private byte[] permsData;
        /// <summary>
        /// Cipher state for one stream at a time. InitializeStreamSecurity creates it, and the
        /// chunked EncryptStreamContent and FinishStreamEncryption use it. Calling
        /// InitializeStreamSecurity again replaces it.
        /// </summary>
        private FormSettings encryptionConfig;
        /// <summary>
        /// Four fixed bytes passed to GetObjectEncryptionKey when it derives per-object keys for
        /// 128-bit AES. Changing them changes every derived key, so files written with the old
        /// bytes can no longer be read.
        /// </summary>
        private byte[] salt = new byte[] { 115, 65, 108, 84 };

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of PdfAesSecurityHandler
        /// </summary>
        public PdfAesSecurityHandler() : base()
        {
            // Goes through the validating property, so a new handler starts on the 128-bit
            // per-object key path.
            KeySize = 128;
            aesAlgorithmProvider = new Mivoza.Pdf.NETStandard.ComponentProvider();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets encryption key size in bits.
        /// </summary>
        /// <exception cref="ArgumentException">value is not valid key size.</exception>
        public override int KeySize
        {
            get
            {
                return base.KeySize;
            }
            set
            {
                // Accepts only 128 and 256. 128 selects per-object keys and /V 4; 256 selects one
                // file key and /V 5.
                if (value != 128 && value != 256)
                    throw new ArgumentOutOfRangeException(nameof(KeySize), "Valid values for KeySize property are 128 and 256.");

                base.KeySize = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to use enhanced password validation during owner authentication. Enhanced password validation works with enhanced password type and requires computation of vector with hashes.
        /// </summary>
        public bool UseEnhancedPasswordValidation
        {
            get { return useEnhancedPsswordValidation; }
            set { useEnhancedPsswordValidation = value; }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Takes a file key that is already known, with no password work. It also assigns
        /// securityCache, which CreateInitializationVector depends on.
        /// </summary>
        internal void InitializeObjectSecurity(byte[] encryptionKey)
        {
            this.encryptionKey = encryptionKey;
            securityCache = new ServerProvider();
        }

        /// <summary>
        /// For 128-bit keys the base class does the setup. For 256 bits the three steps below must
        /// keep their order: all of them use the same random key, and the owner step hashes the
        /// userKey that the user step produces.
        /// </summary>
        internal override void InitializeDocumentSecurity(byte[] encryptionKey)
        {
            if (KeySize == 128)
            {
                base.InitializeDocumentSecurity(encryptionKey);
                return;
            }

            securityCache = new ServerProvider();

            // Makes a new random file key on each call, so each initialization gives different
            // /UE, /OE and /Perms values.
            this.encryptionKey = new byte[32];
            FillRandomBytes(this.encryptionKey, 0, this.encryptionKey.Length);

            InitializeObfuscationDictionary(this.encryptionKey);
            InitializeObfuscationDictionaryBuffer(this.encryptionKey);
            InitializeUserEncryptionKey(this.encryptionKey);
        }

        /// <summary>
        /// Creates a new generator on every call and fills count bytes starting at offset.
        /// </summary>
        private static void FillRandomBytes(byte[] buffer, int offset, int count)
        {
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                generator.GetBytes(buffer, offset, count);
        }

        /// <summary>
        /// Draws 16 random bytes and passes them through securityCache.HidePackage, so
        /// securityCache must already be assigned.
        /// </summary>
        private byte[] CreateInitializationVector()
        {
            byte[] initializationVector = new byte[16];
            FillRandomBytes(initializationVector, 0, initializationVector.Length);
            return securityCache.HidePackage(initializationVector);
        }

        /// <summary>
        /// Builds userKey and the wrapped key for /UE from the user password, with null treated as
        /// empty. The password goes through TextFileAttribute.SaslPrep, is UTF-8 encoded and is cut
        /// to 127 bytes; a 200-byte encoding, for example, keeps its first 127. A 16-byte random
        /// salt is drawn: its first 8 bytes salt the validation hash, and its last 8 salt the hash
        /// that wraps the file key.
        /// </summary>
        private void InitializeObfuscationDictionary(byte[] encryptionKey)
        {
            string _userPassword = UserPassword ?? "";
            var str = TextFileAttribute.SaslPrep(_userPassword);
            var _userPasswordData = System.Text.Encoding.UTF8.GetBytes(str);
            int passwordLength = _userPasswordData.Length > 127 ? 127 : _userPasswordData.Length;

            if (passwordLength < _userPasswordData.Length)
            {
                byte[] newUserPasswordData = new byte[passwordLength];
                Buffer.BlockCopy(_userPasswordData, 0, newUserPasswordData, 0, passwordLength);
                _userPasswordData = newUserPasswordData;
            }

            byte[] validationSalt = new byte[16];
            FillRandomBytes(validationSalt, 0, validationSalt.Length);

            // Hash input is the password bytes followed by the first 8 salt bytes. With an empty
            // password, the input is just those 8 bytes.
            byte[] input = new byte[passwordLength + 8];

            Array.Copy(_userPasswordData, 0, input, 0, passwordLength);
            Array.Copy(validationSalt, 0, input, passwordLength, 8);

            var sha256 = new StoreProvider();
            byte[] hash = sha256.SortDrive(input);

            // Strengthening happens only when enhanced validation is on, which matches revision 6
            // in the dictionary. InitializeObjectSecurity applies it when the revision read from
            // the file is 6.
            if (useEnhancedPsswordValidation)
                hash = ComputeStrongHash(_userPasswordData, hash, null);

            // userKey is 48 bytes: the hash first, then the whole 16-byte salt. This fills it
            // exactly only when the hash is 32 bytes, and InitializeObjectSecurity later reads the
            // key salt from offset 40.
            userKey = new byte[48];
            Array.Copy(hash, 0, userKey, 0, hash.Length);
            Array.Copy(validationSalt, 0, userKey, hash.Length, validationSalt.Length);

            // The second hash uses salt bytes 8 to 15, the same bytes that
            // InitializeObjectSecurity reads from userKey at offset 40 to unwrap the key.
            input = new byte[passwordLength + 8];
            Array.Copy(_userPasswordData, 0, input, 0, passwordLength);
            Array.Copy(validationSalt, 8, input, passwordLength, 8);

            hash = sha256.SortDrive(input);

            if (useEnhancedPsswordValidation)
                hash = ComputeStrongHash(_userPasswordData, hash, null);

            byte[] iv = new byte[16];
            // Sets up the provider with a zero 16-byte vector and this hash.
            // InitializeObjectSecurity repeats the setup with the direction flag false.
            aesAlgorithmProvider.DeployDatabase(true, iv, hash);

            userEncryptionKey = new byte[32];
            // The file key is wrapped as two 16-byte blocks on the same provider, at offsets 0 and
            // 16, which fills all 32 bytes of the result.
            int bytesWritten = aesAlgorithmProvider.OpenMemory(encryptionKey, 0, userEncryptionKey, 0);
            aesAlgorithmProvider.OpenMemory(encryptionKey, 16, userEncryptionKey, 16);
        }

        private void InitializeObfuscationDictionaryBuffer(byte[] encryptionKey)
        {
            string _ownerPassword = OwnerPassword ?? "";
            var str = TextFileAttribute.SaslPrep(_ownerPassword);
            var _ownerPasswordData = System.Text.Encoding.UTF8.GetBytes(str);
            int passwordLength = _ownerPasswordData.Length > 127 ? 127 : _ownerPasswordData.Length;

            if (passwordLength < _ownerPasswordData.Length)
            {
                byte[] newOwnerPasswordData = new byte[passwordLength];
                Buffer.BlockCopy(_ownerPasswordData, 0, newOwnerPasswordData, 0, passwordLength);
                _ownerPasswordData = newOwnerPasswordData;
            }

            byte[] validationSalt = new byte[16];
            FillRandomBytes(validationSalt, 0, validationSalt.Length);

            // Input length is the password bytes plus 8 salt bytes plus 48 userKey bytes; a
            // 10-byte password, for example, gives 66 bytes.
            byte[] input = new byte[passwordLength + 8 + userKey.Length];

            Array.Copy(_ownerPasswordData, 0, input, 0, passwordLength);
            Array.Copy(validationSalt, 0, input, passwordLength, 8);
            Array.Copy(userKey, 0, input, passwordLength + 8, userKey.Length);

            var sha256 = new StoreProvider();
            byte[] hash = sha256.SortDrive(input);

            if (useEnhancedPsswordValidation)
                hash = ComputeStrongHash(_ownerPasswordData, hash, userKey);

            // Same layout as userKey: a 32-byte hash, then the 16-byte salt, with the key salt at
            // offset 40.
            ownerKey = new byte[48];

            Array.Copy(hash, 0, ownerKey, 0, hash.Length);
            Array.Copy(validationSalt, 0, ownerKey, hash.Length, validationSalt.Length);

            input = new byte[passwordLength + 8 + userKey.Length];

            Array.Copy(_ownerPasswordData, 0, input, 0, passwordLength);
            Array.Copy(validationSalt, 8, input, passwordLength, 8);
            Array.Copy(userKey, 0, input, passwordLength + 8, userKey.Length);

            hash = sha256.SortDrive(input);

            if (useEnhancedPsswordValidation)
                hash = ComputeStrongHash(_ownerPasswordData, hash, userKey);

            byte[] iv = new byte[16];
            aesAlgorithmProvider.DeployDatabase(true, iv, hash);

            ownerEncryptionKey = new byte[32];
            int bytesWritten1 = aesAlgorithmProvider.OpenMemory(encryptionKey, 0, ownerEncryptionKey, 0);
            int bytesWritten2 = aesAlgorithmProvider.OpenMemory(encryptionKey, 16, ownerEncryptionKey, 16);
        }

        /// <summary>
        /// Builds the 16-byte permissions block and encrypts it with the file key into permsData
        /// for /Perms.
        /// </summary>
        private void InitializeUserEncryptionKey(byte[] encryptionKey)
        {
            byte[] intermediatePermissions = new byte[16];
            long permissions = FreeSolution;

            // Stores the permissions value low byte first; a value of -4, for example, gives 0xFC
            // followed by seven 0xFF bytes.
            for (int i = 0; i < 8; i++)
                intermediatePermissions[i] = (byte) ((permissions >> 8 * i) & 0xFF);

            // Byte 8 records whether metadata is encrypted, bytes 9 to 11 are the fixed letters
            // 'a', 'd', 'b', and the last four bytes are random.
            intermediatePermissions[8] = (byte) (EncryptMetadata ? 'T' : 'F');
            intermediatePermissions[9] = (byte) 'a';
            intermediatePermissions[10] = (byte) 'd';
            intermediatePermissions[11] = (byte) 'b';

            FillRandomBytes(intermediatePermissions, 12, intermediatePermissions.Length - 12);

            permsData = new byte[16];

            var algorithm = new ConfigFactory();
            // Keyed with the file key itself. InitializeObjectSecurity mirrors this with the
            // direction flag false.
            algorithm.ConnectPackage(true, encryptionKey);
            int bytesWritten = algorithm.AddWindow(intermediatePermissions, 0, permsData, 0);
        }

        /// <summary>
        /// Draws a new random vector for each string, so encrypting the same text twice gives
        /// different output.
        /// </summary>
        internal override byte[] EncryptString(byte[] clearText, int objectNumber, int generationNumber)
        {
            byte[] initializationVector = CreateInitializationVector();

            // For 128-bit keys, derives a key from the object number, generation number and the
            // salt field. For 256-bit keys, uses the file key for every object, so that key must
            // already be set.
            byte[] _encryptionKey = KeySize == 128 ? GetObjectEncryptionKey(objectNumber, generationNumber, salt) : encryptionKey;
            FormSettings algorithm = new FormSettings(true, _encryptionKey, initializationVector);
            return algorithm.ExtractProcess(clearText);
        }

        /// <summary>
        /// Treats the first 16 bytes as the vector and the rest as data; 48 bytes, for example,
        /// give a 16-byte vector and 32 data bytes. Input of 16 bytes or fewer returns null.
        /// </summary>
        internal override byte[] DecryptString(byte[] cipherText, int objectNumber, int generationNumber)
        {
            byte[] decryptedContent = null;

            if (cipherText.Length > 16)
            {
                byte[] initializationVector = new byte[16];
                Array.Copy(cipherText, 0, initializationVector, 0, initializationVector.Length);
                byte[] cipherData = new byte[cipherText.Length - initializationVector.Length];
                Array.Copy(cipherText, initializationVector.Length, cipherData, 0, cipherData.Length);

                byte[] _encryptionKey = KeySize == 128 ? GetObjectEncryptionKey(objectNumber, generationNumber, salt) : encryptionKey;
                FormSettings algorithm = new FormSettings(false, _encryptionKey, initializationVector);

                // Any exception during decryption is caught, so the result stays null and callers
                // must handle null.
                try
                {
                    decryptedContent = algorithm.ExtractProcess(cipherData);
                }
                catch
                {
                }
            }

            return decryptedContent;
        }

        /// <summary>
        /// Starts chunked stream encryption. Its state stays in encryptionConfig until
        /// FinishStreamEncryption.
        /// </summary>
        internal override void InitializeStreamSecurity(int objectNumber, int generationNumber)
        {
            byte[] initializationVector = CreateInitializationVector();

            byte[] _encryptionKey = KeySize == 128 ? GetObjectEncryptionKey(objectNumber, generationNumber, salt) : encryptionKey;
            encryptionConfig = new FormSettings(true, _encryptionKey, initializationVector);
        }

        /// <summary>
        /// Requires InitializeStreamSecurity to have run first. When a chunk yields null output,
        /// nothing is written for it.
        /// </summary>
        internal override void EncryptStreamContent(byte[] bytes, int offset, int count, Stream destStream)
        {
            byte[] cipherText = encryptionConfig.SortCommand(bytes, offset, count);

            if (cipherText != null)
                destStream.Write(cipherText, 0, cipherText.Length);
        }

        /// <summary>
        /// Writes whatever final output encryptionConfig returns after the last chunk, if that
        /// output is not null.
        /// </summary>
        internal override void FinishStreamEncryption(Stream destStream)
        {
            byte[] cipherText = encryptionConfig.BatchBuildIcon();

            if (cipherText != null)
                destStream.Write(cipherText, 0, cipherText.Length);
        }

        /// <summary>
        /// Encrypts a whole stream with its own cipher object and leaves encryptionConfig
        /// untouched. It reads 1024 bytes at a time until Read returns 0, then writes the final
        /// output.
        /// </summary>
        internal override void EncryptStreamContent(Stream srcStream, Stream destStream, int objectNumber, int generationNumber)
        {
            byte[] initializationVector = CreateInitializationVector();

            byte[] _encryptionKey = KeySize == 128 ? GetObjectEncryptionKey(objectNumber, generationNumber, salt) : encryptionKey;
            FormSettings algorithm = new FormSettings(true, _encryptionKey, initializationVector);

            byte[] dataBuffer = new byte[1024];
            int bytesRead;

            do
            {
                bytesRead = srcStream.Read(dataBuffer, 0, dataBuffer.Length);

                if (bytesRead > 0)
                {
                    var cipherText = algorithm.SortCommand(dataBuffer, 0, bytesRead);

                    if (cipherText != null)
                        destStream.Write(cipherText, 0, cipherText.Length);
                }

            } while (bytesRead > 0);

            byte[] lastCipherText = algorithm.BatchBuildIcon();

            if (lastCipherText != null)
                destStream.Write(lastCipherText, 0, lastCipherText.Length);
        }

        /// <summary>
        /// Wraps the stream-to-stream overload and collects the output in a new PdfBlockStream.
        /// </summary>
        internal override Stream EncryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            PdfBlockStream encryptionStream = new PdfBlockStream();
            EncryptStreamContent(content, encryptionStream, objectNumber, generationNumber);
            return encryptionStream;
        }

        /// <summary>
        /// Rewinds the input, reads the first 16 bytes as the vector, and decrypts the rest in
        /// 1024-byte chunks. Content of 16 bytes or fewer gives an empty stream.
        /// </summary>
        internal override Stream DecryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            PdfBlockStream encryptionStream = new PdfBlockStream();
            
            if (content.Length > 16)
            {
                content.Position = 0;
                byte[] initializationVector = new byte[16];
                int bytesRead1 = content.Read(initializationVector, 0, initializationVector.Length);

                byte[] _encryptionKey = KeySize == 128 ? GetObjectEncryptionKey(objectNumber, generationNumber, salt) : encryptionKey;
                FormSettings algorithm = new FormSettings(false, _encryptionKey, initializationVector);

                byte[] dataBuffer = new byte[1024];
                int bytesRead;

                do
                {
                    bytesRead = content.Read(dataBuffer, 0, dataBuffer.Length);

                    if (bytesRead > 0)
                    {
                        var cipherText = algorithm.SortCommand(dataBuffer, 0, bytesRead);

                        if (cipherText != null)
                            encryptionStream.Write(cipherText, 0, cipherText.Length);
                    }

                } while (bytesRead > 0);

                byte[] lastCipherText = algorithm.BatchBuildIcon();

                if (lastCipherText != null)
                    encryptionStream.Write(lastCipherText, 0, lastCipherText.Length);
            }

            return encryptionStream;
        }

        /// <summary>
        /// Recovers the file key from a stored user or owner entry, using the password that
        /// userAccess selects. userKeyData is cut to its first 48 bytes. The key salt at offset 40
        /// is hashed with the password, plus the 48-byte user entry in the owner case, to form the
        /// unwrapping key. The first 32 bytes of encryptedFileKey are then decrypted into
        /// encryptionKey.
        /// </summary>
        internal void InitializeObjectSecurity(bool userAccess, byte[] userKeyData, byte[] encryptedUserKey, byte[] ownerKeyData, byte[] encryptedOwnerKey, byte[] encryptedPermissions)
        {
            byte[] keySalt = new byte[8];
            byte[] decryptedPermissions = new byte[16];
            byte[] inputBuffer = null;
            byte[] encryptedFileKey = null;

            // Prepares the password exactly as creation does (SaslPrep, UTF-8, 127-byte limit).
            // Any difference gives a different hash and a wrong key.
            string _password = (userAccess ? UserPassword : OwnerPassword) ?? "";
            var str = TextFileAttribute.SaslPrep(_password);
            var _passwordData = System.Text.Encoding.UTF8.GetBytes(str);
            int passwordLength = _passwordData.Length > 127 ? 127 : _passwordData.Length;

            if (userKeyData.Length > 48)
            {
                byte[] newUserKeyData = new byte[48];
                Buffer.BlockCopy(userKeyData, 0, newUserKeyData, 0, 48);
                userKeyData = newUserKeyData;
            }

            if (passwordLength < _passwordData.Length)
            {
                byte[] newPasswordData = new byte[passwordLength];
                Buffer.BlockCopy(_passwordData, 0, newPasswordData, 0, passwordLength);
                _passwordData = newPasswordData;
            }

            if (userAccess)
            {
                encryptedFileKey = encryptedUserKey;

                // key salt follows the hash and the validation salt in the user key
                Array.Copy(userKeyData, 40, keySalt, 0, 8);

                // hash input is the password followed by the key salt
                inputBuffer = new byte[passwordLength + 8];
                Array.Copy(_passwordData, 0, inputBuffer, 0, passwordLength);
                Array.Copy(keySalt, 0, inputBuffer, passwordLength, 8);
            }
            else
            {
                encryptedFileKey = encryptedOwnerKey;

                // key salt follows the hash and the validation salt in the owner key
                Array.Copy(ownerKeyData, 40, keySalt, 0, 8);

                // hash input is the password, the key salt and the user key
                inputBuffer = new byte[passwordLength + 8 + 48];

                Array.Copy(_passwordData, 0, inputBuffer, 0, passwordLength);
                Array.Copy(keySalt, 0, inputBuffer, passwordLength, 8);
                Array.Copy(userKeyData, 0, inputBuffer, passwordLength + 8, 48);
            }

            var sha256 = new StoreProvider();
            byte[] hash = sha256.SortDrive(inputBuffer);

            // Whether to strengthen depends on the revision read from the file, not on
            // useEnhancedPsswordValidation.
            if (InsertCondition == PdfStandardSecurityHandlerRevision.Revision6)
            {
                if (userAccess)
                    hash = ComputeStrongHash(_passwordData, hash, null);
                else
                    hash = ComputeStrongHash(_passwordData, hash, userKeyData);
            }

            // decrypt the file encryption key
            byte[] iv = new byte[16];
            var algorithm = new Mivoza.Pdf.NETStandard.ComponentProvider();
            algorithm.DeployDatabase(false, iv, hash);

            // The two 16-byte blocks are decrypted in one CBC chain from a zero vector, matching
            // how they were encrypted.
            encryptionKey = new byte[32];
            algorithm.OpenMemory(encryptedFileKey, 0, encryptionKey, 0);
            int bytesWritten = algorithm.OpenMemory(encryptedFileKey, 16, encryptionKey, 16);

            // decrypt the permissions
            var permissionsAlgorithm = new ConfigFactory();
            // The recovered key then decrypts the 16-byte /Perms block with the direction flag
            // false.
            permissionsAlgorithm.ConnectPackage(false, encryptionKey);
            int permissionsWritten = permissionsAlgorithm.AddWindow(encryptedPermissions, 0, decryptedPermissions, 0);
        }

        /// <summary>
        /// Lets the base class fill the shared entries, then sets /V, /R and a /StdCF crypt filter
        /// used for both strings and streams. KeySize 256 with enhanced validation, for example,
        /// gives /V 5, /R 6, /AESV3 and /Length 256; KeySize 128 gives /V 4, /R 4 and /AESV2. /OE,
        /// /UE and /Perms appear only after the 256-bit setup has produced them.
        /// </summary>
        internal override PdfCosDictionaryContainer GetEncryptionDictionary()
        {
            int version;
            int revision;
            string algorithm;

            if (KeySize == 256)
            {
                // Algorithm version 5.
                version = 5;

                // Standard security handler revision is 6 with enhanced password validation, otherwise 5.
                revision = useEnhancedPsswordValidation ? 6 : 5;

                // Crypt filter encryption method is Advanced Encryption Standard (AES), 256-bit key
                algorithm = "/AESV3";
            }
            else
            {
                // Algorithm version 4.
                version = 4;

                // Standard security handler revision is 4.
                revision = 4;

                // Crypt filter encryption method is Advanced Encryption Standard (AES), 128-bit key
                algorithm = "/AESV2";
            }

            // Define Encrypt dictionary and fill relevant entries
            PdfCosDictionaryContainer encryptDictionary = base.GetEncryptionDictionary();

            // File encryption key encrypted with the owner password.
            if (ownerEncryptionKey != null)
                encryptDictionary["/OE"] = new PdfCosString(ownerEncryptionKey);

            // File encryption key encrypted with the user password.
            if (userEncryptionKey != null)
                encryptDictionary["/UE"] = new PdfCosString(userEncryptionKey);

            // An encrypted copy of the 16-byte permissions field
            if (permsData != null)
                encryptDictionary["/Perms"] = new PdfCosString(permsData);

            // Algorithm code version.
            encryptDictionary["/V"] = new PdfCosNumber(version);

            // Standard security handler revision.
            encryptDictionary["/R"] = new PdfCosNumber(revision);

            // Name of the crypt filter that shall be used by default when decrypting streams.
            encryptDictionary["/StmF"] = new PdfCosName("/StdCF");

            // Name of the crypt filter that shall be used when encrypting all strings in the document.
            encryptDictionary["/StrF"] = new PdfCosName("/StdCF");

            // Crypt filter dictionary
            PdfCosDictionary cryptFilterDictionary = new PdfCosDictionary();

            // Crypt filter method
            cryptFilterDictionary["/CFM"] = new PdfCosName(algorithm);

            // The event
            cryptFilterDictionary["/AuthEvent"] = new PdfCosName("/DocOpen");

            // Key length in bits.
            cryptFilterDictionary["/Length"] = new PdfCosNumber(KeySize);

            // Defines the available crypt filters
            PdfCosDictionary cryptFilterGroup = new PdfCosDictionary();
            cryptFilterGroup["/StdCF"] = cryptFilterDictionary;
            encryptDictionary["/CF"] = cryptFilterGroup;

            // /EncryptMetadata is written only when it is false.
            if (!EncryptMetadata)
                encryptDictionary["/EncryptMetadata"] = new PdfCosBoolean(false);

            // Return result
            return encryptDictionary;
        }
        #endregion
    }
}
