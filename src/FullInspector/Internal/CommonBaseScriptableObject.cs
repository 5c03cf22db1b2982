/*
 * Abstract, empty ScriptableObject subclass with no members of its own.
 */
using UnityEngine;

namespace FullInspector.Internal {
    public abstract class CommonBaseScriptableObject : ScriptableObject { }
}
