/*
 * Two Newtonsoft.Json base converters for abstract or polymorphic types. Both buffer the incoming
 * object into a JObject, choose a concrete instance, then populate it from the buffered JSON.
 * JsonCreationConverter leaves the choice to a subclass and reads only. DiscriminatorConverter
 * chooses by a mapped property value and also writes that value back out.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Seedwork.API.Serialisation
{
    /// <summary>
    /// Reads an abstract type by letting the subclass pick the concrete object from the JSON, then
    /// fills it; writes with the default serializer.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType) => typeof(T).IsAssignableFrom(objectType);

        /// <summary>
        /// With CanWrite false the serializer writes T normally and never calls WriteJson.
        /// </summary>
        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Buffering into a JObject lets Create inspect any property before the same JSON is
            // read again.
            var jObject = JObject.Load(reader);
            var target = Create(objectType, jObject);
            // Populate fills the object Create returned, so a property Create set is overwritten
            // when the JSON also carries it.
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reads and writes subtypes of T by a discriminator property ("type" unless named) whose values
    /// the subclass maps with AddMap.
    /// </summary>
    public abstract class DiscriminatorConverter<T> : JsonConverter
    {
        private readonly string _property;
        /// <summary>
        /// Discriminators are looked up ignoring case; names are keyed by exact type, so a subclass
        /// of a mapped type is written without a discriminator.
        /// </summary>
        private readonly Dictionary<string, Type> _types = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Type, string> _names = new();

        protected DiscriminatorConverter(string property)
        {
            // A null property name means "type".
            _property = property ?? "type";
        }

        protected void AddMap<TSub>(string discriminator) where TSub : T
        {
            // Mapping the same discriminator or type again replaces the earlier entry. A type
            // mapped under two names reads from both but writes the last one.
            _types[discriminator] = typeof(TSub);
            _names[typeof(TSub)] = discriminator;
        }

        public override bool CanConvert(Type objectType) => typeof(T).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var jObject = JObject.Load(reader);
            // The property name is matched ignoring case; a missing property, a null value or an
            // unmapped value throws.
            var discriminator = jObject.GetValue(_property, StringComparison.OrdinalIgnoreCase)?.Value<string>();
            if (discriminator == null || !_types.TryGetValue(discriminator, out var type))
            {
                throw new JsonSerializationException($"Unknown {typeof(T).Name} {_property} '{discriminator}'");
            }

            // The concrete type comes from the discriminator, not from objectType, and it needs a
            // public parameterless constructor.
            var target = Activator.CreateInstance(type);
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var jObject = new JObject();
            // Properties come from the resolved contract, so renamed and ignored members are
            // respected; a type without an object contract gets no properties and is written with
            // only its discriminator.
            foreach (var property in serializer.ContractResolver.ResolveContract(value.GetType()) is Newtonsoft.Json.Serialization.JsonObjectContract contract
                         ? contract.Properties
                         : new Newtonsoft.Json.Serialization.JsonPropertyCollection(value.GetType()))
            {
                if (property.Ignored || !property.Readable)
                {
                    continue;
                }

                var propertyValue = property.ValueProvider.GetValue(value);
                // Null values are written explicitly whatever the null handling setting says, and
                // nested values go through the same serializer, so nested subtypes of T are
                // converted too.
                jObject[property.PropertyName] = propertyValue == null ? JValue.CreateNull() : JToken.FromObject(propertyValue, serializer);
            }

            if (_names.TryGetValue(value.GetType(), out var name))
            {
                // The discriminator is written last, so it replaces a property of the same exact
                // name.
                jObject[_property] = name;
            }

            jObject.WriteTo(writer);
        }
    }
}
