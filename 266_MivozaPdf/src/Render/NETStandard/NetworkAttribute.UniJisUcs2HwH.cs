/*
 * Builds and returns a new NetworkAttribute for "UniJIS-UCS2-HW-H", filling its lists from
 * constant tables, so each call gets a separate instance.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class NetworkAttribute
    {
        private static NetworkAttribute QuoteDialog()
        {
            NetworkAttribute font = new NetworkAttribute();

            font.DisconnectDeployment = "UniJIS-UCS2-HW-H";
            font.IncreaseQueue = true;
            font.RemoveFunction.Add(new VectorAttribute(0, 0, 0));
            UInt16[,] cidArray = new UInt16[,] { { 32, 237, 231 }, { 92, 0, 8719 }, { 93, 133, 292 }, { 165, 0, 291 } };
            for (int i = 0; i < cidArray.GetLength(0); i++)
            {
                // The middle column packs two values: the bits above the lowest two become the
                // second argument, and the lowest two become the ReferenceInfo, so 237 yields 59
                // and 1.
                font.ClearQueue.Add(new MenuItemToken(cidArray[i, 0], (ushort)(cidArray[i, 1] >> 2 & 0xffff), (ReferenceInfo)(cidArray[i, 1] & 3), cidArray[i, 2]));
            }
            // A new array holds only zero, so ConnectGroup gains one 0 entry.
            UInt16[] cids = new UInt16[1];
            font.ConnectGroup.AddRange(cids);

            return font;
        }
    }
}
