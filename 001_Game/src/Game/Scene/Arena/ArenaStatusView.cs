/*
 * Panel with tier name, ranking, points, points to next tier and a progress gauge. It is filled at
 * once from a rank proxy or a user arena proxy, or animated between two rank proxies by CountUp,
 * and Complete snaps those number animations to their ends. Every widget is optional and skipped
 * when not assigned.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaStatusView : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of each number count-up in CountUp; the gauge animation is not given
        /// this value.
        /// </summary>
        private const float _duration = 0.5f;

        [SerializeField]
        private UILabel _tier;

        [SerializeField]
        private NumberView _ranking;

        [SerializeField]
        private NumberView _point;

        [SerializeField]
        private NumberView _nextTier;

        [SerializeField]
        private Slider _gauge;

        /// <summary>
        /// Loads the prefab from Resources, instantiates it and resets it under the given parent.
        /// </summary>
        public static ArenaStatusView Create(GameObject parent)
        {
            var loadObj = Resources.Load<ArenaStatusView>("Scene/Arena/ArenaStatusView");

            var instance = Instantiate<ArenaStatusView>(loadObj);

            instance.transform.ResetTo(parent);

            return instance;
        }

        void Start()
        {
        
        }

        /// <summary>
        /// The gauge's first value is the points above the current tier's threshold: 1250 points
        /// with a tier starting at 1000 give 250, against currentTierRequirePoints.
        /// </summary>
        public void UpdateData(ArenaRankProxy rankProxy)
        {
            if (_tier != null)
            {
                _tier.text = rankProxy.currentTier.tierName;
            }

            if (_ranking != null)
            {
                _ranking.text = rankProxy.ranking.ToString();
            }

            if (_point != null)
            {
                _point.text = rankProxy.point.ToString();
            }

            if (_nextTier != null)
            {
                _nextTier.text = rankProxy.nextTierRequirePoints.ToString();
            }

            if (_gauge != null)
            {
                _gauge.UpdateValue(rankProxy.point - rankProxy.currentTier.points, rankProxy.currentTierRequirePoints, false);
            }
        }

        /// <summary>
        /// Same layout as the rank overload, with the tier threshold taken from currentArenaDatum
        /// instead of currentTier.
        /// </summary>
        public void UpdateData(UserArenaProxy userArenaProxy)
        {
            if (_tier != null)
            {
                _tier.text = userArenaProxy.tierName;
            }

            if (_ranking != null)
            {
                _ranking.text = userArenaProxy.ranking.ToString();
            }

            if (_point != null)
            {
                _point.text = userArenaProxy.point.ToString();
            }

            if (_nextTier != null)
            {
                _nextTier.text = userArenaProxy.nextTierRequirePoints.ToString();
            }

            if (_gauge != null)
            {
                _gauge.UpdateValue(userArenaProxy.point - userArenaProxy.currentArenaDatum.points, userArenaProxy.currentTierRequirePoints, false);
            }
        }

        /// <summary>
        /// The numbers run from before to after; the gauge moves between the two point ratios,
        /// taking the tier difference as its third argument (tier 2 to 4 passes 2).
        /// </summary>
        public void CountUp(ArenaRankProxy before, ArenaRankProxy after)
        {
            if (_ranking != null)
            {
                _ranking.Play(before.ranking, after.ranking, _duration, null);
            }

            if (_point != null)
            {
                _point.Play(before.point, after.point, _duration, null);
            }

            if (_nextTier != null)
            {
                _nextTier.Play(before.nextTierRequirePoints, after.nextTierRequirePoints, _duration, null);
            }

            if (_gauge != null)
            {
                // Both gauge callbacks set the tier label to the new tier, so the label keeps the
                // old name until the gauge reports back.
                _gauge.Play(before.pointRatio, after.pointRatio, after.tier - before.tier, () => {

                    if (_tier != null)
                    {
                        _tier.text = after.currentTier.tierName;
                    }

                  }, () => {

                    if (_tier != null)
                    {
                        _tier.text = after.currentTier.tierName;
                    }

                  });
            }
        }

        /// <summary>
        /// Only the three number views are completed; the gauge and tier label are left to their
        /// own animation.
        /// </summary>
        public void Complete()
        {
            if (_ranking != null)
            {
                _ranking.Complete();
            }

            if (_point != null)
            {
                _point.Complete();
            }

            if (_nextTier != null)
            {
                _nextTier.Complete();
            }
        }
    }
}
