/*
 * Builds a horizontal layout named "UniJIS-UCS2-HW-H", adding one map range, four mappings
 * unpacked from a table, and a one-entry output block, then returns it.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class FormLayout
    {
        private static FormLayout InsertCondition()
        {
            FormLayout layout = new FormLayout();
            layout.Name = "UniJIS-UCS2-HW-H";
            layout.Horizontal = true;
            layout.MapRanges.Add(new PluginContext(0, 0, 0));

            ushort[,] Word = {
                { 0x0020, 0x003B<<2|0x1, 0x00E7 },
                { 0x005C, 0x0000<<2|0x0, 0x220F },
                { 0x005D, 0x0021<<2|0x1, 0x0124 },
                { 0x00A5, 0x0000<<2|0x0, 0x0123 }
            };
            // Column 1 packs two fields: bits above the low two become the second DeviceSet
            // argument and the low two bits the ActivatorInfo, so 0x003B<<2|0x1 yields 0x003B and
            // 1.
            for(int i = 0; i < Word.GetLength(0); i++)
            {
                layout.Mappings.Add(
                    new DeviceSet(
                        Word[i, 0],
                        (ushort)(Word[i, 1] >> 2 & 0xFFFF),
                        (ActivatorInfo)(Word[i, 1] & 0x3),
                        Word[i, 2]
                    )
                );
            }
            layout.MapOutputBlock.AddRange(new ushort[]{ 0x0000 });
            return layout;
        }
    }
}
