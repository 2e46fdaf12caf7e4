/*
 * Floats battle feedback over a world object: text, HP or MP numbers made of digit sprites, or a
 * miss, critical or weak image. Each static factory loads the prefab from Resources, instantiates
 * it, calls Init and then sets the content. Init queues ShowTransition on a private TaskExecutor.
 * Every frame, Update advances _curTime, places the popup at the constraint's world position plus
 * offset in UI space through the active camera plus the 2D offset, and steps the executor. The
 * executor runs the pop-in and fade and any digit bounces, and ShowTransition destroys the popup
 * when it ends.
 */
using System.Collections;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Studio;
using UnityEngine;

namespace Game.Scene.Battle
{
	public class PopupDamage : BaseBehaviour
	{
		public UILabel _number;

		[SerializeField]
		private UISprite _numberBase;

		[SerializeField]
		private UISprite _imageMiss;

		[SerializeField]
		private UISprite _imageCritical;

		[SerializeField]
		private UISprite _imageWeak;

		private static string base_hp_damage = "num_bt_n_dmg_";

		private static string base_hp_heal = "num_bt_hp_recovery_";

		private static string base_mp_damage = "num_bt_mp_dmg_";

		private static string base_mp_heal = "num_bt_mp_recovery_";

		private UISprite[] _sprites;

		private TaskExecutor _te;

		private Tweener _tween;

		private Tweener _tweenUp;

		private float _curTime;

		private Transform _constraint;

		private Vector3 _offset;

		private Vector3 _offset2d;

		private Camera _camera;

		private UIRoot _root;

		/// <summary>
		/// This is the generic text popup. Its font size, rise distance and duration come from the
		/// caller, and its colors are applied through Set.
		/// </summary>
		public static PopupDamage Create(Camera camera, string damage, Color color, Color outlineColor, Transform constraint, Vector3 offset, Vector3 offset2d, float duration, Transform parent, int fontSize = 36, float up = 0f)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, offset2d, duration, parent, fontSize, up);
			popupDamage.Set(damage, color, outlineColor);
			return popupDamage;
		}

		/// <summary>
		/// Numeric popups last 1.5s and leave the text label hidden. The value is drawn as digit
		/// sprites whose names begin with the HP damage prefix.
		/// </summary>
		public static PopupDamage CreateHPDamage(Camera camera, int number, Color color, Transform constraint, Vector3 offset, Transform parent)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, Vector3.zero, 1.5f, parent, 0, 0f);
			popupDamage._GenerateFont(base_hp_damage, number);
			return popupDamage;
		}

		public static PopupDamage CreateHPHeal(Camera camera, int number, Color color, Transform constraint, Vector3 offset, Transform parent)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, Vector3.zero, 1.5f, parent, 0, 0f);
			popupDamage._GenerateFont(base_hp_heal, number);
			return popupDamage;
		}

		public static PopupDamage CreateMPDamage(Camera camera, int number, Color color, Transform constraint, Vector3 offset, Transform parent)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, Vector3.zero, 1.5f, parent, 0, 0f);
			popupDamage._GenerateFont(base_mp_damage, number);
			return popupDamage;
		}

		public static PopupDamage CreateMPHeal(Camera camera, int number, Color color, Transform constraint, Vector3 offset, Transform parent)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, Vector3.zero, 1.5f, parent, 0, 0f);
			popupDamage._GenerateFont(base_mp_heal, number);
			return popupDamage;
		}

		/// <summary>
		/// Image popups show one of the miss, critical or weak sprites that Init disabled, and they
		/// do not use the text label.
		/// </summary>
		public static PopupDamage CreateMiss(Camera camera, Transform constraint, Vector3 offset, Vector3 offset2d, Transform parent)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, offset2d, 1.5f, parent, 0, 0f);
			popupDamage._imageMiss.enabled = true;
			return popupDamage;
		}

		public static PopupDamage CreateCritical(Camera camera, Transform constraint, Vector3 offset, Vector3 offset2d, Transform parent)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, offset2d, 1.5f, parent, 0, 0f);
			popupDamage._imageCritical.enabled = true;
			return popupDamage;
		}

		public static PopupDamage CreateWeak(Camera camera, Transform constraint, Vector3 offset, Vector3 offset2d, Transform parent)
		{
			PopupDamage prefab = (Resources.Load("Scene/UI/PopupDamage") as GameObject).GetComponent<PopupDamage>();
			PopupDamage popupDamage = UnityEngine.Object.Instantiate(prefab);
			popupDamage.Init(camera, constraint, offset, offset2d, 1.5f, parent, 0, 0f);
			popupDamage._imageWeak.enabled = true;
			return popupDamage;
		}

		/// <summary>
		/// The UIRoot is looked up among the parents on first use and then cached. Init sets the
		/// parent before its first call, so the lookup searches the right hierarchy.
		/// </summary>
		private Vector3 WorldToScreenPosition(Camera camera, Vector3 position)
		{
			if (_root == null)
			{
				_root = GetComponentInParent<UIRoot>();
			}
			return camera.WorldToUIPosition(_root, position);
		}

		/// <summary>
		/// All images, the label and the digit template start hidden, and each factory enables only
		/// what it shows. ShowTransition is queued here but runs only as Update steps the executor.
		/// </summary>
		private void Init(Camera camera, Transform constraint, Vector3 offset, Vector3 offset2d, float duration, Transform parent, int fontSize, float up = 0f)
		{
			_camera = camera;
			_constraint = constraint;
			_offset = offset;
			_offset2d = offset2d;
			_imageMiss.enabled = false;
			_imageCritical.enabled = false;
			_imageWeak.enabled = false;
			_te = new TaskExecutor();
			base.transform.parent = parent;
			base.transform.localScale = Vector3.one;
			// Positions from the constraint's world position plus offset, the same formula Update
			// uses every frame.
			base.transform.localPosition = WorldToScreenPosition(camera, _constraint.position + offset);
			_number.enabled = false;
			_number.fontSize = fontSize;
			_numberBase.gameObject.SetActive(value: false);
			_te.AddTask(new CoroutineTask(ShowTransition(duration, up)));
		}

		public void Set(string damage)
		{
			_number.enabled = true;
			_number.text = damage;
		}

		public void Set(string text, Color color, Color outlineColor)
		{
			_number.enabled = true;
			_number.text = text;
			_number.color = color;
			_number.effectColor = outlineColor;
			// A zero scale keeps the text invisible until the pop-in tween in ShowTransition
			// writes a scale.
			base.transform.localScale = Vector3.zero;
		}

		public void SetSize(int size)
		{
			_number.enabled = true;
			_number.fontSize = size;
		}

		/// <summary>
		/// Kill(true) completes each tween before killing it, so the OnComplete callback that
		/// resets the scale still runs. DestroyImmediate then removes the object in the same frame.
		/// </summary>
		public void Destroy()
		{
			if (_tween != null)
			{
				_tween.Kill(true);
				_tween = null;
			}
			if (_tweenUp != null)
			{
				_tweenUp.Kill(true);
				_tweenUp = null;
			}
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}

		/// <summary>
		/// The label rises by `up` units, linearly over the whole duration. At the same time the
		/// popup's vertical scale springs from 0.3 to 1 over 0.4s. Once _curTime passes duration
		/// minus 0.4, the label fades out over 0.4s. With a duration of 1.5, the popup holds until
		/// 1.1s and fades between 1.1s and 1.5s.
		/// </summary>
		private IEnumerator ShowTransition(float duration, float up = 0f)
		{
			if (_tween != null)
			{
				_tween.Kill(true);
				_tween = null;
			}
			if (_tweenUp != null)
			{
				_tweenUp.Kill(true);
				_tweenUp = null;
			}
			Vector3 pos_from = _number.transform.localPosition;
			Vector3 pos_to = _number.transform.localPosition + Vector3.up * up;
			_tweenUp = DOTween.To(delegate(float val)
			{
				_number.transform.localPosition = Vector3.Lerp(pos_from, pos_to, val);
			}, 0f, 1f, duration).SetEase(Ease.Linear);
			float duration_end = 0.4f;
			float duration_wait = duration - duration_end;
			_tween = DOTween.To(delegate(float pNewValue)
			{
				base.gameObject.SetActive(value: true);
				base.transform.localScale = new Vector3(1f, pNewValue, 1f);
			}, 0.3f, 1f, 0.4f).SetEase(Ease.OutBack).OnComplete(delegate
			{
				base.transform.localScale = Vector3.one;
			});
			// _curTime is counted by Update from the popup's first frame, not from when this
			// coroutine starts.
			while (_curTime <= duration_wait)
			{
				yield return null;
			}
			_tween = DOTween.To(delegate(float pNewValue)
			{
				_number.alpha = pNewValue;
			}, 1f, 0f, duration_end).SetEase(Ease.InElastic);
			while (_tween.IsPlaying())
			{
				yield return null;
			}
			Destroy();
		}

		/// <summary>
		/// Counts decimal digits by repeated division by 10: 0 gives 1 and 1234 gives 4.
		/// </summary>
		public int _Digit(int num)
		{
			int digits = 1;
			for (int rest = num; rest >= 10; rest /= 10)
			{
				digits++;
			}
			return digits;
		}

		/// <summary>
		/// Integer power by repeated multiplication, so a p of 0 returns 1.
		/// </summary>
		private int _Pow(int n, int p)
		{
			int result = 1;
			for (int i = 0; i < p; i++)
			{
				result *= n;
			}
			return result;
		}

		/// <summary>
		/// After the delay, the object makes two sine arcs of half the duration each: first up to
		/// full height, then up to half height, which reads as a bounce.
		/// </summary>
		private IEnumerator _Anim(GameObject go, float height, float duration, float delay)
		{
			float t = 0f;
			while (t < delay)
			{
				t += Time.deltaTime;
				yield return null;
			}
			t = 0f;
			float half = duration * 0.5f;
			while (t < half)
			{
				t += Time.deltaTime;
				go.transform.localPosition = new Vector3(go.transform.localPosition.x, Mathf.Sin(t / half * Mathf.PI) * height, go.transform.localPosition.z);
				yield return null;
			}
			t = 0f;
			while (t < half)
			{
				t += Time.deltaTime;
				go.transform.localPosition = new Vector3(go.transform.localPosition.x, Mathf.Sin(t / half * Mathf.PI) * height * 0.5f, go.transform.localPosition.z);
				yield return null;
			}
		}

		/// <summary>
		/// Digit i is (number % 10^(i+1)) / 10^i, with the units at i = 0, and it is placed at
		/// startX - i*spacing. For 352 with a base width of 30, the spacing is 24 and startX is 36:
		/// "2" sits at 36, "5" at 12 and "3" at -12. Each digit's bounce starts 0.1s after the one
		/// before, so the units bounce first.
		/// </summary>
		private void _GenerateFont(string baseName, int number)
		{
			int digits = _Digit(number);
			_sprites = new UISprite[digits];
			int spacing = (int)((float)_numberBase.width * 0.8f);
			int startX = digits * spacing / 2;
			for (int i = 0; i < digits; i++)
			{
				GameObject digitObject = UnityEngine.Object.Instantiate(_numberBase.gameObject, _numberBase.gameObject.transform.parent);
				digitObject.transform.localPosition = new Vector3(startX - i * spacing, 0f, 0f);
				digitObject.transform.localScale = Vector3.one;
				digitObject.gameObject.SetActive(value: true);
				UISprite sprite = digitObject.GetComponent<UISprite>();
				sprite.spriteName = baseName + number % _Pow(10, i + 1) / _Pow(10, i);
				_sprites[i] = sprite;
				_te.AddTask(new CoroutineTask(_Anim(digitObject, (float)_numberBase.height * 0.5f, 0.6f, 0.1f * (float)i)));
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
			_curTime += Time.deltaTime;
			// The active camera is fetched every frame, so the popup follows the camera in use
			// rather than the one passed to Init.
			base.transform.localPosition = WorldToScreenPosition(Singleton<CameraResourceFactory>.instance.FetchActiveCamera().camera, _constraint.position + _offset) + _offset2d;
			_te.Execute();
		}
	}
}
