// Replacement for the FullSerializer library: only the members the FullInspector files call, on plain .NET reflection.
using System;
using System.Reflection;

namespace FullSerializer
{
    /// <summary>A serialized value.</summary>
    public sealed class fsData
    {
    }

    /// <summary>Hooks into the serialization of the types it can process.</summary>
    public abstract class fsObjectProcessor
    {
        public virtual bool CanProcess(Type type) { return false; }
        public virtual void OnBeforeSerialize(Type storageType, object instance) { }
        public virtual void OnAfterSerialize(Type storageType, object instance, ref fsData data) { }
        public virtual void OnBeforeDeserialize(Type storageType, ref fsData data) { }
        public virtual void OnAfterDeserialize(Type storageType, object instance) { }
    }
}

namespace FullSerializer.Internal
{
    public static class fsPortableReflection
    {
        public static bool IsType(MemberInfo member) { return member is Type; }
        public static Type AsType(MemberInfo member) { return (Type)member; }
        public static Type Resolve(this Type type) { return type; }
        public static TAttribute GetAttribute<TAttribute>(MemberInfo element) where TAttribute : Attribute
        {
            return element.GetCustomAttribute<TAttribute>(true);
        }
    }
}
