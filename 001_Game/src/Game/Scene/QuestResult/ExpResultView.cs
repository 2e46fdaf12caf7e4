/*
 * Runs the experience step of the quest result as a coroutine: first the player exp gauge, then an
 * optional player level-up panel, then the character exp results. Each stage waits for a tap or a
 * timeout through WaitTap and then forces that stage to its end state, so a tap skips ahead. The
 * tap collider is enabled only during ShowTransition. Init must run first, to hook the tap flag
 * and store the quest end data.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using Network.Api;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class ExpResultView : ContentsView {
		[SerializeField] private UILabel					_title;
		[SerializeField] private PlayerExpResultView		_playerResult;
		[SerializeField] private PlayerLevelUpView			_playerLevelUp;
		[SerializeField] private CharacterExpResultView		_characterResult;
		[SerializeField] private Engine.Platforms.Unity.NGUI.InteractionView _tapListner;
		bool _tapped = false;

		QuestEndProxy _endQuestProxy;

		void Start() {
			// The collider stays off until ShowTransition, so taps made before the sequence starts
			// are ignored.
			_tapListner.boxCollider.enabled = false;
			if( _playerLevelUp != null ) {
				_playerLevelUp.PrepareTransition();
			}
		}

		public void Init( UserProxy userProxy, QuestEndProxy endQuestProxy ) {
			if( userProxy == null || endQuestProxy == null ) {
				return;
			}
			_endQuestProxy = endQuestProxy;
			if( _tapListner != null ) {
				// The handler only sets a flag; WaitTap clears that flag and polls it.
				_tapListner.tappedAction  += ( view )=> {
					_tapped = true;
				};
			}
			if( _title != null ) {
				_title.text = endQuestProxy.userQuest.quest.name;
			}
			if( this._playerResult != null ) {
				_playerResult.Init( userProxy, endQuestProxy.playerExpResult );
			}
			if( _playerLevelUp != null ) {
				_playerLevelUp.Init( userProxy, endQuestProxy.playerExpResult );
			}
			_playerLevelUp.SetActive( endQuestProxy.IsPlayerLevelUp() );
			if( _characterResult != null ) {
				_characterResult.Init( endQuestProxy );
			}
		}

		public override IEnumerator ShowTransition( Action onfinish = null) {
			yield return base.ShowTransition( onfinish );

			_tapListner.boxCollider.enabled = true;
			var tween = _playerResult.Play();
			// The gauge stage waits for the length of the gauge tween or until a tap, and Complete
			// then jumps the gauge to its end.
			yield return WaitTap( tween.Duration() );
			_playerResult.Complete();

			if ( _endQuestProxy != null && _endQuestProxy.IsPlayerLevelUp() ) {
				yield return _playerLevelUp.ShowTransition();
				// The level-up panel stays up for the default 3 s or until a tap.
				yield return WaitTap();
				yield return _playerLevelUp.HideTransition( null, true );
			}

			// Character results run on a separate coroutine; this one waits only 1 s, or for a
			// tap, before completing them.
			StartCoroutine( _characterResult.Play() );
			yield return WaitTap( 1.0f );
			_characterResult.Complete();

			_tapListner.boxCollider.enabled = false;
		}

		public override IEnumerator HideTransition( Action onfinish = null, bool  walkthrough = false ) {
			yield return base.HideTransition( onfinish, walkthrough );
		}

		IEnumerator WaitTap( float wait = 3.0f ) {
			// Clearing the flag first stops a tap from an earlier stage from skipping this one.
			// The loop ends once Time.time passes the start time plus wait, or when a tap arrives;
			// for example, with wait 1.0 starting at t=10, it stops on the first frame after t=11.
			_tapped = false;
			float startTime = Time.time;
			while( ( startTime + wait ) >= Time.time && _tapped == false ) {
				yield return null;
			}
		}
	}
}
