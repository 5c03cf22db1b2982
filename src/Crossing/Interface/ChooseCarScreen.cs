/*
 * Menu screen for cycling through the menu cars found in the scene and choosing the player's car.
 * StateEnter collects those cars and reselects the current one, or the first player car on first
 * entry. ChangeCar handles every selection: it makes the car hop, stores the matching PlayerCar in
 * LevelConfigurator, moves the camera, updates the texts and spawns the car at PlayerMenuSpawn.
 * Next moves on to attachments, and Back returns to the level list or the main screen.
 */
namespace Crossing.Interface
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Crossing.Cameras;
    using Crossing.Levels.Setup;
    using Crossing.Levels.Traffic;
    using Crossing.Levels;

    public class ChooseCarScreen : BaseMenuScreen
	{
        [FullInspector.InspectorCategory("Hierarchy")]
        public Button BackButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Button NextButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Button LeftButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Button RightButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Text CarNameText;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Text CarDescriptionText;

        /// <summary>
        /// Persists across visits, so returning from the attachment screen keeps the last choice.
        /// </summary>
        private PlayerMenuCar currentMenuCar;
        private List<PlayerMenuCar> menuCars = new List<PlayerMenuCar>();
        /// <summary>
        /// Time.time of the last Left or Right, used for the 0.2 second debounce.
        /// </summary>
        private float lastChange;
        
        public override void Initialize(cydarel.Interface.Menu menu)
        {
            base.Initialize(menu);

            if (LeftButton)
            {
                this.LeftButton.onClick.AddListener(() => this.Left());
            }

            if (RightButton)
            {
                this.RightButton.onClick.AddListener(() => this.Right());
            }

            if (BackButton)
            {
                this.BackButton.onClick.AddListener(() => this.Back());
            }

            if (NextButton)
            {
                this.NextButton.onClick.AddListener(() => this.Next());
            }
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            if (!InTransition)
            {
                // Input
                if (InputWrapper.Instance.Forward)
                {
                    this.Next();
                }
                else if (InputWrapper.Instance.Back)
                {
                    this.Back();
                }
                else if (InputWrapper.Instance.Left)
                {
                    this.Left();
                }
                else if (InputWrapper.Instance.Right)
                {
                    this.Right();
                }
            }
        }

		public override void StateEnter()
		{
			base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("choose car");

            this.menuCars = new List<PlayerMenuCar>(FindObjectsOfType<PlayerMenuCar>());
            // The car held by PlayerMenuSpawn is left out of the cycle.
            this.menuCars.Remove(PlayerMenuSpawn.Instance.Car);

            // Find car
            PlayerMenuCar menuCar = this.currentMenuCar;
            // On first entry, defaults to the first PlayerCar and the menu car with the same name.
            if (!menuCar)
            {
                PlayerCar playerCar = PartRepository.Instance.PlayerCars[0];
                LevelConfigurator.Instance.PlayerCar = playerCar;
                
                menuCar = this.menuCars.Find(c => c.Name == playerCar.Name);
            }

            this.ChangeCar(menuCar);
		}

        private void ChangeCar(PlayerMenuCar menuCar)
        {
            // Change contents of texts
            // Change car
            this.currentMenuCar = menuCar;
            // An upward velocity change of 2, applied one unit ahead of the car's origin, makes it
            // hop nose-first.
            this.currentMenuCar.Rigidbody.AddForceAtPosition(Vector3.up * 2, this.currentMenuCar.transform.position + this.currentMenuCar.transform.forward, ForceMode.VelocityChange);
            // The PlayerCar is matched by Name, so menu car and player car names must agree. The
            // camera position is chosen by the same name.
            LevelConfigurator.Instance.PlayerCar = PartRepository.Instance.PlayerCars.Find(c => c.Name == this.currentMenuCar.Name);
            CrossingCamera.Instance.ChangePosition(this.currentMenuCar.Name);

            if (this.CarNameText)
            {
                this.CarNameText.text = LevelConfigurator.Instance.PlayerCar.Name;
            }
            if(this.CarDescriptionText)
            {
                this.CarDescriptionText.text = LevelConfigurator.Instance.PlayerCar.Description;
            }

            PlayerMenuSpawn.Instance.SpawnCar(this.currentMenuCar);
        }

        private void Left()
        {
            if (Time.time - this.lastChange < 0.2f)
            {
                return;
            }
            this.lastChange = Time.time;

            // IndexOf gives -1 for a car not in the list, and that wraps here to the last car.
            // With three cars, index 0 also goes to 2.
            int index = this.menuCars.IndexOf(this.currentMenuCar);
            index--;
            if (index < 0)
            {
                index = this.menuCars.Count - 1;
            }

            this.ChangeCar(this.menuCars[index]);
        }

        private void Right()
        {
            if (Time.time - this.lastChange < 0.2f)
            {
                return;
            }
            this.lastChange = Time.time;

            int index = this.menuCars.IndexOf(this.currentMenuCar);
            // With three cars, index 2 wraps to 0, and -1 becomes 0.
            index = (index + 1) % this.menuCars.Count;

            this.ChangeCar(this.menuCars[index]);
        }

        private void Next()
        {
            // Reports the chosen car's name as an analytics event before moving on.
            SA.Analytics.Google.Manager.Client.SendEventHit("game setup", "car", this.currentMenuCar.Name,-1, false);
            GameMenu.Instance.ChangeScreen<ChooseAttachmentScreen>(true);
        }

        private void Back()
        {
            // With exactly one level the level list is skipped. With no levels, Back does nothing.
            if (LevelParent.Instance.Levels.Count == 1)
            {
                this.Menu.ChangeScreen<MainScreen>(true);
            }
            else if (LevelParent.Instance.Levels.Count > 1)
            {
                this.Menu.ChangeScreen<LevelsScreen>(true);
            }
        }
    }
}
