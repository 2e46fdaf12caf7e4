/*
 * Shows the total point count for a cleared dungeon and builds one character cell per surviving
 * unit. The serialized cell acts as a template: each unit gets a clone parented under the grid,
 * the template is hidden, and the grid then repositions its children.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using Game.Model.Proxy;
using Network.Api;

namespace Game.Scene.Dungeon{
	public class DungeonClearTouhaResultView : ContentsView {

		[SerializeField] UILabel _totalTouha;
		[SerializeField] UIGrid _gird;
		[SerializeField] DungeonClearTouhaCharacterCell _touhaCharacterCell;

		public void Init(UserDungeonProxy userDungeonProxy)
		{
			// A null proxy or missing dungeon data leaves the view untouched.
			if(userDungeonProxy == null || userDungeonProxy.userDungeon == null)
				return;

			//総探討数
			if (_totalTouha != null){
				_totalTouha.text = userDungeonProxy.touhaPointTotal.ToString();
			}

			//使用キャラクター
			foreach (var u in userDungeonProxy.survivedUnitList)
			{
				var cell = _touhaCharacterCell.Clone<DungeonClearTouhaCharacterCell>(_gird.gameObject);
				cell.transform.ResetTo(_gird.transform);
				cell.Init(u);
			}
			// The template is hidden after cloning so that only the clones stay visible.
			_touhaCharacterCell.SetActive(false);
			_gird.Reposition();
		}
	}
}
