/*
 * Turns an arena battle end response into view data. The arena spec is looked up by its id, and
 * rank proxies are built for before and after the battle, each resolving its current and next tier
 * from the spec. A point proxy pairs the spec's bonus rule groups with the response's rule bonuses
 * by index, and the opponent's profile is kept. ArenaRankProxy derives the points needed for the
 * next tier and the progress ratio within the current tier from the tier thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Model.Proxy
{
    public class ArenaBattleEndProxy
    {
        public int                          arenaSpecId;
        public Master.Entity.ArenaSpec      arenaSpec;

        public ArenaRankProxy               beforeRank;    //  戦闘前の階級ポイント
        public ArenaRankProxy               afterRank;     //  戦闘後の階級ポイント

        public ArenaPointProxy              pointResult;   //  戦闘後のポイント結果表

        public global::Network.Api.UserProfile      opponentsProfile;

        public ArenaBattleEndProxy(global::Network.Api.ArenaBattleEndResponse response)
        {
            arenaSpecId     = response.arena_spec_id;
            // Each sub-proxy looks the spec up again by the same id, so this field is only for
            // callers.
            arenaSpec       = Master.ArenaSpecs.GetById(arenaSpecId);

            global::Network.Api.ArenaRankResult     rr  = response.rank_result;

            beforeRank      = new ArenaRankProxy(arenaSpecId, rr.before_rank, rr.before_tier, rr.before_point, rr.before_ranking);
            afterRank       = new ArenaRankProxy(arenaSpecId, rr.after_rank,  rr.after_tier,  rr.after_point,  rr.after_ranking);

            pointResult     = new ArenaPointProxy(arenaSpecId, response.point_result);

            //  対戦相手のプロフィール
            opponentsProfile    = response.opponents_profile;
        }

        /// <summary>
        /// ランクが上がったか
        /// </summary>
        public bool isRankUp
        {
            get
            {
                // Strictly greater, so an unchanged rank reports false.
                return afterRank.rank > beforeRank.rank;
            }
        }

        /// <summary>
        /// ティアが上がったか
        /// </summary>
        public bool isTierUp
        {
            get
            {
                return afterRank.tier > beforeRank.tier;
            }
        }

        public bool IsFriendRequestAvailable()
        {
            // There is no request to offer when the profile is missing, the user id is 0, or the
            // player already follows the opponent.
            if (opponentsProfile == null || opponentsProfile.user_id == 0 || opponentsProfile.is_follow)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 現在の階級ポイント
    /// </summary>
    public class ArenaRankProxy
    {
        public int                      rank;
        public int                      tier;
        public int                      point;
        public int                      ranking;

        public Master.Entity.ArenaSpec  arenaSpec;
        public Master.Entity.ArenaDatum currentTier;
        public Master.Entity.ArenaDatum nextTier;

        public ArenaRankProxy(int arenaSpecId, int rank, int tier, int point, int ranking)
        {
            this.rank       = rank;
            this.tier       = tier;
            this.point      = point;
            this.ranking    = ranking;

            arenaSpec       = Master.ArenaSpecs.GetById(arenaSpecId);
            // When the spec has no tier for this value, currentTier is null and nextTier stays
            // null too.
            currentTier     = arenaSpec.GetTier(tier);
            if (currentTier != null)
            {
                nextTier    = currentTier.GetNextTier();
            }
        }

        /// <summary>
        /// 次のティアに上がるために必要なポイント
        /// </summary>
        public int nextTierRequirePoints
        {
            get
            {
                if (nextTier == null)
                {
                    return 0;
                }

                // For example, a next tier at 1000 with 850 points gives 150, and at the highest
                // tier, where nextTier is null, it gives 0.
                return nextTier.points - point;
            }
        }

        /// <summary>
        /// 現在のティアから次のティアまでに必要なポイント
        /// </summary>
        public int currentTierRequirePoints
        {
            get
            {
                if (nextTier == null)
                {
                    return 0;
                }
                // The width of the current tier band. For example, a next tier at 1000 and a
                // current tier at 800 give 200.
                return nextTier.points - currentTier.points;
            }
        }

        /// <summary>
        /// 現在のランクでの現在のポイント割合
        /// </summary>
        public float pointRatio
        {
            get
            {
                // With 850 points in the 800 to 1000 band this is 50 / 200 = 0.25. At the highest
                // tier the divisor is 0, so float division yields infinity or NaN instead of
                // throwing.
                return (float)(point - currentTier.points) / (float)currentTierRequirePoints;
            }
        }
    }

    /// <summary>
    /// 対戦後、ポイント計算
    /// </summary>
    public class ArenaPointProxy
    {
        public global::Network.Api.ArenaPointResult pointResult;
        public List<ArenaRuleBonusProxy>    ruleBonusList   = new List<ArenaRuleBonusProxy>();

        public ArenaPointProxy(int arenaSpecId, global::Network.Api.ArenaPointResult result)
        {
            pointResult = result;

            // When the spec is not found, ruleBonusList stays empty.
            var spec    = Master.ArenaSpecs.GetById(arenaSpecId);
            if (spec != null)
            {
                var groupList = new List<Master.Entity.ArenaBonusRuleGroup>();
                // The groups are gathered in order 1, 2, 3 so that list index i is paired with
                // rule_bonuses[i].
                groupList.AddSafe(spec.BonusRuleGroup1);
                groupList.AddSafe(spec.BonusRuleGroup2);
                groupList.AddSafe(spec.BonusRuleGroup3);

                for (int i = 0; i < groupList.Count; i++)
                {
                    // Groups beyond the number of bonuses returned get no proxy.
                    if (i >= pointResult.rule_bonuses.Length)
                    {
                        continue;
                    }

                    ruleBonusList.Add(new ArenaRuleBonusProxy(groupList[i], pointResult.rule_bonuses[i]));
                }
            }
        }

        /// <summary>
        /// ポイント基準
        /// （消費されたターン数から算出)
        /// </summary>
        public int pointBase
        {
            get
            {
                return pointResult.point_base;
            }
        }

        /// <summary>
        /// キャラクターのロールによるボーナス比率
        /// </summary>
        public double unit_bonus_ratio
        {
            get
            {
                return pointResult.unit_bonus_ratio;
            }
        }

        /// <summary>
        /// 加点、減点のポイント合計
        /// </summary>
        public int point_sum
        {
            get
            {
                return pointResult.point_sum;
            }
        }
    }

    /// <summary>
    /// ルール加点/減点の一要素の情報
    /// </summary>
    public class ArenaRuleBonusProxy
    {
        public Master.Entity.ArenaBonusRuleGroup    ruleGroup;
        public global::Network.Api.ArenaRuleBonus           ruleBonus;

        public ArenaRuleBonusProxy(Master.Entity.ArenaBonusRuleGroup group, global::Network.Api.ArenaRuleBonus bonus)
        {
            ruleGroup   = group;
            ruleBonus   = bonus;
        }

        /// <summary>
        /// ルール名
        /// </summary>
        public string name
        {
            get
            {
                // Without a group, the name is empty and points is 0 even when a bonus value
                // exists.
                if (ruleGroup == null)
                {
                    return string.Empty;
                }

                return ruleGroup.name;
            }
        }

        /// <summary>
        /// ポイント計算
        /// </summary>
        public int points
        {
            get
            {
                if (ruleGroup == null)
                {
                    return 0;
                }

                return ruleBonus.points;
            }
        }
    }
}
