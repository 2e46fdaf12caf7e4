/*
 * Banner for one active skill on the character detail screen. Initialize looks up the skill's
 * target record and uses its color to pick the background and icon sprites, then writes the skill
 * name and MP cost.
 */
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Chara
{
    /// <summary>
    /// CharacterDetailView上でのアクティブスキルバナー
    /// </summary>
    public class CharacterDetailActiveSkillBannerView : Engine.Platforms.Unity.NGUI.InteractionView
    {
        //==============================
        // Inspector
        //==============================
        [SerializeField]
        UISprite _bg;
        [SerializeField]
        UISprite _icon;
        [SerializeField]
        UILabel _name;
        [SerializeField]
        UILabel _mp;

        //==============================
        // Member
        //==============================
        static string[] bgNames = { "base_skill_back_red", "base_skill_back_gr" };
        /// <summary>
        /// bgNames and iconNames are paired by index, and both use the same index for a given
        /// skill.
        /// </summary>
        static string[] iconNames = { "icn_ftr_skill_01atack", "icn_ftr_skill_02heal" };

        //==============================
        // Method (public/protected)
        //==============================
        public void Initialize(UnitActiveSkill skill)
        {
            var target = Master.UnitSkillTargets.GetById(skill.target);
            // A target color of 2 selects index 1 ("base_skill_back_gr" with
            // "icn_ftr_skill_02heal"). Any other value, including 0 or 1, falls back to index 0.
            if (target.color == 2)
            {
                _bg.spriteName = bgNames[1];
                _icon.spriteName = iconNames[1];
            }
            else
            {
                _bg.spriteName = bgNames[0];
                _icon.spriteName = iconNames[0];
            }

            _name.text = skill.name;
            _mp.text = skill.mp_cost.ToString();
        }
    }
}
