// A small working replacement of the maker's model library DynamicModel.Idm, written from its callers
// in src/ and stubs/Unmined.Core: each [IdmEntity] interface gets an implementation made at run time
// with System.Reflection.DispatchProxy, whose properties keep their values.
namespace DynamicModel.Idm;

using System.Reflection;

/// <summary>
/// Marks an interface as a model entity that the factory implements.
/// </summary>
[AttributeUsage(AttributeTargets.Interface)]
public sealed class IdmEntityAttribute : Attribute
{
}

public class ModelDefinition
{
    public List<Type> EntityTypes { get; } = new();
}

public class ModelDefinitionBuilder
{
    private readonly List<Type> _types = new();

    public ModelDefinitionBuilder WithType(Type type)
    {
        _types.Add(type);
        return this;
    }

    public void Build(ModelDefinition modelDefinition) => modelDefinition.EntityTypes.AddRange(_types);
}

public class ModelImplementerOptions
{
    /// <summary>
    /// When set, a property whose type is a key of CollectionImplementations starts as an empty
    /// instance of the mapped type.
    /// </summary>
    public bool AutoCreateCollections { get; set; }

    public Dictionary<Type, Type> CollectionImplementations { get; } = new();
}

/// <summary>
/// How each entity interface is created; filled by ModelImplementer.
/// </summary>
public class ModelImplementation
{
    public Dictionary<Type, Func<object>> Creators { get; } = new();
}

public class ModelImplementer
{
    private readonly ModelDefinition _definition;
    private readonly ModelImplementation _implementation;
    private readonly ModelImplementerOptions _options;

    public ModelImplementer(ModelDefinition definition, ModelImplementation implementation, ModelImplementerOptions options)
    {
        _definition = definition;
        _implementation = implementation;
        _options = options;
    }

    public void UpdateImplementation()
    {
        foreach (Type type in _definition.EntityTypes)
        {
            _implementation.Creators[type] = () => EntityProxy.Create(type, _options);
        }
    }
}

public interface IFactory
{
    /// <summary>
    /// Creates an instance of a model entity interface; any other type is refused.
    /// </summary>
    object Create(Type type);
}

public class Factory : IFactory
{
    private readonly ModelImplementation _implementation;

    public Factory(ModelImplementation implementation)
    {
        _implementation = implementation;
    }

    public object Create(Type type) =>
        _implementation.Creators.TryGetValue(type, out var create)
            ? create()
            : throw new ArgumentException($"{type} is not a model entity type");
}

/// <summary>
/// The run-time implementation of an entity interface: property values kept by name.
/// </summary>
internal class EntityProxy : DispatchProxy
{
    private readonly Dictionary<string, object?> _values = new();

    internal static object Create(Type type, ModelImplementerOptions options)
    {
        object entity = DispatchProxy.Create(type, typeof(EntityProxy));
        foreach (PropertyInfo property in type.GetProperties())
        {
            Type propertyType = property.PropertyType;
            ((EntityProxy)entity)._values[property.Name] =
                options.AutoCreateCollections && propertyType.IsGenericType &&
                options.CollectionImplementations.TryGetValue(propertyType.GetGenericTypeDefinition(), out var implementation)
                    ? Activator.CreateInstance(implementation.MakeGenericType(propertyType.GetGenericArguments()))
                    : propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
        }

        return entity;
    }

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        string name = targetMethod!.Name;
        if (name.StartsWith("get_"))
        {
            return _values[name[4..]];
        }

        if (name.StartsWith("set_"))
        {
            _values[name[4..]] = args![0];
            return null;
        }

        throw new NotSupportedException($"{name} is not a property accessor");
    }
}
