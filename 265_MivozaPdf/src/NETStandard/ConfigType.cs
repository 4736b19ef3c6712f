/*
 * Wraps a PdfCosDictionary through the ToolboxFactory base constructor and adds two bool flags.
 * The flags live only in fields, because their accessors neither read nor write the wrapped
 * dictionary.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal partial class ConfigType : ToolboxFactory
	{
		private bool attachContext;
		private bool testContext;

		internal ConfigType(PdfCosDictionary dictionary) : base(dictionary)
		{
		}

		internal bool AttachContext
		{
			get
			{
				return attachContext;
			}
			set
			{
				attachContext = value;
			}
		}

		internal bool TestContext
		{
			get
			{
				return testContext;
			}
			set
			{
				testContext = value;
			}
		}
	}
}
