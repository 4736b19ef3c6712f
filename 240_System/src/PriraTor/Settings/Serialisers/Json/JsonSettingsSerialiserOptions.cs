using System;
using System.Collections.Generic;

namespace PriraTor.Settings.Serialisers.Json
{
    /// <summary>
    /// The build version written with every model, and the model serialisers the
    /// JsonSettingsSerialiser uses, one per model type.
    /// </summary>
    public sealed class JsonSettingsSerialiserOptions
    {
        private readonly Dictionary<Type, JsonModelSerialiserEntry> _modelSerialisers = new Dictionary<Type, JsonModelSerialiserEntry>();

        public JsonSettingsSerialiserOptions(int settings_build_version)
        {
            SettingsBuildVersion = settings_build_version;
        }

        /// <summary>
        /// The build stamped on written models; a model read back from an older build is upgraded.
        /// </summary>
        public int SettingsBuildVersion { get; }

        /// <summary>
        /// A later serialiser for the same model type replaces the earlier one.
        /// </summary>
        public JsonSettingsSerialiserOptions AddModelSerialiser<TModel>(IJsonModelSerialiser<TModel> serialiser) where TModel : new()
        {
            _modelSerialisers[typeof(TModel)] = new JsonModelSerialiserEntry<TModel>(serialiser);
            return this;
        }

        internal bool TryGetModelSerialiser(Type model_type, out JsonModelSerialiserEntry entry)
            => _modelSerialisers.TryGetValue(model_type, out entry!);
    }

    internal abstract class JsonModelSerialiserEntry
    {
        public abstract void Serialise(JsonModelReaderWriter config, object model);
        public abstract object Deserialise(JsonModelReaderWriter config);
    }

    internal sealed class JsonModelSerialiserEntry<TModel> : JsonModelSerialiserEntry where TModel : new()
    {
        private readonly IJsonModelSerialiser<TModel> _serialiser;

        public JsonModelSerialiserEntry(IJsonModelSerialiser<TModel> serialiser)
        {
            _serialiser = serialiser;
        }

        public override void Serialise(JsonModelReaderWriter config, object model)
            => _serialiser.Serialise(config, (TModel)model);

        /// <summary>
        /// Reads the stored values first, then lets the serialiser upgrade what an older build
        /// wrote.
        /// </summary>
        public override object Deserialise(JsonModelReaderWriter config)
        {
            var model = new TModel();
            _serialiser.Deserialise(config, model);
            _serialiser.UpgradeSettings(config.BuildVersion, config, model);
            return model!;
        }
    }
}
