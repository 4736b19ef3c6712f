/*
 * Moves one model type to and from settings keys through IJsonModelReaderWriter.
 */
namespace PriraTor.Settings.Serialisers.Json
{
    public interface IJsonModelSerialiser<TModel>
    {
        void Serialise(IJsonModelReaderWriter config, TModel model);
        /// <summary>
        /// Returns nothing, so results land in the passed model.
        /// </summary>
        void Deserialise(IJsonModelReaderWriter config, TModel model);
        void UpgradeSettings(int build_version, IJsonModelReaderWriter config, TModel model);
    }
}
