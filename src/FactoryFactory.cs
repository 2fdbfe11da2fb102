/*
 * Builds the dynamic-model factory from the loaded types that carry IdmEntityAttribute. The types
 * are collected into a model definition, and the implementer turns it into a model implementation
 * that the returned Factory wraps. Collection interfaces are mapped to the concrete Collection,
 * List and Dictionary types.
 */
namespace Unmined.Cmd;

using System.Collections.ObjectModel;
using System.Reflection;
using DynamicModel.Idm;

public static class FactoryFactory
{
    public static IFactory CreateFactory()
    {
        ModelImplementerOptions modelImplementerOptions = new ModelImplementerOptions
        {
            AutoCreateCollections = true,
            CollectionImplementations =
            {
                { typeof(ICollection<>), typeof(Collection<>) },
                { typeof(IList<>), typeof(List<>) },
                { typeof(IDictionary<,>), typeof(Dictionary<,>) }
            }
        };

        ModelDefinitionBuilder modelDefinitionBuilder = new ModelDefinitionBuilder();

        // Only assemblies already loaded at call time are scanned, so an entity type in an
        // assembly that is not yet loaded is left out of the model.
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly.IsDynamic)
            {
                continue;
            }

            foreach (Type type in assembly.GetTypes())
            {
                if (type.GetCustomAttribute(typeof(IdmEntityAttribute)) is not null)
                {
                    modelDefinitionBuilder.WithType(type);
                }
            }
        }

        ModelDefinition modelDefinition = new ModelDefinition();
        modelDefinitionBuilder.Build(modelDefinition);

        var modelImplementation = new ModelImplementation();
        var modelImplementer = new ModelImplementer(modelDefinition, modelImplementation, modelImplementerOptions);
        // Fills modelImplementation from the definition, and the Factory then wraps that
        // implementation.
        modelImplementer.UpdateImplementation();

        return new Factory(modelImplementation);
    }
}
