using System;

namespace FullInspector {
    /// <summary>
    /// Turns a value into text and back with the given serializer.
    /// </summary>
    public static class SerializationHelpers {
        public static string SerializeToContent<TSerializer>(Type storageType, object value)
            where TSerializer : BaseSerializer, new() {
            return new TSerializer().Serialize(storageType, value, null);
        }

        public static object DeserializeFromContent<TSerializer>(Type storageType, string content)
            where TSerializer : BaseSerializer, new() {
            return new TSerializer().Deserialize(storageType, content, null);
        }
    }
}
