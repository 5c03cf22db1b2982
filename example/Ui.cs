/*
 * Builds UI objects from code and drives the built UI for the example's commands. Node, Label and
 * Button create GameObjects, as prefabs when asset is true. Wire uses reflection to fill a
 * component's empty public control fields with new children named after the fields, and Screen
 * adds a camera-position name before wiring. On the command side, Active gathers components from
 * every Menu's current screen and from all loaded objects, and Find picks one by object name or
 * label text. Click, Type and Press call the control's handlers directly. Show and World turn the
 * UI and game state into text lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Crossing.Cameras;
using Crossing.Effects;
using Crossing.Interface;
using Crossing.Levels.Generators;
using Crossing.Levels.Traffic;
using cydarel.Interface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// UI objects as the scene and prefab files would hold them: a screen gets a child control for
    /// each control field it names, wired to that field, and its display formats.
    /// </summary>
    public static class Ui
    {
        /// <summary>A node of a prefab (asset) or of the scene being built.</summary>
        public static GameObject Node(string name, Transform parent, bool asset, bool rect = true)
        {
            var go = asset ? Engine.Prefab(name) : new GameObject(name);
            // The RectTransform is added before parenting. SetParent with false keeps local values
            // rather than world ones.
            if (rect) go.AddComponent<RectTransform>();
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static Text Label(Transform parent, bool asset, string text, string name = "Label")
        {
            var label = Node(name, parent, asset).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Button Button(Transform parent, bool asset, string name, string label = null)
        {
            var button = Node(name, parent, asset).AddComponent<Button>();
            // With no label given, the button shows its own name.
            Label(button.transform, asset, label ?? name);
            return button;
        }

        /// <summary>Fills the component's empty control fields with new children named after them,
        /// and its empty formats with "Name: {0}".</summary>
        public static T Wire<T>(T component, bool asset) where T : Component
        {
            // Walks from the concrete type up through its base types and stops at the first one
            // from UnityEngine's assembly, so Component's and MonoBehaviour's own fields are never
            // touched. DeclaredOnly makes each field come up once in the walk.
            for (var type = component.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    // A field holding a live object is left alone. A destroyed object compares
                    // equal to null under Unity's ==, so it is replaced.
                    if (f.GetValue(component) is UnityEngine.Object existing && existing != null) continue;
                    var t = f.FieldType;
                    object value = null;
                    if (t == typeof(Button)) value = Button(component.transform, asset, f.Name);
                    else if (t == typeof(Text)) value = Label(component.transform, asset, string.Empty, f.Name);
                    else if (t == typeof(Image)) value = Node(f.Name, component.transform, asset).AddComponent<Image>();
                    else if (t == typeof(Toggle)) value = Node(f.Name, component.transform, asset).AddComponent<Toggle>();
                    else if (t == typeof(InputField)) value = Node(f.Name, component.transform, asset).AddComponent<InputField>();
                    else if (t == typeof(RectTransform) || t == typeof(Transform)) value = Node(f.Name, component.transform, asset).transform;
                    else if (t == typeof(string) && f.Name.EndsWith("Format") && string.IsNullOrEmpty((string)f.GetValue(component)))
                        value = f.Name.Substring(0, f.Name.Length - "Format".Length).Replace("Button", "") + ": {0}";
                    // Fields of any other type are left as they were.
                    if (value != null) f.SetValue(component, value);
                }
            }
            return component;
        }

        /// <summary>A screen prefab: the component, its controls, and the camera position named after it.</summary>
        public static T Screen<T>(Transform parent = null, string name = null) where T : MenuScreen
        {
            var screen = Node(name ?? typeof(T).Name, parent, true).AddComponent<T>();
            var cameraPosition = typeof(T).GetField("CameraPosition");
            // Only a type with a public field named CameraPosition gets one, set to the type's
            // name.
            if (cameraPosition != null) cameraPosition.SetValue(screen, typeof(T).Name);
            return Wire(screen, true);
        }

        // ---- what the example's commands do to the UI ----

        static IEnumerable<Menu> Menus()
        {
            // Menus with no current screen are left out.
            return UnityEngine.Object.FindObjectsOfType<Menu>().Where(m => m.CurrentScreen != null);
        }

        static IEnumerable<T> Active<T>() where T : Component
        {
            // Components under current screens come first, then every loaded object of the type;
            // Distinct drops the repeats.
            return Menus().SelectMany(m => m.CurrentScreen.GetComponentsInChildren<T>())
                .Concat(UnityEngine.Object.FindObjectsOfType<T>()).Distinct();
        }

        /// <summary>By object name, or by the text of its label.</summary>
        static T Find<T>(string name) where T : Component
        {
            // Names are tried across all candidates before any label text. Both comparisons ignore
            // case.
            var found = Active<T>().FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase))
                ?? Active<T>().FirstOrDefault(c => c.GetComponentsInChildren<Text>().Any(t => string.Equals(t.text, name, StringComparison.OrdinalIgnoreCase)));
            if (found == null) throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
            return found;
        }

        /// <summary>Clicks the active button or toggle of that name, as a pointer click would.</summary>
        public static void Click(string name)
        {
            var toggle = Active<Toggle>().FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase));
            // A toggle is matched by name only, and it wins over a button of the same name.
            if (toggle != null) { toggle.OnPointerClick(new PointerEventData(null)); return; }
            var button = Find<Button>(name);
            // A disabled button still gets the click, which Unity's Button ignores; the message
            // explains why nothing happens.
            if (!button.interactable) Console.WriteLine("(" + button.name + " is disabled)");
            button.OnPointerClick(new PointerEventData(null));
        }

        public static void Type(string name, string text)
        {
            var field = Find<InputField>(name);
            field.text = text;
            // Sets the text and then raises onEndEdit with it, as finishing an edit would.
            field.onEndEdit.Invoke(text);
        }

        /// <summary>Holds an on-screen control: the pointer enters it and goes down; release lifts it and leaves.</summary>
        public static void Press(string name, bool down)
        {
            var trigger = Find<EventTrigger>(name);
            var data = new PointerEventData(null);
            // Down enters and then presses; release lifts and then leaves, in the order a real
            // pointer would.
            if (down) { trigger.OnPointerEnter(data); trigger.OnPointerDown(data); }
            else { trigger.OnPointerUp(data); trigger.OnPointerExit(data); }
        }

        /// <summary>Each menu's current screen, with its active labels and buttons.</summary>
        public static string Show()
        {
            var lines = new List<string>();
            foreach (var menu in Menus())
            {
                var screen = menu.CurrentScreen;
                lines.Add("[" + menu.name + "] " + screen.name + (screen.InTransition ? " (in transition)" : ""));
                foreach (var text in screen.GetComponentsInChildren<Text>())
                {
                    // Skips disabled or empty texts, and texts that belong to a Menu nested inside
                    // this screen.
                    if (!text.enabled || string.IsNullOrEmpty(text.text) || text.GetComponentInParent<Menu>() != menu) continue;
                    var button = text.GetComponentInParent<Button>();
                    // A text directly under a button prints as "<button> text"; a text deeper
                    // inside a button prints as a plain label.
                    if (button != null && text.transform.parent == button.transform)
                        lines.Add("  <" + button.name + "> " + text.text + (button.interactable ? "" : " (disabled)"));
                    else
                        lines.Add("  " + text.name + ": " + text.text);
                }
                foreach (var field in screen.GetComponentsInChildren<InputField>())
                    lines.Add("  {" + field.name + "} " + field.text);
                foreach (var toggle in screen.GetComponentsInChildren<Toggle>())
                    lines.Add("  [" + toggle.name + "] " + (toggle.isOn ? "on" : "off"));
                var game = screen as GameScreen;
                if (game != null)
                    lines.Add(Format("  fills: damage {0:0.00}, fuel {1:0.00}, busted {2:0.00}, chaos {3:0.00}; stars lit: {4}",
                        game.DamageFill.localScale.x, game.FuelFill.localScale.x, game.BustedFill.localScale.x, game.ChaosFill.localScale.x,
                        game.StarsParent.GetComponentsInChildren<Image>().Count(i => i.color == game.StarActiveColor)));
            }
            // World's lines follow the menus' lines.
            return string.Join(Environment.NewLine, lines.Concat(World()));
        }

        /// <summary>
        /// The invariant culture makes decimals print with a dot.
        /// </summary>
        static string Format(string format, params object[] values) { return string.Format(CultureInfo.InvariantCulture, format, values); }

        /// <summary>What else is on screen: the effects layer's texts, the cameras, and in a level the
        /// player's car, the road and the traffic.</summary>
        static IEnumerable<string> World()
        {
            var effects = EffectInterface.Instance;
            if (effects != null)
                foreach (Transform effect in effects.transform)
                {
                    var text = effect.GetComponentInChildren<Text>();
                    if (!effect.gameObject.activeInHierarchy || text == null) continue;
                    // A uniform scale of 0.06 gives 3 × 0.0036 = 0.0108, which counts as visible;
                    // 0.05 gives 0.0075, which counts as hidden. Both alphas must also be above
                    // zero.
                    bool visible = effect.localScale.sqrMagnitude > 0.01f && effect.GetComponent<CanvasRenderer>().GetColor().a > 0f && text.color.a > 0f;
                    yield return Format("effect {0}: \"{1}\" {2}", effect.name, text.text, visible ? "visible" : "hidden");
                }
            var camera = CrossingCamera.Instance;
            if (camera != null)
                yield return Format("camera: {0} ({1}); UI camera {2}; canvas {3}", camera.Position ? camera.Position.Name : "none",
                    camera.Position ? camera.Position.Group.ToString() : "-", camera.UICamera.enabled ? "on" : "off",
                    UnityEngine.Object.FindObjectOfType<Canvas>().enabled ? "on" : "off");
            var car = PlayerCar.Instance;
            if (car != null)
                yield return Format("car: {0} at ({1:0.0}, {2:0.0}, {3:0.0}), {4:0} km/h", car.Name, car.transform.position.x,
                    car.transform.position.y, car.transform.position.z, car.CarController.speed);
            var road = InfiniteLevelGenerator.InfiniteInstance;
            // Shows the count of spawned modules and the Index of the first and last of them.
            if (road != null && road.SpawnedModules.Count > 0)
                yield return Format("modules: {0} ({1} to {2})", road.SpawnedModules.Count, road.SpawnedModules[0].Index,
                    road.SpawnedModules[road.SpawnedModules.Count - 1].Index);
            if (car != null)
            {
                var cars = UnityEngine.Object.FindObjectsOfType<SplineCar>();
                // Police cars are counted apart from the other SplineCars. This line appears only
                // while a player car exists.
                yield return Format("traffic: {0}; police: {1}", cars.Count(c => !(c is PoliceCar)), cars.Count(c => c is PoliceCar));
            }
        }
    }
}
