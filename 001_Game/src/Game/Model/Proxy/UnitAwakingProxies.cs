/*
 * Turns awakening-board master rows into summed stat bonuses and auto-skill flags for one unit,
 * and looks up a unit's evolution cost. AwakingSpecProxy fills one list of AwakingBoard rows at
 * construction: left empty, filtered from a master Unit's ten board ids, or built from the user's
 * opened board indexes. Each stat and skill property rescans that list on every read. Because list
 * hands out the same instance, boards that callers add or remove are reflected on the next read.
 * UnitEvolutionCostProxy finds its cost row once, in its constructor, and exposes that row's item
 * slots, gold and a validity check.
 */
using Master.Entity;
using Network.Api;
using System;
using System.Collections.Generic;
using Engine.Common;

namespace Game.Model.Proxy
{
    /// <summary>
    /// ユニットの覚醒に関する処理をまとめる
    /// </summary>
    public class AwakingSpecProxy
    {
        /// <summary>
        /// The boards counted as active for this unit; every stat sum and skill lookup below reads
        /// only this list.
        /// </summary>
        private List<AwakingBoard> _boardList;
        /// <summary>
        /// Set only by the UserUnit constructor; the other constructors leave this and
        /// _userBoardList null.
        /// </summary>
        private UserUnit _userUnit;
        private List<UserUnitAwakingBoard> _userBoardList;

        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public AwakingSpecProxy()
        {
            // Starting empty makes every stat sum read 0 and every upgrade flag read false until
            // boards are added through list.
            _boardList = new List<AwakingBoard>();
        }

        /// <summary>
        /// Questユニット用のコンストラクタ
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="ids"></param>
        public AwakingSpecProxy(Unit unit, List<int> ids)
        {
            // Collects the master unit's ten board ids in slot order, where a zero marks a slot
            // with no board.
            List<int> baordId = new List<int>()
            {
                unit.awaking_board_id_1,
                unit.awaking_board_id_2,
                unit.awaking_board_id_3,
                unit.awaking_board_id_4,
                unit.awaking_board_id_5,
                unit.awaking_board_id_6,
                unit.awaking_board_id_7,
                unit.awaking_board_id_8,
                unit.awaking_board_id_9,
                unit.awaking_board_id_10
            };
            // Zero ids are removed before lookup, so ids {5, 9, 0, ..., 0} leave only {5, 9}.
            baordId.RemoveAll(obj => obj == 0);

            // Built after the id filter, so a unit with no board ids ends with an empty list, the
            // same as the empty constructor.
            this._boardList = new List<AwakingBoard>();

            foreach (var id in baordId)
            {
                // Each board id yields a dictionary of its rows; only rows whose key appears in
                // ids are kept, so ids decides which rows count for this quest unit.
                var boards = Master.AwakingBoards.GetByAwakingBoardId(id);

                foreach (var tmp in boards.Keys)
                {
                    // Each key is tested once, so a key repeated in ids still adds its row only
                    // once per board id.
                    if (ids.Contains(tmp))
                    {
                        this._boardList.Add(boards[tmp]);
                    }
                }
            }
        }

        /// <summary>
        /// UserUnitの情報から、開放されている覚醒盤を保持する
        /// </summary>
        /// <param name="_userUnit"></param>
        public AwakingSpecProxy(UserUnit _userUnit)
        {
            // The parameter name shadows the field, which is why the field is written through
            // this.
            this._userUnit = _userUnit;

            // Fetches the user's board records for this unit; each record carries a board id and
            // the indexes opened on it.
            _userBoardList = UserDataProxy.instance.GetUserUnitAwakingBoard(_userUnit.user_unit_id);

            this._boardList = new List<AwakingBoard>();
            foreach (var board in _userBoardList)
            {
                foreach(int index in board.open_indexes)
                {
                    // Adds one master row per opened index, so a record with open_indexes {0, 2}
                    // contributes two rows and a record with none contributes nothing.
                    this._boardList.Add(Master.AwakingBoards.GetByAwakingBoardIdIndex(board.awaking_board_id, index));
                }
            }
        }

        /// <summary>
        /// リソースアクセス
        /// </summary>
        public List<AwakingBoard> list { get { return _boardList; } }

        /// <summary>
        /// 効果の API として
        /// </summary>
        public int hp {
            // Adds function_param_1 from every PARAM_HP board: two boards with 50 and 30 give 80,
            // and no matching board gives 0. The stat properties that follow each repeat this sum
            // for their own function type.
            get {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_HP)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int str
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_STR)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int def
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_DEF)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int mdef
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_MDEF)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int agi
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_AGI)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int mov
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_MOV)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int cri
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_CRITICAL)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int evasion_rate
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_EVASION_RATE)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int mp_initial
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_MP_INITIALIZE)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        public int mp_max
        {
            get
            {
                int ret = 0;
                foreach (var board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.PARAM_MP_MAX)
                    {
                        ret += board.function_param_1;
                    }
                }
                return ret;
            }
        }
        /// <summary>
        /// True as soon as any AUTO_SKILL_ENHANCE board has function_param_1 equal to 1. The next
        /// three flags test 2, 3 and 4, so one board marks exactly one slot.
        /// </summary>
        public bool autoSkill1Upgraded
        {
            get
            {
                foreach(AwakingBoard board in _boardList)
                {
                    if(board.function_type == AwakingBoardFunctionType.AUTO_SKILL_ENHANCE &&
                        board.function_param_1 == 1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public bool autoSkill2Upgraded
        {
            get
            {
                foreach (AwakingBoard board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_ENHANCE &&
                        board.function_param_1 == 2)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public bool autoSkill3Upgraded
        {
            get
            {
                foreach (AwakingBoard board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_ENHANCE &&
                        board.function_param_1 == 3)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public bool autoSkill4Upgraded
        {
            get
            {
                foreach (AwakingBoard board in _boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_ENHANCE &&
                        board.function_param_1 == 4)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 少々てきとーな実装だとは思うが
        /// 解放されているのもされてないのも全て返す。
        /// 解放されていないものは、Detailの側で「未解放」は処理をしてくれる
        /// </summary>
        public List<UnitAutoSkill> autoSkills1
        {
            // Takes the skill id from function_param_1 of each AUTO_SKILL_OPEN board whose
            // function_param_2 is 0. Slots 2 to 4 test 1 to 3, so function_param_2 is the slot
            // number minus one.
            get
            {
                var ret = new List<UnitAutoSkill>();

                foreach(var board in this._boardList)
                {
                    if(board.function_type == AwakingBoardFunctionType.AUTO_SKILL_OPEN)
                    {
                        if(board.function_param_2 == 0)
                        {
                            // Results are not de-duplicated here: two boards opening the same
                            // skill id return it twice, and the merge by id happens in
                            // UserCharacterProxy.
                            ret.Add(Master.UnitAutoSkills.GetById(board.function_param_1));
                        }
                    }
                }

                return ret;
            }
        }
        public List<UnitAutoSkill> autoSkills2
        {
            get
            {
                var ret = new List<UnitAutoSkill>();

                foreach (var board in this._boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_OPEN)
                    {
                        if (board.function_param_2 == 1)
                        {
                            ret.Add(Master.UnitAutoSkills.GetById(board.function_param_1));
                        }
                    }
                }

                return ret;
            }
        }
        public List<UnitAutoSkill> autoSkills3
        {
            get
            {
                var ret = new List<UnitAutoSkill>();

                foreach (var board in this._boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_OPEN)
                    {
                        if (board.function_param_2 == 2)
                        {
                            ret.Add(Master.UnitAutoSkills.GetById(board.function_param_1));
                        }
                    }
                }

                return ret;
            }
        }
        public List<UnitAutoSkill> autoSkills4
        {
            get
            {
                var ret = new List<UnitAutoSkill>();

                foreach (var board in this._boardList)
                {
                    if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_OPEN)
                    {
                        if (board.function_param_2 == 3)
                        {
                            ret.Add(Master.UnitAutoSkills.GetById(board.function_param_1));
                        }
                    }
                }

                return ret;
            }
        }
    }


    /// <summary>
    /// ユニット進化に関するプロキシ
    /// </summary>
    public class UnitEvolutionCostProxy
    {
        private UserUnit _userUnit;
        private UnitEvolutionCost _unitEvolutionCost;

        /// <summary>
        /// The cost row is resolved once, here; later changes to the unit's master are not seen by
        /// this proxy.
        /// </summary>
        public UnitEvolutionCostProxy(UserUnit _userUnit)
        {
            this._userUnit = _userUnit;
            // Matches the unit master's evolution_cost_id against the full cost table; Find leaves
            // the field null when no row matches.
            this._unitEvolutionCost = Master.UnitEvolutionCosts.List.Find(obj => obj.id == _userUnit.unitMaster.evolution_cost_id);
        }

        public ItemSet CostItem1
        {
            get
            {
                // ItemSet(0, 0) is the empty result, returned when the row is missing or the
                // slot's item id or count is zero; slots 2 and 3 use the same rule.
                ItemSet ret = new ItemSet(0, 0);
                if (_unitEvolutionCost != null && _unitEvolutionCost.item_1_id != 0 && _unitEvolutionCost.item_1_value != 0)
                {
                    ret = new ItemSet(_unitEvolutionCost.item_1_id, _unitEvolutionCost.item_1_value);
                }
                return ret;
            }
        }

        public ItemSet CostItem2
        {
            get
            {
                ItemSet ret = new ItemSet(0, 0);
                if (_unitEvolutionCost != null && _unitEvolutionCost.item_2_id != 0 && _unitEvolutionCost.item_2_value != 0)
                {
                    ret = new ItemSet(_unitEvolutionCost.item_2_id, _unitEvolutionCost.item_2_value);
                }
                return ret;
            }
        }

        public ItemSet CostItem3
        {
            get
            {
                ItemSet ret = new ItemSet(0, 0);
                if (_unitEvolutionCost != null && _unitEvolutionCost.item_3_id != 0 && _unitEvolutionCost.item_3_value != 0)
                {
                    ret = new ItemSet(_unitEvolutionCost.item_3_id, _unitEvolutionCost.item_3_value);
                }
                return ret;
            }
        }

        public int gold
        {
            get
            {
                return _unitEvolutionCost.gold;
            }
        }

        public bool valid
        {
            get
            {
                // False only when the unit's cost id is zero or negative and no row was found. For
                // example, cost id 0 with no row gives false, and cost id 7 with no matching row
                // gives true.
                return !(0 >= _userUnit.unitMaster.evolution_cost_id && _unitEvolutionCost == null);
            }
        }
    }
}
