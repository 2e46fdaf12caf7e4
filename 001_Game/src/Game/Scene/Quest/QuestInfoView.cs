/*
 * Fills the quest header from a UserQuestProxy: name, subtitle, level, stamina, hunter rank,
 * flavor text, banner and trial-clear markers. Each label is set only if it is assigned in the
 * prefab. The level, stamina and rank rows are hidden when their value is 0.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Quest
{
  public class QuestInfoView : BaseBehaviour
  {
    [SerializeField] AssetImage _assetImage;
    [SerializeField] UILabel _name;
    [SerializeField] UILabel _subName;
    [SerializeField] UILabel _level;
    [SerializeField] UILabel _stamina;
    [SerializeField] UILabel _hunterRank;
    [SerializeField] UILabel _flavor;
    [SerializeField] List<UISprite> _trials;

    public QuestInfoView() {
    }

    public static QuestInfoView Create(GameObject parent)
    {
        var prefab = Resources.Load<QuestInfoView>("Scene/Quest/QuestInfoView");
        var instance = GameObject.Instantiate (prefab);
        instance.transform.ResetTo(parent);
        return instance;
    }

    void Start()
    {
    }

      public void UpdateData (UserQuestProxy userQuestProxy)
      {
        if (_name != null) {
          _name.text = userQuestProxy.quest.name;
        }
        if (_subName != null)
        {
          _subName.text = userQuestProxy.quest.sub_name;
        }
        if (_stamina != null) {
          _stamina.text = userQuestProxy.quest.cost_stamina.ToString();
        }
        if (_level != null) {
          _level.text = userQuestProxy.quest.level.ToString();
        }
        if (_hunterRank != null)
        {
          _hunterRank.text = userQuestProxy.quest.necessary_hunter_rank.ToString();
        }
        if (_flavor != null)
        {
          _flavor.text = userQuestProxy.quest.flavor;
        }
        // These rows are hidden through each label's parent object.
        _level.parent.SetActive(userQuestProxy.quest.level != 0);
        _stamina.parent.SetActive(userQuestProxy.quest.cost_stamina != 0);
        _hunterRank.parent.SetActive(userQuestProxy.quest.necessary_hunter_rank != 0);

        if (_assetImage != null) {
          // The banner loads as a coroutine on this view, so the view's GameObject must be active
          // for the load to run.
          _assetImage.Initialize (userQuestProxy.bannerAssetBundleName, userQuestProxy.bannerAssetName);
          StartCoroutine(_assetImage.Load());
        }
        // Markers are lit from clear_trials only when it has at least as many entries as there are
        // markers. For example, 3 markers and 2 flags leave every marker hidden.
        if (_trials != null && userQuestProxy.userQuest.clear_trials.Length >= _trials.Count)
        {
          for (int i = 0; i < _trials.Count; i++)
          {
            var trial = _trials[i];
            trial.SetActive(userQuestProxy.userQuest.clear_trials[i]);
          }
        } else {
          for (int i = 0; i < _trials.Count; i ++)
          {
            var trial = _trials[i];
            trial.SetActive (false);
          }
        }
    }
    }
}
