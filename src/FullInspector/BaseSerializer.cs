using System;
using System.Reflection;
using FullSerializer.Internal;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// The base serializer API. It only provides a serialization and deserialization API.
    /// </summary>
    public abstract class BaseSerializer {
        /// <summary>
        /// Serializes the given value.
        /// </summary>
        /// <returns>The serialized object state.</returns>
        public abstract string Serialize(MemberInfo storageType, object value, ISerializationOperator serializationOperator);

        /// <summary>
        /// Deserializes the given state to a new value instance.
        /// </summary>
        /// <param name="storageType">The type of the instance that is being deserialized.</param>
        public abstract object Deserialize(MemberInfo storageType, string serializedState, ISerializationOperator serializationOperator);

        /// <summary>
        /// Gets a value indicating if this serializer supports serializing objects on a
        /// background thread.
        /// </summary>
        public virtual bool SupportsMultithreading {
            // Defaults to false; subclasses override it to report background-thread support.
            get { return false; }
        }

        /// <summary>
        /// Gives the type whose value is stored: a field's or property's declared type, or the type
        /// itself when handed a Type. Fields and properties are tested first.
        /// </summary>
        protected static System.Type GetStorageType(MemberInfo member) {
            if (member is FieldInfo) {
                return ((FieldInfo)member).FieldType;
            }
            else if (member is PropertyInfo) {
                return ((PropertyInfo)member).PropertyType;
            }
            else if (fsPortableReflection.IsType(member)) {
                return fsPortableReflection.AsType(member);
            }
            else {
                // Methods, events and other member kinds are rejected.
                throw new System.InvalidOperationException("Unknown member type " + member);
            }
        }
    }
}
