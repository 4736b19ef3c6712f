namespace PriraTor.Scanning.Twain;

/// <summary>
/// Stop is 0, so it is also the value of default(DoubleFeedResponse).
/// </summary>
internal enum DoubleFeedResponse
{
    Stop = 0, // Stop
    StopAndWait = 1, // Stop and wait
    Sound = 2, // Sound
    DotNotImprint = 3, // Do not imprint
}
