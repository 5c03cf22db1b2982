/*
 * Runs a set of menu screens as a simple state machine. Awake clones each prefab in Screens under
 * this object, initializes the clone with this menu, hides it and maps prefab to clone. Start
 * removes other active screens among the children and enters StartingScreen, or the first screen
 * if none is set. Public ChangeScreen calls find a prefab in Screens by type or name, and the
 * private overload swaps to its clone, exiting the old screen and optionally pushing its name onto
 * History. Back pops History without pushing. Update forwards to the current screen.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;
using Tween = cydarel.Tweening;

namespace cydarel.Interface
{
	public class Menu : BaseBehavior
	{
		protected Dictionary<GameObject, MenuScreen> instances = new Dictionary<GameObject, MenuScreen>();
		[InspectorCategory("Debug")]
		public List<string> History = new List<string>();

		[InspectorCategory("Screens")]
		public List<MenuScreen> Screens;
		[InspectorCategory("Screens")]
		public MenuScreen StartingScreen;

		[InspectorCategory("Debug")]
		public bool Logging;
		[InspectorCategory("Debug")]
		public MenuScreen CurrentScreen;

		protected override void Awake()
		{
			base.Awake();

			foreach (var screen in Screens)
			{
				var obj = Instantiate(screen.gameObject);
				// Instantiate appends "(Clone)" to names; restoring the prefab name lets name
				// lookups and History entries match Screens.
				obj.name = screen.name;
				obj.transform.SetParent(transform, false);
				var script = obj.GetComponent<MenuScreen>();
				script.Initialize(this);

				// Keyed by prefab, so the private ChangeScreen can map a found prefab to its
				// clone; the same prefab listed twice makes Add throw.
				instances.Add(screen.gameObject, script);
				script.gameObject.SetActive(false);
			}
		}

		public virtual void Start()
		{
			// Without includeInactive only active screens are found, so the clones hidden in Awake
			// survive and other screens placed under the menu are removed.
			var menus = new List<MenuScreen>(GetComponentsInChildren<MenuScreen>());
			menus.ForEach(s => Destroy(s.gameObject));

			if (Screens.Count == 0)
			{
				Debug.LogError("No screens defined.", this);
				return;
			}
			if (StartingScreen == null)
			{
				StartingScreen = Screens[0];
			}

			ChangeScreen(StartingScreen.name);
		}

		public virtual void Update()
		{
			if (CurrentScreen != null)
			{
				CurrentScreen.StateUpdate();
			}
		}

		public MenuScreen ChangeScreen<T>(bool addToHistory = true) where T : MenuScreen
		{
			if (Logging)
			{
				Debug.Log("Change screen to: " + typeof(T).FullName);
			}
			if (CurrentScreen != null && CurrentScreen is T)
			{
				return CurrentScreen;
			}

			var screen = Screens.Find(s => s is T);
			if (screen == null)
			{
				Debug.LogError("No state of type: " + typeof(T).FullName);
				return null;
			}

			return ChangeScreen(screen.gameObject, addToHistory);
		}

		public MenuScreen ChangeScreen(string screenName, bool addToHistory = true)
		{
			if (Logging)
			{
				Debug.Log("Change screen to: " + screenName);
			}
			// Names can be compared directly because each clone carries its prefab's name.
			if (CurrentScreen != null && screenName == CurrentScreen.name)
			{
				return CurrentScreen;
			}

			var screen = Screens.Find(s => s.name == screenName);
			if (screen == null)
			{
				Debug.LogError("No state with name: " + screenName);
				return null;
			}

			return ChangeScreen(screen.gameObject, addToHistory);
		}

		public MenuScreen Back()
		{
			if (History.Count == 0)
			{
				return null;
			}
			var name = History[History.Count - 1];
			History.RemoveAt(History.Count - 1);
			// Passing false keeps the screen being left off History. With History [A, B] and C
			// current, Back enters B and leaves [A].
			return ChangeScreen(name, false);
		}

		private MenuScreen ChangeScreen(GameObject prefab, bool addToHistory = true)
		{
			// The prefab always comes from Screens, which Awake mapped, so the lookup finds its
			// clone.
			var instance = instances[prefab];

			if (CurrentScreen != null)
			{
				if (addToHistory)
				{
					History.Add(CurrentScreen.name);
				}
				CurrentScreen.StateExit();
			}

			CurrentScreen = instance;
			CurrentScreen.StateEnter();
			return CurrentScreen;
		}
	}
}
