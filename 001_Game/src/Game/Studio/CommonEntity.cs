/*
 * Moves, rotates and scales a wrapped GameObject, either at once or through DOTween tweens
 * registered with AddTween. A stack of seating offsets, each a position plus a yaw, applies only
 * while the object has no parent: target positions are rotated by the top yaw and then shifted by
 * the top position, and Rotate adds the top yaw to every heading. Both stacks start with a zero
 * entry and PopOffset never removes it, so Peek always succeeds. Move adds its deltas and calls
 * Position, and Position calls Rotate to face the direction of travel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
using Game.Studio;

namespace Game.Studio
{
	/// <summary>
	/// 着座補正付きで移動・回転・拡縮を行えるEntityクラス
	/// </summary>
	public class CommonEntity : Entity
	{
		/// <summary>
		/// The two stacks are always pushed and popped together, so their tops form one matching
		/// offset.
		/// </summary>
		protected	Stack<Vector3>	_offsetPosition;
		protected	Stack<float>	_offsetRotation;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_go"></param>
		public	CommonEntity( GameObject _go ) : base( _go )
		{
			_offsetPosition = new Stack<Vector3>();
			_offsetRotation = new Stack<float>();
			_offsetPosition.Push( Vector3.zero );
			_offsetRotation.Push( 0 );
		}

		/// <summary>
		/// Yの値で横回転を設定する
		/// </summary>
		public	virtual	float	angle { get{ return _go.transform.localRotation.eulerAngles.y; } set{ var _v3 = _go.transform.localRotation.eulerAngles; _v3.y = value; _go.transform.localRotation = Quaternion.Euler( _v3 ); } }

		/// <summary>
		/// Xの値で縦回転を設定する
		/// </summary>
		public	virtual	float	elev { get{ return _go.transform.localRotation.eulerAngles.x; } set{ var _v3 = _go.transform.localRotation.eulerAngles; _v3.x = value; _go.transform.localRotation = Quaternion.Euler( _v3 ); } }

		/// <summary>
		/// Zの値で回転を設定する
		/// </summary>
		public	virtual	float	twist { get{ return _go.transform.localRotation.eulerAngles.z; } set{ var _v3 = _go.transform.localRotation.eulerAngles; _v3.z = value; _go.transform.localRotation = Quaternion.Euler( _v3 ); } }

		/// <summary>
		/// 移動した後の着座補正値を設定する
		/// </summary>
		/// <param name="position"></param>
		/// <param name="rotation"></param>
		public	void	PushOffset( Vector3 position, float rotation )
		{
			// The new offset affects only later moves and rotations; the current position is left
			// unchanged.
			_offsetPosition.Push( position );
			_offsetRotation.Push( rotation );
		}

		public	void	PopOffset()
		{
			//最低ひとつは残す
			if( _offsetPosition.Count < 2 )
			{
				return;
			}
			_offsetPosition.Pop();
			_offsetRotation.Pop();
		}

		/// <summary>
		/// 現在位置から指定現在からx、zの値だけ、現在位置から相対的に移動する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="duration"></param>
		/// <param name="tweenRotation"></param>
		/// <param name="ease"></param>
		public	void	Move( float x, float y, float duration, bool tweenRotation = true, Ease ease = Ease.Linear  )
		{
			// The two-axis form moves on the ground plane: the second argument is the z delta and
			// height is unchanged.
			Move( x, 0, y, duration, tweenRotation, ease );
		}

		/// <summary>
		/// 現在位置から指定x、y、zの値分だけ移動する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="duration"></param>
		/// <param name="tweenRotation"></param>
		/// <param name="ease"></param>
		public	void	Move( float x, float y, float z, float duration, bool tweenRotation = true, Ease ease = Ease.Linear  )
		{
			// Adds the deltas to the current local position and passes the result to Position as
			// an absolute target.
			Position( transform.localPosition.x + x, transform.localPosition.y + y, transform.localPosition.z + z, duration, tweenRotation, ease );
		}

		/// <summary>
		/// 現在位置を指定x、z位置に移動する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="duration"></param>
		/// <param name="tweenRotation"></param>
		/// <param name="ease"></param>
		public	void	Position( float x, float y, float duration, bool tweenRotation = true, Ease ease = Ease.Linear )
		{
			// The two-axis form places the object at height 0, with the second argument used as z.
			Position( x, 0, y, duration, tweenRotation, ease );
		}

		/// <summary>
		/// 現在位置を指定x、y、z位置に移動する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="duration"></param>
		/// <param name="tweenRotation"></param>
		/// <param name="ease"></param>
		public	void	Position( float x, float y, float z, float duration, bool tweenRotation = true, Ease ease = Ease.Linear )
		{
			Vector3 notCurvedDestination = new Vector3( x, y, z );
			
			//ルートエンティティの場合、着座補正を適用する
			if( null == transform.parent )
			{
				// Seating correction, e.g. yaw 90 and zero offset position turn input (1,0,0) into
				// (0,0,-1).
				notCurvedDestination = Quaternion.Euler( 0, _offsetRotation.Peek(), 0 ) * new Vector3( x, y, z ) + _offsetPosition.Peek();
			}
			// The direction is taken from the current position before moving, which is the heading
			// to face.
			var wayToGo = notCurvedDestination - transform.localPosition;
			// Subtracted because Rotate adds the top yaw back for root entities, so the final
			// heading equals the look direction.
			var headingOffset = ( null == transform.parent ) ? _offsetRotation.Peek() : 0f;

			//durationが0以下の場合直列消化する
			if( duration <= 0 )
			{
				transform.localPosition = notCurvedDestination;
				//進行方向が変わる場合は回転を適用する
				if( tweenRotation && 0 < wayToGo.magnitude )
				{
					var	quaternion = Quaternion.LookRotation( wayToGo.normalized, Vector3.up );
					Rotate( quaternion.eulerAngles.y - headingOffset, elev, twist, 0, true, Ease.Linear );
				}
				return;
			}

			AddTween( transform.DOLocalMove( notCurvedDestination, duration ).SetEase( ease ) );
			if( tweenRotation )
			{
				var	lookRotate = Quaternion.LookRotation( wayToGo.normalized, Vector3.up );
				// The turn is shorter than the move, e.g. duration 2 gives a 1-second turn and 0.5
				// gives 0.5. It uses the shortest path and keeps the current elevation and twist.
				Rotate( lookRotate.eulerAngles.y - headingOffset, elev, twist, Mathf.Sqrt(duration / 2), true, Ease.Linear );
			}
		}

		/// <summary>
		/// Entityの回転
		/// </summary>
		/// <param name="rot"></param>
		/// <param name="duration"></param>
		/// <param name="nearest">真の場合最短で回転する</param>
		/// <param name="ease"></param>
		public	virtual	void	Rotate( Quaternion rot, float duration = 0, bool nearest = false, Ease ease = Ease.Linear )
		{
			// Euler components are passed as yaw (y), elevation (x) and twist (z) to match the
			// overload below.
			Rotate( rot.eulerAngles.y, rot.eulerAngles.x, rot.eulerAngles.z, duration, nearest, ease );
		}

		/// <summary>
		/// Entityの回転
		/// </summary>
		/// <param name="angle"></param>
		/// <param name="duration"></param>
		/// <param name="nearest">真の場合最短で回転する</param>
		/// <param name="ease"></param>
		public	virtual	void	Rotate( float angle, float elevation, float twist, float duration = 0, bool nearest = false, Ease	ease = Ease.Linear )
		{
			//回転の角度も補正する
			if( null == transform.parent )
			{
				// Root entities get the seating yaw added, so headings are given relative to the
				// seat.
				angle += _offsetRotation.Peek();
			}

			//durationが0以下の場合直接回転させてしまう
			if( duration <= 0 )
			{
				// Euler order is x = elevation, y = angle, z = twist.
				_go.transform.localRotation = Quaternion.Euler( elevation, angle, twist );
				return;
			}

			//現在角度を取得する
			var	from = _go.transform.localRotation.eulerAngles.y;
			var fromElevation = _go.transform.localRotation.eulerAngles.x;
			var	fromTwist = _go.transform.localRotation.eulerAngles.z;

			//トゥイーンさせる
			AddTween ( DOTween.To(
				(float pNewValue) =>
				{
					//最短で回転する場合
					if( nearest )
					{
						// LerpAngle takes the short way, e.g. 350 to 10 goes through 0 (20
						// degrees). Plain Lerp below goes 350 down to 10 through 180 (340
						// degrees).
						var	newAngle = Mathf.LerpAngle( from, angle, pNewValue );
						var	newElevation = Mathf.LerpAngle( fromElevation, elevation, pNewValue );
						var	newTwist = Mathf.LerpAngle( fromTwist, twist, pNewValue );
						_go.transform.localRotation = Quaternion.Euler( newElevation, newAngle, newTwist );
					}
					else
					{
						var	newAngle = Mathf.Lerp( from, angle, pNewValue );
						var	newElevation = Mathf.Lerp( fromElevation, elevation, pNewValue );
						var	newTwist = Mathf.Lerp( fromTwist, twist, pNewValue );
						_go.transform.localRotation = Quaternion.Euler( newElevation, newAngle, newTwist );
					}
				},
				0f,
				1f,
				duration
			).SetEase( ease ) );
		}

		/// <summary>
		/// Entityの拡大縮小
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="duration"></param>
		public	void	Scale( float x, float y, float z, Ease ease, float duration )
		{
			//durationが0以下の場合直接拡縮させてしまう
			if( duration <= 0 )
			{
				_go.transform.localScale = new Vector3( x, y, z );
				return;
			}
			//現在スケールを取得する
			var	from = _go.transform.localScale;
			var	to = new Vector3( x, y, z );

			//トゥイーンさせる
			AddTween ( DOTween.To(
				(float pNewValue) =>
				{
					transform.localScale = Vector3.Lerp( from, to, pNewValue );
				},
				0f,
				1f,
				duration
			).SetEase( ease ) );
		}

		/// <summary>
		/// キーフレーム指定を受け取ってObjectを移動させる
		/// </summary>
		public	void		Curve( AnimationCurve x_curve, AnimationCurve y_curve, AnimationCurve z_curve, float duration, bool tween_rotation = false )
		{
			// The curves are sampled at normalised progress p from 0 to 1, not at seconds, so
			// their keys should span 0 to 1. Root entities get the same seating correction as
			// Position. Facing uses the step from the previous position and sets yaw through
			// angle, which adds no seat yaw.
			var tween_func = new Action<float>( (p) =>
			{
				Vector3 new_local_position = new Vector3( x_curve.Evaluate(p), y_curve.Evaluate(p), z_curve.Evaluate(p) );
				
				//着座補正する
				if( null == transform.parent )
				{
					new_local_position = Quaternion.Euler( 0, _offsetRotation.Peek(), 0 ) * new_local_position + _offsetPosition.Peek();
				}

				//進行方向を向く
				if( tween_rotation )
				{
					var way_to_go =  new_local_position - _go.transform.localPosition;
					angle = Quaternion.LookRotation( way_to_go, Vector3.up ).eulerAngles.y;
				}
				_go.transform.localPosition = new_local_position;
			} );

			if( duration <= 0 )
			{
				// With no duration the object jumps straight to the curves' value at p = 1.
				tween_func( 1 );
				return;
			}

			AddTween ( DOTween.To( ( p ) =>
			{
				tween_func( p );
			}, 0f, 1f, duration ).SetEase( Ease.Linear ) );
		}

		/// <summary>
		/// Entityを非表示にする
		/// </summary>
		public override void Hide()
		{
			if( null == _go )
			{
				Debug.LogError( "Somehow " + this.name + " has destroied" );
				return;
			}
			// Passing true includes renderers on inactive children. Only the renderers are
			// switched off, so the GameObject stays active and keeps its tweens.
			var renderers = _go.GetComponentsInChildren<Renderer>( true );
			foreach( var renderer in renderers )
			{
				renderer.enabled = false;
			}
		}

		/// <summary>
		/// 非表示状態にしているEntityを表示する
		/// </summary>
		public override void Show()
		{
			if( null == _go )
			{
				Debug.LogError( "Somehow " + this.name + " has destroied" );
				return;
			}
			// Turns every renderer back on, including ones that were disabled before Hide was
			// called.
			var renderers = _go.GetComponentsInChildren<Renderer>( true );
			foreach( var renderer in renderers )
			{
				renderer.enabled = true;
			}
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		public override void Execute()
		{
			base.Execute();
		}
	}
}
