/*
 * Wraps a model GameObject as a task-driven entity. One TaskExecutor runs a MechanimTask per
 * Animator found under the object, plus added DOTween tweens and the colour-tween coroutine. A
 * single timeScale value is pushed to every tracked tween and animator task, so the whole model
 * speeds up or slows down together. Subclasses supply SetColor, Show and Hide. Execute must be
 * called each frame to advance the executor, and Destroy ends the task, kills tweens and destroys
 * the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

using Engine.Common;
using Engine.Platforms.Unity;

namespace Game.Studio
{
	public abstract class Entity : IEntity, ITask
	{
		Dictionary<string, List<AnimationClip>> _animDictList;

		protected GameObject _go = null;

		protected TaskExecutor _te;
		List<Tweener> _tweenList;// 外部から制御できないものはTimeScaleの関係上こっちで持っておく

		protected Dictionary< string, MechanimTask > _animTaskDict;
		MechanimTask _rootAnimTask;

		string _name;

		// 色補間
		protected Color _color = Color.white;
		CoroutineTask _colorTweenTask;// 一枚だけ補間回す

		float _timeScale = 1f;

		public Entity( GameObject _go )
		{
			_name = _go.name;
			this._go = _go;

			_te = new TaskExecutor();

			_tweenList = new List< Tweener >();
			
			// アニメーターの情報を取って、アニメーション情報を割り出す
			RebindAnimator();
		}

		public Dictionary< string, List< AnimationClip > > animDictList{ get{ return _animDictList; } }

		protected MechanimTask rootAnimTask{ get{ return _rootAnimTask; } }

		protected string name { get { return _name; } }

		// アニメーターの情報はゲームシーンで読み込まれたものとは違うものになるのでその対応
		public void RebindAnimator()
		{
			// Inactive children are included, so animators on hidden parts are bound too.
			List< Animator > listAnimator = new List< Animator >( _go.GetComponentsInChildren< Animator >( true ) );
			
			_animTaskDict = new Dictionary<string, MechanimTask>();

			for( int i = 0; i < listAnimator.Count; ++i )
			{
				listAnimator[ i ].cullingMode = AnimatorCullingMode.AlwaysAnimate;// 毎フレームPoseを更新するように

				MechanimTask task = new MechanimTask( listAnimator[ i ] );
				// Every animator gets a task in the executor. When two animator objects share a
				// name, only the first is reachable through _animTaskDict, so only it receives
				// timeScale changes and appears in animDictList.
				_te.AddTask( task );
				
				if( _animTaskDict.ContainsKey( listAnimator[ i ].gameObject.name ) )
				{
					continue;
				}

				_animTaskDict.Add( listAnimator[ i ].gameObject.name, task );
				
				if( _go == listAnimator[ i ].gameObject )
				{
					_rootAnimTask = task;
				}
			}

			// プレイヤー動作確認用
			_animDictList = new Dictionary<string, List<AnimationClip>>();
			foreach( string key in _animTaskDict.Keys )
			{
				List<AnimationClip> clips = new List<AnimationClip>();
				RuntimeAnimatorController rac = _animTaskDict[ key ].animator.runtimeAnimatorController;
				// Animators without a controller get no entry in animDictList.
				if( null == rac ){
					continue;
				}
				foreach( AnimationClip clip in rac.animationClips )
				{
					clips.Add( clip );
				}

				_animDictList.Add( key , clips );
			}
		}


		public virtual GameObject gameObject{ get { return _go; } }
		
		public virtual Transform transform{ 
			get {
				if (null == _go) {
					return null;
				}
				
				return _go.transform;// gameObjectをpublicにしてあるのでこっちのが早そう
			}
		}

		// アニメーターと違いresetでバインドを解除するだけではだめ
		public void AddTween( Tweener tweener )
		{
			// A new tween starts at the entity's current time scale so it matches tweens added
			// earlier.
			tweener.timeScale = _timeScale;
			_tweenList.Add( tweener );
			_te.AddTask( new TweenTask( tweener ) );
		}

		// 色々なオブジェクトからこのモデルのtweenを消したい時用
		public virtual void DisposeTween()
		{
			for(int i = 0; i < _tweenList.Count; ++i)
			{
				// Kill(false) stops tweens without jumping to their end values, whereas SolveTween
				// completes them first. Both clear the list, so later timeScale changes no longer
				// reach those tweens.
				_tweenList[i].Kill( false );
			}
			_tweenList.Clear();
		}

		public void SolveTween()
		{
			for(int i = 0; i < _tweenList.Count; ++i)
			{
				_tweenList[i].Complete();
			}
			_tweenList.Clear();
		}

		public virtual void Destroy()
		{
			status = TaskStatus.End;

			for(int i = 0; i < _tweenList.Count; ++i)
			{
				_tweenList[i].Kill( false );
			}
			_tweenList.Clear();

			UnityEngine.Object.Destroy( _go );
		}

		/// <summary>
		/// Animator.timeScaleのみでは駄目なのでmodel全体に適応出来るようラッピング
		/// DOTweenは単純にTweenをラップする
		/// その他色々使うものはMeshLocalRenderによりTimeManagerで管理されるのでここでやる
		/// </summary>
		public virtual float timeScale{
			get{ return _timeScale; }
			set{
				// Tween
				for(int i = 0; i < _tweenList.Count; ++i)
				{
					_tweenList[i].timeScale = value;
				}
				// Animator
				foreach( MechanimTask task in _animTaskDict.Values )
				{
					if( task == null ) continue;

					task.timeScale = value;
				}
				_timeScale = value;
			}
		}
		
		public Color color{ get { return _color; } }

		/// <summary>
		/// Colors the tween coroutine.
		/// </summary>
		/// <returns>The tween coroutine.</returns>
		/// <param name="interval">Interval.</param>
		IEnumerator ColorTweenCoroutine( Color from_color, Color to_color, float interval, bool ping_pong )
		{
			float t = 0;
			while( true )
			{
				float dt = t;

				// Without ping-pong, elapsed time wraps into one interval; with ping-pong, every
				// odd interval runs backwards. For interval 2 at t 3: mult 1, dt 1, reversed to 1,
				// giving 0.5; at t 2.5, dt becomes 1.5, giving 0.75.
				if( !ping_pong ){
					dt %= interval;
				}else{
					int mult = Mathf.FloorToInt( dt / interval );
					dt %= interval;
					if( mult % 2 == 1 ){
						dt = interval - dt;
					}
				}
				
				dt /= interval;


				// Time advances after the blend factor is taken, so the first frame shows
				// from_color exactly. The entity's timeScale does not affect this coroutine.
				t += Time.deltaTime;

				SetColor( Color.Lerp( from_color, to_color, dt ), 0 );

				yield return null;
			}
		}

		public void SetColorTween( Color from_color, Color to_color, float interval, bool ping_pong )
		{
			// Only one colour tween runs at a time; starting another replaces the previous
			// coroutine task.
			if( null != _colorTweenTask ){
				_te.RemoveTask( _colorTweenTask );
			}
			_colorTweenTask = new CoroutineTask( ColorTweenCoroutine( from_color, to_color, interval, ping_pong ), 0 );
			_te.AddTask( _colorTweenTask );
		}

		public void SetColorTweenEnd()
		{
			_te.RemoveTask( _colorTweenTask );
		}

		public virtual void SetColor( Color color, float duration = 0 )
		{
		}

		public int priority { get; private set; }
		
		public TaskStatus status { get; private set; }

		public virtual void Show()
		{
		}

		public virtual void Hide()
		{
		}

		public virtual void OnRelease()
		{
		}
		
		public virtual void Execute()
		{
			// Unity's null comparison also treats a destroyed GameObject as null, so with the base
			// gameObject the executor stops once Destroy has run.
			if( null == gameObject )
			{
				return;
			}

			_te.Execute();
	   	}
	}

}
