/*
 * Deactivates its GameObject at Awake unless running on a mobile platform outside the editor, so
 * the UI it is attached to appears only in mobile builds.
 */
using UnityEngine;

namespace Crossing.Interface
{
    public class MobileVisible : MonoBehaviour
    {
        #region Methods

        private void Awake()
        {
            if (!Application.isMobilePlatform || Application.isEditor)
            {
                gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
