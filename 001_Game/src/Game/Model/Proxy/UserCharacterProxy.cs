/*
 * Builds a view of one owned unit whose stats combine CharacterProxy's master-and-level values
 * with bonuses from equipment and awakening boards. Each constructor fixes the master and level,
 * runs Upgrade to turn accumulated exp into levels, and then attaches an EquipmentsSpecProxy and
 * an AwakingSpecProxy. Units built from master data get empty ones, and units built from a
 * UserUnit get ones loaded through UserDataProxy. The stat and auto-skill overrides read both
 * proxies on every access, so AddEquip, RemoveEquip, AddAwaking and RemoveAwaking take effect on
 * the next read. The evolution helpers build a fresh proxy under the evolved unit id and lazily
 * create a cost proxy.
 */
using System.Collections.Generic;
using UnityEngine;
using Master;
using Master.Entity;
using Engine.Common;

namespace Game.Model.Proxy
{
    /// <summary>
    /// ユーザーキャラクター一体に付いて
    /// </summary>
    public class UserCharacterProxy : CharacterProxy
    {
        /// <summary>
        /// Exp earned toward the next level after Upgrade has consumed whole levels; it is zero at
        /// max level.
        /// </summary>
        private int _exp;
        /// <summary>
        /// Exp left over once max level is reached; it is zero below max level.
        /// </summary>
        private int _overflowExp;
        private global::Network.Api.UserUnit _userUnit;
        private long _userUnitId; // ユーザーキャラクター一体の持つID
        /// <summary>
        /// Exp table rows for the current and following level of this grow type, refreshed by
        /// Upgrade. _nextLevelRow is null when the table has no later row.
        /// </summary>
        private UnitExpTable _currentLevelRow;
        private UnitExpTable _nextLevelRow;
        /// <summary>
        /// Created on the first read of unitEvolutionCostProxy, and only when a UserUnit is
        /// present.
        /// </summary>
        private UnitEvolutionCostProxy _unitEvolutionCostProxy;

        // 装備のプロキシ
        private EquipmentsSpecProxy _equips;

        // 覚醒のプロキシ
        private AwakingSpecProxy _awake;

        /// <summary>
        /// マスターユニットとレベルから構成
        /// </summary>
        /// <param name="unit">マスターユニット</param>
        /// <param name="level">現在のレベル</param>
        public UserCharacterProxy(Unit unit, int level) : base(unit, level)
        {
            // The master-only constructors start at zero exp with empty equipment and awakening,
            // so every bonus adds 0 to the base stats.
            this.Upgrade(level, 0);

            _equips = new EquipmentsSpecProxy();
            _awake = new AwakingSpecProxy();
        }

        /// <summary>
        /// Records a user unit id but leaves _userUnit null, so dungeonCompleteCount reads 0 and
        /// the cost proxy is never created.
        /// </summary>
        public UserCharacterProxy(Unit unit, int level, long user_unit_id) : base(unit, level)
        {
            this.Upgrade(level, 0);

            _userUnitId = user_unit_id;

            _equips = new EquipmentsSpecProxy();
            _awake = new AwakingSpecProxy();
        }

        public UserCharacterProxy(global::Network.Api.UserUnit user_unit) : base(user_unit.unitMaster, user_unit.level)
        {
            _userUnit = user_unit;
            _userUnitId = _userUnit.user_unit_id;
            this.Upgrade(user_unit.level, user_unit.exp);

            // Equipment and opened boards are loaded for this user unit id, so stats include what
            // the player currently has equipped and awakened.
            _equips = EquipmentsSpecProxy.CreateByUserUnitEquipment(UserDataProxy.instance.GetUserUnitEquipment(user_unit.user_unit_id));
            _awake = new AwakingSpecProxy(_userUnit);
        }

        public UserCharacterProxy(global::Network.Api.UserUnit user_unit, int overwrite_unit_id) : base(user_unit.unitMaster, user_unit.level)
        {
            _userUnit = user_unit;
            _userUnitId = _userUnit.user_unit_id;
            // Replaces unit_id after the base constructor has run with user_unit's master;
            // GetEvolved passes the evolved unit id through this constructor.
            unit_id = overwrite_unit_id;
            Upgrade(user_unit.level, user_unit.exp);
            _equips = EquipmentsSpecProxy.CreateByUserUnitEquipment(UserDataProxy.instance.GetUserUnitEquipment(user_unit.user_unit_id));
            _awake = new AwakingSpecProxy(_userUnit);
        }
        
        /// <summary>
        /// Builds a preview at a chosen level and exp, reusing src's user unit together with its
        /// stored equipment and awakening.
        /// </summary>
        public UserCharacterProxy(UserCharacterProxy src, int level, int exp) : base(src.master, level)
        {
            _userUnit = src._userUnit;
            _userUnitId = _userUnit.user_unit_id;
            this.Upgrade(level, exp);
            _equips = EquipmentsSpecProxy.CreateByUserUnitEquipment(UserDataProxy.instance.GetUserUnitEquipment(src._userUnit.user_unit_id));
            _awake = new AwakingSpecProxy(_userUnit);
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="src"></param>
        public UserCharacterProxy(UserCharacterProxy src) : base(src.master, src.level)
        {
            _userUnit = src._userUnit;
            _userUnitId = _userUnit.user_unit_id;
            // The base receives src.level, but Upgrade then resets level and exp from the stored
            // user unit, so the copy reflects that record rather than any preview values held by
            // src.
            this.Upgrade(_userUnit.level, _userUnit.exp);
            _equips = EquipmentsSpecProxy.CreateByUserUnitEquipment(UserDataProxy.instance.GetUserUnitEquipment(src._userUnit.user_unit_id));
            _awake = new AwakingSpecProxy(_userUnit);
        }

        /// <summary>
        /// 経験値管理
        /// </summary>
        /// <param name="to_level">現在のレベル</param>
        /// <param name="to_exp">現在の経験値</param>
        public void Upgrade(int to_level, int to_exp)
        {
            // Sets the level and exp as given, then promotes one level at a time while a next row
            // exists, the exp covers the gap between the next and current rows, and the level is
            // below _maxLevel.
            _level = to_level;
            _exp = to_exp;
            _currentLevelRow = UnitExpTables.GetRowByLevelGrowType(_level, master.grow_type_id);
            _nextLevelRow = UnitExpTables.GetNextLevelRow(_level, master.grow_type_id);
            while (_currentLevelRow != null && _nextLevelRow != null && _nextLevelRow.exp - _currentLevelRow.exp <= _exp && _level < _maxLevel)
            {
                _level += 1;
                // Example: current row 100 and next row 250 make a gap of 150. Starting with 400
                // exp, the level rises and 250 remains; if the next gap is 200, it rises again
                // with 50 left, and stops when a gap of 300 exceeds 50.
                _exp -= _nextLevelRow.exp - _currentLevelRow.exp;
                _currentLevelRow = UnitExpTables.GetRowByLevelGrowType(_level, master.grow_type_id);
                _nextLevelRow = UnitExpTables.GetNextLevelRow(_level, master.grow_type_id);
            }

            // At max level the remaining exp moves to _overflowExp and _exp becomes 0, so reaching
            // max with 50 to spare gives overflowExp 50 and exp 0.
            if (_level == _maxLevel)
            {
                _overflowExp = _exp;
                _exp = 0;
            }
            else
            {
                _overflowExp = 0;
            }
        }

        /// <summary>
        /// 経験値のアクセサ
        /// </summary>
        public int exp { get { return _exp; } }

        /// <summary>
        /// キャラクターが最大まで成長しており、余ってしまった経験値
        /// </summary>
        public int overflowExp { get { return _overflowExp; } }

        // 装備関連

        /// <summary>
        /// 装備スロットから装備品のプロキシを引ける連想配列
        /// </summary>
        public Dictionary<global::Network.Api.EquipmentSlotType, EquipmentProxy> equipDict { get { return _equips.dict; } }

        /// <summary>
        /// スロットに装備が登録されているかを取得
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        public bool Equipped(global::Network.Api.EquipmentSlotType slot)
        {
            // A slot counts as equipped only while it has a dictionary entry; RemoveEquip deletes
            // the entry rather than storing null.
            return _equips.dict.ContainsKey(slot);
        }

        /// <summary>
        /// スロットに装備を付ける
        /// 既に装備があれば置き換える
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="add_proxy"></param>
        public void AddEquip(global::Network.Api.EquipmentSlotType slot, EquipmentProxy add_proxy)
        {
            // A null proxy is ignored and leaves the current item in place, so a slot is cleared
            // only through RemoveEquip.
            if (add_proxy == null)
                return;

            // Removing first turns Add into a replace, because Dictionary.Add throws on a key that
            // already exists.
            if (_equips.dict.ContainsKey(slot))
                _equips.dict.Remove(slot);
            _equips.dict.Add(slot, add_proxy);
        }

        /// <summary>
        /// スロットの装備を取り外す
        /// </summary>
        /// <param name="slot"></param>
        public void RemoveEquip(global::Network.Api.EquipmentSlotType slot)
        {
            // Dictionary.Remove returns false for an empty slot, so removing from an empty slot
            // changes nothing.
            _equips.dict.Remove(slot);
        }


        // 覚醒関連

        /// <summary>
        /// 覚醒盤を追加
        /// </summary>
        /// <param name="board"></param>
        public void AddAwaking(AwakingBoard board)
        {
            // Edits the awakening proxy's own list in place, so hp, strength and the skill
            // overrides include the board on their next read.
            _awake.list.Add(board);
        }

        /// <summary>
        /// 覚醒盤を削除
        /// </summary>
        /// <param name="board"></param>
        public void RemoveAwaking(AwakingBoard board)
        {
            // List.Remove drops only the first matching reference, so a board that was added twice
            // keeps one copy.
            _awake.list.Remove(board);
        }

        /// <summary>
        /// 要素IDを覚醒したか
        /// </summary>
        /// <param name="element_id"></param>
        /// <returns></returns>
        public bool Awaked(int element_id)
        {
            // True when any board in the current list, whether loaded or added, has this
            // elements_id.
            return null != _awake.list.Find((AwakingBoard b) => { return b.elements_id == element_id; });
        }

        /// <summary>
        /// 覚醒のプロパティ
        /// </summary>
        public int awakedCount { get { return _awake.list.Count; } }

        /// <summary>
        /// ユーザーキャラクターのID
        /// </summary>
        public long userUnitId { get { return _userUnitId; } }

        public int dungeonCompleteCount
        {
            get
            {
                if (_userUnit == null)
                    return 0;
                return _userUnit.dungeon_complete_count;
            }
        }

        /// <summary>
        /// 現在のレベルに必要な経験値
        /// 現在のレベルに上がるのに何EXP必要か
        /// </summary>
        public int currentLevelRequireExp
        {
            get
            {
                // Past the last table row, the current row's own exp value is used. Otherwise the
                // result is the gap between consecutive rows, so rows 100 and 250 give 150.
                if (_nextLevelRow == null)
                    return _currentLevelRow.exp;
                else
                    return _nextLevelRow.exp - _currentLevelRow.exp;
            }
        }

        public float nextLevelExpRatio
        {
            get
            {
                // Divides the current exp by the level's requirement and clamps the result to
                // 0..1, so 75 exp of 150 gives 0.5.
                return Mathf.Clamp01((float)exp / currentLevelRequireExp);
            }
        }

        // アトラス名とスプライト名
        #region assetName
        // 正方形サムネイルのアセット名を生成
        public string squareThumbAtlasName
        {
            get
            {
                return string.Empty;
            }
        }
        public string squareThumbSpriteName
        {
            get
            {
                return string.Empty;
            }
        }

        // 縦長サムネイルのアセット名を生成
        public string tallThumbAtlasName
        {
            get
            {
                return string.Empty;
            }
        }
        public string tallThumbSpriteName
        {
            get
            {
                return string.Empty;
            }
        }

        // ポートレイトのアセット名を生成
        public string portraitAssetName
        {
            get { return _master.portraitAssetName; }
        }
        #endregion

        /// <summary>
        /// Reads through _userUnit, so the proxy must have been built from a UserUnit.
        /// </summary>
        public int enhancement_cost_golds { get { return _userUnit.unitMaster.enhancement_cost_golds; } }

        // ここからマスタとユーザーのステータスを結合した値

        /// <summary>
        /// HPのマスター値に装備を加味したもの
        /// </summary>
        public override int hp
        {
            // Each override adds the equipment and awakening sums to the base value, so a base of
            // 1000 with 120 from equipment and 80 from awakening gives 1200.
            get { return base.hp + _equips.hp + _awake.hp; }
        }

        /// <summary>
        /// MPMaxのマスタ値に装備を加味したもの。
        /// キャップはConstants.mpMax
        /// </summary>
        public override int mp_max
        {
            // The sum is capped after adding all bonuses, so any total above Constants.mpMax reads
            // as Constants.mpMax.
            get { return Mathf.Min(Constants.mpMax, base.mp_max + _equips.mp_max + _awake.mp_max); }
        }

        /// <summary>
        /// MP初期値のマスタ値に装備を加味したもの
        /// キャップはMPMax
        /// </summary>
        public override int mp_initial
        {
            get
            {
                int v = base.mp_initial + _equips.mp_initial + _awake.mp_initial;
                // Compares against the capped mp_max, so initial MP as read here never exceeds max
                // MP.
                return Mathf.Min(v, this.mp_max);
            }
        }

        /// <summary>
        /// 攻撃力のマスタ値に装備を加味したもの
        /// </summary>
        public override int strength
        {
            get { return base.strength + _equips.str + _awake.str; }
        }

        /// <summary>
        /// 防御力のマスタ値に装備を加味したもの
        /// </summary>
        public override int defence
        {
            get { return base.defence + _equips.def + _awake.def; }
        }

        /// <summary>
        /// 魔法防御力のマスタ値に装備を加味したもの
        /// </summary>
        public override int magicalDefence
        {
            get { return base.magicalDefence + _equips.mdef + _awake.mdef; }
        }

        /// <summary>
        /// 移動力のマスタ値に装備を加味したもの
        /// </summary>
        public override int movementValue
        {
            get { return base.movementValue + _equips.mov + _awake.mov; }
        }


        /// <summary>
        /// ブロック率のマスタ値に装備を加味したもの
        /// </summary>
        public override int blockRate
        {
            // Only equipment adds to block rate, because the awakening proxy has no block-rate
            // sum.
            get { return base.blockRate + _equips.block_rate; }
        }

        /// <summary>
        /// 素早さのマスタ値に装備を加味したもの
        /// </summary>
        public override int agility
        {
            get { return base.agility + _equips.agi + _awake.agi; }
        }

        /// <summary>
        /// Fineの発生率計算にのみ使用される
        /// マスタ値に装備を加味したもの
        /// </summary>
        public override int criticalRate
        {
            get { return base.criticalRate + _equips.cri + _awake.cri; }
        }

        /// <summary>
        /// 連続回避率。
        /// 回避成立時に追加攻撃を受けずに済む回避成功率
        /// </summary>
        public override int evasionRate
        {
            // Only awakening adds to evasion rate; equipment is not included.
            get { return base.evasionRate + _awake.evasion_rate; }
        }

        /// <summary>
        /// 覚醒効果込みの品
        /// </summary>
        public override int autoSkillId1 {
            get
            {
                // An AUTO_SKILL_ENHANCE board for slot 1 switches the id to the master's enhanced
                // id, and without one the base id is used. Slots 2 to 4 and the autoSkill objects
                // below follow the same rule.
                if (_awake.autoSkill1Upgraded)
                    return _master.enhanced_auto_skill_1_id;
                return base.autoSkillId1;
            }
        }
        public override int autoSkillId2
        {
            get
            {
                if (_awake.autoSkill2Upgraded)
                    return _master.enhanced_auto_skill_2_id;
                return base.autoSkillId2;
            }
        }
        public override int autoSkillId3
        {
            get
            {
                if (_awake.autoSkill3Upgraded)
                    return _master.enhanced_auto_skill_3_id;
                return base.autoSkillId3;
            }
        }
        public override int autoSkillId4
        {
            get
            {
                if (_awake.autoSkill4Upgraded)
                    return _master.enhanced_auto_skill_4_id;
                return base.autoSkillId4;
            }
        }

        public override UnitAutoSkill autoSkill1
        {
            get {
                if(_awake.autoSkill1Upgraded)
                    return _master.EnhancedAutoSkill1;
                return base.autoSkill1; }
        }
        public override UnitAutoSkill autoSkill2
        {
            get {
                if (_awake.autoSkill2Upgraded)
                    return _master.EnhancedAutoSkill2;
                return base.autoSkill2; }
        }
        public override UnitAutoSkill autoSkill3
        {
            get {
                if (_awake.autoSkill3Upgraded)
                    return _master.EnhancedAutoSkill3;
                return base.autoSkill3; }
        }
        public override UnitAutoSkill autoSkill4
        {
            get {
                if (_awake.autoSkill4Upgraded)
                    return _master.EnhancedAutoSkill4;
                return base.autoSkill4; }
        }

        /// <summary>
        /// 進化先のユニットID
        /// </summary>
        public int evolved_unit_id { get { return master.evolved_unit_id; } }

        /// <summary>
        /// こちらのユニットが保持する覚醒ID。
        /// ユニットの覚醒IDがそのまま進化先にも継続する仕様のため、
        /// こちらのレコードに覚醒IDがある場合はこれを返し、
        /// 0の場合は進化元のユニットの覚醒IDを返す。
        /// </summary>
        public int recursiveAwakingBoardId1
        {
            get
            {
                // When this master has no board id in slot 1 and an evolved unit id exists, the
                // answer comes from the proxy returned by GetEvolved. Each step builds a new
                // proxy, which reloads equipment and awakening data; slots 2 to 4 repeat this
                // pattern.
                int ret = master.awaking_board_id_1;
                if (ret == 0 && evolved_unit_id != 0)
                    return GetEvolved().recursiveAwakingBoardId1;
                else
                    return ret;
            }
        }
        public int recursiveAwakingBoardId2
        {
            get
            {
                int ret = master.awaking_board_id_2;
                if (ret == 0 && evolved_unit_id != 0)
                    return GetEvolved().recursiveAwakingBoardId2;
                else
                    return ret;
            }
        }
        public int recursiveAwakingBoardId3
        {
            get
            {
                int ret = master.awaking_board_id_3;
                if (ret == 0 && evolved_unit_id != 0)
                    return GetEvolved().recursiveAwakingBoardId3;
                else
                    return ret;
            }
        }
        public int recursiveAwakingBoardId4
        {
            get
            {
                int ret = master.awaking_board_id_4;
                if (ret == 0 && evolved_unit_id != 0)
                    return GetEvolved().recursiveAwakingBoardId4;
                else
                    return ret;
            }
        }

        /// <summary>
        /// 進化先のユニットIDで構成したプロキシを取得する
        /// </summary>
        /// <returns></returns>
        public UserCharacterProxy GetEvolved()
        {
            // Returns null when no evolution target is set, which the recursive properties avoid
            // by checking evolved_unit_id first.
            if (this.evolved_unit_id == 0)
                return null;
            // Built from the same user unit with unit_id replaced, so equipment and awakening are
            // looked up again for the same user unit id.
            var proxy = new UserCharacterProxy(_userUnit, this.evolved_unit_id);
            return proxy;
        }

        /// <summary>
        /// 進化コスト情報
        /// </summary>
        public UnitEvolutionCostProxy unitEvolutionCostProxy
        {
            get
            {
                // Created once and cached. Without a UserUnit the field stays null, the creation
                // check runs again on each read, and null is returned.
                if (_unitEvolutionCostProxy == null && _userUnit != null)
                {
                    _unitEvolutionCostProxy = new UnitEvolutionCostProxy(_userUnit);
                }
                
                return _unitEvolutionCostProxy;
            }
        }

        /// <summary>
        /// 未解放・解放済問わず全スキルリスト。
        /// 未解放スキルはEquipmentDetailによって
        /// グレーアウト・「未解放」テキストなどの処理が入る。
        /// </summary>
        public List<UnitAutoSkill> otherAutoSkill1
        {
            get
            {
                // Merges slot-1 skills from equipment first and then from awakening, skipping ids
                // already present, so equipment {A, B} and awakening {B, C} give {A, B, C}. Slots
                // 2 to 4 repeat this merge.
                List<UnitAutoSkill> implemented = new List<UnitAutoSkill>();
                var equipSkills = this._equips.autoSkills1;
                foreach(UnitAutoSkill us in equipSkills)
                {
                    // Find scans the list built so far, so duplicate ids within a single source
                    // are also dropped and the first occurrence is kept.
                    if(implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                var awakingSkills = this._awake.autoSkills1;
                foreach (UnitAutoSkill us in awakingSkills)
                {
                    if (implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                return implemented;
            }
        }
        public List<UnitAutoSkill> otherAutoSkill2
        {
            get
            {
                List<UnitAutoSkill> implemented = new List<UnitAutoSkill>();
                var equipSkills = this._equips.autoSkills2;
                foreach (UnitAutoSkill us in equipSkills)
                {
                    if (implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                var awakingSkills = this._awake.autoSkills2;
                foreach (UnitAutoSkill us in awakingSkills)
                {
                    if (implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                return implemented;
            }
        }
        public List<UnitAutoSkill> otherAutoSkill3
        {
            get
            {
                List<UnitAutoSkill> implemented = new List<UnitAutoSkill>();
                var equipSkills = this._equips.autoSkills3;
                foreach (UnitAutoSkill us in equipSkills)
                {
                    if (implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                var awakingSkills = this._awake.autoSkills3;
                foreach (UnitAutoSkill us in awakingSkills)
                {
                    if (implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                return implemented;
            }
        }
        public List<UnitAutoSkill> otherAutoSkill4
        {
            get
            {
                List<UnitAutoSkill> implemented = new List<UnitAutoSkill>();
                var equipSkills = this._equips.autoSkills4;
                foreach (UnitAutoSkill us in equipSkills)
                {
                    if (implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                var awakingSkills = this._awake.autoSkills4;
                foreach (UnitAutoSkill us in awakingSkills)
                {
                    if (implemented.Find((UnitAutoSkill obj) => { return obj.id == us.id; }) != null)
                    {
                        continue;
                    }
                    implemented.Add(us);
                }

                return implemented;
            }
        }
        public global::Network.Api.UserUnitEquipment userUnitEquipment {
            get {
                // Without a UserUnit, a new record built from the literal arguments shown is
                // returned instead of a lookup.
                if (_userUnit == null)
                    return new global::Network.Api.UserUnitEquipment(0, 0, -1, -1, -1, -1, -1);
                return UserDataProxy.instance.GetUserUnitEquipment(_userUnit.user_unit_id);
            }
        }
    }
}
