/*
 * Composites one row of pixels onto a destination row with a multiply blend, and combines the
 * alphas as in normal source-over compositing. Each override serves one destination layout: packed
 * 32-bit ints, 4-byte pixels, 3-byte RGB with an opaque destination, 1-byte gray with an opaque
 * destination, or 2-byte gray plus alpha. Each layout takes either a per-pixel source row or one
 * packed colour. For each pixel a coverage byte scales the source alpha, and a zero coverage or a
 * zero scaled alpha leaves the destination untouched. Channels are premultiplied with (x*a+255)>>8
 * and blended as Sc*Cb + Sc*(255-ab) + Cb*(255-as). The new alpha is as + ab - as*ab/255.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Has no fields, so each override reads and writes only the arrays it is passed, and calls
    /// need no particular order.
    /// </summary>
    internal class FileLayout : ConfigSerializer
    {
        public FileLayout()
        {
        }

        /// <summary>
        /// Source and destination are packed ints with alpha in bits 24-31, then channels in bits
        /// 16-23, 8-15 and 0-7. Only pixels saveIndex 0 to count-1 are touched, starting
        /// at the given offsets into the destination, source and coverage arrays.
        /// </summary>
        internal override void Blend32BitRow(
            int[] destination,
            int destinationOffset,
            int count,
            int[] source,
            int sourceOffset,
            byte[] coverage,
            int coverageOffset)
        {
            // allocateValue receives the destination alpha and pairIdentity, viewContainerValue
            // and galleryValue its three channels. exitStatus, destGreen and destBlue then hold
            // those channels premultiplied by that alpha.
            byte galleryValue;
            byte allocateValue;
            byte viewContainerValue;
            byte exitStatus;
            byte destGreen;
            byte destBlue;

            // relayInstance receives the source alpha and playPart, delayMark and syncOutcome its
            // channels. statGroup, queryConflict and dataSync hold the channels premultiplied by
            // the coverage-scaled alpha.
            byte pairIdentity;
            byte queryConflict;
            byte statGroup;
            byte dataSync;
            byte syncOutcome;
            byte playPart;
            byte delayMark;
            byte relayInstance;

            int saveIndex;

            // The loop assumes every array holds at least offset + count entries. A
            // count of zero or less writes nothing.
            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                // A zero coverage byte skips the pixel, so its destination entry is not even read.
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // The & 0xFF after >> 24 is needed because >> on a negative int (any alpha of
                    // 128 or more sets the sign bit) shifts in ones.
                    relayInstance = (byte)((source[sourceOffset + saveIndex] >> 24) & 0xFF);
                    playPart = (byte)((source[sourceOffset + saveIndex] >> 16) & 0xFF);
                    delayMark = (byte)((source[sourceOffset + saveIndex] >> 8) & 0xFF);
                    syncOutcome = (byte)(source[sourceOffset + saveIndex] & 0xFF);

                    // (a*c+255)>>8 approximates a*c/255: alpha 200 at coverage 128 gives
                    // (25600+255)>>8 = 100. At coverage 255 the formula returns a unchanged for
                    // every a from 0 to 255, so this test only saves a multiply.
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        relayInstance = (byte)((relayInstance * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    // An alpha that rounds down to zero leaves the destination pixel exactly as it
                    // was.
                    if (relayInstance != 0)
                    {
                        // The same rounding caps a premultiplied channel at its alpha: channel 255
                        // at alpha 100 gives (25500+255)>>8 = 100. That cap keeps the blend sums
                        // below in range.
                        statGroup = (byte)((playPart * relayInstance + 0xFF) >> 8);
                        queryConflict = (byte)((delayMark * relayInstance + 0xFF) >> 8);
                        dataSync = (byte)((syncOutcome * relayInstance + 0xFF) >> 8);

                        allocateValue = (byte)((destination[destinationOffset + saveIndex] >> 24) & 0xFF);
                        pairIdentity = (byte)((destination[destinationOffset + saveIndex] >> 16) & 0xFF);
                        viewContainerValue = (byte)((destination[destinationOffset + saveIndex] >> 8) & 0xFF);
                        galleryValue = (byte)(destination[destinationOffset + saveIndex] & 0xFF);

                        // A fully transparent destination skips the blend, and the else branch
                        // stores the source's straight channels with its scaled alpha.
                        if (allocateValue != 0)
                        {
                            exitStatus = (byte)((pairIdentity * allocateValue + 0xFF) >> 8);
                            destGreen = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                            destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                            // opposite and oppositeDest are 255 minus the source and destination
                            // alpha, the weights for the parts of each layer not covered by the
                            // other.
                            byte opposite = (byte)(255 - relayInstance);
                            byte oppositeDest = (byte)(255 - allocateValue);

                            // With premultiplied values this is Sc*Cb + Sc*(255-ab) + Cb*(255-as).
                            // Since each premultiplied channel is at most its alpha, the sum stays
                            // within 255*255 and the byte cast cannot wrap. With both alphas 255
                            // and Sc = Cb = 128 the result is (16384+255)>>8 = 64.
                            pairIdentity = (byte)(((statGroup * exitStatus) + statGroup * oppositeDest + exitStatus * opposite + 0xFF) >> 8);
                            viewContainerValue = (byte)(((queryConflict * destGreen) + queryConflict * oppositeDest + destGreen * opposite + 0xFF) >> 8);
                            galleryValue = (byte)(((dataSync * destBlue) + dataSync * oppositeDest + destBlue * opposite + 0xFF) >> 8);

                            // Union of the two alphas, as + ab - as*ab/255. Two alphas of 128 give
                            // 128 + 128 - 64 = 192.
                            allocateValue = (byte)(relayInstance + allocateValue - ((relayInstance * allocateValue + 0xFF) >> 8));
                        }
                        else
                        {
                            pairIdentity = playPart;
                            viewContainerValue = delayMark;
                            galleryValue = syncOutcome;
                            allocateValue = relayInstance;
                        }

                        // Alpha goes back into the top byte, so alpha 128 or more yields a
                        // negative int, which the masks on reading undo. The + acts like | because
                        // each byte occupies its own bits.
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

            // The colour's channels do not change from pixel to pixel, so they are unpacked once
            // before the loop.
            byte playPart = (byte)((color >> 16) & 0xFF);
            byte delayMark = (byte)((color >> 8) & 0xFF);
            byte relayInstance = (byte)(color & 0xFF);
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // Alpha is re-read from bits 24-31 for every pixel because the coverage
                    // scaling below overwrites syncOutcome.
                    syncOutcome = (byte)((color >> 24) & 0xFF);

                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncOutcome = (byte)((syncOutcome * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncOutcome != 0)
                    {
                        // Here + binds tighter than >>, so this computes (playPart*syncOutcome +
                        // 0xFF) >> 8, the same rounding as the other lines.
                        statGroup = (byte)(playPart * syncOutcome + (0xFF) >> 8);
                        queryConflict = (byte)(delayMark * syncOutcome + (0xFF) >> 8);
                        dataSync = (byte)(relayInstance * syncOutcome + (0xFF) >> 8);

                        allocateValue = (byte)((destination[destinationOffset + saveIndex] >> 24) & 0xFF);
                        pairIdentity = (byte)((destination[destinationOffset + saveIndex] >> 16) & 0xFF);
                        viewContainerValue = (byte)((destination[destinationOffset + saveIndex] >> 8) & 0xFF);
                        galleryValue = (byte)(destination[destinationOffset + saveIndex] & 0xFF);

                        // Over a fully transparent destination pixel, the colour's channels are
                        // stored as they are, with the coverage-scaled alpha.
                        if (allocateValue != 0)
                        {
                            exitStatus = (byte)((pairIdentity * allocateValue + 0xFF) >> 8);
                            destGreen = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                            destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                            byte opposite = (byte)(255 - syncOutcome);
                            byte oppositeDest = (byte)(255 - allocateValue);

                            // The same multiply composite as the packed-source overload, but every
                            // pixel uses the one colour's premultiplied channels.
                            pairIdentity = (byte)(((statGroup * exitStatus) + statGroup * oppositeDest + exitStatus * opposite + 0xFF) >> 8);
                            viewContainerValue = (byte)(((queryConflict * destGreen) + queryConflict * oppositeDest + destGreen * opposite + 0xFF) >> 8);
                            galleryValue = (byte)(((dataSync * destBlue) + dataSync * oppositeDest + destBlue * opposite + 0xFF) >> 8);

                            allocateValue = (byte)(syncOutcome + allocateValue - ((syncOutcome * allocateValue + 0xFF) >> 8));
                        }
                        else
                        {
                            pairIdentity = playPart;
                            viewContainerValue = delayMark;
                            galleryValue = relayInstance;
                            allocateValue = syncOutcome;
                        }

                        // The result is packed back with alpha in bits 24-31, the layout the
                        // unpacking above expects.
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
                // Coverage advances one byte per pixel at coverageOffset + i, while source and
                // destination advance four bytes per pixel.
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // The source pixel is read at sourceOffset + 4*i, so sourceOffset is a byte
                    // offset and not a pixel offset.
                    playPart = source[sourceOffset + 4 * saveIndex];
                    delayMark = source[sourceOffset + 4 * saveIndex + 1];
                    relayInstance = source[sourceOffset + 4 * saveIndex + 2];
                    // Byte 3 of each 4-byte pixel is alpha and bytes 0-2 are the channels. The
                    // destination is read in the same order below.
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

                        // destinationOffset is also a byte offset. Destination byte 0 goes into
                        // viewContainerValue and byte 1 into exitStatus, a different use of these
                        // names from the int overloads.
                        viewContainerValue = destination[destinationOffset + 4 * saveIndex];
                        exitStatus = destination[destinationOffset + 4 * saveIndex + 1];
                        galleryValue = destination[destinationOffset + 4 * saveIndex + 2];
                        allocateValue = destination[destinationOffset + 4 * saveIndex + 3];

                        if (allocateValue != 0)
                        {
                            // In this overload pairIdentity, destGreen and destBlue hold the
                            // destination channels premultiplied by destination alpha.
                            pairIdentity = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                            destGreen = (byte)((exitStatus * allocateValue + 0xFF) >> 8);
                            destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                            byte opposite = (byte)(255 - syncOutcome);
                            byte oppositeDest = (byte)(255 - allocateValue);

                            // Same composite, Sc*Cb + Sc*(255-ab) + Cb*(255-as), applied to bytes
                            // 0, 1 and 2 in turn.
                            viewContainerValue = (byte)(((statGroup * pairIdentity) + statGroup * oppositeDest + pairIdentity * opposite + 0xFF) >> 8);
                            exitStatus = (byte)(((queryConflict * destGreen) + queryConflict * oppositeDest + destGreen * opposite + 0xFF) >> 8);
                            galleryValue = (byte)(((dataSync * destBlue) + dataSync * oppositeDest + destBlue * opposite + 0xFF) >> 8);

                            allocateValue = (byte)(syncOutcome + allocateValue - ((syncOutcome * allocateValue + 0xFF) >> 8));
                        }
                        else
                        {
                            viewContainerValue = playPart;
                            exitStatus = delayMark;
                            galleryValue = relayInstance;
                            allocateValue = syncOutcome;
                        }

                        // The bytes are written back in the order they were read, alpha last, so a
                        // following call sees the same layout.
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

            // Colour bits 16-23 end up in byte 0 of each destination pixel, bits 8-15 in byte 1,
            // bits 0-7 in byte 2 and bits 24-31, scaled by coverage, in byte 3.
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

                        // A destination alpha of zero takes the colour's straight channels and the
                        // scaled alpha without blending.
                        if (allocateValue != 0)
                        {
                            pairIdentity = (byte)((viewContainerValue * allocateValue + 0xFF) >> 8);
                            destGreen = (byte)((exitStatus * allocateValue + 0xFF) >> 8);
                            destBlue = (byte)((galleryValue * allocateValue + 0xFF) >> 8);

                            byte opposite = (byte)(255 - syncOutcome);
                            byte oppositeDest = (byte)(255 - allocateValue);

                            // Same composite as the byte-source overload, with the fixed colour's
                            // premultiplied channels as the source.
                            viewContainerValue = (byte)(((statGroup * pairIdentity) + statGroup * oppositeDest + pairIdentity * opposite + 0xFF) >> 8);
                            exitStatus = (byte)(((queryConflict * destGreen) + queryConflict * oppositeDest + destGreen * opposite + 0xFF) >> 8);
                            galleryValue = (byte)(((dataSync * destBlue) + dataSync * oppositeDest + destBlue * opposite + 0xFF) >> 8);

                            allocateValue = (byte)(syncOutcome + allocateValue - ((syncOutcome * allocateValue + 0xFF) >> 8));
                        }
                        else
                        {
                            viewContainerValue = playPart;
                            exitStatus = delayMark;
                            galleryValue = relayInstance;
                            allocateValue = syncOutcome;
                        }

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
            // The 3-byte destination carries no alpha, so its alpha is held at 255 for the whole
            // row.
            byte allocateValue = 0xFF;
            byte exitStatus;
            byte viewContainerValue;
            byte galleryValue;
            byte pairIdentity;
            byte destGreen;
            byte destBlue;

            byte queryConflict;
            byte statGroup;
            byte dataSync;
            byte playPart;
            byte delayMark;
            byte relayInstance;
            byte procLoad;
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // Source pixels are 4 bytes with alpha last and destination pixels only 3, so
                    // the two arrays step at different strides (4*i and 3*i).
                    playPart = source[sourceOffset + 4 * saveIndex];
                    delayMark = source[sourceOffset + 4 * saveIndex + 1];
                    relayInstance = source[sourceOffset + 4 * saveIndex + 2];
                    procLoad = source[sourceOffset + 4 * saveIndex + 3];

                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        // Coverage scales only the source alpha. The channels are then
                        // premultiplied by that scaled alpha.
                        procLoad = (byte)((procLoad * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (procLoad != 0)
                    {
                        statGroup = (byte)((playPart * procLoad + 0xFF) >> 8);
                        queryConflict = (byte)((delayMark * procLoad + 0xFF) >> 8);
                        dataSync = (byte)((relayInstance * procLoad + 0xFF) >> 8);

                        exitStatus = destination[destinationOffset + 3 * saveIndex];
                        viewContainerValue = destination[destinationOffset + 3 * saveIndex + 1];
                        galleryValue = destination[destinationOffset + 3 * saveIndex + 2];

                        // With destination alpha fixed at 255, premultiplying the destination
                        // channels would not change them, so they are copied as they are.
                        pairIdentity = exitStatus;
                        destGreen = viewContainerValue;
                        destBlue = galleryValue;

                        byte opposite = (byte)(255 - procLoad);
                        // oppositeDest is always 0 here, so the Sc*(255-ab) terms vanish and each
                        // channel reduces to Sc*Cb + Cb*(255-as). For example, source channel 125
                        // at alpha 200 premultiplies to 98, and over Cb = 200 this gives (19600 +
                        // 11000 + 255)>>8 = 120.
                        byte oppositeDest = (byte)(255 - allocateValue);

                        exitStatus = (byte)(((statGroup * pairIdentity) + statGroup * oppositeDest + pairIdentity * opposite + 0xFF) >> 8);
                        viewContainerValue = (byte)(((queryConflict * destGreen) + queryConflict * oppositeDest + destGreen * opposite + 0xFF) >> 8);
                        galleryValue = (byte)(((dataSync * destBlue) + dataSync * oppositeDest + destBlue * opposite + 0xFF) >> 8);

                        // Only the three channel bytes are written, so the destination stays
                        // without an alpha byte.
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
            byte pairIdentity;
            byte destGreen;
            byte destBlue;
            byte queryConflict;
            byte statGroup;
            byte dataSync;
            byte syncOutcome;
            byte playPart;
            byte delayMark;
            byte relayInstance;
            int saveIndex;

            // The colour's channels are unpacked once. Its alpha is re-read for each pixel because
            // coverage scaling replaces it.
            playPart = (byte)((color >> 16) & 0xFF);
            delayMark = (byte)((color >> 8) & 0xFF);
            relayInstance = (byte)(color & 0xFF);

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

                        exitStatus = destination[destinationOffset + 3 * saveIndex];
                        viewContainerValue = destination[destinationOffset + 3 * saveIndex + 1];
                        galleryValue = destination[destinationOffset + 3 * saveIndex + 2];

                        pairIdentity = exitStatus;
                        destGreen = viewContainerValue;
                        destBlue = galleryValue;

                        byte opposite = (byte)(255 - syncOutcome);
                        // As in the byte-source overload, the destination alpha is fixed at 255,
                        // so oppositeDest is 0 and only Sc*Cb + Cb*(255-as) remains.
                        byte oppositeDest = (byte)(255 - allocateValue);

                        exitStatus = (byte)(((statGroup * pairIdentity) + statGroup * oppositeDest + pairIdentity * opposite + 0xFF) >> 8);
                        viewContainerValue = (byte)(((queryConflict * destGreen) + queryConflict * oppositeDest + destGreen * opposite + 0xFF) >> 8);
                        galleryValue = (byte)(((dataSync * destBlue) + dataSync * oppositeDest + destBlue * opposite + 0xFF) >> 8);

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
            // Destination pixels are one gray byte with alpha taken as 255. Source pixels are two
            // bytes, gray then alpha, hence the 2*i stride.
            byte allocateValue = 0xFF;
            byte exitStatus;

            byte originUpper;
            byte viewContainerValue;
            byte syncValue;
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    originUpper = source[sourceOffset + 2 * saveIndex];
                    syncValue = source[sourceOffset + 2 * saveIndex + 1];
                    // Only the source alpha is scaled by coverage. The gray byte is premultiplied
                    // afterwards.
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncValue = (byte)((syncValue * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncValue != 0)
                    {
                        // Premultiplied source gray, at most the scaled alpha.
                        viewContainerValue = (byte)((originUpper * syncValue + 0xFF) >> 8);
                        exitStatus = destination[destinationOffset + saveIndex];

                        // With destination alpha 255, its gray value is already in premultiplied
                        // form and is used directly.
                        originUpper = exitStatus;

                        byte opposite = (byte)(255 - syncValue);
                        byte oppositeDest = (byte)(255 - allocateValue);

                        // Reduces to Sg*Cg + Cg*(255-as) because oppositeDest is 0. Source gray
                        // 255 at alpha 255 over Cg = 128 gives (32640 + 0 + 255)>>8 = 128, so a
                        // full white source leaves the gray unchanged.
                        exitStatus = (byte)(((viewContainerValue * originUpper) + viewContainerValue * oppositeDest + originUpper * opposite + 0xFF) >> 8);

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

            byte viewContainerValue;
            // Gray comes from bits 0-7 of the colour and alpha from bits 8-15. Alpha is re-read
            // for each pixel below, since coverage scaling overwrites it.
            byte viewUpper = (byte)(color & 0xFF);

            byte originUpper;
            byte syncValue;
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    syncValue = (byte)((color >> 8) & 0xFF);
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncValue = (byte)((syncValue * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncValue != 0)
                    {
                        viewContainerValue = (byte)((viewUpper * syncValue + 0xFF) >> 8);
                        exitStatus = destination[destinationOffset + saveIndex];

                        originUpper = exitStatus;

                        byte opposite = (byte)(255 - syncValue);
                        byte oppositeDest = (byte)(255 - allocateValue);

                        // Same reduced blend as the source overload, with the colour's
                        // premultiplied gray as the source.
                        exitStatus = (byte)(((viewContainerValue * originUpper) + viewContainerValue * oppositeDest + originUpper * opposite + 0xFF) >> 8);

                        destination[destinationOffset + saveIndex] = exitStatus;
                    }
                }
            }
        }

        internal override void BlendGrayAlphaRow(
            byte[] destination,
            int destinationOffset,
            int count,
            byte[] source,
            int sourceOffset,
            byte[] coverage,
            int coverageOffset)
        {
            byte allocateValue;
            byte viewContainerValue;
            byte exitStatus;

            byte originUpper;
            byte syncValue;
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    // Source and destination both hold two bytes per pixel, gray then alpha.
                    originUpper = source[sourceOffset + 2 * saveIndex];
                    syncValue = source[sourceOffset + 2 * saveIndex + 1];
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncValue = (byte)((syncValue * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncValue != 0)
                    {
                        exitStatus = (byte)((originUpper * syncValue + 0xFF) >> 8);
                        // In this overload allocateValue receives the destination gray and
                        // viewContainerValue its alpha.
                        allocateValue = destination[destinationOffset + 2 * saveIndex];
                        viewContainerValue = destination[destinationOffset + 2 * saveIndex + 1];
                        // The destination grey is premultiplied by its alpha before blending, as
                        // the source value is. For a destination with alpha 0, oppositeDest is 255
                        // and the premultiplied destination value is 0, so the Cb*(1-as) term
                        // drops out.
                        originUpper = (byte)((allocateValue * viewContainerValue + 0xFF) >> 8);
                        byte opposite = (byte)(255 - syncValue);
                        byte oppositeDest = (byte)(255 - viewContainerValue);
                        // Sg*Cg + Sg*(255-ab) + Cg*(255-as), where both grays are premultiplied by
                        // their alphas.
                        allocateValue = (byte)(((exitStatus * originUpper) + exitStatus * oppositeDest + originUpper * opposite + 0xFF) >> 8);
                        // Alpha union as + ab - as*ab/255. Two alphas of 128 give 192.
                        viewContainerValue = (byte)(syncValue + viewContainerValue - ((syncValue * viewContainerValue + 0xFF) >> 8));
                        destination[destinationOffset + 2 * saveIndex] = allocateValue;
                        destination[destinationOffset + 2 * saveIndex + 1] = viewContainerValue;
                    }
                }
            }
        }

        internal override void BlendGrayAlphaRow(
            byte[] destination,
            int destinationOffset,
            int count,
            int color,
            byte[] coverage,
            int coverageOffset)
        {
            byte allocateValue;
            byte viewContainerValue;
            byte exitStatus;

            // Gray comes from bits 0-7 of the colour and alpha from bits 8-15. Alpha is re-read
            // per pixel at the start of each covered step.
            byte viewUpper = (byte)(color & 0xFF);

            byte originUpper;
            byte syncValue;
            int saveIndex;

            for (saveIndex = 0; saveIndex < count; saveIndex++)
            {
                if (coverage[coverageOffset + saveIndex] != 0)
                {
                    syncValue = (byte)((color >> 8) & 0xFF);
                    if (coverage[coverageOffset + saveIndex] < 255)
                    {
                        syncValue = (byte)((syncValue * coverage[coverageOffset + saveIndex] + 0xFF) >> 8);
                    }

                    if (syncValue != 0)
                    {
                        exitStatus = (byte)((viewUpper * syncValue + 0xFF) >> 8);
                        allocateValue = destination[destinationOffset + 2 * saveIndex];
                        viewContainerValue = destination[destinationOffset + 2 * saveIndex + 1];
                        // As in the source overload, the destination gray is premultiplied by its
                        // own alpha before blending.
                        originUpper = (byte)((allocateValue * viewContainerValue + 0xFF) >> 8);
                        byte opposite = (byte)(255 - syncValue);
                        byte oppositeDest = (byte)(255 - viewContainerValue);
                        // Same gray composite and alpha union as the source overload.
                        allocateValue = (byte)(((exitStatus * originUpper) + exitStatus * oppositeDest + originUpper * opposite + 0xFF) >> 8);
                        viewContainerValue = (byte)(syncValue + viewContainerValue - ((syncValue * viewContainerValue + 0xFF) >> 8));
                        destination[destinationOffset + 2 * saveIndex] = allocateValue;
                        destination[destinationOffset + 2 * saveIndex + 1] = viewContainerValue;
                    }
                }
            }
        }
    }
}
