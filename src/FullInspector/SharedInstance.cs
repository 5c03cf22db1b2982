using FullInspector.Internal;

namespace FullInspector {
    /// <summary>
    /// An asset that holds one value, so several objects can share it.
    /// </summary>
    public class SharedInstance<T> : CommonBaseScriptableObject {
        public T Instance;
    }
}
