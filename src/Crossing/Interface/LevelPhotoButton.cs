/*
 * Binds a photo button to one level. It shows the level's image, or a black tile when there is
 * none, and the level's name. A click stores the level in the configurator and opens the car
 * choice screen.
 */
using UnityEngine;
using UnityEngine.UI;
using FullInspector;
using Crossing.Levels.Props;
using Crossing.Services;
using Crossing.Levels;
using Crossing.Levels.Setup;

namespace Crossing.Interface
{
    public class LevelPhotoButton : PhotoButton
    {
        private LevelInfo levelInfo;

        public void Initialize(LevelInfo levelInfo)
        {
            this.levelInfo = levelInfo;

            if (levelInfo.LevelImage)
            {
                this.Image.sprite = levelInfo.LevelImage;
                this.Image.color = Color.white;
            }
            else
            {
                this.Image.color = Color.black;
            }

            Text.text = levelInfo.LevelName;

            button.onClick.AddListener(delegate
            {
                LevelConfigurator.Instance.Level = levelInfo;

                GameMenu.Instance.ChangeScreen<ChooseCarScreen>(true);
            });
        }
    }
}
