// Part of the small working replacement of DynamicModel.Idm: reads JSON (System.Text.Json) into
// entities made by the factory.
namespace DynamicModel.Idm.Json;

using System.Reflection;
using System.Text.Json;

public static class JsonExtensions
{
    private static readonly JsonSerializerOptions ValueOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Names match ignoring case, nested entity objects come from the factory, enums are read by
    /// name ignoring case, unknown properties are skipped; bad JSON throws.
    /// </summary>
    public static T DeserializeFromJson<T>(this IFactory factory, string json)
    {
        using JsonDocument document = JsonDocument.Parse(json);
        return (T)Read(factory, document.RootElement, typeof(T))!;
    }

    private static object? Read(IFactory factory, JsonElement element, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (element.ValueKind == JsonValueKind.Null)
        {
            return null;
        }

        if (type.IsEnum && element.ValueKind == JsonValueKind.String)
        {
            return Enum.Parse(type, element.GetString()!, true);
        }

        if (type.GetCustomAttribute<IdmEntityAttribute>() is null)
        {
            return element.Deserialize(type, ValueOptions);
        }

        object entity = factory.Create(type);
        foreach (JsonProperty member in element.EnumerateObject())
        {
            PropertyInfo? property = type.GetProperty(member.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            property?.SetValue(entity, Read(factory, member.Value, property.PropertyType));
        }

        return entity;
    }
}
