using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Security
{
    /// <summary>
    /// Represents an RC4 security handler.
    /// </summary>
    public partial class PdfRc4SecurityHandler : PdfStandardSecurityHandler
    {
        #region State

        /// <summary>
        /// Keystream position for the incremental stream path; it is reset in
        /// InitializeStreamSecurity.
        /// </summary>
        private int rc4_i;
        private int rc4_j;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of PdfRc4SecurityHandler.
        /// </summary>
        public PdfRc4SecurityHandler() : base()
        {
            KeySize = 128;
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
                // Sizes must be multiples of 8 from 40 to 128; for example, 44 and 136 throw.
                if (value < 40 || value > 128 || value % 8 != 0)
                    throw new ArgumentOutOfRangeException(nameof(KeySize), "Valid values for KeySize property are 40, 48, 56, 64, 72, 80, 88, 96, 104, 112, 120 and 128.");

                // Unencrypted metadata needs V4, so 40-bit keys are refused. Setting
                // EncryptMetadata after KeySize is not checked here.
                if (!EncryptMetadata && value == 40)
                    throw new ArgumentOutOfRangeException(nameof(KeySize), "When EncryptMetadata is false the only valid value for KeySize property is 128.");

                base.KeySize = value;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// RC4 is symmetric, so this one routine both encrypts and decrypts. It consumes stateRC4,
        /// so SetupRC4 must run first.
        /// </summary>
        private void Encrypt(Stream sourceBytes, Stream targetBytes)
        {
            int i = 0;
            int j = 0;

            int data;
            while ((data = sourceBytes.ReadByte()) != -1)
            {
                // i and j are local, so each call restarts the keystream counters from 0 while
                // continuing on the current permutation.
                i = ++i & 255;
                j = stateRC4[i] + j & 255;

                byte temp = stateRC4[i];
                stateRC4[i] = stateRC4[j];
                stateRC4[j] = temp;

                data ^= stateRC4[stateRC4[i] + stateRC4[j] & 255];
                targetBytes.WriteByte((byte) data);
            }
        }

        private PdfStream Encrypt(Stream sourceBytes)
        {
            PdfBlockStream encryptedStream = new PdfBlockStream();
            Encrypt(sourceBytes, encryptedStream);

            return encryptedStream;
        }

        #endregion

        #region Internal Methods

        internal override byte[] EncryptString(byte[] clearText, int objectNumber, int generationNumber)
        {
            byte[] _encryptionKey = GetObjectEncryptionKey(objectNumber, generationNumber, null);
            SetupRC4(_encryptionKey, 0, _encryptionKey.Length);

            byte[] encryptedBytes = new byte[clearText.Length];
            EncryptRC4(clearText, 0, clearText.Length, encryptedBytes);

            return encryptedBytes;
        }

        internal override byte[] DecryptString(byte[] cipherText, int objectNumber, int generationNumber)
        {
            byte[] _encryptionKey = GetObjectEncryptionKey(objectNumber, generationNumber, null);
            SetupRC4(_encryptionKey, 0, _encryptionKey.Length);

            byte[] decryptedBytes = new byte[cipherText.Length];
            EncryptRC4(cipherText, 0, cipherText.Length, decryptedBytes);

            return decryptedBytes;
        }

        internal override void InitializeStreamSecurity(int objectNumber, int generationNumber)
        {
            byte[] _encryptionKey = GetObjectEncryptionKey(objectNumber, generationNumber, null);
            SetupRC4(_encryptionKey, 0, _encryptionKey.Length);

            rc4_i = 0;
            rc4_j = 0;
        }

        /// <summary>
        /// Continues the keystream across chunks, so the chunks must arrive in order after
        /// InitializeStreamSecurity.
        /// </summary>
        internal override void EncryptStreamContent(byte[] bytes, int offset, int count, Stream destStream)
        {
            byte[] cipherText = new byte[count];

            for (int i = 0; i < count; i++)
            {
                rc4_i = ++rc4_i & 255;
                rc4_j = stateRC4[rc4_i] + rc4_j & 255;
                byte temp = stateRC4[rc4_i];
                stateRC4[rc4_i] = stateRC4[rc4_j];
                stateRC4[rc4_j] = temp;
                cipherText[i] = (byte) (bytes[offset + i] ^ stateRC4[(stateRC4[rc4_i] + stateRC4[rc4_j] & 255)]);
            }

            destStream.Write(cipherText, 0, count);
        }

        /// <summary>
        /// RC4 has no padding, so there is nothing to flush.
        /// </summary>
        internal override void FinishStreamEncryption(Stream destStream)
        {
        }

        internal override void EncryptStreamContent(Stream srcStream, Stream destStream, int objectNumber, int generationNumber)
        {
            byte[] _encryptionKey = GetObjectEncryptionKey(objectNumber, generationNumber, null);
            SetupRC4(_encryptionKey, 0, _encryptionKey.Length);
            Encrypt(srcStream, destStream);
        }

        internal override Stream EncryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            byte[] _encryptionKey = GetObjectEncryptionKey(objectNumber, generationNumber, null);
            SetupRC4(_encryptionKey, 0, _encryptionKey.Length);
            return Encrypt(content);
        }
        internal override Stream DecryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            byte[] _encryptionKey = GetObjectEncryptionKey(objectNumber, generationNumber, null);
            SetupRC4(_encryptionKey, 0, _encryptionKey.Length);
            return Encrypt(content);
        }

        internal override PdfCosDictionaryContainer GetEncryptionDictionary()
        {
            int keyLenght = KeySize;

            // Standard security handler revision.
            int revision;

            // Algorithm version.
            int language;

            // When metadata is not encrypted, V4/R4 takes precedence over the key length.
            if (!EncryptMetadata)
            {
                language = 4;
                revision = 4;
            }
            else if (KeySize == 40)
            {
                // Algorithm for encryption is RC4, 40-bit key
                language = 1;

                // Standard security handler revision is 2.
                revision = 2;
            }
            else
            {
                // Algorithm for encryption is RC4, greater than 40-bit key
                language = 2;

                // Standard security handler revision is 3.
                revision = 3;
            }

            // Define Encrypt dictionary and fill relevant entries
            PdfCosDictionaryContainer encryptDictionary = base.GetEncryptionDictionary();

            // 32-byte password hash for owner.
            encryptDictionary["/O"] = new PdfCosString(ownerKey);

            // 32-byte password hash for user.
            encryptDictionary["/U"] = new PdfCosString(userKey);

            // Unsigned 32-bit integer containing flags specifying which operations shall be permitted when the document is opened with user access.
            encryptDictionary["/P"] = new PdfCosNumber((int) FreeSolution);

            // Algorithm code.
            encryptDictionary["/V"] = new PdfCosNumber(language);

            // Standard security handler revision.
            encryptDictionary["/R"] = new PdfCosNumber(revision);

            // If /V in file encryption dictionary is 4, algorithms shall be specified in the CF, StmF, StrF and EFF entries
            if ((language == 4) && (revision == 4))
            {
                // Name of the crypt filter that shall be used by default when decrypting streams.
                encryptDictionary["/StmF"] = new PdfCosName("/StdCF");

                // Name of the crypt filter that shall be used when encrypting all strings in the document.
                encryptDictionary["/StrF"] = new PdfCosName("/StdCF");

                // Crypt filter dictionary
                PdfCosDictionary cryptFilterDictionary = new PdfCosDictionary();

                // RC4 encryption method;
                cryptFilterDictionary["/CFM"] = new PdfCosName("/V2");

                // The event
                cryptFilterDictionary["/AuthEvent"] = new PdfCosName("/DocOpen");

                // Key length in bits.
                cryptFilterDictionary["/Length"] = new PdfCosNumber(keyLenght);

                // Defines the available crypt filters
                PdfCosDictionary cryptFilterGroup = new PdfCosDictionary();
                cryptFilterGroup["/StdCF"] = cryptFilterDictionary;
                encryptDictionary["/CF"] = cryptFilterGroup;

                if (!EncryptMetadata)
                    encryptDictionary["/EncryptMetadata"] = new PdfCosBoolean(false);
            }

            // Return result
            return encryptDictionary;
        }
        #endregion
    }
}
