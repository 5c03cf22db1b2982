using System.Collections.Generic;
using Crossing;
using Crossing.Cameras;
using Crossing.Effects;
using Crossing.Interface;
using Crossing.Interface.Modal;
using Crossing.Interface.Social;
using Crossing.Levels;
using Crossing.Levels.Setup;
using Crossing.Services;
using Crossing.Utility;
using Crossing.Utility.Pools;
using cydarel;
using cydarel.Interface;
using cydarel.Interface.Toggles;
using cydarel.Tweening;
using FullInspector;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;

namespace Example
{
    /// <summary>
    /// The boot scene: camera rig, managers, services and menus, made from the real classes.
    /// </summary>
    public static class Boot
    {
        public static readonly AudioMixer Mixer = new AudioMixer { name = "Master" };

        public static void Build()
        {
            Parts.Build();
            Camera();
            Managers();
            Services();
            Menus();
        }

        static SharedInstance<T> Shared<T>(T value)
        {
            var shared = ScriptableObject.CreateInstance<SharedInstance<T>>();
            shared.Instance = value;
            return shared;
        }

        static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        static void Camera()
        {
            var rig = new GameObject("Main Camera") { tag = "MainCamera" };
            rig.AddComponent<Camera>();
            rig.AddComponent<AntiAliasing>();
            rig.AddComponent<AmbientOcclusion>();
            rig.AddComponent<DepthOfField>();
            rig.AddComponent<MotionBlur>();
            var crossingCamera = rig.AddComponent<CrossingCamera>();
            crossingCamera.DefaultLookInterpolation = 0.1f;
            crossingCamera.DefaultMoveInterpolation = 0.1f;
            crossingCamera.DefaultFovInterpolation = 0.1f;
            var ui = new GameObject("UI Camera").AddComponent<Camera>();
            ui.transform.SetParent(rig.transform, false);
            crossingCamera.UICamera = ui;
            // Zones that move with the camera: what is near, far, and ahead of it.
            Scenes.Zone(rig.transform, false, LevelZone.ZoneType.Near, new Vector3(60f, 30f, 60f), Vector3.zero, true);
            Scenes.Zone(rig.transform, false, LevelZone.ZoneType.Far, new Vector3(160f, 60f, 160f), Vector3.zero, true);
            Scenes.Zone(rig.transform, false, LevelZone.ZoneType.Front, new Vector3(30f, 30f, 40f), new Vector3(0f, 0f, 50f), true);

            // A fixed position for each menu screen, looking at the showroom.
            var positions = new GameObject("Camera Positions").transform;
            var screens = new[] { typeof(MainScreen), typeof(LevelsScreen), typeof(ChooseCarScreen), typeof(ChooseAttachmentScreen), typeof(ProfileScreen), typeof(SettingsScreen) };
            for (int i = 0; i < screens.Length; i++)
            {
                var position = new GameObject(screens[i].Name).AddComponent<CameraPosition>();
                position.transform.SetParent(positions, false);
                position.transform.position = new Vector3(6f + i, 3f, -6f);
                position.transform.rotation = Quaternion.LookRotation(-position.transform.position);
                position.Name = screens[i].Name;
                position.FixedPosition = position.FixedRotation = true;
                position.Default = i == 0;
                position.Index = i;
            }
        }

        static void Managers()
        {
            var managers = new GameObject("Managers");
            managers.AddComponent<StateManager>();
            managers.AddComponent<Settings>();
            managers.AddComponent<LocalStore>().Version = "1";
            var time = managers.AddComponent<TimeManager>();
            time.ChangeSpeed = 0.1f;
            time.PhysicsFactor = 0.02f;
            time.MinimumTimeScale = 0.0001f;
            managers.AddComponent<InputWrapper>();
            managers.AddComponent<LevelConfigurator>();
            managers.AddComponent<PartRepository>();
            managers.AddComponent<FastPoolManager>();
            managers.AddComponent<LevelScore>().IdleTime = 1.5f;

            var music = new GameObject("Music");
            music.AddComponent<AudioSource>().outputAudioMixerGroup = new AudioMixerGroup { name = "Music", audioMixer = Mixer };
            var player = music.AddComponent<MusicPlayer>();
            player.StartingSong = Clip("Theme", 5f);
            player.Playlist = new List<AudioClip> { player.StartingSong, Clip("Chase", 6f) };

            var levels = new GameObject("Levels").AddComponent<LevelParent>();
            levels.MenuLevel = Shared(new LevelInfo { SceneName = Scenes.Menu, LevelName = "Menu" });
            levels.MinLoadingTime = 0.5f;
            foreach (var level in Scenes.Levels)
                levels.Levels.Add(Shared(level));
            levels.MainLevel = levels.Levels[0];

            var album = new GameObject("Photo Album").AddComponent<PhotoAlbum>();
            album.Size = 32;

            var repository = managers.GetComponent<PartRepository>();
            repository.PlayerCars.AddRange(Parts.PlayerCars);
            repository.TrafficCars.Add(Parts.TrafficCar);
            repository.CarAttachments.AddRange(Parts.Hats);

            var pools = managers.AddComponent<PoolManager>();
            pools.PedestrianPrefabs.Add(Parts.Pedestrian);
            pools.CarPrefabs.Add(Parts.TrafficCar);
            pools.PowerupPrefabs.Add(Parts.Coin);
            pools.PowerupPrefabs.Add(Parts.Fuel);
            pools.PowerupPrefabs.Add(Parts.Wrench);
            pools.PropPrefabs.Add(Parts.Bin);
            pools.GoalPrefabs.Add(Parts.Checkpoint);
            pools.GoalPrefabs.Add(Parts.BusStop);
            pools.GoalPrefabs.Add(Parts.Target);

            var factory = new GameObject("Effects").AddComponent<EffectsFactory>();
            factory.ExplosionLayers = Layers.Mask(Layers.Player, Layers.Traffic, Layers.Pedestrian, Layers.Prop);
            foreach (var field in typeof(EffectsFactory).GetFields())
                if (field.FieldType == typeof(FastPool))
                    field.SetValue(factory, new FastPool { SourcePrefab = Parts.Particle(field.Name.Replace("FastPool", "")), PreloadCount = 2, NotificationType = PoolItemNotificationType.Interface });
        }

        static void Services()
        {
            PlayFabServer.SetCatalog(Parts.Catalog());
            PlayFabServer.SetTitleData("motd", "Welcome to the city. Drive safe, or don't.");
            PlayFabServer.SetTitleData("linkButtonTitle", "More games");
            PlayFabServer.SetTitleData("linkButtonUrl", "http://game.example/more");
            PlayFabServer.SetStatisticAggregation("score", StatisticAggregationMethod.Max);
            PlayFabServer.SetStatisticAggregation("total_distance", StatisticAggregationMethod.Sum);

            var manager = new GameObject("Services").AddComponent<ServiceManager>();
            manager.LeaderboardDefinitions[LeaderboardName.Score] = new LeaderboardDefinition { Title = "Top scores" };
            manager.LeaderboardDefinitions[LeaderboardName.TotalDistance] = new LeaderboardDefinition { Title = "Total distance" };
            var playFab = new GameObject("PlayFab").AddComponent<PlayFabService>();
            playFab.transform.SetParent(manager.transform, false);
            playFab.DefaultCurrencyName = "CO";
            Game.Set(playFab, "LeaderboardMapping", new Dictionary<LeaderboardName, string>
            {
                { LeaderboardName.Score, "score" },
                { LeaderboardName.TotalDistance, "total_distance" }
            });
            Game.Set(playFab, "ItemClassMapping", new Dictionary<string, StoreItemClass> { { "hat", StoreItemClass.None } });
        }

        static void Menus()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            canvas.worldCamera = UnityEngine.Camera.main;
            var effects = Ui.Node("Effects", canvas.transform, false).AddComponent<EffectInterface>();
            effects.ScoreEffectPrefab = Parts.Effect<ScoreEffect>("Score");
            effects.ScoreEffectPrefab.Interpolation = 5f;
            // Speech bubbles follow their speaker above its head; goal labels grow in when seen.
            effects.DialogEffectPrefab = Parts.Effect<DialogEffect>("Dialog");
            effects.ChatDialogEffectPrefab = Parts.Effect<DialogEffect>("Chat");
            foreach (var bubble in new[] { effects.DialogEffectPrefab, effects.ChatDialogEffectPrefab })
            {
                bubble.Interpolation = 10f;
                bubble.TargetPositionOffset = new Vector3(0f, 2.5f, 0f);
                bubble.StartingTextColor = Color.black;
            }
            effects.GoalTextEffectPrefab = Parts.Effect<GoalTextEffect>("Goal");
            effects.GoalTextEffectPrefab.Interpolation = effects.GoalTextEffectPrefab.ScaleInterpolation = 5f;
            effects.GoalTextEffectPrefab.TargetPositionOffset = new Vector3(0f, 4f, 0f);
            effects.GoalTextEffectPrefab.BlockLayers = Layers.Mask(Layers.Prop);
            var fade = Ui.Node("Fade", canvas.transform, false);
            fade.AddComponent<Image>().color = Color.black;
            var fader = fade.AddComponent<Fade>();
            fader.StartFaded = true;
            fader.FadeInDuration = fader.FadeOutDuration = 0.3f;

            var menu = Ui.Node("Game Menu", canvas.transform, false).AddComponent<GameMenu>();
            var loading = Ui.Screen<Crossing.Interface.LoadingScreen>();
            loading.NextScreen = "MainScreen";
            var main = Ui.Screen<MainScreen>();
            // The main screen's buttons flash in, one after another, and out again.
            var flash = Shared(new GoTweenConfig().addTweenProperty(new CanvasRendererColorProperty(Color.white, false)));
            main.StartingDelay = 0.2f;
            main.UpdateType = GoUpdateType.TimeScaleIndependentUpdate;
            main.EnterTweens.Add(new GoTweenSetup { Duration = 0.3f, SharedConfig = flash, Targets = new List<Component> { main.PlayButton.GetComponentInChildren<Text>().canvasRenderer, main.ProfileButton.GetComponentInChildren<Text>().canvasRenderer } });
            main.ExitTweens.Add(new GoTweenSetup { Duration = 0.2f, SharedConfig = flash, Targets = new List<Component> { main.PlayButton.GetComponentInChildren<Text>().canvasRenderer } });
            var levels = Ui.Screen<LevelsScreen>();
            levels.LevelsList.Parent = Ui.Node("Levels", levels.transform, true).transform;
            var levelButton = Ui.Node("Level", null, true).AddComponent<LevelPhotoButton>();
            levelButton.gameObject.AddComponent<Button>();
            levels.LevelsList.Prefab = Ui.Wire(levelButton, true).gameObject;

            var settings = Ui.Screen<SettingsScreen>();
            SoundToggle(settings.transform, "Music", "music", "MusicVolume");
            SoundToggle(settings.transform, "Sounds", "sounds", "SoundsVolume");

            var hats = Ui.Screen<ChooseAttachmentScreen>();
            hats.EmptyAttachmentName = "No hat";
            hats.EmptyAttachmentDescription = "Just the car.";
            hats.UnavailableButtonSetup = new ChooseAttachmentScreen.ButtonSetup { Text = "Unavailable", Color = Color.gray };
            hats.OwnedButtonSetup = new ChooseAttachmentScreen.ButtonSetup { Text = "Owned", Color = Color.green };
            hats.AvailableButtonSetup = new ChooseAttachmentScreen.ButtonSetup { Text = "Buy", Color = Color.yellow };
            hats.BuyingButtonSetup = new ChooseAttachmentScreen.ButtonSetup { Text = "Buying...", Color = Color.gray };
            hats.NotEnoughCoinsButtonSetup = new ChooseAttachmentScreen.ButtonSetup { Text = "Not enough coins", Color = Color.red };
            var intro = Ui.Screen<IntroScreen>();
            intro.Timer = 6f;

            menu.Screens = new List<MenuScreen>
            {
                loading, main, levels, Ui.Screen<ChooseCarScreen>(), hats, intro, GameScreenPrefab(), Ui.Screen<PauseScreen>(), Ui.Screen<GameOverScreen>(),
                LeaderboardScreenPrefab(), ShareScreenPrefab(), Ui.Screen<ProfileScreen>(), settings
            };
            menu.StartingScreen = loading;

            var modal = Ui.Node("Modal Menu", canvas.transform, false).AddComponent<ModalMenu>();
            modal.EmptyScreenPrefab = Ui.Screen<MenuScreen>(null, "Empty");
            modal.LoadingScreenPrefab = Ui.Screen<Crossing.Interface.Modal.LoadingScreen>();
            modal.Screens = new List<MenuScreen> { modal.EmptyScreenPrefab, modal.LoadingScreenPrefab };
            modal.StartingScreen = modal.EmptyScreenPrefab;

            var social = Ui.Node("Social Menu", canvas.transform, false).AddComponent<SocialMenu>();
            var socialMain = Ui.Screen<SocialMainScreen>();
            socialMain.DefaultCurrencyText = "0";
            social.Screens = new List<MenuScreen> { socialMain, Ui.Screen<SocialGameScreen>() };
            social.StartingScreen = socialMain;
        }

        /// <summary>A toggle that mutes a mixer group, remembered in PlayerPrefs, and clicks as it turns.</summary>
        static void SoundToggle(Transform screen, string name, string key, string parameter)
        {
            var toggle = Ui.Node(name, screen, true);
            toggle.AddComponent<Toggle>().isOn = true;
            var mixer = toggle.AddComponent<ToogleMixerParameterAction>();
            mixer.Mixer = Mixer;
            mixer.ParameterName = parameter;
            mixer.ParameterEnabledValue = 0f;
            mixer.ParameterDisabledValue = -80f;
            mixer.Persistent = true;
            mixer.PlayerPrefsKey = key;
            var click = toggle.AddComponent<PlaySoundToggle>();
            click.OnClip = Clip("On", 0.2f);
            click.OffClip = Clip("Off", 0.2f);
        }

        static GameScreen GameScreenPrefab()
        {
            var game = Ui.Screen<GameScreen>();
            game.TotalScoreCountSpeed = 10f;
            game.ScoreAddOffset = game.CoinAddOffset = 1.5f;
            game.StarActiveTween = new GoTweenSetup { Duration = 0.3f };
            // Arrows at the car that point to the nearest goal and police car.
            var goalArrow = Ui.Node("Goal Arrow", game.transform, true);
            goalArrow.AddComponent<Image>();
            var policeArrow = Ui.Node("Police Arrow", game.transform, true);
            policeArrow.AddComponent<Image>();
            game.NavigationArrows = new Crossing.Interface.Navigation.NavigationArrow[]
            {
                goalArrow.AddComponent<Crossing.Interface.Navigation.GoalArrow>(),
                policeArrow.AddComponent<Crossing.Interface.Navigation.PoliceArrow>()
            };
            foreach (var arrow in game.NavigationArrows) arrow.OriginDistance = 6f;
            game.StarActiveColor = Color.yellow;
            game.StarInactiveColor = Color.gray;
            for (int i = 0; i < 3; i++)
                Ui.Node("Star " + i, game.StarsParent, true).AddComponent<Image>();
            var controls = Ui.Node("Controls", game.transform, true).AddComponent<Menu>();
            controls.Screens = new List<MenuScreen>();
            foreach (var name in System.Enum.GetNames(typeof(InputType)))
            {
                var screen = Ui.Screen<MenuScreen>(null, name);
                controls.Screens.Add(screen);
                if (name == InputType.Keys.ToString()) continue;
                foreach (var control in new[] { ControlButton.ControlType.Gas, ControlButton.ControlType.Brake, ControlButton.ControlType.Handbrake, ControlButton.ControlType.Fire })
                {
                    var button = Ui.Button(screen.transform, true, control.ToString());
                    button.gameObject.AddComponent<ControlButton>().Control = control;
                }
                if (name != InputType.Touch.ToString()) continue;
                // The steering strip: the left half of the screen's bottom.
                var strip = Ui.Node("Steering", screen.transform, true);
                var rect = (RectTransform)strip.transform;
                rect.pivot = Vector2.zero;
                rect.sizeDelta = new Vector2(Screen.width / 2f, 200f);
                var joystick = strip.AddComponent<HorizontalJoystick>();
                joystick.SafeBounds = 0.1f;
                joystick.SafePadding = 0.2f;
                joystick.UpdateSpeed = 1f;
            }
            controls.Screens.Add(Ui.Screen<MenuScreen>(null, "Empty"));
            controls.StartingScreen = controls.Screens[controls.Screens.Count - 1];
            game.ControlsMenu = controls;
            return game;
        }

        /// <summary>The share screen, whose photos play the saved clips.</summary>
        static ShareScreen ShareScreenPrefab()
        {
            var screen = Ui.Screen<ShareScreen>();
            var photo = Ui.Node("Clip", null, true).AddComponent<ScorePhoto>();
            Ui.Wire(photo, true);
            photo.Photo.gameObject.AddComponent<AspectRatioFitter>();
            photo.SaveButtonText = photo.SaveButton.GetComponentInChildren<Text>();
            photo.SavingTitle = "Saving {0:0}%";
            screen.PhotoPrefab = photo.gameObject;
            return screen;
        }

        static LeaderboardScreen LeaderboardScreenPrefab()
        {
            var screen = Ui.Screen<LeaderboardScreen>();
            var board = Ui.Node("Leaderboard", null, true).AddComponent<Leaderboard>();
            Ui.Wire(board, true);
            var item = Ui.Node("Item", null, true).AddComponent<LeaderboardItem>();
            item.MarkedColor = Color.yellow;
            item.UnmarkedColor = Color.white;
            board.ItemPrefab = Ui.Wire(item, true).gameObject;
            screen.LeaderboardPrefab = board;
            return screen;
        }
    }
}
