/*
 * Menu that toggles the social panel between its main and game screens. Instance is assigned in
 * Awake, so callers must run after this menu has awoken.
 */
using cydarel.Interface;

using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface.Social
{
    public class SocialMenu : Menu
    {
        public static SocialMenu Instance;

        protected override void Awake()
        {
            base.Awake();

            Instance = this;
        }

        public void Hide()
        {
            this.ChangeScreen<SocialGameScreen>(true);
        }

        public void Show()
        {
            this.ChangeScreen<SocialMainScreen>(true);
        }
    }
}
