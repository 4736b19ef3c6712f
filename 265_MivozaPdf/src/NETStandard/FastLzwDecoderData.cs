/*
 * Holds the LZW decoder's persistent state: the end flag, EarlyChange, code width and code
 * positions, a table of 8192 preallocated entries, and a 4097-byte buffer in which one decoded
 * string is assembled before it is written. LzwFilter.Init seeds these values and BeginDecode
 * copies the code positions into its working fields. Decode updates the entries and the buffer in
 * place through the array-returning properties.
 */
namespace Mivoza.Pdf.NETStandard
{
	internal class FastLzwDecoderData
	{
		private bool endOfData = false;
		private int earlyChange = 0;
		private int codeLength = 0;
		private int currentCode = 0;
		private int previousCode = 0;
		private int nextCode = 0;
		private PackageEventArgs[] entries = new PackageEventArgs[8192];
		private byte[] outputBuffer = new byte[4097];
		private int outputPosition = 0;
		private int outputLength = 0;

		internal FastLzwDecoderData()
		{
			// Every slot gets its own instance, so writes to the table never hit a null element.
			for (int i = 0; i < entries.Length; i++)
			{
                entries[i] = new PackageEventArgs();
			}
			outputBuffer = new byte[4097];
		}

		internal bool EndOfData
		{
			get { return endOfData; }
			set { endOfData = value; }
		}

		internal int EarlyChange
		{
			get { return earlyChange; }
			set { earlyChange = value; }
		}

		internal int CodeLength
		{
			get { return codeLength; }
			set { codeLength = value; }
		}

		internal int CurrentCode
		{
			get { return currentCode; }
			set { currentCode = value; }
		}

		internal int PreviousCode
		{
			get { return previousCode; }
			set { previousCode = value; }
		}

		internal int NextCode
		{
			get { return nextCode; }
			set { nextCode = value; }
		}

		/// <summary>
		/// The getter returns the array itself, so the decoder changes entries in place rather than
		/// replacing them.
		/// </summary>
		internal PackageEventArgs[] Entries
		{
			get { return entries; }
		}

		internal byte[] OutputBuffer
		{
			get { return outputBuffer; }
		}

		internal int OutputPosition
		{
			get { return outputPosition; }
			set { outputPosition = value; }
		}

		internal int OutputLength
		{
			get { return outputLength; }
			set { outputLength = value; }
		}
    }
}
