/*
 * Empty MonoBehaviour subclass that adds no members of its own.
 */
using UnityEngine;

namespace FullInspector.Internal {
    public class CommonBaseBehavior : MonoBehaviour { }
}
