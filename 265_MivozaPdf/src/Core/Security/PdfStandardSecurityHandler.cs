/*
 * Implements the password side of the PDF standard security handler that its RC4 and AES
 * subclasses share. It turns user and owner passwords into the stored O and U values and the
 * document encryption key. It checks a supplied password against O and U read from a file, and
 * derives per-object keys. Files are opened through the static CreateSecurityHandler, which
 * validates the encryption dictionary, picks a subclass, fills its state and then authenticates.
 * The key steps share fields (padded password buffers, ownerKey, encryptionKey, the RC4 state and
 * MessageDigest), so Initialize must run its steps in order before any object key is derived.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NETStandard;
using System.Text;
using Mivoza.Pdf.Core.Exceptions;
using System.Security.Cryptography;
using System.IO;

namespace Mivoza.Pdf.Core.Security
{
    public abstract partial class PdfStandardSecurityHandler : PdfSecurityHandler
    {
        #region Members

        /// <summary>
        /// RC4 permutation filled by SetupRC4 and advanced by EncryptRC4; one array serves every
        /// RC4 step, so each EncryptRC4 call in this class is preceded by its own SetupRC4.
        /// </summary>
        protected byte[] stateRC4 = new byte[256];

        private bool encryptMetadata;
        private string userPassword;
        private string ownerPassword;
        private int keySize;
        private int revision;
        /// <summary>
        /// Permission flags as a bit set; each Enable/HighQuality property tests or toggles one
        /// bit, and SetupEncryptionKey hashes the low 32 bits.
        /// </summary>
        private long permissions;
        /// <summary>
        /// Byte length of per-object keys, set by AssignEncryptionKeyLength as the last step of
        /// Initialize; GetObjectEncryptionKey truncates its MD5 result to this length.
        /// </summary>
        private int objectKeyLength;

        /// <summary>
        /// MD5 digest used for all key derivation outside the 256-bit checks; Initialize and the
        /// owner check each create a new instance.
        /// </summary>
        internal Md5Digest MessageDigest;

        /// <summary>
        /// Fixed 32-byte table appended to passwords shorter than 32 bytes and used whole when a
        /// password is absent; ComputeUserKey also hashes or encrypts it to form U.
        /// </summary>
        private byte[] padding = { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
                                 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };

        /// <summary>
        /// Document key of keySize/8 bytes built by SetupEncryptionKey; it encrypts U and is the
        /// base of every object key.
        /// </summary>
        private byte[] encryptionKey;
        /// <summary>
        /// The O value: the RC4-encrypted padded user password, or the stored value copied in when
        /// reading a file.
        /// </summary>
        protected byte[] ownerKey = new byte[32];
        /// <summary>
        /// The U value; AuthenticateUserPassword compares its first 16 bytes in stronger mode and
        /// all 32 in 40-bit mode.
        /// </summary>
        protected byte[] userKey = new byte[32];
        /// <summary>
        /// Encoded user password from UserPassword, or the user password recovered by
        /// AuthenticateOwnerPassword; null makes PrepareOwnerAndUserPassword use the padding table.
        /// </summary>
        private byte[] userPasswordBytes;
        /// <summary>
        /// Owner password padded or truncated to exactly 32 bytes.
        /// </summary>
        private byte[] ownerPasswordBytes = new byte[32];
        /// <summary>
        /// User password padded or truncated to exactly 32 bytes; it is the RC4 plaintext for O and
        /// the first input of the document key hash.
        /// </summary>
        private byte[] userPasswordBuffer = new byte[32];

        #endregion

        #region Methods

        public PdfStandardSecurityHandler()
        {
            // Every bit set except the two lowest (0xFFFFFFFC as an unsigned 32-bit value), so
            // every permission starts allowed.
            permissions = 0xFFFFFFFC;
            userPassword = null;
            ownerPassword = null;
            keySize = 128;
            encryptMetadata = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting true raises a key size below 128 to 128; setting false leaves the size alone and
        /// makes SetupEncryptionKey append four 0xFF bytes to its hash input.
        /// </summary>
        public bool EncryptMetadata
        {
            get
            {
                return encryptMetadata;
            }
            set
            {
                encryptMetadata = value;
                if (encryptMetadata)
                {
                    if (keySize < 128)
                    {
                        keySize = 128;
                    }
                }
            }
        }

        /// <summary>
        /// The setter also encodes the password with PDFEncoding.PasswordEncoding; null clears the
        /// bytes so the padding table is used instead.
        /// </summary>
        public string UserPassword
        {
            get
            {
                return userPassword;
            }
            set
            {
                userPassword = value;
                userPasswordBytes = userPassword != null ? PDFEncoding.PasswordEncoding.GetBytes(userPassword) : null;
            }
        }

        /// <summary>
        /// Kept only as a string; it is encoded when PrepareOwnerAndUserPassword runs.
        /// </summary>
        public string OwnerPassword
        {
            get
            {
                return ownerPassword;
            }
            set
            {
                ownerPassword = value;
            }
        }

        /// <summary>
        /// In bits. Any size other than 40, or 40 with revision 3, takes the 50-round MD5 and
        /// 20-pass RC4 paths; 256 switches authentication to the SHA-based checks.
        /// </summary>
        public virtual int KeySize
        {
            get
            {
                return keySize;
            }
            set
            {
                keySize = value;
            }
        }


        public bool EnablePrint
        {
            get
            {
                return (permissions & 4) == 4;
            }
            set
            {
                if (value)
                {
                    permissions |= 4;
                }
                else
                {
                    // ~4 widens to a long with every other bit set, so only this one bit is
                    // cleared; the other permission setters work the same way.
                    permissions &= ~4;
                }
            }
        }

        public bool HighQualityPrint
        {
            get
            {
                return (permissions & 2048) == 2048;
            }
            set
            {
                if (value)
                {
                    permissions |= 2048;
                }
                else
                {
                    permissions &= ~2048;
                }
            }
        }

        public bool EnableDocumentChange
        {
            get
            {
                return (permissions & 8) == 8;
            }
            set
            {
                if (value)
                {
                    permissions |= 8;
                }
                else
                {
                    permissions &= ~8;
                }
            }
        }

        public bool EnableAnnotationsAndFieldsEdit
        {
            get
            {
                return (permissions & 32) == 32;
            }
            set
            {
                if (value)
                {
                    permissions |= 32;
                }
                else
                {
                    permissions &= ~32;
                }
            }
        }

        public bool EnableFormsFill
        {
            get
            {
                return (permissions & 256) == 256;
            }
            set
            {
                if (value)
                {
                    permissions |= 256;
                }
                else
                {
                    permissions &= ~256;
                }
            }
        }

        public bool EnableDocumentAssembly
        {
            get
            {
                return (permissions & 1024) == 1024;
            }
            set
            {
                if (value)
                {
                    permissions |= 1024;
                }
                else
                {
                    permissions &= ~1024;
                }
            }
        }

        public bool EnableContentExtraction
        {
            get
            {
                return (permissions & 16) == 16;
            }
            set
            {
                if (value)
                {
                    permissions |= 16;
                }
                else
                {
                    permissions &= ~16;
                }
            }
        }

        public bool EnableContentExtractionForAccessibility
        {
            get
            {
                return (permissions & 512) == 512;
            }
            set
            {
                if (value)
                {
                    permissions |= 512;
                }
                else
                {
                    permissions &= ~512;
                }
            }
        }

        /// <summary>
        /// Revision 3 forces the stronger MD5/RC4 rounds even for 40-bit keys; revision 6 adds
        /// ComputeStrongHash to the 256-bit checks.
        /// </summary>
        internal int Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
            }
        }

        internal bool DocumentEncrypted { get; set; }

        /// <summary>
        /// GetSecurityHandlerDictionary writes this back as a 32-bit signed number.
        /// </summary>
        internal long Permissions
        {
            get
            {
                return permissions;
            }
            set
            {
                permissions = value;
            }
        }

        #endregion

        #region PdfSecurityHandler Members

        internal override void Initialize()
        {
            // A null owner value means O is computed from the passwords instead of copied.
            Initialize(null);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Each step reads what the previous one wrote: padded buffers feed O, O feeds the document
        /// key hash, the key encrypts U, and the object-key length comes last. A non-null
        /// ownerValue is copied as O, which is how AuthenticateUserPassword rebuilds U from a
        /// file's own O.
        /// </summary>
        internal virtual void Initialize(byte[] ownerValue)
        {
            MessageDigest = new Md5Digest();
            PrepareOwnerAndUserPassword();
            ComputeOwnerKey(ownerValue);
            SetupEncryptionKey();
            ComputeUserKey();
            AssignEncryptionKeyLength();
        }

        /// <summary>
        /// Produces two 32-byte buffers: the first password bytes, up to 32, followed by the start
        /// of the padding table. Example: a 5-character ASCII password gives those 5 bytes and then
        /// the first 27 padding bytes.
        /// </summary>
        private void PrepareOwnerAndUserPassword()
        {
            if (userPasswordBytes == null)
            {
                Array.Copy(padding, 0, userPasswordBuffer, 0, 32);
            }
            else
            {
                Array.Copy(userPasswordBytes, 0, userPasswordBuffer, 0, Math.Min(userPasswordBytes.Length, 32));
                if (userPasswordBytes.Length < 32)
                {
                    Array.Copy(padding, 0, userPasswordBuffer, userPassword.Length, 32 - userPasswordBytes.Length);
                }
            }

            // An empty or missing owner password becomes the padding table alone.
            byte[] ownerPasswordBuffer = ownerPassword == null ? null : PDFEncoding.PasswordEncoding.GetBytes(ownerPassword);

            if (ownerPasswordBuffer == null || ownerPasswordBuffer.Length == 0)
            {
                Array.Copy(padding, 0, ownerPasswordBytes, 0, 32);
            }
            else
            {
                Array.Copy(ownerPasswordBuffer, 0, ownerPasswordBytes, 0, Math.Min(ownerPasswordBuffer.Length, 32));
                if (ownerPassword.Length < 32)
                {
                    Array.Copy(padding, 0, ownerPasswordBytes, ownerPassword.Length, 32 - ownerPassword.Length);
                }
            }
        }

        /// <summary>
        /// Builds O. With no stored value it MD5-hashes the padded owner password, rehashes 50
        /// times in stronger mode, takes the first keySize/8 bytes as an RC4 key and encrypts the
        /// padded user password. Stronger mode then re-encrypts 19 times with each key byte XORed
        /// with the pass number 1..19. Example: a 128-bit key gives a 16-byte RC4 key, and pass 3
        /// uses hash[j]^3.
        /// </summary>
        private void ComputeOwnerKey(byte[] ownerValue)
        {
            if (ownerValue == null)
            {
                byte[] ownerHash = MessageDigest.Hash(ownerPasswordBytes);

                // Stronger mode means any key size except 40, or a 40-bit key with revision 3; the
                // same test recurs in every key step and must stay identical across them.
                if (keySize != 40 || revision == 3)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        ownerHash = MessageDigest.Hash(ownerHash);
                    }
                }

                // keySize/8 must not exceed the 16-byte MD5 output; CreateSecurityHandler limits
                // non-256 sizes to 40..128 bits, i.e. 5..16 bytes.
                byte[] rc4Key = new byte[keySize / 8];
                Array.Copy(ownerHash, 0, rc4Key, 0, rc4Key.Length);

                SetupRC4(rc4Key, 0, rc4Key.Length);
                EncryptRC4(userPasswordBuffer, 0, ownerKey.Length, ownerKey);

                if (keySize != 40 || revision == 3)
                {
                    for (int i = 1; i < 20; i++)
                    {
                        for (int j = 0; j < rc4Key.Length; j++)
                        {
                            rc4Key[j] = (byte)(ownerHash[j] ^ i);
                        }

                        SetupRC4(rc4Key, 0, rc4Key.Length);
                        // In place: each output byte is written only after the input byte at the
                        // same index has been read.
                        EncryptRC4(ownerKey, 0, ownerKey.Length, ownerKey);
                    }
                }
            }
            else
            {
                // When reading a file the stored O is used, so the U computed next matches the
                // file's U only if the password is right.
                Array.Copy(ownerValue, 0, ownerKey, 0, ownerKey.Length);
            }
        }

        /// <summary>
        /// Document key: MD5 over the padded user password, O, the four permission bytes low byte
        /// first, the document ID, and four 0xFF bytes when metadata stays unencrypted. Stronger
        /// mode then rehashes 50 times before the first keySize/8 bytes are kept.
        /// </summary>
        private void SetupEncryptionKey()
        {
            int objectKeyLength = keySize / 8;
            encryptionKey = new byte[objectKeyLength];

            MemoryStream ms = new MemoryStream();
            ms.Write(userPasswordBuffer, 0, userPasswordBuffer.Length);
            ms.Write(ownerKey, 0, ownerKey.Length);

            // Example: permissions 0xFFFFFFFC are written as FC FF FF FF.
            long permissions = Permissions;
            byte[] permissionsBytes = new byte[4];
            permissionsBytes[0] = (byte)permissions;
            permissionsBytes[1] = (byte)((ulong)permissions >> 8);
            permissionsBytes[2] = (byte)((ulong)permissions >> 16);
            permissionsBytes[3] = (byte)((ulong)permissions >> 24);
            ms.Write(permissionsBytes, 0, 4);

            // When documentID is null it is simply left out of the hash.
            if (documentID != null)
            {
                ms.Write(documentID, 0, documentID.Length);
            }

            if (!encryptMetadata)
            {
                ms.WriteByte((byte)0xFF);
                ms.WriteByte((byte)0xFF);
                ms.WriteByte((byte)0xFF);
                ms.WriteByte((byte)0xFF);
            }

            byte[] encryptionKeyBytes = MessageDigest.Hash(ms.ToArray());

            if (keySize != 40 || revision == 3)
            {
                for (int i = 0; i < 50; i++)
                {
                    // Each round hashes only the first keySize/8 bytes of the previous digest.
                    encryptionKeyBytes = MessageDigest.Hash(encryptionKeyBytes, 0, objectKeyLength);
                    MessageDigest.Reset();
                }
            }

            Array.Copy(encryptionKeyBytes, 0, encryptionKey, 0, encryptionKey.Length);
        }

        /// <summary>
        /// Builds U. Stronger mode takes the MD5 of the padding table plus document ID (16 bytes)
        /// and RC4-encrypts it with the document key, then 19 more times with key bytes XORed with
        /// 1..19. 40-bit mode RC4-encrypts the whole padding table with the key, giving all 32
        /// bytes.
        /// </summary>
        private void ComputeUserKey()
        {
            if (keySize != 40 || revision == 3)
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(padding, 0, padding.Length);

                if (documentID != null)
                {
                    ms.Write(documentID, 0, documentID.Length);
                }

                byte[] hash = MessageDigest.Hash(ms.ToArray());
                Array.Copy(hash, 0, userKey, 0, 16);

                SetupRC4(encryptionKey, 0, encryptionKey.Length);
                EncryptRC4(userKey, 0, userKey.Length, userKey);

                for (int i = 1; i < 20; i++)
                {
                    for (int j = 0; j < encryptionKey.Length; j++)
                    {
                        // The hash array is reused as the per-pass key; only its first
                        // encryptionKey.Length bytes, at most 16, are set and used.
                        hash[j] = (byte)(encryptionKey[j] ^ i);
                    }

                    SetupRC4(hash, 0, encryptionKey.Length);
                    EncryptRC4(userKey, 0, 16, userKey);
                }

                // Bytes 16..31 get fresh random values on every call; the comparison in
                // AuthenticateUserPassword stops at 16 bytes in this mode.
                byte[] randomBytes = new byte[16];
                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(randomBytes);
                }
                Array.Copy(randomBytes, 0, userKey, 16, 16);
            }
            else
            {
                SetupRC4(encryptionKey, 0, encryptionKey.Length);
                EncryptRC4(padding, 0, padding.Length, userKey);
            }
        }

        /// <summary>
        /// Per-object key length is 16 bytes for 128-bit keys, otherwise keySize/8 + 5 capped at
        /// 16. Example: 40 bits gives 5 + 5 = 10 bytes; 96 bits gives min(17, 16) = 16.
        /// </summary>
        private void AssignEncryptionKeyLength()
        {
            if (keySize == 128)
            {
                objectKeyLength = 16;
            }
            else
            {
                objectKeyLength = System.Math.Min(keySize / 8 + 5, 16);
            }
        }

        /// <summary>
        /// Hashes with MD5 the document key, the three low bytes of the object number and the two
        /// low bytes of the generation (low byte first), plus an optional salt, then truncates to
        /// objectKeyLength. Example: object 0x012345 with generation 0 appends 45 23 01 00 00.
        /// Initialize must have run first, since it sets objectKeyLength.
        /// </summary>
        protected byte[] GetObjectEncryptionKey(int objectID, int generationNumber, byte[] salt)
        {
            byte[] einfo = new byte[5];
            einfo[0] = (byte)objectID;
            einfo[1] = (byte)(objectID >> 8);
            einfo[2] = (byte)(objectID >> 16);
            einfo[3] = (byte)(generationNumber);
            einfo[4] = (byte)(generationNumber >> 8);
            MemoryStream ms = new MemoryStream();
            ms.Write(encryptionKey, 0, encryptionKey.Length);
            ms.Write(einfo, 0, einfo.Length);

            if (salt != null)
            {
                ms.Write(salt, 0, salt.Length);
            }

            byte[] inputBuffer = MessageDigest.Hash(ms.ToArray());
            byte[] buffer = new byte[objectKeyLength];


            Array.Copy(inputBuffer, 0, buffer, 0, objectKeyLength);
            return buffer;
        }

        /// <summary>
        /// RC4 key schedule over length key bytes starting at offset, cycling the key when it is
        /// shorter than 256 bytes; stateRC4 is fully reset, so later output depends only on this
        /// key.
        /// </summary>
        protected void SetupRC4(byte[] key, int offset, int length)
        {
            int j = 0, i = 0;
            for (int c = 0; c < 256; c++)
            {
                stateRC4[c] = (byte)c;
            }

            for (int c = 0; c < 256; c++)
            {
                i = (key[j + offset] + stateRC4[c] + i) & 255;
                byte t = stateRC4[c];
                stateRC4[c] = stateRC4[i];
                stateRC4[i] = t;
                j = (j + 1) % length;
            }
        }

        /// <summary>
        /// XORs the RC4 keystream over dataIn[offset..offset+length) into dataOut from index 0. The
        /// counters restart at zero on each call while stateRC4 stays permuted, so each setup feeds
        /// exactly one call. Passing the same array with offset 0 encrypts in place.
        /// </summary>
        protected void EncryptRC4(byte[] dataIn, int offset, int length, byte[] dataOut)
        {
            length += offset;
            int ii = 0, i = 0;
            for (int o = offset; o < length; o++)
            {
                i = (i + 1) & 255;
                ii = (stateRC4[i] + ii) & 255;
                byte t = stateRC4[i];
                stateRC4[i] = stateRC4[ii];
                stateRC4[ii] = t;
                int encryptIndex = (stateRC4[i] + stateRC4[ii]) & 255;
                dataOut[o - offset] = (byte)(dataIn[o] ^ stateRC4[encryptIndex]);
            }
        }

        /// <summary>
        /// For 256-bit keys, U holds a 32-byte hash, an 8-byte validation salt at 32 and an 8-byte
        /// key salt at 40. The password is SASLprep-normalised, UTF-8 encoded, cut to 127 bytes,
        /// SHA-256-hashed with the validation salt and compared with U's first 32 bytes. Other
        /// sizes rebuild U through Initialize from the file's O and compare bytes.
        /// </summary>
        internal bool AuthenticateUserPassword(byte[] uValue, byte[] oValue)
        {
            bool authenticated = true;

            if (keySize == 256)
            {
                byte[] validationSalt = new byte[8];
                byte[] keySalt = new byte[8];
                Array.Copy(uValue, 32, validationSalt, 0, 8);
                Array.Copy(uValue, 40, keySalt, 0, 8);

                // A null password is tested as the empty password.
                string passwordString = userPassword ?? string.Empty;

                String saslprepPwd = PasswordPreprocessing.SaslPrep(passwordString);

                Byte[] validationPasswordBytes = Encoding.UTF8.GetBytes(saslprepPwd);
                // Example: a 200-byte encoding is cut to its first 127 bytes.
                int saslprepValidationPasswordLength = validationPasswordBytes.Length > 127 ? 127 : validationPasswordBytes.Length;

                byte[] validationData = new byte[saslprepValidationPasswordLength + 8];

                Array.Copy(validationPasswordBytes, 0, validationData, 0, saslprepValidationPasswordLength);
                Array.Copy(validationSalt, 0, validationData, saslprepValidationPasswordLength, 8);

                Sha256Digest containerSHA = new Sha256Digest();
                byte[] validationSaltHash = containerSHA.Hash(validationData);

                // Revision 6 feeds the single SHA-256 result into ComputeStrongHash with the same
                // truncated password and no U.
                if (revision == 6)
                {
                    if (saslprepValidationPasswordLength < validationPasswordBytes.Length)
                    {
                        byte[] validationPasswordBytesSaslprep = new byte[saslprepValidationPasswordLength];
                        System.Buffer.BlockCopy(validationPasswordBytes, 0, validationPasswordBytesSaslprep, 0, saslprepValidationPasswordLength);
                        validationPasswordBytes = validationPasswordBytesSaslprep;
                    }

                    validationSaltHash = ComputeStrongHash(validationPasswordBytes, validationSaltHash, null);
                }

                for (int i = 0; i < 32; i++)
                {
                    if (uValue[i] != validationSaltHash[i])
                    {
                        authenticated = false;
                        break;
                    }
                }
            }
            else
            {
                // Re-runs the whole key chain, so a successful check leaves encryptionKey and
                // objectKeyLength ready for object keys.
                Initialize(oValue);
                // Stronger mode compares 16 bytes because U's bytes 16..31 are arbitrary; 40-bit
                // mode compares all 32.
                int length = keySize != 40 || revision == 3 ? 16 : 32;
                for (int i = 0; i < length; i++)
                {
                    if (uValue[i] != userKey[i])
                    {
                        authenticated = false;
                        break;
                    }
                }
            }
            return authenticated;
        }

        /// <summary>
        /// For 256-bit keys this mirrors the user check, but the salts come from O and the hash
        /// input also includes U's first 48 bytes. For other sizes it recovers the user password
        /// from O with the owner RC4 key derived from the supplied password, installs it and runs
        /// the user check.
        /// </summary>
        internal bool AuthenticateOwnerPassword(byte[] uValue, byte[] oValue)
        {
            if (keySize == 256)
            {
                byte[] validationSalt = new byte[8];
                byte[] keySalt = new byte[8];
                Array.Copy(oValue, 32, validationSalt, 0, 8);
                Array.Copy(oValue, 40, keySalt, 0, 8);

                string passwordString = ownerPassword ?? string.Empty;

                String saslprepPwd = PasswordPreprocessing.SaslPrep(passwordString);

                Byte[] validationPasswordBytes = Encoding.UTF8.GetBytes(saslprepPwd);
                int saslprepValidationPasswordLength = validationPasswordBytes.Length > 127 ? 127 : validationPasswordBytes.Length;

                // Password, 8-byte salt, 48 bytes of U; for 256-bit keys CreateSecurityHandler has
                // already required U to be at least 48 bytes long.
                byte[] validationData = new byte[saslprepValidationPasswordLength + 8 + 48];

                Array.Copy(validationPasswordBytes, 0, validationData, 0, saslprepValidationPasswordLength);
                Array.Copy(validationSalt, 0, validationData, saslprepValidationPasswordLength, 8);
                Array.Copy(uValue, 0, validationData, saslprepValidationPasswordLength + 8, 48);

                Sha256Digest containerSHA = new Sha256Digest();
                var validationSaltHash = containerSHA.Hash(validationData);

                if (revision == 6)
                {
                    // ComputeStrongHash appends u in full, so it is cut to exactly 48 bytes.
                    if (uValue.Length > 48)
                    {
                        byte[] fullUValue = new byte[48];
                        System.Buffer.BlockCopy(uValue, 0, fullUValue, 0, 48);
                        uValue = fullUValue;
                    }

                    if (saslprepValidationPasswordLength < validationPasswordBytes.Length)
                    {
                        byte[] validationPasswordBytesSaslprep = new byte[saslprepValidationPasswordLength];
                        System.Buffer.BlockCopy(validationPasswordBytes, 0, validationPasswordBytesSaslprep, 0, saslprepValidationPasswordLength);
                        validationPasswordBytes = validationPasswordBytesSaslprep;
                    }

                    validationSaltHash = ComputeStrongHash(validationPasswordBytes, validationSaltHash, uValue);
                }

                var authenticated = true;
                for (int i = 0; i < 32; i++)
                {
                    if (oValue[i] != validationSaltHash[i])
                    {
                        authenticated = false;
                        break;
                    }
                }

                return authenticated;
            }
            else
            {
                // The owner password string drives ownerPasswordBytes here, while
                // userPasswordBytes is replaced a few steps later.
                MessageDigest = new Md5Digest();
                PrepareOwnerAndUserPassword();

                byte[] encrypted = MessageDigest.Hash(ownerPasswordBytes);

                if (keySize != 40 || revision == 3)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        encrypted = MessageDigest.Hash(encrypted);
                    }
                }

                byte[] decryptedPassword = new byte[keySize / 8];
                Array.Copy(encrypted, 0, decryptedPassword, 0, decryptedPassword.Length);

                byte[] decryptedUserPassword = new byte[32];

                if (keySize == 40 && revision != 3)
                {
                    SetupRC4(decryptedPassword, 0, decryptedPassword.Length);
                    EncryptRC4(oValue, 0, decryptedUserPassword.Length, decryptedUserPassword);
                }
                else
                {
                    Array.Copy(oValue, 0, decryptedUserPassword, 0, decryptedUserPassword.Length);

                    // Passes 19 down to 0 undo the 20 encryptions of ComputeOwnerKey in reverse;
                    // pass 0 XORs with 0 and so uses the unmodified hash bytes, like the first
                    // encryption.
                    for (int i = 19; i >= 0; i--)
                    {
                        for (int ii = 0; ii < decryptedPassword.Length; ii++)
                        {
                            decryptedPassword[ii] = (byte)(encrypted[ii] ^ i);
                        }

                        SetupRC4(decryptedPassword, 0, decryptedPassword.Length);
                        EncryptRC4(decryptedUserPassword, 0, decryptedUserPassword.Length, decryptedUserPassword);
                    }
                }

                // Exactly 32 bytes, so PrepareOwnerAndUserPassword copies it without padding and
                // the user check rebuilds U from this recovered password.
                userPasswordBytes = decryptedUserPassword;

                return AuthenticateUserPassword(uValue, oValue);
            }
        }

        /// <summary>
        /// Each round builds 64 copies of password + k (+ u) and AES-encrypts them in 16-byte
        /// blocks, with k's first 16 bytes as key and next 16 as IV. The first 16 output bytes,
        /// summed mod 3, pick SHA-256, SHA-384 or SHA-512 to give the next k. The input is always a
        /// multiple of 16 bytes, being 64 copies of one unit. Example: 5-byte password, 32-byte k,
        /// no u gives 37 × 64 = 2368 bytes, 148 blocks.
        /// </summary>
        protected byte[] ComputeStrongHash(byte[] password, byte[] k, byte[] u)
        {
            DigestBase[] hash = new DigestBase[3];

            hash[0] = new Sha256Digest();
            hash[1] = new Sha2Digest(384);
            hash[2] = new Sha2Digest(512);

            byte[] tempBytes = new byte[65536];
            byte[] key = new byte[16];
            byte[] iv = new byte[16];

            int offset = 0;
            int highestByte = 1;
            byte[] data = new byte[65536];
            // At least 64 rounds run; after that the loop continues while the last encrypted byte
            // exceeds i - 32. Example: if that byte is 40 it stops at i = 72. The first test
            // short-circuits, so data is not read while highestByte still holds its initial 1.
            for (int i = 0; i < 64 || i - 32 < data[highestByte - 1]; i++)
            {
                offset = 0;
                for (int j = 0; j < 64; j++)
                {
                    Buffer.BlockCopy(password, 0, tempBytes, offset, password.Length);
                    offset += password.Length;
                    Buffer.BlockCopy(k, 0, tempBytes, offset, k.Length);
                    offset += k.Length;

                    if (u != null)
                    {
                        Buffer.BlockCopy(u, 0, tempBytes, offset, u.Length);
                        offset += u.Length;
                    }
                }
                highestByte = offset;
                // Only k's first 32 bytes serve as key and IV, even when k is 48 or 64 bytes long;
                // the full k is still repeated in the input.
                Buffer.BlockCopy(k, 0, key, 0, 16);
                Buffer.BlockCopy(k, 16, iv, 0, 16);
                AesHelper cch = new AesHelper();
                cch.Initialize(true, iv, key);

                offset = 0;
                while (offset < highestByte)
                {
                    cch.Transform(tempBytes, offset, data, offset);
                    offset += 16;
                }
                int bytesRemainder = 0;
                for (int byteIndex = 0; byteIndex < 16; byteIndex++)
                {
                    // Summing byte residues mod 3 equals the first 16 bytes read as one big number
                    // mod 3, since 256 leaves remainder 1 when divided by 3. Example: bytes 5 and
                    // 7 with the rest zero give (2 + 1) mod 3 = 0, so SHA-256.
                    bytesRemainder %= 3;
                    bytesRemainder += data[byteIndex] % 3;
                    bytesRemainder %= 3;
                }

                k = hash[bytesRemainder].Hash(data, 0, highestByte);
            }

            // SHA-384 or SHA-512 results are cut to the 32 bytes compared against U and O.
            if (k.Length > 32)
            {
                byte[] fullK = new byte[32];
                Buffer.BlockCopy(k, 0, fullK, 0, 32);
                k = fullK;
            }

            return k;
        }

        #endregion

        internal override byte[] Decrypt(byte[] data, int objectId, int objectGeneration)
        {
            return data;
        }

        internal override byte[] Encrypt(byte[] data, int objectId, int objectGeneration)
        {
            return data;
        }

        internal override Stream Decrypt(Stream data, int objectId, int objectGeneration)
        {
            return null;
        }

        internal override Stream Encrypt(Stream data, int objectId, int objectGeneration)
        {
            return null;
        }

        /// <summary>
        /// Writes keySize as /Length and the permissions as a 32-bit signed /P: the default
        /// 0xFFFFFFFC becomes -4.
        /// </summary>
        internal override PdfCosDictionaryContainer GetSecurityHandlerDictionary()
        {
            return new PdfCosDictionaryContainer()
            {
                [PdfNames.Filter] = PdfNames.Standard,
                [PdfNames.Length] = new PdfCosNumber(keySize),
                [PdfNames.O] = new PdfCosString(ownerKey),
                [PdfNames.U] = new PdfCosString(userKey),
                [PdfNames.P] = new PdfCosNumber((int)Permissions)
            };
        }

        /// <summary>
        /// With no encryption dictionary a pass-through handler is returned. Otherwise the password
        /// is tried as user, then as owner, and if both fail it throws. For 256-bit keys the AES
        /// handler then derives its file key, told which role succeeded.
        /// </summary>
        internal static PdfSecurityHandler CreateSecurityHandler(PdfCosDictionary encryptDictionary, byte[] id, string password)
        {
            if (encryptDictionary is null)
            {
                return new PdfNoOpSecurityHandler();
            }

            var securityHandler = CreateSecurityHandler(encryptDictionary, id, password, out byte[] uValueData, out byte[] oValueData, out byte[] ueData, out byte[] oeData, out byte[] permsData);

            // The same string was stored as both user and owner password, so one input is tried in
            // both roles.
            var isUser = securityHandler.AuthenticateUserPassword(uValueData, oValueData);
            if (!isUser)
            {
                if (!securityHandler.AuthenticateOwnerPassword(uValueData, oValueData))
                {
                    throw new PdfInvalidPasswordException("Can not decrypt pdf file. Invalid password.");
                }
            }

            if (securityHandler.KeySize == 256)
            {
                (securityHandler as PdfAesSecurityHandler).SetupAesEncryptionKey(isUser, uValueData, ueData, oValueData, oeData, permsData);
            }

            return securityHandler;
        }

        /// <summary>
        /// Validates the dictionary and builds a handler that is not yet authenticated, returning
        /// the raw U, O, UE, OE and Perms strings to the caller. Accepted V/R pairs are 1/2, 1/3,
        /// 2/2, 2/3, 4/4, 5/5 and 5/6. V4 and V5 need the /CF entry named by /StmF; its /CFM
        /// selects AES for AESV2 or AESV3 and RC4 for anything else. Lower versions always use RC4.
        /// </summary>
        internal static PdfStandardSecurityHandler CreateSecurityHandler(PdfCosDictionary encryptDictionary, byte[] id, string password, out byte[] uValueData, out byte[] oValueData, out byte[] ueData, out byte[] oeData, out byte[] permsData)
        {
            var filter = encryptDictionary.GetNameValue("/Filter", "");

            if (filter != "/Standard")
            {
                throw new PdfEncryptionException("Unknown encryption filter.");
            }

            var versionNumber = encryptDictionary.GetIntegerValue("/V", -1);
            var rValueNumber = encryptDictionary.GetIntegerValue("/R", -1);

            if ((versionNumber != 1 || rValueNumber != 2)
                && (versionNumber != 1 || rValueNumber != 3)
                && (versionNumber != 2 || rValueNumber != 3)
                && (versionNumber != 2 || rValueNumber != 2)
                && (versionNumber != 5 || rValueNumber != 5)
                && (versionNumber != 5 || rValueNumber != 6)
                && (versionNumber != 4 || rValueNumber != 4))
            {
                throw new PdfEncryptionException("Unknown encryption algorithm.");
            }

            // /P defaults to -1, all bits set; /Length defaults to -1, which the key-size check
            // rejects unless V is 1.
            long permissions = (long)encryptDictionary.GetNumberValue("/P", -1);
            int length = encryptDictionary.GetIntegerValue("/Length", -1);

            uValueData = encryptDictionary.GetStringValue("/U", null);

            if (uValueData is null)
            {
                throw new PdfEncryptionException("/U key is mising.");
            }

            oValueData = encryptDictionary.GetStringValue("/O", null);

            if (oValueData is null)
            {
                throw new PdfEncryptionException("/O key is mising.");
            }

            // Optional; only the 256-bit AES setup reads them.
            ueData = encryptDictionary.GetStringValue("/UE", null);
            oeData = encryptDictionary.GetStringValue("/OE", null);
            permsData = encryptDictionary.GetStringValue("/Perms", null);

            PdfStandardSecurityHandler securityHandler = null;

            if (((versionNumber == 4 && rValueNumber == 4) || (versionNumber == 5 && rValueNumber == 6) || (versionNumber == 5 && rValueNumber == 5)))
            {
                var standardCryptFilterName = encryptDictionary.GetNameValue("/StmF", "");

                var CFDictionary = encryptDictionary[PdfNames.CF] as PdfCosDictionary;

                if (CFDictionary != null)
                {
                    var StdCFDictionary = CFDictionary[standardCryptFilterName] as PdfCosDictionary;

                    if (StdCFDictionary != null)
                    {
                        var filter_CFM = StdCFDictionary.GetNameValue("/CFM", "");

                        if (filter_CFM == "/AESV2" || filter_CFM == "/AESV3")
                        {
                            securityHandler = new PdfAesSecurityHandler();

                            if (rValueNumber == 6)
                            {
                                (securityHandler as PdfAesSecurityHandler).UseEnhancedPasswordValidation = true;
                            }
                        }
                        else
                        {
                            securityHandler = new PdfRc4SecurityHandler();
                        }
                    }
                }

                // Reached when /CF, or the entry named by /StmF, is missing or not a dictionary.
                if (securityHandler is null)
                {
                    throw new PdfEncryptionException("Unknown encryption algorithm.");
                }

                // Must come before KeySize below: this setter may raise the key size to 128, and
                // the later assignment from /Length must win.
                securityHandler.EncryptMetadata = encryptDictionary.GetBooleanValue("/EncryptMetadata", true);
            }
            else
            {
                securityHandler = new PdfRc4SecurityHandler();
            }


            securityHandler.Permissions = permissions;
            securityHandler.Revision = rValueNumber;
            securityHandler.UserPassword = password;
            securityHandler.OwnerPassword = password;
            securityHandler.InitialKey = id;

            // V1 fixes 40 bits whatever /Length says.
            if (versionNumber == 1)
            {
                securityHandler.KeySize = 40;
            }
            else
            {
                securityHandler.KeySize = length;
            }

            int handlerKeySize = securityHandler.KeySize;
            // Accepts 256, or 40..128 bits, which keeps keySize/8 within the 16-byte MD5 output
            // the RC4 paths slice.
            if (handlerKeySize != 256 && (handlerKeySize < 40 || handlerKeySize > 128))
            {
                throw new PdfEncryptionException("Unsupported encryption key length.");
            }

            // 256-bit U and O carry 32 hash bytes plus two 8-byte salts, hence 48; the older forms
            // carry 32.
            int requiredValueLength = handlerKeySize == 256 ? 48 : 32;
            if (uValueData.Length < requiredValueLength || oValueData.Length < requiredValueLength)
            {
                throw new PdfEncryptionException("Invalid /U or /O value length.");
            }

            return securityHandler;
        }
    }
}
