/*
 * Loads its prefab from Resources and fills a grid with one role icon for each enemy role of a
 * quest. UpdateData only adds icons, so a second call leaves the first set beside the new one.
 */
using Engine.Platforms.Unity;
using Game.Scene.UI;
using Master.Entity;
using UnityEngine;
using Game.Model.Proxy;

namespace Game.Scene.Quest
{
	public class QuestRoleView : BaseBehaviour
	{
        [SerializeField] 
        UIGrid _grid;
        [SerializeField]
        UIWidget _container;

        public static QuestRoleView Create(GameObject parent)
		{
			var prefab = Resources.Load<QuestRoleView>("Scene/Quest/QuestRoleView");
			var go = GameObject.Instantiate(prefab);
			go.transform.ResetTo(parent);
			return go;
		}

		void Start()
		{
		}

		public void UpdateData(UserQuestProxy userQuestProxy)
		{
			var enemyRoleList = userQuestProxy.enemyRoles;

			foreach (var enemyRole in enemyRoleList)
			{
                RoleIconView.Create(enemyRole, _grid.transform, _container.depth, 2.25f);
			}
		}
	}
}
