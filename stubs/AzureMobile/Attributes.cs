// Stand-in for Microsoft.WindowsAzure.MobileServices (Azure Mobile Apps client): the system-property
// attributes and the serializer settings that map them to the service's names.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Microsoft.WindowsAzure.MobileServices
{
    [AttributeUsage(AttributeTargets.Property)] public sealed class VersionAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public sealed class DeletedAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public sealed class CreatedAtAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public sealed class UpdatedAtAttribute : Attribute { }

    /// <summary>Id and the attributed members travel as the service's system properties id, version, deleted, createdAt, updatedAt.</summary>
    internal sealed class SystemPropertyResolver : DefaultContractResolver
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new SystemPropertyResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.PropertyName = JsonName(member);
            return property;
        }

        internal static string JsonName(MemberInfo member)
        {
            if (member.IsDefined(typeof(VersionAttribute))) return "version";
            if (member.IsDefined(typeof(DeletedAttribute))) return "deleted";
            if (member.IsDefined(typeof(CreatedAtAttribute))) return "createdAt";
            if (member.IsDefined(typeof(UpdatedAtAttribute))) return "updatedAt";
            if (string.Equals(member.Name, "Id", StringComparison.OrdinalIgnoreCase)) return "id";
            return member.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? member.Name;
        }

        internal static PropertyInfo IdProperty(Type type) => type.GetProperty("Id") ?? type.GetProperty("id");
    }

    /// <summary>Platform start-up hook of the client library; the stand-in needs no platform services.</summary>
    public static class CurrentPlatform
    {
        public static void Init() { }
    }
}
