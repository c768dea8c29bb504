using System;
using System.Linq;
using CommonCalcApp;
using DM32SDKBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace rCloud.Common
{
    /// <summary>
    /// Reads a saved UnitInfo back from its unit and unit type; the display text is made again
    /// for the unit, so it follows the current language.
    /// </summary>
    public class UnitInfoConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(UnitInfo);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject saved = JObject.Load(reader);
            var unitInfo = new UnitInfo(saved[nameof(UnitInfo.UnitEnum)].ToObject<Units>(serializer));
            unitInfo.UnitTypeName = (string)saved[nameof(UnitInfo.UnitTypeName)];
            unitInfo.DefaultValue = (string)saved[nameof(UnitInfo.DefaultValue)] ?? unitInfo.DefaultValue;
            return unitInfo;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reads a saved gauge unit back as the SDK's own instance of that unit (found by name), since
    /// a DM32Unit cannot be made outside the SDK.
    /// </summary>
    public class DM32UnitConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DM32Unit);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            string name = (string)JObject.Load(reader)[nameof(DM32Unit.Name)];
            return DM32Units.GetAllDM32Units().Concat(new[] { DM32Units.ACH }).FirstOrDefault(u => u.Name == name);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
