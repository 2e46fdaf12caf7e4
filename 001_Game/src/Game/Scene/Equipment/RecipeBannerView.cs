/*
 * Fills a banner for one equipment recipe from the equipment it produces: rarity icon, flavor
 * text, name, a category-specific background sprite and a list of its non-zero base stats.
 * Initialize keeps the recipe for the model property and does all the filling. The static
 * paramGetter table pairs each stat's display name with a getter and drives the stat list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using Master.Entity;
using Game.Scene.UI;

namespace Game.Scene.Equipment
{
    public class RecipeBannerView : InteractionView, IInventoryIconView<EquipmentRecipe>
    {
        [SerializeField] private RarityIconView _rarityIconView;
        [SerializeField] private UILabel _descriptionLabel;
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private UISprite _bnr;
        [SerializeField] private List<UILabel> _statNameLabelList;
        [SerializeField] private List<UILabel> _statValueLabelList;

        private EquipmentRecipe _model;

        public EquipmentRecipe model { get { return _model; } }

        public void Initialize(EquipmentRecipe recipe, Engine.Common.TaskExecutor te)
        {
            _model = recipe;

            var eq = recipe.ResultEquipment;

            _rarityIconView.UpdateRarity(eq.rarity);
            _descriptionLabel.text = eq.flavor;
            _nameLabel.text = eq.name;
            if (eq.category == EquipmentCategory.WEAPON)
            {
                // Replaces the last two characters of the current sprite name with the category's
                // code, e.g. a name ending in "02" ends in "01" for a weapon. Only the suffix
                // changes, so repeated calls keep working. The name needs at least two characters,
                // and other categories leave the sprite unchanged.
                _bnr.spriteName = _bnr.spriteName.Substring(0, _bnr.spriteName.Length - 2) + "01";
            }
            else if (eq.category == EquipmentCategory.PROTECTOR)
            {
                _bnr.spriteName = _bnr.spriteName.Substring(0, _bnr.spriteName.Length - 2) + "02";
            }
            else if (eq.category == EquipmentCategory.ACCESSORY)
            {
                _bnr.spriteName = _bnr.spriteName.Substring(0, _bnr.spriteName.Length - 2) + "03";
            }

            // Blanks every row first so that rows from an earlier recipe disappear. The value list
            // must be at least as long as the name list.
            for (int i = 0; i < _statNameLabelList.Count; ++i)
            {
                _statNameLabelList[i].text = string.Empty;
                _statValueLabelList[i].text = string.Empty;
            }
            // Orders the table by each stat's value for this equipment. Each row's Value is its
            // getter, so row.Value(eq) reads that stat.
            var list = paramGetter.Sort(false, obj => obj.Value(eq));
            int ii = 0;
            int j = 0;
            // ii walks the sorted table and j marks the next free row, so zero stats are skipped
            // without leaving gaps. ii also stops at the row count, so a zero among the first
            // entries still uses up one of them.
            for (; ii < list.Count && ii < _statNameLabelList.Count; ++ii)
            {
                var row = list[ii];
                var value = row.Value(eq);
                if (value == 0)
                {
                    continue;
                }
                _statNameLabelList[j].text = row.Key;
                _statValueLabelList[j].text = value.ToString();
                ++j;
            }
        }

        /// <summary>
        /// Display name and getter for each banner stat. HP and the second entry read level-1
        /// values; the rest read flat fields.
        /// </summary>
        private static List<KeyValuePair<string, Func<Master.Entity.Equipment, int>>> paramGetter = new List<KeyValuePair<string, Func<Master.Entity.Equipment, int>>>()
        {
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("HP", arg => arg.param_hp_level_1),
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("攻撃", arg => arg.param_str_level_1),
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("物防", arg => arg.param_def),
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("魔防", arg => arg.param_mdef),
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("速さ", arg => arg.param_agi),
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("移動", arg => arg.param_mov),
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("初期MP", arg => arg.param_mp_initialize),
            new KeyValuePair<string, Func<Master.Entity.Equipment,int>>("最大MP", arg => arg.param_mp_max),
        };
    }
}
