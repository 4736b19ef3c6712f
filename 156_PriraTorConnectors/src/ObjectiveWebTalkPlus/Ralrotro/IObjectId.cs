namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;

/// <summary>
/// Exposes the Objective id of the object that implements it.
/// </summary>
internal interface IObjectId
{
    /// <summary>
    /// Gets the value of the associated Objective ID
    /// </summary>
    string Id { get; }
}
