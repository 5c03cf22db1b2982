namespace FullInspector {
    /// <summary>
    /// An inspector attribute that is applied in the given order.
    /// </summary>
    public interface IInspectorAttributeOrder {
        double Order { get; }
    }
}
