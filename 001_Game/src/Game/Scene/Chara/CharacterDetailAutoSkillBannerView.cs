/*
 * Banner for one auto skill on the character detail screen. Initialize only writes the skill name;
 * taps and presses come from the InteractionView base.
 */
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Chara
{
    /// <summary>
    /// CharacterDetailView上でのオートスキルバナー
    /// </summary>
    public class CharacterDetailAutoSkillBannerView : Engine.Platforms.Unity.NGUI.InteractionView
    {
        //==============================
        // Inspector
        //==============================
        [SerializeField]
        UILabel _name;

        //==============================
        // Method (public/protected)
        //==============================
        public void Initialize(UnitAutoSkill skill)
        {
            _name.text = skill.name;
        }
    }
}
