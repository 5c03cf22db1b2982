/*
 * Lets FullSerializer run Unity's ISerializationCallbackReceiver hooks on plain types. CanProcess
 * accepts types that implement the interface but are not UnityEngine.Object. OnBeforeSerialize is
 * then called before writing and OnAfterDeserialize after reading, while the other two hooks do
 * nothing.
 */
using System;
using UnityEngine;
using FullSerializer;
using FullSerializer.Internal;

namespace FullInspector.Serializers.FullSerializer {
    /// <summary>
    ///  The SerializationCallbackReceiverObjectProcessor type provides the implementation for
    /// lifecycle
    ///  callbacks on the ISerializationCallbackReceiver type.
    /// </summary>
    public class SerializationCallbackReceiverObjectProcessor : fsObjectProcessor {
        public override bool CanProcess(Type type) {
            // Unity objects can't receive serialization callbacks.
            return !typeof(UnityEngine.Object).Resolve().IsAssignableFrom(type.Resolve()) &&
                   typeof(ISerializationCallbackReceiver).Resolve().IsAssignableFrom(type.Resolve());
        }

        public override void OnBeforeSerialize(Type storageType, object instance) {
            // The cast throws for a non-null object that lacks the interface, so this depends on
            // CanProcess having accepted the type; a null instance is skipped.
            var receiver = (ISerializationCallbackReceiver)instance;
            if (receiver != null) {
                receiver.OnBeforeSerialize();
            }
        }

        public override void OnAfterSerialize(Type storageType, object instance, ref fsData data) {

        }

        public override void OnBeforeDeserialize(Type storageType, ref fsData data) {

        }

        public override void OnAfterDeserialize(Type storageType, object instance) {
            var receiver = (ISerializationCallbackReceiver)instance;
            if (receiver != null) {
                receiver.OnAfterDeserialize();
            }
        }
    }
}
