/*
 * Shows the player's name, level and exp gain in the quest result. Init stores the user and the
 * exp result and sets the gauge to the starting fill. Play recomputes the fills and animates the
 * gauge with one overflow per level gained, raising the level label and firing particles each
 * time, while the gained exp counts up over the same duration. Complete jumps the running tween to
 * its end. Play relies on the user and exp result stored by a prior Init call with non-null
 * arguments.
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using Network.Api;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class PlayerExpResultView : ContentsView {
		[SerializeField] private UILabel		_name;
		[SerializeField] private UILabel		_level;
		[SerializeField] private UILabel		_exp;
		[SerializeField] private NumberView		_addExp;
		[SerializeField] private ExpResultGauge	_gauge;

		UserProxy			_userProxy;
		ExpResult			_expResult;

		Tween				_tween;

		void Start() {
		}

		public void Init( UserProxy userProxy, ExpResult expResult ) {
			_userProxy	= userProxy;
			_expResult	= expResult;

			if( userProxy == null || expResult == null ) {
				return;
			}
			if( _name != null ) {
				_name.text = userProxy.user.user_name;
			}
			if( _level != null ) {
				_level.text = "Lv. " + expResult.before_lv;
			}
			if( _addExp != null ) {
				_addExp.text = "0";
			}
			if( _exp != null ) {
				_exp.text = userProxy.nextLevelRequireExp.ToString();
			}

			if( _gauge != null ) {
				var before			= expResult.before_exp;
				// The starting fill divides before_exp by the exp span of the starting level,
				// found as the total for the next level minus the total for this one. For example,
				// totals of 1000 and 1200 give a span of 200, so before_exp 50 fills 0.25.
				var beforeMax		= userProxy.GetPlayerExp( expResult.before_lv + 1 ) - userProxy.GetPlayerExp( expResult.before_lv );

				var after			= expResult.after_exp;
				var afterMax		= userProxy.currentLevelRequireExp;

				var fillBefore		= (float)before/(float)beforeMax;
				_gauge.Init( fillBefore );
			}
		}

		void SetLevel( int level ) {
			if( _level != null ) {
				_level.text = "Lv. " + level;
			}
		}

		public Tween Play() {
			if( _tween != null ) {
				// Killing the earlier tween lets Play restart without two gauge animations running
				// together.
				_tween.Kill();
			}
			if( _gauge == null ) {
				return DOTween.Sequence();
			}
			// 実際の獲得経験値表示
			var before			= _expResult.before_exp;
			var beforeMax		= _userProxy.GetPlayerExp( _expResult.before_lv + 1 ) - _userProxy.GetPlayerExp( _expResult.before_lv );

			var after			= _expResult.after_exp;
			// The end fill uses the user's current level requirement, while the start fill uses
			// the span at before_lv.
			var afterMax		= _userProxy.currentLevelRequireExp;

			var fillBefore		= (float)before/(float)beforeMax;
			var fillAfter		= (float)after/(float)afterMax;

			// alv is the number of levels gained. For example, going from level 3 to 5 passes 2,
			// and each overflow raises afterLevel by one, so the label shows 4 and then 5.
			var alv				= _expResult.after_lv - _expResult.before_lv;
			int afterLevel		= _expResult.before_lv;
			Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe( Engine.Sound.SoundPlayer.SeType.se_bar_gain );
			var t = _gauge.Play(fillBefore, fillAfter,
								alv,
								() => {
									// On completion the label is set directly to after_lv.
									SetLevel( _expResult.after_lv );
								},
			( )=> {
				afterLevel ++;	
				SetLevel( afterLevel );
				_level.GetComponent< WidgetParticleEmitter>().Set();
				Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe( Engine.Sound.SoundPlayer.SeType.se_bar_overflow );
			});
			_tween = t;
			if( _addExp != null ) {
				// The gained exp counts up from 0 over the duration of the gauge tween, so both
				// finish together.
				_addExp.Play( 0, _expResult.amount_exp, t.Duration() );
			}
			return t;
		}

		public void Complete() {
			if( this._tween != null ) {
				_tween.Complete();
			}
		}
	}
}
