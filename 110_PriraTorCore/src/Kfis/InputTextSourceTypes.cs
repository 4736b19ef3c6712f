// Written for the build (not shipped): where a field's input text came from; callers switch on these three.
namespace PriraTor.Core.Kfis;

public enum InputTextSourceTypes
{
    Automatic,
    Internal,
    Manual
}
