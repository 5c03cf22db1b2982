/*
 * Answers which serializer type a behavior type uses by searching registered pairs in the order
 * Register added them. If no pair matches, it falls back to the installed default serializer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FullSerializer.Internal;

namespace FullInspector.Internal {
    /// <summary>
    /// Maps behavior types to serializer types.
    /// </summary>
    public static class BehaviorTypeToSerializerTypeMap {

        public static void Register(Type behaviorType, Type serializerType) {
            _mappings.Add(new SerializationMapping {
                BehaviorType = behaviorType,
                SerializerType = serializerType
            });
        }

        public static Type GetSerializerType(Type behaviorType) {
            for (var i = 0; i < _mappings.Count; ++i) {
                var map = _mappings[i];
                // The first pair whose behavior type is the queried type or one of its bases wins.
                // After Register(Base, A) and then Register(Derived, B), Derived resolves to A.
                if (fsPortableReflection.Resolve(map.BehaviorType).IsAssignableFrom(fsPortableReflection.Resolve(behaviorType))) {
                    return map.SerializerType;
                }
            }
            return fiInstalledSerializerManager.DefaultMetadata.SerializerType;
        }

        private static List<SerializationMapping> _mappings = new List<SerializationMapping>();

        private struct SerializationMapping {
            public Type BehaviorType;
            public Type SerializerType;
        }
    }
}
