/*
 * Places UI effects on a canvas over points in the 3D world. Each public call maps the world point
 * into this RectTransform's local space through the canvas camera, parents a new object there and
 * initializes its effect component. Dialogs tied to a Transform come from two pools built in
 * Start; the others are instantiated. Spawned effects re-project their targets through the static
 * Instance every frame.
 */
using UnityEngine;
using cydarel;
using FullInspector;

namespace Crossing.Effects {
	#pragma warning disable 1591

	public class EffectInterface : BaseBehavior
	{
		/// <summary>
		/// Set in Awake; a later instance replaces an earlier one.
		/// </summary>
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
    
    /// <summary>
    /// The pools are built here, after Awake, so a Transform Dialog or ChatDialog called before
    /// Start finds them null.
    /// </summary>
    void Start()
    {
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

    /// <summary>
    /// Returns null for points behind the camera, where the dot of the camera's forward with the
    /// direction to the point is negative; a point straight behind gives -1. Otherwise the point
    /// goes to screen space and then into this rect's local space, with null if that conversion
    /// fails. Callers keep their last position on null.
    /// </summary>
    public Vector2? WorldToInterfacePosition(Vector3 worldPosition) {
      var dif = (worldPosition - canvas.worldCamera.transform.position);
      var dirWorldToCamera = dif.normalized;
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
    /// Unlike WorldToInterfacePosition this does no behind-camera check. The instance is destroyed
    /// after destroyTime seconds, five unless given, and zero or less keeps it alive. Returns null
    /// when the point can't be mapped into the rect.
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

		/// <summary>
		/// Same mapping as SpawnWorld, but the object comes from the given pool and no timed
		/// Destroy is set, because the effect hands it back to its pool itself.
		/// </summary>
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
			if (string.IsNullOrEmpty(line))
				return;

			GameObject go = SpawnWorld(ScoreEffectPrefab.gameObject, worldPosition);
			if (go) {
				ScoreEffect se = go.GetComponent<ScoreEffect>();
				se.Initialize(worldPosition, line);
			}
		}

		public void Dialog(Transform target, string line, Color color, float destroyTime = 0) {
			if (string.IsNullOrEmpty(line) || !target)
				return;

			GameObject go = SpawnWorldFromPool(DialogPool, target.position);
			if (!go)
				return;

			// Pool must be set before Initialize, since the fade's completion hands the object
			// back to it.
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

			// No Pool is set, because the world-point overload of Initialize destroys the object
			// instead.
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

		/// <summary>
		/// Returns the label so the caller can change its text or call Destroy on it later. Returns
		/// null when the line is empty, the target is missing or the point can't be mapped.
		/// </summary>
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
	#pragma warning restore 1591
}
