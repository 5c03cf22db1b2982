/*
 * Implements IUnityEditorHelper without editor APIs. IsPrefab answers false for every object, and
 * listeners starts as an empty delegate so invoking it needs no null check.
 */
using UnityEngine;

namespace WellFired.Shared
{
    public class UnityEditorHelper : IUnityEditorHelper
    {
        static System.Action acq;
        System.Action listeners = delegate { };

        public void AddUpdateListener(System.Action listener)
        {
        }

        public void RemoveUpdateListener(System.Action listener)
        {
        }

        void Update()
        {
            listeners();
        }

        public bool IsPrefab(GameObject testObject)
        {
            return false;
        }
    }
}
