/*
 * Lists one EquipmentMasteryResultCell per character mastery result in the quest end data, each
 * cloned from a template into a grid. After the base show transition, all the cells' animations
 * run in parallel. The coroutine moves on only when the combined sequence has completed.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class EquipmentMasteryResultView : ContentsView {
		[SerializeField] private UIGrid							_container;
		[SerializeField] private EquipmentMasteryResultCell		_cell;

		List<EquipmentMasteryResultCell> _cellList = new List<EquipmentMasteryResultCell>();
		Tween _tween;

		void Start () {
		}

		public void Init( QuestEndProxy endQuestProxy ) {
			// The proxy and its list must be non-null. Each entry adds one row; an empty list
			// leaves only the hidden template.
			foreach( var masteryResult in endQuestProxy.equipmentMasteryResultProxyList ) {
				var cell = CreateCell();
				cell.Init( masteryResult );
				_cellList.Add( cell );
			}
			// The template is hidden after cloning; CreateCell activates each clone itself.
			_cell.SetActive( false );
			_container.Reposition();
		}

		EquipmentMasteryResultCell CreateCell() {
			var cell = GameObject.Instantiate( _cell );
			cell.transform.ResetTo( _container.transform );
			cell.SetActive( true );
			return cell;
		}

		public override IEnumerator ShowTransition( Action onfinish = null ) {
			yield return base.ShowTransition( onfinish );
			// Inserting each cell's tween at time 0 keeps all rows in parallel, and
			// WaitForCompletion holds the coroutine until the longest one finishes.
			var sequence = DOTween.Sequence();
			foreach( var cell in _cellList ) {
				sequence.Insert( 0.0f, cell.Play() );
			}
			yield return sequence.WaitForCompletion();
		}

		public override IEnumerator HideTransition( Action onfinish = null, bool walkthrough = false ) {
			yield return base.HideTransition( onfinish, walkthrough );
		}

		protected override void OnTapped() {
			if( _tween != null ) {
				_tween.Complete();
			}
		}
	}
}
