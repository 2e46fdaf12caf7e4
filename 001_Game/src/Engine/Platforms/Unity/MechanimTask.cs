using UnityEngine;

using Engine.Common;

namespace Engine.Platforms.Unity
{
	/// <summary>
	/// Animatorコンポーネントを使った、アニメーション制御を行うクラスです。
	/// 現状は、使用中のAnimatorを渡して、それを使って動作するだけです。
	/// 簡易動作や、高機能動作はどうなのか不明です。
	/// </summary>
	public class MechanimTask : ITask
	{
		// =============================================================================
		// 変数
		// =============================================================================
		/// <summary>
		/// 動作させるAnimatorコンポーネント
		/// </summary>
		private Animator _anim = null;

		/// <summary>
		/// ループクリップを繋げたりする際に使用するためのオフセット
		/// </summary>
		private float _loopOffset = 0f;

		/// <summary>
		/// 再生中のステート名
		/// </summary>
		private string _currentStateName = null;

		/// <summary>
		/// 速度キャッシュ
		/// </summary>
		private float _speed = 1.0f;

		/// <summary>
		/// 時間倍率
		/// </summary>
		private float _timeScale = 1.0f;

		public MechanimTask(Animator _anim)
		{
			this._anim = _anim;
			this._speed = _anim.speed;
			// The Animator is switched off so it advances only through the manual Update in
			// Execute.
			_anim.enabled = false;
		}

		public Animator animator
		{
			get
			{
				return _anim;
			}
		}

		/// <summary>
		/// 速度
		/// </summary>
		public float speed
		{
			get
			{
				if (null == _anim)
				    return 0;

				return _anim.speed;
			}

			set
			{
				if (null == _anim)
					return;

				_speed = value;
				// The effective speed is the base speed times the time scale, e.g. 2 × 0.5 gives
				// 1.
				_anim.speed = value * _timeScale;
			}
		}

		/// <summary>
		/// 時間倍率
		/// </summary>
		public float timeScale
		{
			set
			{
				if (null == _anim)
					return;

				_timeScale = value;
				// The base speed is kept apart so a later time scale change does not lose it.
				_anim.speed = _speed * value;
			}
		}

		/// <summary>
		/// ループ時のオフセット指定
		/// </summary>
		public void LoopOffset(float normalized_time)
		{
			_loopOffset = normalized_time;
		}

		/// <summary>
		/// 指定の状態で再生する。
		/// アニメーションは、そのステートから再生されます。
		/// すぐに反映します。
		/// </summary>
		/// <param name="state">状態名</param>
		/// <param name="normalized_time">再生開始時の正規化時間</param>
		public void Play(string state, float normalized_time = 0f)
		{
			// A fresh play cancels loop blending until LoopOffset is set again.
			_loopOffset = 0f;
			_anim.Play(state, 0, normalized_time);
		}

		/// <summary>
		/// 指定の状態でトリガーを開始し、ステートの状態から、アニメーションを再生する。
		/// すぐに反映します。
		/// </summary>
		/// <param name="trigger">トリガー名</param>
		/// <param name="normalized_time">再生開始時の正規化時間</param>
		public void Trigger(string trigger, float normalized_time)
		{
			_loopOffset = 0f;
			_anim.SetTrigger(trigger);
			if (0f < normalized_time)
			{
				//遷移中でも今遷移しようとしてる先のモーションを優先的に使い時間をずらす
				AnimatorStateInfo nsi;
				nsi = new AnimatorStateInfo();
				nsi = _anim.IsInTransition(0) ? _anim.GetNextAnimatorStateInfo(0) : _anim.GetCurrentAnimatorStateInfo(0);
				// Jumps the target state's hash on layer 0 to the given time.
				_anim.Play(nsi.fullPathHash, 0, normalized_time);
			}
		}

		/// <summary>
		/// ランタイム中に、手動で進行させるための更新処理
		/// </summary>
		public void Execute()
		{
			//ループ終端クロスフェードの為に、2回に分けて再生する
			if (0f < _loopOffset && !_anim.IsInTransition(0))
			{
				AnimatorStateInfo i = _anim.GetCurrentAnimatorStateInfo(0);

				// Checks whether this frame would carry past the clip's end, e.g. 0.98 + 0.1/2.0 =
				// 1.03.
				if (1f < i.normalizedTime + (UnityEngine.Time.deltaTime / i.length))
				{
					// Jumps to the loop point instead of the start, e.g. 1.03 - 1 + 0.25 = 0.28.
					float nt = i.normalizedTime - 1f + _loopOffset;
					nt %= 1f;//周回すると戻らなくなる事があるので

					_anim.Play(i.fullPathHash, 0, nt);
				}
			}

			// Advances by the smoothed frame time, which can differ from the deltaTime used in the
			// check above.
			_anim.Update(UnityEngine.Time.smoothDeltaTime);
		}

		/// <summary>
		/// Taskの優先度
		/// </summary>
		public int priority { get; private set; }

		/// <summary>
		/// 現ステートを取得する
		/// </summary>
		/// <returns>The status.</returns>
		public TaskStatus status
		{
			get
			{
				// A destroyed Animator ends the task, and an inactive one pauses it.
				if (null == _anim || null == _anim.gameObject)
					return TaskStatus.End;

				if (!_anim.gameObject.activeInHierarchy)
					return TaskStatus.Pause;

				return TaskStatus.Execute;
			}
		}

		/// <summary>
		/// デバッグ用　現在のMechanimの状態を表示
		/// </summary>
		override public string ToString()
		{
			return "MechanimTask " + _anim.gameObject.name + " " + _anim.GetCurrentAnimatorStateInfo(0).normalizedTime + " " + _anim.GetNextAnimatorStateInfo(0).normalizedTime;
		}
	}
}
