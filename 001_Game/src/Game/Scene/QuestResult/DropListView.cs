using DG.Tweening;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class DropListView : BaseBehaviour {
		[SerializeField] private CachedListScroll	_scroll;
		
		ICachedListHandler<DropRewardProxy> _scrollHandler;
		Sequence _showSequesce;

		public void Init( List<DropRewardProxy> dropList ) {
			_scrollHandler = _scroll.Initialize<DropRewardProxy>( dropList, (view, drop) => {
				var cell = view as DropListCell; 
				cell.Init( drop );
			}, string.Empty )
			.OnTapAction( (view, drop) => {} );
		}

		/// <summary>
		/// Staggers each visible cell's reveal by 0.05 seconds, starting one frame late so the
		/// scroll has laid out its views.
		/// </summary>
		public IEnumerator Play() {
			yield return null;
			foreach( var view in _scrollHandler.SortedItemList() ) {
				( view as DropListCell ).Play();
				yield return new WaitForSeconds( 0.05f );
			}
		}

		/// <summary>
		/// Nothing in this class assigns _showSequesce, so this only acts if it is set elsewhere.
		/// </summary>
		public void Complete() {
			if( _showSequesce != null ) {
				_showSequesce.Complete();
			}
		}
	}
}
