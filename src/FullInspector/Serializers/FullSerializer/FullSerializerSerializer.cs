using System;
using System.Reflection;
using FullInspector.Serializers.FullSerializer;
using Newtonsoft.Json;

namespace FullInspector {
    /// <summary>
    /// Writes values as JSON. Values whose type receives serialization callbacks get them before
    /// they are written and after they are read.
    /// </summary>
    public class FullSerializerSerializer : BaseSerializer {
        static readonly SerializationCallbackReceiverObjectProcessor processor = new SerializationCallbackReceiverObjectProcessor();

        public override string Serialize(MemberInfo storageType, object value, ISerializationOperator serializationOperator) {
            var type = GetStorageType(storageType);
            if (value != null && processor.CanProcess(value.GetType())) {
                processor.OnBeforeSerialize(type, value);
            }
            return JsonConvert.SerializeObject(value, type, null);
        }

        /// <summary>
        /// Throws when the text is not valid for the type.
        /// </summary>
        public override object Deserialize(MemberInfo storageType, string serializedState, ISerializationOperator serializationOperator) {
            var type = GetStorageType(storageType);
            var value = JsonConvert.DeserializeObject(serializedState, type);
            if (value != null && processor.CanProcess(value.GetType())) {
                processor.OnAfterDeserialize(type, value);
            }
            return value;
        }
    }
}
