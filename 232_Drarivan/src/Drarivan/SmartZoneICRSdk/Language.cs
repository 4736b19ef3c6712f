namespace Drarivan.SmartZoneICRSdk
{
    using System.ComponentModel;

    /// <summary>
	/// Specifies the language for recognition.
	/// </summary>
    [Browsable(true)]
    public enum Language
    {
        /// <summary>
        /// English. (default)
        /// There are no allowed characters.
        /// </summary>
        English = 0,

        /// <summary>
        /// Danish.
        /// There are no allowed characters.
        /// </summary>
        Danish = 1,

        /// <summary>
        /// Dutch.
        /// There are no allowed characters.
        /// </summary>
        Dutch = 2,

        /// <summary>
        /// Finnish.
        /// There are no allowed characters.
        /// </summary>
        Finnish = 3,

        /// <summary>
        /// French.
        /// There are no allowed characters.
        /// </summary>
        French = 4,

        /// <summary>
        /// German.
        /// There are no allowed characters.
        /// </summary>
        German = 5,

        /// <summary>
        /// Italian.
        /// There are no allowed characters.
        /// </summary>
        Italian = 6,

        /// <summary>
        /// Norwegian.
        /// There are no allowed characters.
        /// </summary>
        Norwegian = 7,

        /// <summary>
        /// Portuguese.
        /// There are no allowed characters.
        /// </summary>
        Portuguese = 8,

        /// <summary>
        /// Spanish.
        /// There are no allowed characters.
        /// </summary>
        Spanish = 9,

        /// <summary>
        /// Swedish.
        /// There are no allowed characters.
        /// </summary>
        Swedish = 10,

        /// <summary>
        /// Western European. Many of the latin languages of Western Europe.
        /// There are no allowed characters.
        /// </summary>
        WesternEuropean = 255
    }
}
