/*
 * A result page summarising a dungeon run: the last floor name, the total score and the count of
 * each of five treasure box grades. Init reads everything from the proxy's userDungeon and fills
 * only the labels and cells that are assigned. It does nothing when the proxy or its dungeon data
 * is null. ShowTransition adds nothing to the base transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using Game.Model.Proxy;
using Network.Api;

namespace Game.Scene.Dungeon{
	public class DungeonFloorResultView : ContentsView {

		[SerializeField] InteractionView _tapListener;

		[SerializeField] UILabel _name;
		[SerializeField] UILabel _score;
		[SerializeField] DungeonFloorResultTresureCell _tresureGold;
		[SerializeField] DungeonFloorResultTresureCell _tresureSilver;
		[SerializeField] DungeonFloorResultTresureCell _tresureCopper;
		[SerializeField] DungeonFloorResultTresureCell _tresureIron;
		[SerializeField] DungeonFloorResultTresureCell _tresureWood;

		public void Init(UserDungeonProxy userDungeonProxy){
			if(userDungeonProxy == null || userDungeonProxy.userDungeon == null)
				return;

			//フロア名
			if(_name != null){
				_name.text = userDungeonProxy.lastFloorName;
			}
			//スコア
			if(_score != null){
				// The "#,0" format groups thousands and drops decimals, so 12345 becomes "12,345"
				// under a culture that uses a comma separator.
				_score.text = userDungeonProxy.userDungeon.score_total.ToString("#,0");
			}

			// Without treasure totals, the five treasure cells are not updated.
			var list = userDungeonProxy.userDungeon.treasure_total;
			if(list != null){
				//宝箱
				if (_tresureGold != null){
					_tresureGold.Init(list.gold);
				}
				if (_tresureSilver != null){
					_tresureSilver.Init(list.silver);
				}
				if (_tresureCopper != null){
					_tresureCopper.Init(list.copper);
				}
				if (_tresureIron != null){
					_tresureIron.Init(list.iron);
				}
				if (_tresureWood != null){
					_tresureWood.Init(list.wood);

				}
			}
		}

        public override IEnumerator ShowTransition(Action onfinish = null)
        {
            // Only defers to the base transition.
            yield return base.ShowTransition(onfinish);
        }
	}
}
