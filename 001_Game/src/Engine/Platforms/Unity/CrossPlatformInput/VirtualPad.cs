/*
 * Turns pointer input on a touch area into a virtual stick with a normalized output vector. It
 * also owns a container of skill buttons. Init routes the InteractionView events to private
 * handlers: press and tap record the start point, drag sets the Dragging state and, in delta mode,
 * builds up a snapped direction, and release resets everything. While dragging, Update queues a
 * MoveTask each frame, which computes the knob offset and position. A long-running DisplayTask
 * shows or hides the pad according to the state. The tuning fields marked static are set from a
 * debug menu and are shared by every instance.
 */
using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Battle.Battler;
using UnityEngine;

namespace Engine.Platforms.Unity.CrossPlatformInput
{
    using Engine.Platforms.Unity.Debugger;

    // バーチャルパッド
    // 呼び出し側はこれを使うこと
    public class VirtualPad : InteractionView, IVirtualPad
    {
    	public GameObject _controllerBase;
    	public GameObject _controller;
    	public UISprite _axis;
    	public UISprite _arrow;

    	/// <summary>
    	/// Hidden by DisplayTask as soon as a drag starts.
    	/// </summary>
    	public VirtualPadSkillButtonContainer _vpSkillButtonContainer;
    	public Vector2 _screen;

    	private Vector3 _offset;
        /// <summary>
        /// Converts Input.mousePosition to world space in every handler, so Init must run before
        /// any input arrives.
        /// </summary>
        private Camera camera { get; set; }

        // バーチャルパッドとしての表示できる最大の半径
        private float _maxRadius;
        // バーチャルパッドの状態
        private VirtualPadState _state = VirtualPadState.Disable;

        // コントローラが、入力判定とされる強さ
        private float _padInputThreshold;

        private float _actionInputThreshold = 1f;

        // アクションボタンのタイプ
        private SlotEnum _type;

        /// <summary>
        /// Caller callbacks, each invoked after the pad's own handler has updated its state; a null
        /// one is skipped.
        /// </summary>
        private Action _onTappedAction;
        private Action _onPressedAction;
        private Action _onReleasedAction;
        private Action<Vector2> _onDragAction;

        // ポジションの始点を取る
        public Vector3 _posStart = Vector3.zero;

        // ポジションの終点を取る
        public Vector3 _posEnd = Vector3.zero;

		/// <summary>
		/// Final output: knob offset divided by _maxRadius, so its length is at most 1 before
		/// stickInputCurve rescales it.
		/// </summary>
		private Vector2 _position = Vector2.zero;

		/// <summary>
		/// Number of equal sectors that DragAction snaps directions into; the division is integer,
		/// so 8 gives 45° sectors and 7 gives 51°.
		/// </summary>
		public static int _angleCollectDiv = 8;
		private TaskExecutor _executor = new TaskExecutor();

		public AnimationCurve stickInputCurve;

		/// <summary>
		/// When true, the knob follows the accumulated _delta/_vec instead of the finger's offset
		/// from _posStart, and the stick base stays hidden.
		/// </summary>
		private static bool _deltaMode = true;
		private static float _inartia = 2f;
		private static float _deltaThreashold = 3.0f;

		public Collider touchCollider;

		/// <summary>
		/// Registers debug controls under the "VirtualPadMode" group, which OnDestroy clears; the
		/// clamps keep the sector count ≥ 1, inertia ≥ 1 and threshold ≥ 0.
		/// </summary>
		void Awake()
		{
	        SingletonBehaviour<DebugInstance>.instance.StartGroup("VirtualPadMode");
            SingletonBehaviour<DebugInstance>.instance.Button("to Normal", obj =>
	        {
		        _deltaMode = false;
	        });
            SingletonBehaviour<DebugInstance>.instance.Button("to Delta", obj =>
            {
		        _deltaMode = true;
	        });
	        SingletonBehaviour<DebugInstance>.instance.TextBox<int>("分割", _angleCollectDiv, obj =>
	        {
		        _angleCollectDiv = Mathf.Max(1, obj);
	        });
	        SingletonBehaviour<DebugInstance>.instance.TextBox<float>("慣性", _inartia, obj =>
	        {
		        _inartia = Mathf.Max(1.0f, obj);
	        });
	        SingletonBehaviour<DebugInstance>.instance.TextBox<float>("しきーち", _deltaThreashold, obj =>
	        {
		        _deltaThreashold = Mathf.Max(0.0f, obj);
	        });
	        SingletonBehaviour<DebugInstance>.instance.EndGroup();
	    }

	    void OnDestroy()
	    {
	        SingletonBehaviour<DebugInstance>.instance.Clear("VirtualPadMode");
	    }


        /// <summary>
        /// Reads input as enabled from touchCollider; setting it also shows the base only if
        /// visible is true and delta mode is off, while DisplayTask overrides this every frame from
        /// the state.
        /// </summary>
        public bool enable
        {
            get
            {
                return touchCollider.enabled;
            }
            set
            {
                _controllerBase.SetActive(this.visible && !_deltaMode);
                touchCollider.enabled = value;
            }
        }

        public bool visible { get; set; }

        public VirtualPadState state
        {
            get { return this._state; }
        }

        public VirtualPadMode mode { get; set; }

        /// <summary>
        /// Loads the pad prefab from Resources, instantiates it and runs Init before returning it.
        /// </summary>
        public static IVirtualPad Create(Camera camera, GameObject parent = null, Quaternion rotation = new Quaternion())
        {
            var prefab = Resources.Load("Scene/UICommon/Source/VirtualPad") as GameObject;

            var comp = Instantiate(prefab).GetComponent<VirtualPad>();

            comp.Init(camera, parent, rotation);

            return comp;
        }

        /// <summary>
        /// _maxRadius is half the controller sprite's width (e.g. width 160 → radius 80); input
        /// starts disabled, and the handlers are added to the base view's events.
        /// </summary>
        private void Init(Camera camera, GameObject parent, Quaternion rotation)
        {
	        _position = Vector2.zero;
            this._maxRadius = this._controller.GetComponent<UISprite>().width / 2f;
            this.camera = camera;

            if (null != parent)
            {
                gameObject.transform.parent = parent.transform;
                gameObject.transform.Reset();
            }
            _controllerBase.transform.localRotation = rotation;

            // 無効化しておく
            enable = false;
            
            _executor.AddTask(new CoroutineTask(DisplayTask()));

			tappedAction += TappedAction;
			pressedAction += PressedAction;
			longTappedAction += LongTappedAction;
			releasedAction += ReleasedAction;
			dragAction += DragAction;

	        _vpSkillButtonContainer.Init();
        }

	    /// <summary>
	    /// Dead zone as a fraction of _maxRadius, clamped to 0..1; with 0.25 and radius 80, offsets
	    /// shorter than 20 read as zero.
	    /// </summary>
	    public float padInputThreshold
        {
            get
            {
                return _padInputThreshold;
            }
            set
            {
                _padInputThreshold = Mathf.Clamp01(value);
            }
        }

        public float actionInputThreshold
        {
            get
            {
                return _actionInputThreshold;
            }
            set
            {
                _actionInputThreshold = Mathf.Clamp01(value);
            }
        }

        public SlotEnum type
        {
            get { return _type; }
        }

        public Vector2 position
        {
            get { return _position; }
        }

        public void SetActionSkill(Action<SlotEnum> onSelectAction, Action<bool, bool> onChangeAnim, BattlerProperty.Direction dir, int mp, bool isBan, 
			int skill1Cost, int skill1Type, int skill2Cost, int skill2Type)

	    {
			_vpSkillButtonContainer.Set(onSelectAction, onChangeAnim, dir, mp, skill1Cost, skill1Type, skill2Cost, skill2Type, isBan);
	    }

        public Action onTappedAction
        {
            get { return _onTappedAction; }
            set { _onTappedAction = value; }
        }

        public Action onPressedAction
        {
            get { return _onPressedAction; }
            set { _onPressedAction = value; }
        }

        public Action onReleasedAction
        {
            get { return _onReleasedAction; }
            set { _onReleasedAction = value; }
        }

        public Action<Vector2> onDragAction
        {
            get { return _onDragAction; }
            set { _onDragAction = value; }
        }

        /// <summary>
        /// Queues a fresh MoveTask on every Dragging frame; MoveTask has no yield return, so each
        /// one finishes in the single step that starts it.
        /// </summary>
        void Update()
        {
            if (_state == VirtualPadState.Dragging)
            {
                _executor.AddTask(new CoroutineTask(MoveTask()));
            }
            _executor.Execute();
        }

        /// <summary>
        /// Tapped is treated like Disable by DisplayTask, so the base stays hidden; the touch point
        /// is mapped screen → world → pad local space.
        /// </summary>
        private void TappedAction(InteractionView btn)
        {
        	_state = VirtualPadState.Tapped;

            // ポジションの座標をとっておく
            Vector3 touch = camera.ScreenToWorldPoint(Input.mousePosition);
			_posStart = transform.InverseTransformPoint(touch);

        	if (_onTappedAction != null)
        	{
        		_onTappedAction();
        	}
        }
        /// <summary>
        /// Records the drag origin without changing the state.
        /// </summary>
        private void PressedAction(InteractionView btn)
        {
	        // ポジションの座標をとっておく
            Vector3 touch = camera.ScreenToWorldPoint(Input.mousePosition);
			_posStart = transform.InverseTransformPoint(touch);

	        if (_onPressedAction != null)
        	{
        		_onPressedAction();
        	}
        }

        /// <summary>
        /// Also zeroes the static _delta and _vec, so the next delta-mode drag starts from rest.
        /// </summary>
        private void ReleasedAction(InteractionView btn)
        {
	        _state = VirtualPadState.Disable;
			
	        // ポジションリセット
            _posStart = Vector3.zero;
			_position = Vector3.zero;
			_delta = Vector2.zero;
			_vec = Vector2.zero;

			if (_onReleasedAction != null)
        	{
        		_onReleasedAction();
        	}
        }

        private void LongTappedAction(InteractionView btn)
        {
	        
        }

        /// <summary>
        /// arg2 is the drag vector of this event; only events at least _deltaThreashold long steer
        /// _delta, while the callback always receives the raw arg2.
        /// </summary>
        private void DragAction(InteractionView arg1, Vector2 arg2)
        {
			_state = VirtualPadState.Dragging;

			if (_deltaThreashold <= arg2.magnitude)
			{
				// Each qualifying event adds a full-radius step in its direction; with R=80,
				// _delta (80,0) and an upward drag it becomes (80,80), which is clamped to about
				// (56.6,56.6).
				_delta += arg2.normalized * _maxRadius;
				_delta = Vector2.ClampMagnitude(_delta, _maxRadius);

				var length = _delta.magnitude;
				var angle = Mathf.Atan2(_delta.y, _delta.x) * Mathf.Rad2Deg;

				// Moves Atan2's -180..180 result into 0..360.
				for (;angle < 0; )
				{
					angle += 360;
				}

				var unit = 360/_angleCollectDiv;

				var originAngle = Mathf.Floor(angle / unit);

				// Snaps inside a sector: with 8 sectors (unit 45) and angle 100, sector 2 starts
				// at 90 and the fraction is 10/45≈0.22, so the result is 90 + curve(0.22)*45
				// degrees.
				angle = (angleCollectCurve.Evaluate((angle % unit) / unit) * unit + originAngle * unit) * Mathf.Deg2Rad;

				// Rebuilds _delta at the snapped angle and keeps the clamped length.
				_delta = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * length;
			}

	        if (_onDragAction != null)
	        {
		        _onDragAction(arg2);
	        }
        }

        // 表示するかどうかを制御するタスク
        private IEnumerator DisplayTask()
        {
            while (true)
            {
                switch (_state)
                {
                    case VirtualPadState.Disable:
                    case VirtualPadState.Tapped:
                        _controllerBase.SetActive(false);
						_position = Vector2.zero;
                        break;

                    case VirtualPadState.Dragging:
                        _controllerBase.SetActive(visible && !_deltaMode);
                        _controller.SetActive(true);
                        _vpSkillButtonContainer.gameObject.SetActive(false);
                        _controllerBase.transform.localPosition = _posStart;
                        break;
                }
                yield return null;
            }
        }

        // Dragしているときのタスク
        private IEnumerator MoveTask()
        {
			// 現在地の座標を取る
			Vector3 touch = camera.ScreenToWorldPoint(Input.mousePosition);
			_posEnd = transform.InverseTransformPoint(touch);

			var delta = GetDelta(_posStart, _posEnd);

	        // If a release has already reset the state, nothing is updated.
	        if (_state != VirtualPadState.Dragging)
	        {
		        yield break;
	        }

			float length = Vector3.Distance(Vector3.zero, delta);

            // ドラッグしている場所が中心座標から見て最大半径を超えていた場合
            if (length > _maxRadius)
            {
                float radian = CalcRadian(Vector3.zero, delta);

                Vector3 pos1 = Vector3.zero;
                pos1.x = _maxRadius * Mathf.Cos(radian);
                pos1.y = _maxRadius * Mathf.Sin(radian);
                delta = pos1;
            }

			if (mode == VirtualPadMode.DigitalStick || mode == VirtualPadMode.DigitalArrow)
			{
				// Inside the dead zone the knob is centred and the axis sprite is shown unrotated.
				if (delta.magnitude < _maxRadius * padInputThreshold)
                {
                    delta = Vector3.zero;
                    this._axis.enabled = true;
                    this._axis.transform.localRotation = Quaternion.identity;
                }
				else
				{
					delta = delta.normalized;
			        // Four-way: the larger component wins and a tie goes vertical, so (0.6,0.8) →
			        // (0,1).
			        if (mode == VirtualPadMode.DigitalArrow)
			        {
				        if (Mathf.Abs(delta.x) < 0.001f && Mathf.Abs(delta.y) < 0.001f)
				        {
					        delta.x = 0f;
					        delta.y = 0f;
				        }
				        else if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				        {
					        delta.x = delta.x > 0f ? 1f : -1f;
					        delta.y = 0f;
				        }
				        else
				        {
					        delta.x = 0f;
					        delta.y = delta.y > 0f ? 1f : -1f;
				        }
			        }
			        else
			        {
						// Eight-way: components above 0.5 become ±1, so (0.8,0.6) → (1,1) and
						// (0.9,0.44) → (1,0); a unit vector always has one component ≥ 0.707.
						delta.x = Mathf.Abs(delta.x) > 0.5f ? 1f * (delta.x > 0f? 1f : -1f) : 0f;
						delta.y = Mathf.Abs(delta.y) > 0.5f ? 1f * (delta.y > 0f? 1f : -1f) : 0f;
					}
					// Renormalizing keeps diagonals at radius R rather than √2·R.
					var dir = delta.normalized;
					delta = dir * _maxRadius;
					_axis.enabled = false;
					var dot = Vector3.Dot(Vector3.right, dir);
					var angle = Mathf.Acos(dot);
					float rot;
					// Acos gives only 0..180°, so downward directions are mirrored; (0,-1) gives
					// 90 → 270.
					if (dir.y < 0)
					{
						rot = 360 - (Mathf.Rad2Deg * angle);
					}
					else
					{
						rot = Mathf.Rad2Deg * angle;
					}
					_axis.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rot));
				}
			}
			else
			{
				// Analog mode applies only the dead zone and keeps direction and length.
				var magnitude = delta.magnitude;
                if (magnitude < _maxRadius * padInputThreshold)
                {
                    delta = Vector3.zero;
                    this._axis.enabled = true;
                    this._axis.transform.localRotation = Quaternion.identity;
                }
			}
			
			this._arrow.enabled = !_axis.enabled;
			this._axis.transform.localPosition = new Vector3(delta.x, delta.y, 0f);

			// Smoothing _vec = (_vec+_delta)/_inartia: with inertia 2 and _delta (80,0) starting
			// from zero it goes 40, 60, 70… toward 80; inertia 3 settles at half of _delta.
			if (_deltaMode)
			{
				_vec += _delta;
				_vec /= _inartia;
				_vec = Vector3.ClampMagnitude(_vec, _maxRadius);

				if (_state == VirtualPadState.Disable)
				{
					_vec = Vector2.zero;
					_delta = Vector2.zero;
				}

				if (_state != VirtualPadState.Dragging)
				{
					_delta = Vector2.zero;
				}
				_axis.transform.localPosition = _vec;
			}
			// A knob at (40,0) with R=80 gives (0.5,0); if stickInputCurve(0.5)=0.3 the output is
			// (0.15,0).
			_position = new Vector2(_axis.transform.localPosition.x / _maxRadius, _axis.transform.localPosition.y / _maxRadius);
			_position = _position * stickInputCurve.Evaluate(_position.magnitude);
        }
		/// <summary>
		/// Static, so every pad shares them; ReleasedAction resets both.
		/// </summary>
		private static Vector2 _delta = Vector2.zero;
		private static Vector2 _vec = Vector2.zero;

		public AnimationCurve angleCollectCurve;

		// デルタ量の算出
		Vector3 GetDelta(Vector3 posStart, Vector3 posEnd)
        {
            Vector3 delta = posEnd - posStart;
            return delta;
        }

        // 弧度法による角度の算出
        float CalcRadian(Vector3 angleFrom, Vector3 angleTo)
        {
            float ax = angleTo.x - angleFrom.x;
            float ay = angleTo.y - angleFrom.y;
            float rad = Mathf.Atan2(ay, ax);
            return rad;
        }

        // アクションボタンが押されたかを判定
        private SlotEnum CheckActionType()
        {
            SlotEnum ret = SlotEnum.Invalid;

            foreach (SlotEnum value in Enum.GetValues(typeof(SlotEnum)))
            {
                if (value == SlotEnum.Invalid)
                {
                    continue;
                }

                Vector3 pos = camera.ScreenToWorldPoint(Input.mousePosition);

                if (_vpSkillButtonContainer.CheckBound(value, pos))
                {
                    ret = value;
                    break;
                }
            }

            return ret;
        }
    }
}
