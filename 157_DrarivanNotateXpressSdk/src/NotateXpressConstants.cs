namespace Drarivan.NotateXpressSdk
{
	/// <summary>The named constants the zone editor compares annotation settings with.</summary>
	public static class NotateXpressConstants
	{
		/// <summary>The back styles of an element's fill.</summary>
		public static class BackStyleValues
		{
			public const BackStyle Transparent = BackStyle.Transparent;
			public const BackStyle Opaque = BackStyle.Opaque;
			public const BackStyle Translucent = BackStyle.Translucent;
		}
	}
}
