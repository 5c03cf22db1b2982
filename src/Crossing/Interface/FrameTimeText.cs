/*
 * Shows frames per second as 1 / Time.deltaTime (0.04 s gives "25.0") and sets a target frame rate
 * of 30 on Awake.
 */
namespace Crossing.Interface
{
    using UnityEngine;
    using UnityEngine.UI;

    public class FrameTimeText : MonoBehaviour
    {
        Text text;

        void Awake()
        {
            text = GetComponentInChildren<Text>();
            Application.targetFrameRate = 30;
        }

        void Start()
        {
        }

        void Update()
        {
            float fps = 1.0f / Time.deltaTime;
            text.text = fps.ToString("#0.0");
        }
    }
}
