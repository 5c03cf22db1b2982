/*
 * A button showing a selectable car and its name. Its sprite is tinted white, or black when the
 * car has none. Clicking stores the car and loads the intro screen for the level's scene.
 */
using UnityEngine;
using Crossing.Levels.Setup;

namespace Crossing.Interface {
	public class CarPhotoButton : PhotoButton
{
    private Crossing.Levels.Traffic.PlayerCar playerCar;

    public void Initialize(Crossing.Levels.Traffic.PlayerCar playerCar)
    {
        this.playerCar = playerCar;
        if (playerCar.Image)
        {
            Image.sprite = playerCar.Image;
            Image.color = Color.white;
        }
        else
        {
            Image.color = Color.black;
        }
        Text.text = playerCar.Name;

        button.onClick.AddListener(() =>
        {
            LevelConfigurator.Instance.PlayerCar = playerCar;
            GameMenu.Instance.Loading<IntroScreen>(LevelConfigurator.Instance.Level.SceneName);
        });
    }

}
}
