/*
 * Shows a quest's name and sub name and loads its area's flag image. Each widget is optional and
 * skipped when unassigned, and a null proxy leaves everything unchanged. The flag comes from the
 * area of the quest's area spot and loads as a coroutine on this object.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using Game.Utility;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Quest
{
    public class QuestTitleView : MonoBehaviour
    {
        [SerializeField]
        UILabel _name;
        [SerializeField]
        UILabel _subName;
        [SerializeField]
        AssetImage _flag;

        void Start()
        {
        }

        public void UpdateData(UserQuestProxy userQuestProxy)
        {
            if (userQuestProxy == null)
            {
                return;
            }

            if (_name != null)
            {
                _name.text = userQuestProxy.quest.name;
            }
            if (_subName != null)
            {
                _subName.text = userQuestProxy.quest.sub_name;
            }
            if (_flag != null)
            {
                _flag.Initialize(userQuestProxy.quest.AreaSpot.Area.flagAssetBundleName, userQuestProxy.quest.AreaSpot.Area.flagAssetName);
                StartCoroutine(_flag.Load());
            }
        }
    }
}
