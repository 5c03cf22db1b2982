// Stand-in for the FinalIK animation library: plain components that keep their values and move no bones.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKSolverLookAt
    {
        public Transform target;
    }

    public class LookAtIK : MonoBehaviour
    {
        public IKSolverLookAt solver = new IKSolverLookAt();
    }

    /// <summary>Turning the ragdoll on hands the bones to their rigidbodies.</summary>
    public class RagdollUtility : MonoBehaviour
    {
        public void EnableRagdoll()
        {
            foreach (var body in GetComponentsInChildren<Rigidbody>()) body.isKinematic = false;
        }
    }
}
