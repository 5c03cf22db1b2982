/*
 * Abstract empty class; only its subclasses can be instantiated.
 */
using UnityEngine;

namespace FullInspector {
    public abstract class fiInspectorOnly { }
}
