/*
 * Fills an image stream with two 2-byte strips and checks that they read back as one continuous
 * 4-byte sequence, both through a clone and after a seek measured from the end.
 */
using Mivoza.Pdf.Core;

namespace Pdf.Tests.MivozaPdf;

public class PdfImageStreamTests
{
    [Fact]
    public void A_clone_of_an_image_set_as_several_strips_reads_every_strip()
    {
        var stream = new PdfImageStream(2, 1);
        stream.SetStrips(2, 1, new[] { new byte[] { 1, 2 }, new byte[] { 3, 4 } });

        var clone = stream.Clone();
        var bytes = new byte[4];
        Assert.Equal(4, clone.Read(bytes, 0, 4));
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, bytes);
    }

    [Fact]
    public void A_seek_from_the_end_with_a_negative_offset_lands_before_the_end()
    {
        var stream = new PdfImageStream(2, 1);
        stream.SetStrips(2, 1, new[] { new byte[] { 1, 2 }, new byte[] { 3, 4 } });

        // With four bytes in all, an offset of -1 from the end gives position 3, where the last
        // byte of the second strip sits.
        Assert.Equal(3, stream.Seek(-1, SeekOrigin.End));
        Assert.Equal(4, stream.ReadByte());
    }
}
