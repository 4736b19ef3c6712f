/*
 * Moves data through a ZlibCodec in one direction between caller arrays and an underlying stream.
 * The direction is fixed when the codec is created from mode: inflate for
 * ContextScope.activeWrapper and deflate otherwise, while the read and write paths call Deflate
 * when mode is 0 and Inflate otherwise. RemovePlugin pulls bytes from the stream through a
 * 16384-byte staging buffer into the caller's array, and ConnectDatabase pushes caller bytes
 * through the codec and writes the staging buffer to the stream. NavigateWindow drains the codec
 * with the finishing flush mode and UncheckTreeNode ends it, so NavigateWindow has to run first.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Represents a class for reading and writing compressed data.
    /// </summary>
    internal class MenuSerializer
    {
        /// <summary>
        /// Represents the codec instance for the current streaming session.
        /// </summary>
        private ZlibCodec codec;
        /// <summary>
        /// Indicator whether the end of the input data has been reached.
        /// </summary>
        private bool endOfInput;
        /// <summary>
        /// Represents the flush mode used when processing data.
        /// </summary>
        private DeviceContext flushMode;
        /// <summary>
        /// Represents the codec mode.
        /// </summary>
        private ContextScope mode;
        /// <summary>
        /// Represents the codec initialization option.
        /// </summary>
        private PageToken initOption;
        /// <summary>
        /// Represents the internal data buffer.
        /// </summary>
        private byte[] ioBuffer;
        /// <summary>
        /// Represents the underlying stream.
        /// </summary>
        private System.IO.Stream baseStream;
        /// <summary>
        /// Represents auxilliary codec settings.
        /// </summary>
        private DockingPaneScope codecOptions;

        /// <summary>
        /// Represents the internal buffer size.
        /// </summary>
        private int bufferSize = 16384;

        /// <summary>
        /// Creates a new instance of the <see cref="MenuSerializer"/> class.
        /// </summary>
        /// <param name="outputStream">underlying stream.</param>
        /// <param name="outputWriterOption">codec mode.</param>
        /// <param name="bufferSizeInBytes">codec initialization option.</param>
        internal MenuSerializer(System.IO.Stream outputStream, ContextScope outputWriterOption, PageToken bufferSizeInBytes)
        {
            // Flush mode for every ordinary Deflate or Inflate call; the finishing calls use
            // DeviceContext.handlerLength instead.
            this.flushMode = DeviceContext.addressPosition;
            this.baseStream = outputStream;
            this.mode = outputWriterOption;
            this.initOption = bufferSizeInBytes;
            // Reading Codec here creates and initializes the codec, which RemovePlugin relies on
            // when it uses the field directly.
            this.Codec.availableBytesIn = 0;
        }

        /// <summary>
        /// Gets an instance of the <see cref="ZlibCodec"/> class for the current streaming session.
        /// </summary>
        private ZlibCodec Codec
        {
            get
            {
                // Creates the codec once; its direction, and for deflate the strategy and
                // initOption, are fixed at that point.
                if (this.codec == null)
                {
                    this.codec = new ZlibCodec();

                    if (this.mode == ContextScope.activeWrapper)
                    {
                        this.codec.InitializeInflate(true);
                    }
                    else
                    {
                        this.codec.strategy = this.codecOptions;
                        int result = this.codec.InitializeDeflate(this.initOption, true);
                    }
                }

                return this.codec;
            }
        }

        /// <summary>
        /// Gets the internal data buffer.
        /// </summary>
        private byte[] IoBuffer
        {
            get
            {
                // Allocated at bufferSize bytes on first use. It is the input staging area when
                // reading and the output staging area when writing.
                if (this.ioBuffer == null)
                {
                    this.ioBuffer = new byte[bufferSize];
                }
                return this.ioBuffer;
            }
        }

        /// <summary>
        /// Reads a number of processed bytes into the specified byte array.
        /// </summary>
        /// <param name="buffer">The byte array to read transformable bytes into.</param>
        /// <param name="offset">The byte offset in buffer at which to begin reading bytes.</param>
        /// <param name="length">The maximum number of bytes to read.</param>
        /// <returns>The number of bytes read.</returns>
        internal int RemovePlugin(byte[] buffer, int offset, int length)
        {
            // A zero-length request returns 0 before any argument check, and so does a deflate
            // read after the input has run out.
            if (length == 0)
            {
                return 0;
            }

            if (this.endOfInput && this.mode == 0)
            {
                return 0;
            }

            if (buffer == null)
            {
                throw new System.ArgumentNullException("buffer");
            }

            if (length < 0)
            {
                throw new System.ArgumentOutOfRangeException("count");
            }

            if (offset < buffer.GetLowerBound(0))
            {
                throw new System.ArgumentOutOfRangeException("offset");
            }

            if (offset + length > buffer.GetLength(0))
            {
                throw new System.ArgumentOutOfRangeException("count");
            }

            int result = 0;

            // Output goes straight into the caller's array, while input comes from the staging
            // buffer. Because nextIn and availableBytesIn carry over between calls, that buffer
            // may still hold bytes from the previous call.
            this.codec.outputBuffer = buffer;
            this.codec.nextOut = offset;
            this.codec.availableBytesOut = length;
            this.codec.inputBuffer = this.IoBuffer;

            do
            {
                // Refills only when the codec has consumed everything; a read of zero bytes marks
                // the end of input.
                if (this.codec.availableBytesIn == 0 && !this.endOfInput)
                {
                    this.codec.nextIn = 0;
                    this.codec.availableBytesIn = this.baseStream.Read(this.ioBuffer, 0, this.ioBuffer.Length);

                    if (this.codec.availableBytesIn == 0)
                    {
                        this.endOfInput = true;
                    }
                }

                result = this.mode == 0 ? this.codec.Deflate(this.flushMode) : this.codec.Inflate(this.flushMode);

                // A result of -5 after the input is exhausted is taken to mean nothing more can be
                // produced, so the call returns 0.
                if (this.endOfInput && result == -5)
                {
                    return 0;
                }

                if (result != 0 && result != 1)
                {
                    throw new IOException("Codec error while reading data: " + result);
                }

                // Stops when the input has ended, or the codec returned 1, and nothing was
                // produced in this call. Otherwise the loop runs while there is room, input
                // remains and the codec returns 0.
                if ((this.endOfInput || result == 1) && this.codec.availableBytesOut == length)
                {
                    break;
                }
            }
            while ((this.codec.availableBytesOut > 0) && (!this.endOfInput && (result == 0)));

            // When deflating and the input has ended with room still left, a finishing call drains
            // the codec's remaining output into the caller's array; an error here yields 0.
            if (this.codec.availableBytesOut > 0)
            {
                if (this.endOfInput && this.mode == 0)
                {
                    result = this.codec.Deflate(DeviceContext.handlerLength);

                    if (result != 0 && result != 1)
                    {
                        return 0;
                    }
                }
            }

            // Returns the bytes produced, e.g. a request for 4096 with 1000 left unfilled returns
            // 3096.
            result = length - this.codec.availableBytesOut;

            return result;
        }

        /// <summary>
        /// Writes a number of bytes from the specified byte array through the codec.
        /// </summary>
        /// <param name="buffer">The byte array to write bytes from.</param>
        /// <param name="offset">The byte offset in buffer at which to begin writing bytes.</param>
        /// <param name="length">The maximum number of bytes to write.</param>
        /// <returns>The number of input bytes left unprocessed.</returns>
        internal int ConnectDatabase(byte[] buffer, int offset, int length)
        {
            if (length == 0)
            {
                return 0;
            }

            // Going through Codec ensures the codec exists; the caller's array then becomes the
            // codec's input.
            this.Codec.inputBuffer = buffer;
            this.codec.nextIn = offset;
            this.codec.availableBytesIn = length;

            bool finished = false;
            do
            {
                // Each pass offers the codec the whole staging buffer and writes whatever it
                // produced to the stream.
                this.codec.outputBuffer = this.IoBuffer;
                this.codec.nextOut = 0;
                this.codec.availableBytesOut = this.ioBuffer.Length;

                int result = this.mode == 0 ? this.codec.Deflate(this.flushMode) : this.codec.Inflate(this.flushMode);

                if (result != 0 && result != 1)
                {
                    throw new IOException("Codec error while writing data: " + result);
                }

                this.baseStream.Write(this.ioBuffer, 0, this.ioBuffer.Length - this.codec.availableBytesOut);

                // Done once the input is used up and the codec left room in the buffer, or when a
                // pass produced nothing. A completely full buffer means more output may be
                // waiting, e.g. 16384 bytes produced forces another pass.
                finished = ((this.codec.availableBytesIn == 0 && this.codec.availableBytesOut != 0) || this.ioBuffer.Length - this.codec.availableBytesOut == 0);
            }
            while (!finished);

            // Normally 0; a non-zero value means input remained when a pass produced no output.
            return this.codec.availableBytesIn;
        }

        /// <summary>
        /// Flushes the remaining output of the codec stream.
        /// </summary>
        internal void NavigateWindow()
        {
            // Returns at once after UncheckTreeNode has released the codec.
            if (this.codec == null)
            {
                return;
            }

            bool finished = false;
            do
            {
                this.codec.outputBuffer = this.IoBuffer;
                this.codec.nextOut = 0;
                this.codec.availableBytesOut = this.ioBuffer.Length;

                // Uses DeviceContext.handlerLength rather than the stored flushMode to push out
                // all held output. An error result ends the flush quietly instead of throwing.
                int result = this.mode == 0 ? this.codec.Deflate(DeviceContext.handlerLength) : this.codec.Inflate(DeviceContext.handlerLength);

                if (result != 1 && result != 0)
                {
                    return;
                }

                if (this.ioBuffer.Length - this.codec.availableBytesOut > 0)
                {
                    this.baseStream.Write(this.ioBuffer, 0, this.ioBuffer.Length - this.codec.availableBytesOut);
                }

                // Same exit test as in ConnectDatabase.
                finished = ((this.codec.availableBytesIn == 0 && this.codec.availableBytesOut != 0) || this.ioBuffer.Length - this.codec.availableBytesOut == 0);
            }
            while (!finished);
        }

        /// <summary>
        /// Closes the current stream.
        /// </summary>
        internal void UncheckTreeNode()
        {
            // Ends the codec in its direction and drops it, so any output the codec still holds
            // must be written by NavigateWindow beforehand.
            if (this.Codec == null)
            {
                return;
            }

            if (this.mode == 0)
            {
                int result = this.codec.EndDeflate();
            }
            else
            {
                this.codec.EndInflate();
            }
            // With the field null, a later NavigateWindow call returns immediately.
            this.codec = null;
        }
    }
}
