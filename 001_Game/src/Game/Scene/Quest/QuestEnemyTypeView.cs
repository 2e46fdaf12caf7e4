/*
 * Lists a quest's enemy type names by cloning a template label into a grid, once for each type.
 * Create instantiates the prefab under the given parent. UpdateData adds the clones and then hides
 * the template, so each call appends more labels without removing earlier ones.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Game.Scene.UI;
using Master.Entity;
using Game.Model.Proxy;

namespace Game.Scene.Quest
{
  public class QuestEnemyTypeView : BaseBehaviour
  {
    [SerializeField] UIGrid _grid;
    [SerializeField] UILabel _enemyTypeLabel;

    public QuestEnemyTypeView() {
    }

    public static QuestEnemyTypeView Create(GameObject parent)
    {
      var instance = PrefabInstantiate.Create<QuestEnemyTypeView>("Scene/Quest/QuestEnemyTypeView", parent.transform);
      instance.transform.ResetTo(parent);
      return instance;
    }

    void Start()
    { }

    public void UpdateData(UserQuestProxy userQuestProxy)
    {
      if (_enemyTypeLabel == null || _grid == null) {
        return;
      }

      var list = userQuestProxy.enemyTypes;
      foreach (var item in list) {
        var instance = GameObject.Instantiate (_enemyTypeLabel);
        instance.text = item.name;
        instance.transform.SetParent(_grid.transform);
      }

      _enemyTypeLabel.SetActive(false);
    }

  }
}
