using System;

namespace FullInspector.Internal {
    /// <summary>
    /// The serializer that behaviours use when no mapping names another.
    /// </summary>
    public static class fiInstalledSerializerManager {
        public class SerializerMetadata {
            public Type SerializerType { get; set; }
        }

        public static readonly SerializerMetadata DefaultMetadata = new SerializerMetadata {
            SerializerType = typeof(FullSerializerSerializer)
        };
    }
}
