/*
 * Composites one row of pixels onto a destination row with an overlay blend, and combines the
 * alphas as in source-over compositing. For each destination channel it tests twice the channel
 * against the destination alpha. Below it, it uses a doubled multiply. Otherwise it uses a
 * screen-like term, as*ab - 2*(ab-Cb)*(as-Sc) plus the uncovered parts. The overrides cover packed
 * 32-bit ints, 4-byte pixels, 3-byte RGB and 1-byte gray, each with a per-pixel source or one
 * packed colour. Coverage bytes scale the source per pixel, and zero coverage or zero scaled alpha
 * skips the pixel. The 3-byte and 1-byte paths treat the destination as opaque and scale source
 * channels by coverage without premultiplying them by alpha.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Has no fields, so each override works only on the arrays passed to it.
    /// </summary>
    internal class MemoryInvoker : ConfigSerializer
    {
        public MemoryInvoker()
        {
        }

        internal override void Blend32BitRow(
            int[] destination,
            int destinationOffset,
            int count,
            int[] source,
            int sourceOffset,
            byte[] coverage,
            int coverageOffset)
        {
            byte galleryValue;
            byte allocateValue;
            byte viewContainerValue;
            byte exitStatus;
            byte destGreen;
            byte destBlue;

            byte pairIdentity;
            byte queryConflict;
            byte statGroup;
            byte dataSync;
            byte syncOutcome;
            byte playPart;
            byte delayMark;
            byte relayInstance;

            int saveIndex;
            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // The source's top byte is alpha. The & 0xFF is needed because >> on a
                    // negative int, which means any alpha of 128 or more, shifts in ones.
                    relayInstance = (byte)((source[sourceOffset + saveIndex] >> 24) & 0xFF);
                    playPart = (byte)((source[sourceOffset + saveIndex] >> 16) & 0xFF);
                    delayMark = (byte)((source[sourceOffset + saveIndex] >> 8) & 0xFF);
                    syncOutcome = (byte)(source[sourceOffset + saveIndex] & 0xFF);

                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        // Coverage scales only the alpha, with (a*c+255)>>8. At coverage 255 that
                        // formula would return a unchanged, so the test just saves the multiply.
                        relayInstance = (byte)((relayInstance * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (relayInstance != 0)
                    {
                        // Source channels premultiplied by the scaled alpha, each at most that
                        // alpha.
                        statGroup = (byte)((playPart * relayInstance + 0xFF) >> 8);
                        queryConflict = (byte)((delayMark * relayInstance + 0xFF) >> 8);
                        dataSync = (byte)((syncOutcome * relayInstance + 0xFF) >> 8);

                        allocateValue = (byte)((destination[destinationOffset + saveIndex] >> 24) & 0xFF);
                        pairIdentity = (byte)((destination[destinationOffset + saveIndex] >> 16) & 0xFF);
                        viewContainerValue = (byte)((destination[destinationOffset + saveIndex] >> 8) & 0xFF);
                        galleryValue = (byte)(destination[destinationOffset + saveIndex] & 0xFF);

                        // No separate path exists for a transparent destination. With ab = 0 these
                        // products are 0 and 2*Cb < 0 never holds, so each channel takes the
                        // second branch, (Sc*255+255)>>8 = Sc, and alpha becomes as. Sc = 100
                        // gives (25500+255)>>8 = 100.
                        exitStatus = (byte)((pairIdentity * allocateValue + 0xFF) >> 8);
                        destGreen = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                        destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                        byte opposite = (byte)(255 - relayInstance);
                        byte oppositeDest = (byte)(255 - allocateValue);

                        // The test uses pairIdentity, which still holds the straight destination
                        // byte. When 2*Cb < ab the channel is 2*Sc*Cb' + Sc*(255-ab) +
                        // Cb'*(255-as), with Cb' premultiplied. Otherwise it is Sc*(255+ab) +
                        // Cb'*(255+as) - 2*Sc*Cb' - ab*as, the expanded form of as*ab -
                        // 2*(ab-Cb')*(as-Sc) + Sc*(255-ab) + Cb'*(255-as). With ab = 255, Cb = 100
                        // picks the first branch and Cb = 200 the second.
                        pairIdentity = (byte)((2 * pairIdentity < allocateValue
                            ? 2 * statGroup * exitStatus + statGroup * oppositeDest + exitStatus * opposite
                            : statGroup * (255 + allocateValue) + exitStatus * (255 + relayInstance) - 2 * exitStatus * statGroup - allocateValue * relayInstance + 255) >> 8);

                        // Each channel makes its own branch choice, so one pixel can mix both
                        // formulas across its channels.
                        viewContainerValue = (byte)((2 * viewContainerValue < allocateValue
                            ? 2 * queryConflict * destGreen + queryConflict * oppositeDest + destGreen * opposite
                            : queryConflict * (255 + allocateValue) + destGreen * (255 + relayInstance) - 2 * destGreen * queryConflict - allocateValue * relayInstance + 255) >> 8);

                        galleryValue = (byte)((2 * galleryValue < allocateValue
                            ? 2 * dataSync * destBlue + dataSync * oppositeDest + destBlue * opposite
                            : dataSync * (255 + allocateValue) + destBlue * (255 + relayInstance) - 2 * destBlue * dataSync - allocateValue * relayInstance + 255) >> 8);

                        // Alpha union as + ab - as*ab/255. Two alphas of 128 give 192.
                        allocateValue = (byte)(relayInstance + allocateValue - ((relayInstance * allocateValue + 0xFF) >> 8));

                        // Repacked with alpha in bits 24-31, the layout expected when this pixel
                        // is read again.
                        destination[destinationOffset + saveIndex] = (allocateValue << 24) + (pairIdentity << 16) + (viewContainerValue << 8) + galleryValue;
                    }
                }
            }
        }

        internal override void Blend32BitRow(
            int[] destination,
            int destinationOffset,
            int count,
            int color,
            byte[] coverage,
            int coverageOffset)
        {
            byte galleryValue;
            byte allocateValue;
            byte viewContainerValue;
            byte exitStatus;
            byte destGreen;
            byte destBlue;

            byte pairIdentity;
            byte queryConflict;
            byte statGroup;
            byte dataSync;
            byte syncOutcome;

            // The colour's channels are unpacked once. Alpha is re-read for each pixel because
            // coverage scaling overwrites it.
            byte playPart = (byte)((color >> 16) & 0xFF);
            byte delayMark = (byte)((color >> 8) & 0xFF);
            byte relayInstance = (byte)(color & 0xFF);
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    syncOutcome = (byte)((color >> 24) & 0xFF);

                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncOutcome = (byte)((syncOutcome * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncOutcome != 0)
                    {
                        statGroup = (byte)((playPart * syncOutcome + 0xFF) >> 8);
                        queryConflict = (byte)((delayMark * syncOutcome + 0xFF) >> 8);
                        dataSync = (byte)((relayInstance * syncOutcome + 0xFF) >> 8);

                        allocateValue = (byte)((destination[destinationOffset + saveIndex] >> 24) & 0xFF);
                        pairIdentity = (byte)((destination[destinationOffset + saveIndex] >> 16) & 0xFF);
                        viewContainerValue = (byte)((destination[destinationOffset + saveIndex] >> 8) & 0xFF);
                        galleryValue = (byte)(destination[destinationOffset + saveIndex] & 0xFF);

                        // Destination channels premultiplied by destination alpha. The straight
                        // bytes stay in pairIdentity, viewContainerValue and galleryValue for the
                        // branch tests.
                        exitStatus = (byte)((pairIdentity * allocateValue + 0xFF) >> 8);
                        destGreen = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                        destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                        byte opposite = (byte)(255 - syncOutcome);
                        byte oppositeDest = (byte)(255 - allocateValue);

                        // The same per-channel overlay choice as the packed-source overload, with
                        // the fixed colour as source and syncOutcome as its alpha.
                        pairIdentity = (byte)((2 * pairIdentity < allocateValue
                            ? 2 * statGroup * exitStatus + statGroup * oppositeDest + exitStatus * opposite
                            : statGroup * (255 + allocateValue) + exitStatus * (255 + syncOutcome) - 2 * exitStatus * statGroup - allocateValue * syncOutcome + 255) >> 8);

                        viewContainerValue = (byte)((2 * viewContainerValue < allocateValue
                            ? 2 * queryConflict * destGreen + queryConflict * oppositeDest + destGreen * opposite
                            : queryConflict * (255 + allocateValue) + destGreen * (255 + syncOutcome) - 2 * destGreen * queryConflict - allocateValue * syncOutcome + 255) >> 8);

                        galleryValue = (byte)((2 * galleryValue < allocateValue
                            ? 2 * dataSync * destBlue + dataSync * oppositeDest + destBlue * opposite
                            : dataSync * (255 + allocateValue) + destBlue * (255 + syncOutcome) - 2 * destBlue * dataSync - allocateValue * syncOutcome + 255) >> 8);

                        // Alpha union, the same as for a per-pixel source.
                        allocateValue = (byte)(syncOutcome + allocateValue - ((syncOutcome * allocateValue + 0xFF) >> 8));

                        destination[destinationOffset + saveIndex] = (allocateValue << 24) + (pairIdentity << 16) + (viewContainerValue << 8) + galleryValue;
                    }
                }
            }
        }

        internal override void Blend32BitRow(
            byte[] destination,
            int destinationOffset,
            int count,
            byte[] source,
            int sourceOffset,
            byte[] coverage,
            int coverageOffset)
        {
            byte galleryValue;
            byte allocateValue;
            byte viewContainerValue;
            byte exitStatus;
            byte destGreen;
            byte destBlue;

            byte pairIdentity;
            byte queryConflict;
            byte statGroup;
            byte dataSync;
            byte syncOutcome;
            byte playPart;
            byte delayMark;
            byte relayInstance;

            int saveIndex;
            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // Each pixel is 4 bytes with alpha in byte 3. sourceOffset and
                    // destinationOffset are byte offsets, while coverage advances one byte per
                    // pixel.
                    playPart = source[sourceOffset + 4 * saveIndex];
                    delayMark = source[sourceOffset + 4 * saveIndex + 1];
                    relayInstance = source[sourceOffset + 4 * saveIndex + 2];
                    syncOutcome = source[sourceOffset + 4 * saveIndex + 3];

                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncOutcome = (byte)((syncOutcome * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncOutcome != 0)
                    {
                        statGroup = (byte)((playPart * syncOutcome + 0xFF) >> 8);
                        queryConflict = (byte)((delayMark * syncOutcome + 0xFF) >> 8);
                        dataSync = (byte)((relayInstance * syncOutcome + 0xFF) >> 8);

                        // Destination bytes 0, 1, 2 and 3 go into viewContainerValue, exitStatus,
                        // galleryValue and allocateValue.
                        viewContainerValue = destination[destinationOffset + 4 * saveIndex];
                        exitStatus = destination[destinationOffset + 4 * saveIndex + 1];
                        galleryValue = destination[destinationOffset + 4 * saveIndex + 2];
                        allocateValue = destination[destinationOffset + 4 * saveIndex + 3];

                        // pairIdentity, destGreen and destBlue receive the premultiplied
                        // destination channels here.
                        pairIdentity = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                        destGreen = (byte)((exitStatus * allocateValue + 0xFF) >> 8);
                        destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                        byte opposite = (byte)(255 - syncOutcome);
                        byte oppositeDest = (byte)(255 - allocateValue);

                        // viewContainerValue is both tested and replaced in this statement. The
                        // right side is evaluated first, so the test sees the straight destination
                        // byte.
                        viewContainerValue = (byte)((2 * viewContainerValue < allocateValue
                            ? 2 * statGroup * pairIdentity + statGroup * oppositeDest + pairIdentity * opposite
                            : statGroup * (255 + allocateValue) + pairIdentity * (255 + syncOutcome) - 2 * pairIdentity * statGroup - allocateValue * syncOutcome + 255) >> 8);

                        exitStatus = (byte)((2 * exitStatus < allocateValue
                            ? 2 * queryConflict * destGreen + queryConflict * oppositeDest + destGreen * opposite
                            : queryConflict * (255 + allocateValue) + destGreen * (255 + syncOutcome) - 2 * destGreen * queryConflict - allocateValue * syncOutcome + 255) >> 8);

                        galleryValue = (byte)((2 * galleryValue < allocateValue
                            ? 2 * dataSync * destBlue + dataSync * oppositeDest + destBlue * opposite
                            : dataSync * (255 + allocateValue) + destBlue * (255 + syncOutcome) - 2 * destBlue * dataSync - allocateValue * syncOutcome + 255) >> 8);

                        allocateValue = (byte)(syncOutcome + allocateValue - ((syncOutcome * allocateValue + 0xFF) >> 8));

                        // Bytes go back in the order they were read, alpha last.
                        destination[destinationOffset + 4 * saveIndex] = viewContainerValue;
                        destination[destinationOffset + 4 * saveIndex + 1] = exitStatus;
                        destination[destinationOffset + 4 * saveIndex + 2] = galleryValue;
                        destination[destinationOffset + 4 * saveIndex + 3] = allocateValue;
                    }
                }
            }
        }

        internal override void Blend32BitRow(
            byte[] destination,
            int destinationOffset,
            int count,
            int color,
            byte[] coverage,
            int coverageOffset)
        {
            byte galleryValue;
            byte allocateValue;
            byte viewContainerValue;
            byte exitStatus;
            byte destGreen;
            byte destBlue;

            byte pairIdentity;
            byte queryConflict;
            byte statGroup;
            byte dataSync;
            byte syncOutcome;

            // Colour bits 16-23 go to byte 0 of each pixel, bits 8-15 to byte 1 and bits 0-7 to
            // byte 2. Alpha comes from bits 24-31 for each pixel.
            byte playPart = (byte)((color >> 16) & 0xFF);
            byte delayMark = (byte)((color >> 8) & 0xFF);
            byte relayInstance = (byte)(color & 0xFF);
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // Re-read per pixel because coverage scaling overwrites syncOutcome.
                    syncOutcome = (byte)((color >> 24) & 0xFF);
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncOutcome = (byte)((syncOutcome * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncOutcome != 0)
                    {
                        statGroup = (byte)((playPart * syncOutcome + 0xFF) >> 8);
                        queryConflict = (byte)((delayMark * syncOutcome + 0xFF) >> 8);
                        dataSync = (byte)((relayInstance * syncOutcome + 0xFF) >> 8);

                        viewContainerValue = destination[destinationOffset + 4 * saveIndex];
                        exitStatus = destination[destinationOffset + 4 * saveIndex + 1];
                        galleryValue = destination[destinationOffset + 4 * saveIndex + 2];
                        allocateValue = destination[destinationOffset + 4 * saveIndex + 3];

                        // The destination is premultiplied by its alpha. As with the other 32-bit
                        // overloads, an alpha of 0 makes these 0 and sends every channel to the
                        // second branch.
                        pairIdentity = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                        destGreen = (byte)((exitStatus * allocateValue + 0xFF) >> 8);
                        destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                        byte opposite = (byte)(255 - syncOutcome);
                        byte oppositeDest = (byte)(255 - allocateValue);

                        // Overlay choice per channel, testing the straight destination byte
                        // against its alpha.
                        viewContainerValue = (byte)((2 * viewContainerValue < allocateValue
                            ? 2 * statGroup * pairIdentity + statGroup * oppositeDest + pairIdentity * opposite
                            : statGroup * (255 + allocateValue) + pairIdentity * (255 + syncOutcome) - 2 * pairIdentity * statGroup - allocateValue * syncOutcome + 255) >> 8);

                        exitStatus = (byte)((2 * exitStatus < allocateValue
                            ? 2 * queryConflict * destGreen + queryConflict * oppositeDest + destGreen * opposite
                            : queryConflict * (255 + allocateValue) + destGreen * (255 + syncOutcome) - 2 * destGreen * queryConflict - allocateValue * syncOutcome + 255) >> 8);

                        galleryValue = (byte)((2 * galleryValue < allocateValue
                            ? 2 * dataSync * destBlue + dataSync * oppositeDest + destBlue * opposite
                            : dataSync * (255 + allocateValue) + destBlue * (255 + syncOutcome) - 2 * destBlue * dataSync - allocateValue * syncOutcome + 255) >> 8);

                        // Alpha union as + ab - as*ab/255.
                        allocateValue = (byte)(syncOutcome + allocateValue - ((syncOutcome * allocateValue + 0xFF) >> 8));

                        destination[destinationOffset + 4 * saveIndex] = viewContainerValue;
                        destination[destinationOffset + 4 * saveIndex + 1] = exitStatus;
                        destination[destinationOffset + 4 * saveIndex + 2] = galleryValue;
                        destination[destinationOffset + 4 * saveIndex + 3] = allocateValue;
                    }
                }
            }
        }

        internal override void BlendRgb24Row(
            byte[] destination,
            int destinationOffset,
            int count,
            byte[] source,
            int sourceOffset,
            byte[] coverage,
            int coverageOffset)
        {
            // The 3-byte destination has no alpha byte, so its alpha is held at 255 for the whole
            // row.
            byte allocateValue = 0xFF;
            byte exitStatus;
            byte viewContainerValue;
            byte galleryValue;

            int saveIndex;
            byte syncOutcome;
            byte playPart;
            byte delayMark;
            byte relayInstance;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // Source pixels are 4 bytes with alpha last and destination pixels 3 bytes, so
                    // the strides differ.
                    playPart = source[sourceOffset + 4 * saveIndex];
                    delayMark = source[sourceOffset + 4 * saveIndex + 1];
                    relayInstance = source[sourceOffset + 4 * saveIndex + 2];
                    syncOutcome = source[sourceOffset + 4 * saveIndex + 3];

                    // Coverage scales all four source bytes together. The channels then enter the
                    // blend as they are, with no multiplication by the source alpha.
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        playPart = (byte)((playPart * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        delayMark = (byte)((delayMark * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        relayInstance = (byte)((relayInstance * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        syncOutcome = (byte)((syncOutcome * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncOutcome != 0)
                    {
                        // With alpha fixed at 255, the destination bytes are used directly as the
                        // channel values.
                        exitStatus = destination[destinationOffset + 3 * saveIndex];
                        viewContainerValue = destination[destinationOffset + 3 * saveIndex + 1];
                        galleryValue = destination[destinationOffset + 3 * saveIndex + 2];

                        // oppositeDest is always 0 here, so every Sc*oppositeDest term adds
                        // nothing.
                        byte oppositeDest = (byte)(255 - allocateValue);
                        byte opposite = (byte)(255 - syncOutcome);
                        // Equals as*255, the as*ab term of the screen branch.
                        int alphaProduct = syncOutcome * allocateValue;

                        // With ab = 255 the test means Cb of 127 or less. For Sc = 200, as = 255
                        // and Cb = 100, the first branch gives 40000>>8 = 156. For Sc = 100, as =
                        // 255 and Cb = 200, the second gives (65025 - 2*55*155 + 255)>>8 =
                        // 48230>>8 = 188.
                        exitStatus = (byte)((2 * exitStatus < allocateValue
                            ? 2 * playPart * exitStatus + playPart * oppositeDest + exitStatus * opposite
                            : alphaProduct - 2 * (allocateValue - exitStatus) * (syncOutcome - playPart) + playPart * oppositeDest + exitStatus * opposite + 255) >> 8);

                        viewContainerValue = (byte)((2 * viewContainerValue < allocateValue
                            ? 2 * delayMark * viewContainerValue + delayMark * oppositeDest + viewContainerValue * opposite
                            : alphaProduct - 2 * (allocateValue - viewContainerValue) * (syncOutcome - delayMark) + delayMark * oppositeDest + viewContainerValue * opposite + 255) >> 8);

                        galleryValue = (byte)((2 * galleryValue < allocateValue
                            ? 2 * relayInstance * galleryValue + relayInstance * oppositeDest + galleryValue * opposite
                            : alphaProduct - 2 * (allocateValue - galleryValue) * (syncOutcome - relayInstance) + relayInstance * oppositeDest + galleryValue * opposite + 255) >> 8);

                        // Only three bytes are written back, so the destination stays without
                        // alpha.
                        destination[destinationOffset + 3 * saveIndex] = exitStatus;
                        destination[destinationOffset + 3 * saveIndex + 1] = viewContainerValue;
                        destination[destinationOffset + 3 * saveIndex + 2] = galleryValue;
                    }
                }
            }
        }

        internal override void BlendRgb24Row(
            byte[] destination,
            int destinationOffset,
            int count,
            int color,
            byte[] coverage,
            int coverageOffset)
        {
            byte allocateValue = 0xFF;
            byte exitStatus;
            byte viewContainerValue;
            byte galleryValue;

            byte syncOutcome;
            byte playPart;
            byte delayMark;
            byte relayInstance;

            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // All four colour bytes are re-read for each pixel because coverage scaling
                    // overwrites every one of them.
                    syncOutcome = (byte)((color >> 24) & 0xFF);
                    playPart = (byte)((color >> 16) & 0xFF);
                    delayMark = (byte)((color >> 8) & 0xFF);
                    relayInstance = (byte)(color & 0xFF);
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        playPart = (byte)((playPart * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        delayMark = (byte)((delayMark * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        relayInstance = (byte)((relayInstance * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        syncOutcome = (byte)((syncOutcome * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncOutcome != 0)
                    {
                        exitStatus = destination[destinationOffset + 3 * saveIndex];
                        viewContainerValue = destination[destinationOffset + 3 * saveIndex + 1];
                        galleryValue = destination[destinationOffset + 3 * saveIndex + 2];

                        byte oppositeDest = (byte)(255 - allocateValue);
                        byte opposite = (byte)(255 - syncOutcome);
                        // as*255, used by the screen branch for every channel of this pixel.
                        int alphaProduct = syncOutcome * allocateValue;

                        // Same per-channel choice as the byte-source overload, with the
                        // coverage-scaled colour as the source.
                        exitStatus = (byte)((2 * exitStatus < allocateValue
                            ? 2 * playPart * exitStatus + playPart * oppositeDest + exitStatus * opposite
                            : alphaProduct - 2 * (allocateValue - exitStatus) * (syncOutcome - playPart) + playPart * oppositeDest + exitStatus * opposite + 255) >> 8);

                        viewContainerValue = (byte)((2 * viewContainerValue < allocateValue
                            ? 2 * delayMark * viewContainerValue + delayMark * oppositeDest + viewContainerValue * opposite
                            : alphaProduct - 2 * (allocateValue - viewContainerValue) * (syncOutcome - delayMark) + delayMark * oppositeDest + viewContainerValue * opposite + 255) >> 8);

                        galleryValue = (byte)((2 * galleryValue < allocateValue
                            ? 2 * relayInstance * galleryValue + relayInstance * oppositeDest + galleryValue * opposite
                            : alphaProduct - 2 * (allocateValue - galleryValue) * (syncOutcome - relayInstance) + relayInstance * oppositeDest + galleryValue * opposite + 255) >> 8);

                        destination[destinationOffset + 3 * saveIndex] = exitStatus;
                        destination[destinationOffset + 3 * saveIndex + 1] = viewContainerValue;
                        destination[destinationOffset + 3 * saveIndex + 2] = galleryValue;
                    }
                }
            }
        }

        internal override void BlendGray8Row(
            byte[] destination,
            int destinationOffset,
            int count,
            byte[] source,
            int sourceOffset,
            byte[] coverage,
            int coverageOffset)
        {
            // Destination pixels are one gray byte with alpha taken as 255. Source pixels are gray
            // then alpha, hence the 2*i stride.
            byte allocateValue = 0xFF;
            byte exitStatus;

            int saveIndex;
            byte originUpper;
            byte syncValue;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    originUpper = source[sourceOffset + 2 * saveIndex];
                    syncValue = source[sourceOffset + 2 * saveIndex + 1];
                    // Coverage scales the source gray and alpha together. The gray is not
                    // otherwise multiplied by alpha.
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        originUpper = (byte)((originUpper * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        syncValue = (byte)((syncValue * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncValue != 0)
                    {
                        exitStatus = destination[destinationOffset + saveIndex];

                        byte oppositeDest = (byte)(255 - allocateValue);
                        byte opposite = (byte)(255 - syncValue);
                        // as*255, since the destination alpha is fixed at 255.
                        int alphaProduct = syncValue * allocateValue;

                        // The test means Cg of 127 or less. For Sg = 255, as = 255 and Cg = 100,
                        // the first branch gives (2*255*100)>>8 = 51000>>8 = 199.
                        exitStatus = (byte)((2 * exitStatus < allocateValue
                            ? 2 * originUpper * exitStatus + originUpper * oppositeDest + exitStatus * opposite
                            : alphaProduct - 2 * (allocateValue - exitStatus) * (syncValue - originUpper) + originUpper * oppositeDest + exitStatus * opposite + 255) >> 8);

                        destination[destinationOffset + saveIndex] = exitStatus;
                    }
                }
            }
        }

        internal override void BlendGray8Row(
            byte[] destination,
            int destinationOffset,
            int count,
            int color,
            byte[] coverage,
            int coverageOffset)
        {
            byte allocateValue = 0xFF;
            byte exitStatus;

            byte viewUpper;
            byte syncValue;

            int saveIndex;
            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // Gray is bits 0-7 and alpha bits 8-15 of the colour. Both are re-read per
                    // pixel because coverage scaling overwrites them.
                    syncValue = (byte)((color >> 8) & 0xFF);
                    viewUpper = (byte)(color & 0xFF);
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        viewUpper = (byte)((viewUpper * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                        syncValue = (byte)((syncValue * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncValue != 0)
                    {
                        exitStatus = destination[destinationOffset + saveIndex];

                        byte oppositeDest = (byte)(255 - allocateValue);
                        byte opposite = (byte)(255 - syncValue);
                        int alphaProduct = syncValue * allocateValue;

                        // The same overlay choice as the gray source overload, using the
                        // coverage-scaled colour gray and alpha.
                        exitStatus = (byte)((2 * exitStatus < allocateValue
                            ? 2 * viewUpper * exitStatus + viewUpper * oppositeDest + exitStatus * opposite
                            : alphaProduct - 2 * (allocateValue - exitStatus) * (syncValue - viewUpper) + viewUpper * oppositeDest + exitStatus * opposite + 255) >> 8);

                        destination[destinationOffset + saveIndex] = exitStatus;
                    }
                }
            }
        }
    }
}
