/*
 * A result cell for one surviving character after a dungeon clear. Init shows either the
 * first-completion point bonus or the regular point bonus, depending on whether the character's
 * completion count is exactly 1. It creates the character icon once and reuses it on later Init
 * calls.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using Game.Model.Proxy;
using Network.Api;
using Game.Scene.Chara;

namespace Game.Scene.Dungeon{
	public class DungeonClearTouhaCharacterCell : ContentsView{

		[SerializeField] GameObject _iconContainer;

		[SerializeField] UIWidget _firstTouhaContainer;
		[SerializeField] UILabel _firstTouha;

		[SerializeField] UIWidget _touhaContainer;
		[SerializeField] UILabel _touha;

		CharacterIconView _iconView;

		public void Init(UserCharacterProxy userCharacterProxy)
		{
			//探討数
			var isFirstToha = userCharacterProxy.dungeonCompleteCount == 1;
			// Only one of the two containers is active. A count of 1 selects the first-clear
			// label, and any other count, including 0, selects the regular one.
			_touhaContainer.SetActive(!isFirstToha);
			_firstTouhaContainer.SetActive(isFirstToha);
			if(isFirstToha){
				if(_firstTouha != null){
					// The label reads "＋ " followed by the constant, for example "＋ 50" when the
					// constant is 50.
					_firstTouha.text = "＋ " + Master.Consts.GetIntByName("DUNGEON_FIRST_TOUHA_POINT").ToString();
				}
			}else{
				if(_touha != null){
					_touha.text = "＋ " + Master.Consts.GetIntByName("DUNGEON_TOUHA_POINT").ToString();
				}
			}

			//キャラクター
			if(null == _iconView){
				// The icon is created only once per cell, so repeated Init calls don't stack
				// icons.
				_iconView = CharacterIconView.Create(_iconContainer);
				// 入力を最上階の者へ転送する
				_iconView.inputTransfer = this;
			}
			_iconView.Initialize(userCharacterProxy);
		}
	}
}
