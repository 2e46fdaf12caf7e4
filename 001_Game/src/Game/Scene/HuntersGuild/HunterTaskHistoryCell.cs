/*
 * List cell that shows the name of one cleared quest; a null proxy or a missing label leaves the
 * text unchanged.
 */
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HunterTaskHistoryCell : InteractionView
	{
		[SerializeField]
		private UILabel _name;
		public void Init(UserQuestProxy userQuestProxy)
		{
			if (userQuestProxy == null)
			{
				return;
			}
			if (this._name != null)
			{
				this._name.text = userQuestProxy.quest.name;
			}
		}
	}
}
