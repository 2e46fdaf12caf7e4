/*
 * Lists main battle and story quests for one chapter and difficulty at a time, and reports a
 * tapped quest through onClose. Init takes the chapter and difficulty from the given quest when it
 * is a main quest, wires the buttons and tabs, reads the chapter count, and calls UpdateData. Each
 * handler changes _chapter or _difficulty and calls UpdateData again, which reloads the list,
 * scroll position, label and tab tints.
 */
using System;
using UnityEngine;
using Game.Scene.UI;
using Game.Model;
using Game.Model.Proxy;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Master.Entity;
using Network.Api;

namespace Game.Scene.Quest
{
  public class QuestArchiveView : ContentsView
  {
    [SerializeField]QuestListView _questListView;
    [SerializeField]UILabel _chapterLabel;
    [SerializeField]InteractionView _closeButton;
    [SerializeField]InteractionView _difficultyButton;
    [SerializeField]InteractionView _nextButton;
    [SerializeField]InteractionView _prevButton;
    [SerializeField]InteractionView _easyTab;
    [SerializeField]InteractionView _normalTab;
    [SerializeField]InteractionView _hardTab;
    private int _chapter = 1;
    private int _chapterMax = 1;
    private UserQuestsProxy _userQuestsProxy;
    /// <summary>
    /// Quest to scroll to on the next UpdateData; it is reset to 0 after that one use.
    /// </summary>
    private int _questId;
    private static readonly Color inActiveColor = new Color(126/255f, 110/255f, 97/255f, 1);
    private Difficulty _difficulty;

    public Action<bool, UserQuestProxy> onClose;

    public void Init(int questId = 0)
    {
      // For questId 0 or a non-main quest, the chapter stays 1 and the difficulty keeps its
      // current value.
      _questId = questId;
      var proxy = UserQuestsProxy.GetUserQuest(_questId);
      if (proxy != null && proxy.isMainQuest)
      {
        _chapter = proxy.quest.chapter;
        _difficulty = (Difficulty)proxy.quest.difficulty;
      }
      _closeButton.tappedAction += (InteractionView result) =>
      {
        OnClose(false);
      };

      _nextButton.tappedAction += OnNext;
      _prevButton.tappedAction += OnPrev;
      _easyTab.tappedAction += OnDifficultyEasy;
      _normalTab.tappedAction += OnDifficultyNormal;
      _hardTab.tappedAction += OnDifficultyHard;

      // Created here, so UpdateData and the handlers can only run after Init.
      _userQuestsProxy = new UserQuestsProxy();
      _chapterMax = _userQuestsProxy.GetChapterMax();
      _questListView.Init(null, OnTapQuestCell);
      // With one chapter or fewer, next and previous would only wrap back to the same chapter, so
      // both are disabled.
      if (_chapterMax <= 1) { _nextButton.GetComponent<ButtonTweener>().Disable(); }
      if (_chapterMax <= 1) { _prevButton.GetComponent<ButtonTweener>().Disable(); }
      UpdateData();
    }

    public void UpdateData()
    {
      var list = _userQuestsProxy.GetArchiveQuestProxyList(_difficulty, _chapter, new QuestType[] { QuestType.MAIN_BATTLE, QuestType.MAIN_STORY });
      _questListView.UpdateData(list);
      // A zero or absent _questId gives -1, and the list then scrolls to ratio 1 instead of to a
      // row.
      var index = list.FindIndex(q => q.questId == _questId);
      if (index == -1)
        _questListView.ScrollByRatio(1);
      else {
        _questListView.ScrollByItemIndex(index);
      }
      // Cleared so that later chapter or difficulty changes do not scroll back to the starting
      // quest.
      _questId = 0;
      _chapterLabel.text = string.Format ("第 {0} 章", _chapter);
      // The selected difficulty's tab is white; the other two use inActiveColor.
      _easyTab.GetComponentInChildren<UIWidget>().color = (_difficulty != Difficulty.EASY) ? inActiveColor : Color.white;
      _normalTab.GetComponent<UIWidget>().color = (_difficulty != Difficulty.NORMAL) ? inActiveColor : Color.white;
      _hardTab.GetComponent<UIWidget>().color = (_difficulty != Difficulty.HARD) ? inActiveColor : Color.white;
    }

    private void OnNext(InteractionView btn)
    {
      // Wraps past the last chapter: with _chapterMax 5, chapter 5 becomes 6 and then 1.
      _chapter++;
      _chapter = _chapter <= _chapterMax ? _chapter : 1;
      UpdateData();
    }

    private void OnPrev(InteractionView btn)
    {
      // Wraps below the first chapter: chapter 1 becomes 0 and then _chapterMax.
      _chapter--;
      _chapter = _chapter >= 1 ? _chapter : _chapterMax;
      UpdateData();
    }

    private void OnDifficultyChanged(InteractionView obj)
    {
      _difficulty = _difficulty + 1;
      _difficulty = (Difficulty)((int)_difficulty % Enum.GetValues(typeof(Difficulty)).Length);
      UpdateData();
    }

    private void OnDifficultyEasy(InteractionView obj)
    {
      _difficulty = Difficulty.EASY;
      UpdateData();
    }

    private void OnDifficultyNormal(InteractionView obj)
    {
      _difficulty = Difficulty.NORMAL;
      UpdateData();
    }
    private void OnDifficultyHard(InteractionView obj)
    {
      _difficulty = Difficulty.HARD;
      UpdateData();
    }

    private void OnTapQuestCell(InteractionView btn, UserQuestProxy userQuestProxy)
    {
      OnClose(true, userQuestProxy);
    }

    private void OnClose(bool result, UserQuestProxy userQuestProxy = null)
    {
      if (onClose != null) {
        onClose(result, userQuestProxy);
      }
    }
  }
}
