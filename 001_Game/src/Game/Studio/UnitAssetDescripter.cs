/*
 * Builds the list of asset names a unit needs: its model, its portrait, effect assets expanded
 * through EffectUnitAssetDescripter, cutscene assets expanded through LuaCutsceneAssetDescripter,
 * and a voice bank pair. Results are cached by unit id in a static dictionary that all instances
 * share, until ClearCache replaces it.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Game.Studio {
    /// <summary>
    /// Unitに関連付けられたアセット名リストを生成する
    /// </summary>
    public class UnitAssetDescripter {
        private static Dictionary<int, List<string>> cache = new Dictionary<int, List<string>>();

        Master.Entity.Unit _unit;

        public UnitAssetDescripter(Master.Entity.Unit _unit) {
            this._unit = _unit;
        }

        public static void ClearCache() {
            cache = new Dictionary<int, List<string>>();
        }

        public List<string> ReferencedAssetNameList() {
            // A cache hit returns the same list object, so any change a caller makes to it appears
            // in later results for that unit id.
            if (cache.ContainsKey(_unit.id)) {
                return cache[_unit.id];
            }
            var list = new List<string>();
            if (!string.IsNullOrEmpty(_unit.model_name)) {
                list.Add(_unit.model_name);
            }
            if (!string.IsNullOrEmpty(_unit.model_name)) {
                list.Add(_unit.portraitAssetName);
            }
            list.AddRange(VfxAssetNameList());
            list.AddRange(LuaAssetNameList());
            if (!string.IsNullOrEmpty(_unit.voice_name)) {
                // voice_name needs at least seven characters, since Substring(0, 7) throws
                // otherwise; for example, "abcdefghi" yields "v_abcdefg0.acb" and
                // "v_abcdefg0.awb".
                list.Add("v_" + _unit.voice_name.Substring(0, 7) + "0.acb");
                list.Add("v_" + _unit.voice_name.Substring(0, 7) + "0.awb");
            }
            cache.Add(_unit.id, list);
            return list;
        }

        /// <summary>
        /// Gathers effect file names from the normal skill effect and from the effect and receiver
        /// effect of each skill slot, then expands each file into its referenced assets. Duplicates
        /// are kept.
        /// </summary>
        private List<string> VfxAssetNameList() {
            var srcList = new List<string>();
            if (_unit.NormalSkillVfx != null && !string.IsNullOrEmpty(_unit.NormalSkillVfx.file)) {
                srcList.Add(_unit.NormalSkillVfx.file);
            }
            srcList = AddActiveSkillSafe(_unit.NormalSkill, srcList);
            srcList = AddActiveSkillSafe(_unit.ActiveSkill1, srcList);
            srcList = AddActiveSkillSafe(_unit.ActiveSkill2, srcList);
            srcList = AddAutoSkillSafe(_unit.AutoSkill1, srcList);
            srcList = AddAutoSkillSafe(_unit.AutoSkill2, srcList);
            srcList = AddAutoSkillSafe(_unit.AutoSkill3, srcList);
            srcList = AddAutoSkillSafe(_unit.AutoSkill4, srcList);
            srcList = AddAutoSkillSafe(_unit.EnhancedAutoSkill1, srcList);
            srcList = AddAutoSkillSafe(_unit.EnhancedAutoSkill2, srcList);
            srcList = AddAutoSkillSafe(_unit.EnhancedAutoSkill3, srcList);
            srcList = AddAutoSkillSafe(_unit.EnhancedAutoSkill4, srcList);
            var vList = new List<string>();
            foreach (var fileName in srcList) {
                var vfxADescripter = new EffectUnitAssetDescripter(fileName);
                vList.AddRange(vfxADescripter.ReferencedAssetNameList());
            }
            return vList;
        }


        // Lua演出用
        private List<string> LuaAssetNameList() {

            // Only the normal skill and the two active skills supply cutscene scripts; auto skills
            // are not checked.
            var srcList = new List<string>();

            if (_unit.NormalSkill != null && !string.IsNullOrEmpty(_unit.NormalSkill.cinema_script)) {
                srcList.Add(_unit.NormalSkill.cinema_script);
            }

            if (_unit.ActiveSkill1 != null && !string.IsNullOrEmpty(_unit.ActiveSkill1.cinema_script)) {
                srcList.Add(_unit.ActiveSkill1.cinema_script);
            }

            if (_unit.ActiveSkill2 != null && !string.IsNullOrEmpty(_unit.ActiveSkill2.cinema_script)) {
                srcList.Add(_unit.ActiveSkill2.cinema_script);
            }

            var vList = new List<string>();

            foreach (var fileName in srcList) {
                // The script name gets a ".lua" suffix before lookup, so "cut01" becomes
                // "cut01.lua".
                var file_name = fileName + ".lua";
                var luaADescripter = new LuaCutsceneAssetDescripter(file_name);
                vList.AddRange(luaADescripter.ReferencedAssetNameList());

            }

            return vList;
        }

        /// <summary>
        /// Appends to the list it is given and returns that same list, so the reassignments in
        /// VfxAssetNameList keep a single list; a null skill adds nothing.
        /// </summary>
        private List<string> AddActiveSkillSafe(Master.Entity.UnitActiveSkill skill, List<string> src_list) {
            if (skill != null) {
                if (skill.Vfx != null && !string.IsNullOrEmpty(skill.Vfx.file)) {
                    src_list.Add(skill.Vfx.file);
                }
                if (skill.RecieverVfx != null && !string.IsNullOrEmpty(skill.RecieverVfx.file)) {
                    src_list.Add(skill.RecieverVfx.file);
                }
            }
            return src_list;
        }

        /// <summary>
        /// Applies the same checks as AddActiveSkillSafe, for the auto skill slots.
        /// </summary>
        private List<string> AddAutoSkillSafe(Master.Entity.UnitAutoSkill skill, List<string> src_list) {
            if (skill != null) {
                if (skill.Vfx != null && !string.IsNullOrEmpty(skill.Vfx.file)) {
                    src_list.Add(skill.Vfx.file);
                }
                if (skill.RecieverVfx != null && !string.IsNullOrEmpty(skill.RecieverVfx.file)) {
                    src_list.Add(skill.RecieverVfx.file);
                }
            }
            return src_list;
        }
    }
}
