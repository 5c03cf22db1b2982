/*
 * Gives a photo-style UI element a random tilt at Start. The whole object rotates within
 * ±PhotoMaxRotation degrees and its caption within ±TextMaxRotation, so each instance looks
 * scattered. It also caches a child Button at Awake for subclasses.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface
{
    public class PhotoButton : BaseBehavior
    {
        #region Public Fields

        [InspectorCategory("Hierarchy")]
        public Image Image;

        [InspectorCategory("Hierarchy")]
        public Text Text;

        [InspectorCategory("Setup")]
        public float PhotoMaxRotation;

        [InspectorCategory("Setup")]
        public float TextMaxRotation;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Found with GetComponentInChildren in Awake, which also checks this object itself.
        /// </summary>
        protected Button button;

        #endregion

        #region Methods
        #region Unity
        #region MonoBehaviour Methods

        protected override void Awake()
        {
            base.Awake();

            button = this.GetComponentInChildren<Button>();
        }

        private void Start()
        {
            // The float Random.Range picks an angle in the closed range. For example,
            // PhotoMaxRotation 5 gives a tilt between −5 and 5 degrees around Z. Text must be
            // assigned.
            transform.localRotation = Quaternion.AngleAxis(Random.Range(-PhotoMaxRotation, PhotoMaxRotation),
                Vector3.forward);
            Text.transform.localRotation = Quaternion.AngleAxis(Random.Range(-TextMaxRotation, TextMaxRotation),
                Vector3.forward);
        }

        #endregion
        #endregion
        #endregion
    }
}
