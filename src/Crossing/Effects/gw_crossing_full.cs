using System;
using System.Collections;
using UnityEngine;
using cydarel;
using UnityEngine.UI;
using Crossing;
using Crossing.Levels;
using FullInspector;
using cydarel.Tweening;
using cydarel.Interface;
using UnityEngine.Events;
using Crossing.Levels.Setup;
using Crossing.Levels.Pedestrians;
using Crossing.Effects;
using Crossing.Cameras;
using Crossing.Levels.Traffic;
using System.Collections.Generic;

namespace Crossing.Effects {
	#pragma warning disable 1591

	public class DialogEffect : MonoBehaviour {
		public float Interpolation;
		public float Duration = 1.5f;

		public Transform TargetTransform;
		public Vector3 TargetPosition;

		public Vector3 TargetPositionOffset;
		public Vector2 Offset;

		/// <summary>The pool a bubble that follows a target goes back to after its fade.</summary>
		[HideInInspector]
		public FastPool Pool;

		[Header("Tweens")]
		public Color StartingImageColor;
		public Color StartingTextColor;
		public float FadeOutDuration = 0.3f;

		private Vector2 desiredPosition;
		private RectTransform rectTransform;
		private CanvasRenderer canvasRenderer;
		private Image image;
		private Text text;
		private float time;

		protected virtual void Awake() {
		rectTransform = GetComponent<RectTransform>();
			text = GetComponentInChildren<Text>();
			image = GetComponentInChildren<Image>();
		canvasRenderer = GetComponentInChildren<CanvasRenderer>();
		}

		public void Initialize(Transform target, string line, Color color, float duration = 0) {
			TargetTransform = target;

			// Starting from the current position means that if the first projection fails, the
			// bubble stays where it was spawned instead of moving to the origin.
			desiredPosition = rectTransform.localPosition;
			text.text = line;
			time = 0;

			text.color = StartingTextColor;
			image.color = color;
			// A pooled bubble comes back with the alpha its last fade left on the renderer.
			canvasRenderer.SetAlpha(1);

			var timeToFade = duration;
			// A duration of zero or less falls back to the inspector Duration. The text stays
			// fully visible for that long before the fade starts.
			if (timeToFade <= 0)
				timeToFade = Duration;

			var c = new cydarel.Tweening.GoTweenConfig();
			// The fade keeps the bubble's colour and only drives alpha to 0. When it finishes, the
			// object goes back to the pool it was taken from rather than being destroyed.
			c.addTweenProperty(new CanvasRendererColorProperty(new Color(color.r, color.g, color.b, 0), false));
			c.delay = timeToFade;
			c.easeType = cydarel.Tweening.GoEaseType.CubicIn;

			var tween = new GoTween(canvasRenderer, FadeOutDuration, c, (t) => {
				Pool.FastDestroy(gameObject);
			});
			tween.autoRemoveOnComplete = true;
			Go.addTween(tween);
		}

		public void Initialize(Vector3 position, string line, Color color, float duration = 0) {
			TargetPosition = position;

			desiredPosition = rectTransform.localPosition;
			text.text = line;
			time = 0;

			text.color = StartingTextColor;
			image.color = color;

			var timeToFade = duration;
			if (timeToFade <= 0)
				timeToFade = Duration;

			var c = new cydarel.Tweening.GoTweenConfig();
			c.addTweenProperty(new CanvasRendererColorProperty(new Color(color.r, color.g, color.b, 0), false));
			c.delay = timeToFade;
			c.easeType = cydarel.Tweening.GoEaseType.CubicIn;

			// A bubble at a world position was instantiated, not pooled, so it is destroyed.
			var tween = new GoTween(canvasRenderer, FadeOutDuration, c, (t) => {
				Destroy(gameObject);
			});
			tween.autoRemoveOnComplete = true;
			Go.addTween(tween);
		}

		void Update() {
			time += Time.deltaTime;

			if(TargetTransform) {
				TargetPosition = TargetTransform.position + TargetPositionOffset;
			}

			var v = EffectInterface.Instance.WorldToInterfacePosition(TargetPosition);
			if(v.HasValue) {
				desiredPosition = v.Value + Offset;
			}

			// Unscaled time keeps bubbles following their targets while the game is paused. Once
			// Interpolation times the frame time reaches 1, Lerp snaps straight to the target.
			rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, desiredPosition, Interpolation * Time.unscaledDeltaTime);
		}
	}


	public class EffectInterface : BaseBehavior
	{
		public static EffectInterface Instance;

    public ScoreEffect ScoreEffectPrefab;
    public DialogEffect DialogEffectPrefab;
    public DialogEffect ChatDialogEffectPrefab;
    public GoalTextEffect GoalTextEffectPrefab;
    

    [HideInInspector]
		public FastPool DialogPool;
	[HideInInspector]
	public FastPool ChatDialogPool;

	private Canvas canvas;
    private RectTransform rectTransform;
    
    protected override void Awake() {
      base.Awake();

      Instance = this;

      rectTransform = GetComponent<RectTransform>();
			canvas = GetComponentInParent<Canvas>();

    }
    
    void Start()
    {
			// The pools are built in Start and are not yet available during other objects' Awake.
			DialogPool = new FastPool(DialogEffectPrefab.gameObject, transform, false, 0, 10);
			DialogPool.Init(transform);
			DialogPool.NotificationType = PoolItemNotificationType.Interface;

			ChatDialogPool = new FastPool(ChatDialogEffectPrefab.gameObject, transform, false, 0, 10);
			ChatDialogPool.Init(transform);
			ChatDialogPool.NotificationType = PoolItemNotificationType.Interface;
		}

    void Update()
    {
			if (Input.GetKeyDown(KeyCode.I))
				canvas.enabled = !canvas.enabled;
		}

    public Vector2? WorldToInterfacePosition(Vector3 worldPosition) {
      var dif = (worldPosition - canvas.worldCamera.transform.position);
      var dirWorldToCamera = dif.normalized;
      // A point behind the camera still projects to a screen position, mirrored, so anything whose
      // direction from the camera points away from the camera's forward axis is rejected. Callers
      // then keep their previous desired position.
      if (Vector3.Dot(canvas.worldCamera.transform.forward, dirWorldToCamera) < 0) {
        return null;
      }

      Vector2 v = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, worldPosition);
      Vector2 localPoint;
      if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, v, canvas.worldCamera, out localPoint)) {
        return localPoint;
      }
      return null;
    }

    /// <summary>
    /// The object is created only when the world point maps into this rect. Otherwise the method
    /// returns null.
    /// </summary>
    private GameObject SpawnWorld(GameObject prefab, Vector3 worldPosition, float destroyTime = 5f) {
      Vector2 v = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, worldPosition);
      Vector2 localPoint;
      if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, v, canvas.worldCamera, out localPoint)) {
        GameObject go = Instantiate(prefab);
        go.name = prefab.gameObject.name;
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(rectTransform, false);
        rt.localPosition = localPoint;

        if (destroyTime > 0) {
          Destroy(go, destroyTime);
        }

        return go;
      }
      return null;
    }

		private GameObject SpawnWorldFromPool(FastPool pool, Vector3 worldPosition) {
			Vector2 v = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, worldPosition);
			Vector2 localPoint;
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, v, canvas.worldCamera, out localPoint)) {
				GameObject go = pool.FastInstantiate();
				RectTransform rt = go.GetComponent<RectTransform>();
				rt.SetParent(rectTransform, false);
				rt.localPosition = localPoint;

				return go;
			}
			return null;
		}

		private GameObject SpawnScreen(GameObject prefab, Vector2 screenPosition, float destroyTime = 5f) {
			GameObject go = Instantiate(prefab);
			go.name = prefab.gameObject.name;
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.SetParent(rectTransform, false);
			rt.localPosition = screenPosition;

			Destroy(go, destroyTime);

			return go;
		}

		public void Score(Vector3 worldPosition, string line) {
			// An empty or missing line spawns nothing.
			if (string.IsNullOrEmpty(line))
				return;

			GameObject go = SpawnWorld(ScoreEffectPrefab.gameObject, worldPosition);
			if (go) {
				ScoreEffect se = go.GetComponent<ScoreEffect>();
				se.Initialize(worldPosition, line);
			}
		}

		public void Dialog(Transform target, string line, Color color, float destroyTime = 0) {
			// Without a line or a live target, no bubble is shown.
			if (string.IsNullOrEmpty(line) || !target)
				return;

			GameObject go = SpawnWorldFromPool(DialogPool, target.position);
			if (!go)
				return;

			DialogEffect de = go.GetComponentInChildren<DialogEffect>();
			de.Pool = DialogPool;
			de.Initialize(target, line, color, destroyTime);
		}

		public void Dialog(Vector3 worldPosition, string line, Color color, float destroyTime = 0) {
			if (string.IsNullOrEmpty(line))
				return;

			GameObject go = SpawnWorld(DialogEffectPrefab.gameObject, worldPosition);
			if (!go)
				return;

			DialogEffect de = go.GetComponentInChildren<DialogEffect>();
			de.Initialize(worldPosition, line, color, destroyTime);
		}

		public void ChatDialog(Transform target, string line, Color color, float duration = 0) {
			if (string.IsNullOrEmpty(line) || !target)
				return;

			GameObject go = SpawnWorldFromPool(ChatDialogPool, target.position);
			if (!go)
				return;
		
			DialogEffect de = go.GetComponentInChildren<DialogEffect>();
			de.Pool = ChatDialogPool;
			de.Initialize(target, line, color, duration);
		}

		public void ChatDialog(Vector3 worldPosition, string line, Color color, float duration = 0) {
			if (string.IsNullOrEmpty(line))
				return;

			GameObject go = SpawnWorld(ChatDialogEffectPrefab.gameObject, worldPosition);
			if (!go)
				return;

			DialogEffect de = go.GetComponentInChildren<DialogEffect>();
			de.Initialize(worldPosition, line, color, duration);
		}

		public GoalTextEffect GoalText(Transform target, string line) {
			if (string.IsNullOrEmpty(line) || !target)
				return null;

			GameObject go = SpawnWorld(GoalTextEffectPrefab.gameObject, target.position);
			if (!go)
				return null;
			GoalTextEffect gte = go.GetComponentInChildren<GoalTextEffect>();
			gte.Initialize(target, line);

			return gte;
		}
	}

	public class EffectsFactory : MonoBehaviour {
		public static EffectsFactory Instance;

		public FastPool SparksFastPool;
		public FastPool HitFastPool;
		public FastPool MuzzleFlashFastPool;
		public FastPool LargeExplosionFastPool;

		public FastPool PickupFastPool;
		public FastPool PickupFoodFastPool;
		public FastPool PickupCoinFastPool;

		public LayerMask ExplosionLayers;

		protected void Awake() {
			Instance = this;

			// Effects parented under this factory are cleared when a level unloads.
			LevelParent.Instance.OnUnloadLevel.AddListener(() => {
				Clear();
			});

			SparksFastPool.Init(FastPoolManager.Instance.transform);
			HitFastPool.Init(FastPoolManager.Instance.transform);
			MuzzleFlashFastPool.Init(FastPoolManager.Instance.transform);
			LargeExplosionFastPool.Init(FastPoolManager.Instance.transform);
			PickupFastPool.Init(FastPoolManager.Instance.transform);
			PickupFoodFastPool.Init(FastPoolManager.Instance.transform);
			PickupCoinFastPool.Init(FastPoolManager.Instance.transform);
		}

		private void Start() {
			// This runs in Start, after every Awake has initialised the pools. Dictionary.Add
			// throws if two pools share an ID.
			FastPoolManager.Instance.Pools.Add(SparksFastPool.ID, SparksFastPool);
			FastPoolManager.Instance.Pools.Add(HitFastPool.ID, HitFastPool);
			FastPoolManager.Instance.Pools.Add(MuzzleFlashFastPool.ID, MuzzleFlashFastPool);
			FastPoolManager.Instance.Pools.Add(LargeExplosionFastPool.ID, LargeExplosionFastPool);
			FastPoolManager.Instance.Pools.Add(PickupFastPool.ID, PickupFastPool);
			FastPoolManager.Instance.Pools.Add(PickupFoodFastPool.ID, PickupFoodFastPool);
			FastPoolManager.Instance.Pools.Add(PickupCoinFastPool.ID, PickupCoinFastPool);
		}

		public static GameObject SpawnSparks(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.SparksFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnHit(Vector3 position, Quaternion rotation = default(Quaternion)) {
			// Hits are parented to the factory, so Clear removes them. The other pooled effects
			// sit under the pool manager instead.
			return Instance.HitFastPool.FastInstantiate(position, rotation, Instance.transform);
		}

		public static GameObject SpawnLargeExplosion(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.LargeExplosionFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnMuzzleFlash(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.MuzzleFlashFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnPickup(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.PickupFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnPickupFood(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.PickupFoodFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnPickupCoin(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.PickupCoinFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject Explosion(Vector3 position, float radius, float force, float damage) {
			return Explosion(position, radius, force, damage, Instance.ExplosionLayers);
		}

		public static GameObject Explosion(Vector3 position, float radius, float force, float damage, LayerMask layers) {
			// A car or body with several colliders on these layers is damaged or pushed once.
			var cols = Physics.OverlapSphere(position, radius, layers);
			var hit = new HashSet<Component>();
			foreach (var col in cols) {

				var f = force;

				Pedestrian p = col.GetComponentInParent<Pedestrian>();
				if (p) {
					p.Die(0);
					// A pedestrian is killed outright, and its body then gets only a tenth of the
					// push, so 500 becomes 50. The reduced force carries over to any rigidbody
					// found under the same collider.
					f *= 0.1f;
				}

				Car c = col.GetComponentInParent<Car>();
				if (c && hit.Add(c)) {
					float dist = Vector3.Distance(c.transform.position, position);
					// Damage falls off linearly with the distance from the car's pivot to the
					// blast centre. For example, radius 10, distance 4 and damage 50 give
					// (10-4)/10*50 = 30. The overlap test uses colliders, so a car's pivot can lie
					// beyond the radius; the clamp then turns the negative ratio into zero damage.
					float dam = Mathf.Clamp01((radius - dist) / radius) * damage;
					c.AddDamage(dam);
				}

				Rigidbody r = col.GetComponentInParent<Rigidbody>();
				if (r && hit.Add(r)) {
					// The upwards modifier of 2 lifts the point the force is applied from, which
					// throws bodies upward as well as outward.
					r.AddExplosionForce(f, position, radius, 2f);
				}
			}

			// The explosion visual points up, whatever the direction of the blast.
			return SpawnLargeExplosion(position, Quaternion.LookRotation(Vector3.up));
		}

		public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation = default(Quaternion), float time = 5f) {
			// The object is created at the origin and parented without keeping its world pose. The
			// world rotation and position are set afterwards, so the given values hold whatever
			// the parent's transform.
			var go = Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.identity);
			go.name = prefab.name;
			go.transform.SetParent(Instance.transform, false);
			go.transform.rotation = rotation;
			go.transform.position = position;

			// A time of zero or less keeps the object alive until it is destroyed explicitly or
			// cleared with the level.
			if (time > 0)
				Destroy(go, time);

			return go;
		}

		public static GameObject SpawnRandom(GameObject[] prefabs, Vector3 position, Quaternion rotation = default(Quaternion), float time = 5f) {
			// A null or empty array returns null, so callers must check the result.
			if (prefabs == null || prefabs.Length <= 0)
				return null;

			// The integer overload of Random.Range excludes its upper bound, so every index from 0
			// to Length-1 can be picked.
			return Spawn(prefabs[UnityEngine.Random.Range(0, prefabs.Length)], position, rotation, time);
		}

		public static GameObject[] Spawn(GameObject[] prefabs, Vector3 position, Quaternion rotation = default(Quaternion), float time = 5f) {
			var go = new GameObject[prefabs.Length];

			for (int i = 0; i < prefabs.Length; ++i) {
				var prefab = prefabs[i];
				var p = Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.identity);
				p.name = prefab.name;
				p.transform.SetParent(Instance.transform, false);
				p.transform.rotation = rotation;
				p.transform.position = position;

				if (time > 0)
					Destroy(p, time);

				go[i] = p;
			}

			return go;
		}

		public static void Clear() {
			// Destroy takes effect at the end of the frame, so the child count and indices stay
			// stable while this loop runs.
			for (int i = 0; i < Instance.transform.childCount; ++i) {
				Destroy(Instance.transform.GetChild(i).gameObject);
			}
		}
	}
	
	public class GoalTextEffect : MonoBehaviour {
    public float Interpolation;
    
    public Transform TargetTransform;
    public Vector3 TargetPosition;

		public Vector3 TargetPositionOffset;
    public Vector2 Offset;

		public float MaxDistance = 70;
		public LayerMask BlockLayers;

		[Header("Tweens")]
		public float ScaleInterpolation;

		private Vector2 desiredPosition;
    private RectTransform rectTransform;
    private Text text;
		private float time;

		protected virtual void Awake() {
			rectTransform = GetComponent<RectTransform>();
			text = GetComponentInChildren<Text>();
		}

		void Start() {
			
		}

		public void Initialize(Transform target, string line) {
      TargetTransform = target;

      desiredPosition = rectTransform.localPosition;
      text.text = line;
			time = 0;

			// The label starts at zero scale and grows in Update once it can be seen.
			rectTransform.localScale = Vector3.zero;
    }

		void Update() {
			time += Time.deltaTime;

			var d = (TargetPosition - CrossingCamera.Instance.transform.position);
			float distance = d.magnitude;
			d.Normalize();

			bool canSee = false;
			if (TargetTransform && distance <= MaxDistance) {
				// The label shows only when the target is within MaxDistance and nothing on
				// BlockLayers lies between the camera and the target.
				canSee = !Physics.Raycast(CrossingCamera.Instance.transform.position, d, distance, BlockLayers);
			}

			float scale = canSee ? 1 : 0;
			rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, Vector3.one * scale, ScaleInterpolation * Time.unscaledDeltaTime);

			if (TargetTransform) {
			  TargetPosition = TargetTransform.position + TargetPositionOffset;
			}

      var v = EffectInterface.Instance.WorldToInterfacePosition(TargetPosition);
      if(v.HasValue) {
        desiredPosition = v.Value + Offset;
      }

			// While the label is shrunk to almost nothing, it jumps straight to its target. That
			// way it does not visibly slide across the screen when it grows back. Here, 0.01 of
			// squared magnitude is a uniform scale of about 0.058.
			if (rectTransform.localScale.sqrMagnitude > 0.01f) {
				rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, desiredPosition, Interpolation * Time.deltaTime);
			} else {
				rectTransform.localPosition = desiredPosition;
			}
		}

		public void SetLine(string line) {
			// An empty line keeps the previous text.
			if (line.Length > 0) {
				text.text = line;
			}
		}

		public void Destroy() {
			// Without a target the label can't be seen, so Update shrinks it where it is.
			TargetTransform = null;
			StartCoroutine(DestroyCoroutine());
		}

		IEnumerator DestroyCoroutine() {
			// Destruction waits until the label has shrunk below the same threshold Update uses,
			// so it disappears with its shrink rather than popping out. Only the
			// ScaleInterpolation lerp in Update can bring the scale down.
			while(rectTransform.localScale.sqrMagnitude > 0.01f) {
				yield return new WaitForEndOfFrame();
			}

			Destroy(gameObject);
		}
	}
	
	public class ScoreEffect : MonoBehaviour {
		[InspectorCategory("Setup")]
		public Vector2 Offset;

		[InspectorCategory("Setup")]
		public float Interpolation;
    
    private Vector3 targetPosition;
    private Text text;
    private Vector2 desiredPosition;
    private RectTransform rectTransform;

		protected virtual void Awake() {
			rectTransform = GetComponent<RectTransform>();
			text = GetComponentInChildren<Text>();
		}

		public void Initialize(Vector3 targetPosition, string line) {
			this.targetPosition = targetPosition;

      desiredPosition = rectTransform.localPosition;
      text.text = line;
    }
    
    void Start()
    {
		}

    void Update()
    {
      var v = EffectInterface.Instance.WorldToInterfacePosition(targetPosition);
      if(v.HasValue) {
        desiredPosition = v.Value + Offset;
      }
      
      rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, desiredPosition, Interpolation * Time.deltaTime);
		}
	}

	public class ScoreTextEffect : BaseBehavior {
		[InspectorCategory("Setup")]
		public string Format;
		[InspectorCategory("Setup")]
		public string AssistFormat;

		private Text text;

		protected override void Awake() {
			base.Awake();

			text = GetComponentInChildren<Text>();
		}

		public void Initialize(ScoreEvent scoreEvent) {
			// Format receives the score as {0} and the text as {1}. AssistFormat uses the same
			// order for the assist values and is appended only when the assist score is positive.
			text.text = string.Format(Format, scoreEvent.Score, scoreEvent.Text);
			if (scoreEvent.AssistScore > 0) {
				text.text += " " + string.Format(AssistFormat, scoreEvent.AssistScore, scoreEvent.AssistText);
			}
		}
	}
	#pragma warning restore 1591
}

public class GlobalStats : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}

namespace Crossing {
	public class InputWrapper : BaseBehavior {
	public static InputWrapper Instance;

		public bool Forward;
		public bool Back;
		public bool Right;
		public bool Left;

		private bool lastFire;
		private bool currentFire;
		public bool Fire;

		private bool lastCamera;
		private bool currentCamera;
		public bool Camera;

		private bool lastQuit;
		private bool currentQuit;
		public bool Quit;

		private bool lastReset;
		private bool currentReset;
		public bool Reset;

		protected override void Awake() {
			base.Awake();

			Instance = this;
		}

		void Update () {
		// Forward and back need an almost full press. Steering has a small dead zone of 0.1 on
		// each side, so Right and Left are never true together.
		Forward = Input.GetAxis("forward") > 0.9f;
		Back = Input.GetAxis("back") > 0.9f;
		Right = Input.GetAxis("steering") > 0.1f;
		Left = Input.GetAxis("steering") < -0.1f;

		lastFire = currentFire;
		currentFire = Input.GetAxis("fire") > 0.9f;
		// Fire becomes true only on the first frame the axis crosses 0.9, not while it is held.
		// The same rising-edge rule applies to Camera, Quit and Reset below.
		Fire = currentFire && !lastFire;

		lastCamera = currentCamera;
		currentCamera = Input.GetAxis("camera") > 0.9f;
		Camera = currentCamera && !lastCamera;
		
		lastQuit = currentQuit;
		currentQuit = Input.GetAxis("quit") > 0.9f;
		Quit = currentQuit && !lastQuit;
		
		lastReset = currentReset;
		currentReset = Input.GetAxis("reset") > 0.9f;
		Reset = currentReset && !lastReset;
	}
	}
}

namespace Crossing.Interface {
	public abstract class BaseMenuScreen : MenuScreen {
		[InspectorCategory("Setup")]
		public string CameraPosition;

		public override void StateEnter() {
			base.StateEnter();

			// The camera is moved to the named position each time this screen becomes active.
			CrossingCamera.Instance.ChangePosition(CameraPosition);
		}
	}

	public class CarPhotoButton : PhotoButton
{
    private Crossing.Levels.Traffic.PlayerCar playerCar;

    public void Initialize(Crossing.Levels.Traffic.PlayerCar playerCar)
    {
        this.playerCar = playerCar;
        // A car without an image gets a black placeholder. With an image, the tint is reset to
        // white so the sprite shows in its own colours.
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
            // Clicking stores the chosen car, then loads the configured level scene through the
            // intro screen.
            LevelConfigurator.Instance.PlayerCar = playerCar;
            GameMenu.Instance.Loading<IntroScreen>(LevelConfigurator.Instance.Level.SceneName);
        });
    }

}
}
