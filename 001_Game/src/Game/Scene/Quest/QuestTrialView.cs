/*
 * Builds the trial cells for a quest and animates the cleared ones, together with the reward for
 * clearing all trials. Create instantiates the prefab under a parent, and UpdateData clones the
 * hidden _trialCell template once per trial into _trialCellContainer. PreparePlay hides the stamps
 * about to be animated, and Play runs those animations as one sequence that Complete can jump to
 * the end. The bool array is read by index: entry i matches cell i, and entry 3 also decides
 * whether the reward view animates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using DG.Tweening;
using Game.Scene.UI;

namespace Game.Scene.Quest
{
    public class QuestTrialView : BaseBehaviour
    {
        [SerializeField]
        QuestRewardView _trialReward;
        [SerializeField]
        QuestTrialCell _trialCell;
        [SerializeField]
        UIWidget _trialCellContainer;

        UserQuestProxy _userQuestProxy;
        Tween _tween;
        List<QuestTrialCell> _trialCells = new List<QuestTrialCell>();

        public QuestTrialView()
        {
        }

        public static QuestTrialView Create(GameObject parent)
        {
            // The prefab is loaded from Resources by path, cloned, and attached under parent with
            // ResetTo.
            QuestTrialView obj = Resources.Load<QuestTrialView>("Scene/Quest/QuestTrialView");
            QuestTrialView ins = Instantiate(obj);
            ins.transform.ResetTo(parent);
            return ins;
        }

        void Start()
        {
        }

        QuestTrialCell CreateTrialCell(UserQuestTrial trial)
        {
            QuestTrialCell cell = Instantiate(_trialCell);
            cell.transform.ResetTo(_trialCellContainer.transform);
            cell.SetActive(true);
            cell.UpdateData(trial);
            return cell;
        }

        public void UpdateData(UserQuestProxy userQuestProxy)
        {
            _userQuestProxy = userQuestProxy;

            // The template itself stays hidden, and only its clones are shown.
            _trialCell.SetActive(false);
            if (_trialCell != null && _trialCellContainer != null)
            {
                for (int i = 0; i < userQuestProxy.userQuestTrials.Count; i++)
                {
                    var cell = CreateTrialCell(userQuestProxy.userQuestTrials[i]);
                    _trialCells.Add(cell);
                }
            }
            if (_trialReward != null)
            {
                _trialReward.UpdateData(userQuestProxy.trialRewardInventory, userQuestProxy.trialAllClear);
            }
        }

        public void PreparePlay(bool[] trials)
        {
            for (int i = 0; i < _trialCells.Count; i++)
            {
                // Cells past the end of the array are left as they are.
                if (trials.Length <= i)
                {
                    break;
                }
                var cell = _trialCells[i];
                var cleared = trials[i];
                if (cleared)
                    cell.PreparePlay();
            }
            if (trials.Length > 3 && trials[3])
                _trialReward.PreparePlay();
        }

        public IEnumerator Play(bool[] trials)
        {
            float delay = 0.2f; // 全部同じだと飽きちゃうよね

            Sequence seq = DOTween.Sequence();

            for (int i = 0; i < _trialCells.Count; i++)
            {
                if (trials.Length <= i)
                {
                    break;
                }
                var cell = _trialCells[i];
                var cleared = trials[i];
                if (cleared)
                    seq.Insert(i * delay, cell.Play(i * delay));
            }
            if (trials.Length > 3 && trials[3])
                seq.Insert(0, _trialReward.Play());

            _tween = seq;
            yield return null;
            // The wait ends when the sequence finishes or stops being active, which includes being
            // completed through Complete.
            yield return new WaitWhile(() => seq.active && seq.IsPlaying());
            yield return null;
        }

        public void Complete()
        {
            if (_tween != null) _tween.Complete();
        }
    }
}
