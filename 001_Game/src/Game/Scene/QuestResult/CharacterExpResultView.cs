/*
 * Lists the characters from the quest result with experience gauges and animates all gauges at
 * once. Init clones the hidden _cell template into the grid, once per entry of
 * characterStatusList. Play then runs every cell's tween in one sequence, and Complete jumps that
 * sequence to its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using DG.Tweening;
using Engine.Sound;
using Engine.Common;

namespace Game.Scene.QuestResult
{
    public class CharacterExpResultView : ContentsView
    {
        [SerializeField]
        UIGrid _container;
        [SerializeField]
        CharacterResultCell _cell;

        Tween _tween;

        List<CharacterResultCell> _cellList = new List<CharacterResultCell>();

        public CharacterExpResultView()
        {
        }

        void Start()
        {
        }

        public void Init(QuestEndProxy endQuestProxy)
        {
            _cell.SetActive(false);
            foreach (var characterData in endQuestProxy.characterStatusList)
            {
                var cell = CreateCell();
                cell.Init(characterData);
                _cellList.Add(cell);
            }

            // The grid lays out the clones only after all of them have been added.
            _container.Reposition();
        }

        CharacterResultCell CreateCell()
        {
            var cell = Instantiate(_cell);
            cell.transform.ResetTo(_container.transform);
            cell.SetActive(true);

            return cell;
        }

        public IEnumerator Play()
        {
            var seq = DOTween.Sequence();
            foreach (var cell in _cellList)
            {
                // Every cell is inserted at time 0 so the gauges fill in parallel. The sequence
                // lasts as long as the longest cell.
                seq.Insert(0, cell.Play());
            }

            seq.Play();
            // The gain sound plays once for the whole group, not once per cell.
            SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_bar_gain);
            _tween = seq;
            yield return new WaitWhile(() => seq.IsPlaying());
        }
        public void Complete()
        {
            if (_tween != null) _tween.Complete();
        }
    }
}
