namespace FullInspector {
    /// <summary>
    /// Handed to a serializer for the values it can't write itself; the serializers here need none.
    /// </summary>
    public interface ISerializationOperator {
    }
}
