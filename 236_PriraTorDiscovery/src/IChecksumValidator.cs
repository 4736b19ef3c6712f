/*
 * Declares string validation against four checksum schemes. Three of them also report a failure
 * reason through an out parameter.
 */
namespace PriraTor.Discovery;

public interface IChecksumValidator
{
    bool ValidateStringUsingAbnChecksum(string input_value, out string failure_reason);
    bool ValidateStringUsingTfnChecksum(string input_value, out string failure_reason);
    bool ValidateStringUsingIrdChecksum(string input_value, out string failure_reason);
    bool ValidateStringUsingLuhnChecksum(string input_value);
}
