/*
 * Quest selection screen that combines an area title with a QuestListView. The Init overloads take
 * either an area spot, whose quests are fetched filtered by type, or a ready-made list; they then
 * initialise the list with the tap handlers and call PrepareTransition. The ReloadQuestList
 * overloads refresh the same list without rebuilding it, so Init must come first for the scroll to
 * update.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene.Area;
using Game.Scene.UI;
using Master.Entity;
using UnityEngine;
using MsgPack;

namespace Game.Scene.Quest
{
	public class QuestSelectView : ContentsView
	{
        [SerializeField]
        AreaTitleView _areaTitleView;
        [SerializeField]
        QuestListView _questListView;

		public void Init(UserAreaSpotProxy areaSpotProxy, QuestType[] filterTypes, System.Action<InteractionView, UserQuestProxy> onTapCell, System.Action<InteractionView, UserQuestProxy> onTapGroupCell = null)
		{
            _areaTitleView.UpdateData(areaSpotProxy.areaSpot);
            var userQuestProxyList = areaSpotProxy.GetUserQuestProxyList(filterTypes);
            _questListView.Init(userQuestProxyList, onTapCell, onTapGroupCell);
            _questListView.PrepareTransition();
		}

        public void Init(List<UserQuestProxy> userQuestProxyList, System.Action<InteractionView, UserQuestProxy> onTapCell, System.Action<InteractionView, UserQuestProxy> onTapGroupCell = null)
        {
            _questListView.Init(userQuestProxyList, onTapCell, onTapGroupCell);
            _questListView.PrepareTransition();
        }

		/// <summary>
		/// The filter is a params array, so a call with no types passes an empty array to
		/// GetUserQuestProxyList.
		/// </summary>
		public void ReloadQuestList(UserAreaSpotProxy areaSpotProxy, params QuestType[] filterTypes)
		{
			var userQuestProxyList = areaSpotProxy.GetUserQuestProxyList(filterTypes);
			_questListView.UpdateData(userQuestProxyList);
		}

        public void ReloadQuestList(List<UserQuestProxy> userQuestProxyList)
        {
            _questListView.UpdateData(userQuestProxyList);
        }

        /// <summary>
        /// Adds nothing to the base transition; it only waits for it to finish.
        /// </summary>
        public override IEnumerator ShowTransition(System.Action onfinish = null)
        {
            yield return base.ShowTransition(onfinish);
        }
	}
}
