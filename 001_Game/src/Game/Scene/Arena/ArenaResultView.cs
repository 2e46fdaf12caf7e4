/*
 * Result screen after an arena battle. Init builds the status view at the pre-battle rank and a
 * list of bonus rows: a base row, one per rule bonus, then a unit-multiplier row. ShowTransition
 * then animates the status view from the before rank to the after rank and counts the total up
 * from 0. Tapping skips the count-ups to their ends, and the real hide is done by LeaveTransition.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaResultView : ContentsView
    {
        [SerializeField]
        private GameObject _statusViewContainer;

        [SerializeField]
        private UIWidget _bonusWidget;

        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private ArenaRuleBonusView _bonusLabel;

        [SerializeField]
        private ArenaRuleBonusView _unitBonusLabel;

        [SerializeField]
        private NumberView _totalLabel;

        private ArenaStatusView _statusView;

        private ArenaRankProxy _before;

        private ArenaRankProxy _after;

        private ArenaPointProxy _point;

        /// <summary>
        /// Holds every bonus row, including the two serialized ones, so their count sets the
        /// container height.
        /// </summary>
        private List<ArenaRuleBonusView> _bonusLabelList = new List<ArenaRuleBonusView>();

        void Start()
        {
            
        }

        /// <summary>
        /// Must run before ShowTransition, which uses _statusView, _before, _after and _point.
        /// </summary>
        public void Init(ArenaRankProxy before, ArenaRankProxy after, ArenaPointProxy point)
        {
            _before = before;

            _after = after;

            _point = point;

            _statusView = ArenaStatusView.Create(_statusViewContainer.gameObject);

            _statusView.UpdateData(before);

            _bonusLabel.Init("戦績ボーナス", point.pointBase.ToString());

            _bonusLabelList.Add(_bonusLabel);

            foreach (var rule in point.ruleBonusList)
            {
                // Each rule row is a clone of the base row, reset under the bonus container.
                var cloneLabel = _bonusLabel.Clone<ArenaRuleBonusView>(_bonusWidget.gameObject);

                cloneLabel.transform.ResetTo(_bonusWidget.gameObject);

                cloneLabel.Init(rule);

                _bonusLabelList.Add(cloneLabel);
            }

            _unitBonusLabel.Init("ユニットボーナス", "×" + point.unit_bonus_ratio.ToString("0.0"));

            // Moving the unit row to the end keeps it below the cloned rule rows when the grid
            // lays them out.
            _unitBonusLabel.transform.SetAsLastSibling();

            _bonusLabelList.Add(_unitBonusLabel);

            // One cell per row: with 2 rule bonuses there are 4 rows, so the height is 4 times
            // cellHeight.
            _bonusWidget.height = _bonusLabelList.Count * (int)_grid.cellHeight;

            _grid.Reposition();

            _totalLabel.text = "0";
        }

        /// <summary>
        /// After the base show and a 0.5 s pause, the status count-up and the total's 0.5 s count
        /// from 0 to point_sum start together.
        /// </summary>
        public override IEnumerator ShowTransition(Action onfinish = null)
        {
            yield return base.ShowTransition(onfinish);

            yield return new WaitForSeconds(0.5f);

            _statusView.CountUp(_before, _after);

            _totalLabel.Play(0, _point.point_sum, 0.5f, null);
        }

        /// <summary>
        /// Left empty so a normal hide keeps the result on screen; LeaveTransition performs the
        /// actual hide.
        /// </summary>
        public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
        {
            yield break;
        }

        public IEnumerator LeaveTransition()
        {
            yield return base.HideTransition(null, true);
        }

        /// <summary>
        /// Snaps the number animations to their final values; the status gauge is not completed
        /// here.
        /// </summary>
        protected override void OnTapped()
        {
            _statusView.Complete();

            _totalLabel.Complete();
        }
    }
}
