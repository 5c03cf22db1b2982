using FullInspector.Internal;

namespace FullInspector {
    /// <summary>
    /// Base of the game's behaviours. No scene data is restored here: the host sets the fields
    /// before Awake, as the engine does when it loads a scene.
    /// </summary>
    public abstract class BaseBehavior : CommonBaseBehavior {
        protected virtual void Awake() {
        }
    }
}
