/*
 * Loads and builds the quest-result panel for gold and dropped items under a given parent. When
 * the panel is shown, the gold label counts up from zero and the dropped items are revealed one
 * after another. Init must run between Create and ShowTransition, because the show coroutine reads
 * the stored gold and the drop list that Init passed to DropListView. A tap ends both the gold
 * count and the drop list animation early.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class DropResultView : ContentsView {
		[SerializeField] private NumberView			_goldLabel;
		[SerializeField] private DropListView		_dropListView;

		int _gold = 0;

		public static DropResultView Create( GameObject parent ) {
			var pref = Resources.Load<DropResultView>( "Scene/Quest/DropResultView" );
			var view = Instantiate<DropResultView>( pref );
			view.transform.ResetTo( parent );
			// Calculate runs only when the transitioner is a UITransitioner; any other
			// transitioner, or none, is left as it is.
			var transitioner = view.transitioner as UITransitioner;
			if( transitioner != null ) {
				transitioner.Calculate();
			}
			return view;
		}

		void Start() {
		}

		public void Init( QuestEndProxy endQuestProxy ) {
			// A null proxy leaves gold at 0 and the drop list uninitialised.
			if( endQuestProxy == null ) {
				return;
			}
			this.Init( endQuestProxy.gold, endQuestProxy.dropRewardList );
		}

		public void Init( int gold, List<DropRewardProxy> dropList ) {
			_gold = gold;
			if( _goldLabel != null ) {
				// The "#,0" pattern groups thousands, so 12345 reads as 12,345. The label starts
				// at "0" to match the count-up in ShowTransition.
				_goldLabel.SetFormat( "#,0" );
				_goldLabel.text = "0";
			}
			if( _dropListView != null ) {
				_dropListView.Init( dropList );
			}
		}

		public override IEnumerator ShowTransition( System.Action onfinish = null ) {
			yield return base.ShowTransition( onfinish );
			// After the base transition and a 0.25 s pause, the gold count-up runs for 1 s without
			// being awaited, while the coroutine waits on the drop cells' staggered reveal.
			yield return new WaitForSeconds( 0.25f );
			_goldLabel.Play( 0, _gold, 1.0f, null );
			yield return _dropListView.Play();
		}

		public override IEnumerator HideTransition( System.Action onfinish = null, bool walkthrough = false ) {
			yield return base.HideTransition( onfinish, walkthrough );
		}

		protected override void OnTapped() {
			if( _goldLabel != null ) {
				_goldLabel.Complete();
			}
			if( _dropListView != null ) {
				_dropListView.Complete();
			}
		}
	}
}
