/*
 * Shows a quest's details in one of three prefab layouts chosen by quest type. Create picks the
 * layout and then calls Init, which builds a sub-view for each container present in that prefab.
 * It then calls UpdateData, which feeds the quest to whichever sub-views and reward fields exist.
 * A prefab can omit containers, so each step checks for null before use. Closing pops the dialog
 * stack instead of submitting a result.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Scene.UI;
using Game.Model.Proxy;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Master.Entity;

namespace Game.Scene.Quest
{

  public class QuestDetailDialogView : DialogView
  {
    [SerializeField] GameObject _questInfoContainer;
    [SerializeField] GameObject _questClearRewardContainer;
    [SerializeField] GameObject _questEnemyTypeContainer;
    [SerializeField] GameObject _questTrialContainer;
    [SerializeField] QuestRewardView _trialReward;
    [SerializeField] UILabel _pointReward;
    [SerializeField] InteractionView _closeButton;

    private QuestInfoView _questInfo;
    private QuestRewardView _clearReward;
    private QuestEnemyTypeView _questEnemyType;
    private QuestTrialView _questTrial;

    private List<QuestTrialCell> _trialCells = new List<QuestTrialCell>();

    public QuestDetailDialogView() {}

    public static QuestDetailDialogView Create(UserQuestProxy userQuestProxy)
    {
      var path = (string)null;
      // Types not listed fall through to default and get the large layout, as MAIN_BATTLE and FREE
      // do.
      switch (userQuestProxy.quest.type)
      {
          case QuestType.MAIN_BATTLE:
          case QuestType.FREE:
          default:
            path = "Scene/Quest/QuestDetailDialogLarge";
            break;
          case QuestType.CHARA_BATTLE:
          case QuestType.ENHANCE:
          case QuestType.EVOLVE:
          case QuestType.SPIRIT:
          case QuestType.GODS:
          case QuestType.MATERIAL:
          case QuestType.HUNTER_TASK_BATTLE:
          case QuestType.ADVENT:
          case QuestType.EVENT:
          path = "Scene/Quest/QuestDetailDialogSmall";
            break;
          case QuestType.MAIN_STORY:
          case QuestType.CHARA_STORY:
          case QuestType.HUNTER_TASK_STORY:
            path = "Scene/Quest/QuestDetailDialogStory";
            break;
      }
      // Init must run before UpdateData, since the sub-views that UpdateData fills are created in
      // Init.
      var prefab = Resources.Load<QuestDetailDialogView> (path);
      var instance = GameObject.Instantiate<QuestDetailDialogView> (prefab);
      instance.Init(userQuestProxy);
      instance.UpdateData(userQuestProxy);
      return instance;
    }

    void Start()
    {
    }

    public void Init(UserQuestProxy userQuestProxy)
    {
      if (_questInfoContainer != null)
      {
        _questInfo = QuestInfoView.Create(_questInfoContainer);
      }
      if (_questClearRewardContainer != null)
      {
        _clearReward = QuestRewardView.Create(_questClearRewardContainer);
      }
      if (_questEnemyTypeContainer != null)
      {
        _questEnemyType = QuestEnemyTypeView.Create(_questEnemyTypeContainer);
      }
      if (_questTrialContainer != null)
      {
        _questTrial = QuestTrialView.Create(_questTrialContainer);
      }
      _closeButton.tappedAction += (InteractionView btn) =>
      {
        DialogStack.instance.Pop();
      };
    }

    public void UpdateData(UserQuestProxy userQuestProxy)
    {
      if (_questInfo != null)
      {
        _questInfo.UpdateData(userQuestProxy);
      }
      if (_questEnemyType != null)
      {
        _questEnemyType.UpdateData(userQuestProxy);
      }
      if (_questTrial != null)
      {
        _questTrial.UpdateData(userQuestProxy);
      }
      if (_clearReward != null)
      {
        // After at least one clear, the repeat reward is shown when it exists. Otherwise the
        // first-clear reward is shown, with the second argument true once the quest has been
        // cleared. For example, clear_count 2 with no repeat reward shows the first reward with
        // true.
        if (userQuestProxy.userQuest.clear_count > 0 && userQuestProxy.everyRewardInventory != null)
        {
          _clearReward.UpdateData(userQuestProxy.everyRewardInventory, false);
        }
        else
        {
          _clearReward.UpdateData (userQuestProxy.firstRewardInventory, userQuestProxy.userQuest.clear_count > 0);
        }
      }
      if (_trialReward != null)
      {
        _trialReward.UpdateData(userQuestProxy.trialRewardInventory, userQuestProxy.trialAllClear);
      }
      if (_pointReward != null) {
        // The point reward label is always set to 0 here.
        _pointReward.text = "0";
      }
    }

    public override void OnBack()
    {
      // Back acts as a tap on the close button, so it also pops the dialog stack.
      _closeButton.Tap();
    }

  }
}
