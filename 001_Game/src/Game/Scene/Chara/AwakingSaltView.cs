/*
 * Builds the views of a character's awakening board: the header with item counts and gold, the
 * board nodes, the paths between them, and the detail dialog opened from a node.
 * AwakingNodeView.Set works out each node's look from whether it is unlocked, next in line and
 * affordable. A tap opens AwakingDetailDialogView, whose Show fills a stat preview, a description
 * and the preconditions. Its resource views submit an AwakingDialogResult that the node hands to
 * its _onAwake callback. AwakingPathView hides its segments on Init and later shows or animates
 * them, and AwakingNodeTest is a text-only node with its own openability check.
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.Equipment;
using Game.Scene.UI;
using Master;
using Master.Entity;
using Network;
using Network.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Scene.Chara
{
    public class AwakingDetailDialogView : CommonNotifyDialogView
    {
        /// <summary>
        /// Returned through Submit by the resource views: open is true for both buttons, and
        /// substitution is true only for the sub-resource button, which the node passes on to its
        /// awaken callback.
        /// </summary>
        public class AwakingDialogResult : DialogResult
        {
            public bool open;
            public bool substitution;
            public AwakingDialogResult(bool open, bool substitution)
            {
                this.open = open;
                this.substitution = substitution;
            }
        }

        [SerializeField]
        private ParameterSummaryView _param;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _description;
        [SerializeField]
        private UILabel _precondition;
        [SerializeField]
        private AwakingRequireResourceView _mainResrouce;
        [SerializeField]
        private AwakingRequireResourceView _subResrouce;

        /// <summary>
        /// Used by AwakingNodeView.OnTapped for boards not yet unlocked; CreateAwaked below loads
        /// the other prefab for unlocked boards.
        /// </summary>
        public static AwakingDetailDialogView Create()
        {
            return PrefabInstantiate.Create<AwakingDetailDialogView>("Scene/Character/AwakingDetailDialog");
        }

        public static AwakingDetailDialogView CreateAwaked()
        {
            return PrefabInstantiate.Create<AwakingDetailDialogView>("Scene/Character/AwakingAwakedDialog");
        }

        /// <summary>
        /// Call once after Create or CreateAwaked, before the dialog is pushed, because it fills
        /// the labels and either wires the resource buttons or destroys them.
        /// </summary>
        public void Show(UserCharacterProxy character, AwakingBoard board, bool unlocked)
        {
            _param.SetCurrent(character);

            // The stat preview is shown only for a locked board: a new proxy built from the
            // character gets the board applied, with UNIT_EVOLUTION swapping unit_id for
            // function_param_1 and other types going through AddAwaking.
            if (!unlocked)
            {
                var updated = new UserCharacterProxy(character);
                if (board.function_type == AwakingBoardFunctionType.UNIT_EVOLUTION)
                {
                    updated.unit_id = board.function_param_1;
                }
                else
                {
                    updated.AddAwaking(board);
                }
                _param.SetUpdated(updated);
            }

            // The title comes from the word whose ref_id equals the numeric function type; if none
            // matches, the title label keeps its prefab text.
            var words = Words.GetByType(WordType.AWAKING_BOARD_FUNCTION_TYPES);
            var word = words.Find(obj => obj.ref_id == (int)board.function_type);
            if (word != null)
            {
                _title.text = word.flavor;
            }

            // Both labels are cleared first, so a function type without a branch, or a parameter
            // outside the listed cases, leaves them empty.
            _precondition.text = string.Empty;
            _description.text = string.Empty;
            if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_ENHANCE)
            {
                var autoSkillId = 0;
                var enhancedAutoSkillId = 0;
                // function_param_1 picks one of the four auto-skill slots, for example 2 reads
                // auto_skill_2_id and enhanced_auto_skill_2_id; any other value leaves both ids 0,
                // so nothing is appended.
                switch (board.function_param_1)
                {
                    case 1:
                        autoSkillId = character.master.auto_skill_1_id;
                        enhancedAutoSkillId = character.master.enhanced_auto_skill_1_id;
                        break;
                    case 2:
                        autoSkillId = character.master.auto_skill_2_id;
                        enhancedAutoSkillId = character.master.enhanced_auto_skill_2_id;
                        break;
                    case 3:
                        autoSkillId = character.master.auto_skill_3_id;
                        enhancedAutoSkillId = character.master.enhanced_auto_skill_3_id;
                        break;
                    case 4:
                        autoSkillId = character.master.auto_skill_4_id;
                        enhancedAutoSkillId = character.master.enhanced_auto_skill_4_id;
                        break;
                }
                // The text becomes the base skill's name and a newline, then the enhanced skill's
                // description; either part is skipped when its id is 0 or has no master row.
                if (0 < autoSkillId && UnitAutoSkills.GetById(autoSkillId) != null)
                {
                    _description.text += UnitAutoSkills.GetById(autoSkillId).name + "\n";
                }
                if (0 < enhancedAutoSkillId && UnitAutoSkills.GetById(enhancedAutoSkillId) != null)
                {
                    _description.text += UnitAutoSkills.GetById(enhancedAutoSkillId).description;
                }
            }
            else if (board.function_type == AwakingBoardFunctionType.SLOT_OPEN)
            {
                // function_param_1 from 1 to 6 maps to Weapon1, Weapon2, Protector1, Protector2,
                // Accessory1 and Accessory2, with "の解放" appended to the slot label.
                switch (board.function_param_1)
                {
                    case 1:
                        _description.text = EquipmentSlotType.Weapon1.GetLabel() + "の解放";
                        break;
                    case 2:
                        _description.text = EquipmentSlotType.Weapon2.GetLabel() + "の解放";
                        break;
                    case 3:
                        _description.text = EquipmentSlotType.Protector1.GetLabel() + "の解放";
                        break;
                    case 4:
                        _description.text = EquipmentSlotType.Protector2.GetLabel() + "の解放";
                        break;
                    case 5:
                        _description.text = EquipmentSlotType.Accessory1.GetLabel() + "の解放";
                        break;
                    case 6:
                        _description.text = EquipmentSlotType.Accessory2.GetLabel() + "の解放";
                        break;
                }
            }
            else if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_OPEN)
            {
                // AUTO_SKILL_OPEN shows the skill name above its description, while the two
                // numbered variants below show only the description.
                var skill = UnitAutoSkills.GetById(board.function_param_1);
                if (skill != null)
                {
                    _description.text = skill.name + "\n" + skill.description;
                }
            }
            else if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_OPEN_1)
            {
                var skill1 = UnitAutoSkills.GetById(board.function_param_1);
                if (skill1 != null)
                {
                    _description.text = skill1.description;
                }
            }
            else if (board.function_type == AwakingBoardFunctionType.AUTO_SKILL_OPEN_2)
            {
                var skill2 = UnitAutoSkills.GetById(board.function_param_1);
                if (skill2 != null)
                {
                    _description.text = skill2.description;
                }
            }
            else if (board.function_type == AwakingBoardFunctionType.UNIT_EVOLUTION)
            {
                _description.text = string.Empty;
            }

            // Preconditions and payment buttons apply only to a locked board; openable starts true
            // and any unmet condition clears it.
            if (!unlocked)
            {
                bool openable = true;
                List<string> preconditions = new List<string>();

                // The level line appears only when the required level is above 1; it is red
                // ([FF0000]) when unmet and black ([000000]) when met, e.g. requirement 30 at
                // level 25 gives a red line and openable false.
                if (1 < board.open_level_conditions)
                {
                    if (character.level < board.open_level_conditions)
                    {
                        openable = false;
                        preconditions.Add("[FF0000]Lv." + board.open_level_conditions + "以上で解放可能");
                    }
                    else
                    {
                        preconditions.Add("[000000]Lv." + board.open_level_conditions + "以上で解放可能");
                    }
                }
                var require = AwakingBoardRequires.GetByElementId(board.elements_id);
                // The rarity line is added in both branches, in black even when require_rarity is
                // 0, and in red only when a positive requirement exceeds the character's rarity.
                if (0 < require.require_rarity && character.master.rarity < require.require_rarity)
                {
                    openable = false;
                    preconditions.Add("[FF0000]レアリティ" + require.require_rarity + "以上で解放可能");
                }
                else
                {
                    preconditions.Add("[000000]レアリティ" + require.require_rarity + "以上で解放可能");
                }
                // A required element that is not yet awaked blocks opening but adds no line to the
                // list.
                if (0 < require.require_elements_id && !character.Awaked(require.require_elements_id))
                {
                    openable = false;
                }
                if (0 < require.require_awaked_count && character.awakedCount < require.require_awaked_count)
                {
                    openable = false;
                    preconditions.Add("[FF0000]全てのピースの解放が必要");
                }

                // Lines are shown in the order added: level, rarity, then the awaked-count line.
                _precondition.text = string.Join("\n", preconditions.ToArray());

                if (null != _mainResrouce)
                {
                    // The main button submits with substitution false, and the sub button below
                    // submits with it true; openable is passed so each resource view gets the
                    // result of the checks above.
                    _mainResrouce.ShowMain(board, openable, () => { Submit(new AwakingDialogResult(true, false)); });
                }

                if (null != _subResrouce)
                {
                    _subResrouce.ShowSub(board, openable, () => { Submit(new AwakingDialogResult(true, true)); });
                }
            }
            else
            {
                // An unlocked board needs no payment, so both resource views are destroyed when
                // present.
                if (null != _mainResrouce)
                {
                    UnityEngine.Object.Destroy(_mainResrouce.gameObject);
                }

                if (null != _subResrouce)
                {
                    UnityEngine.Object.Destroy(_subResrouce.gameObject);
                }
            }
        }
    }

    public class AwakingHeaderView : ContentsView
    {
        [SerializeField]
        private UILabel _characterName;
        [SerializeField]
        private Transform _rarityAnchor;
        [SerializeField]
        private Transform _roleAnchor;

        [SerializeField]
        private UILabel _soulQuantity;
        [SerializeField]
        private UITexture _soulTex;
        [SerializeField]
        private UILabel _subSoulQuantity;
        [SerializeField]
        private UITexture _subSoulTex;
        [SerializeField]
        private UILabel _itemQuantity;
        [SerializeField]
        private UITexture _itemTex;
        [SerializeField]
        private UILabel _goldQuantity;
        [SerializeField]
        private UITexture _portrait;
        [SerializeField]
        private InteractionView _detailButton;

        private UserCharacterProxy _character;
        private RarityIconView _rarity;
        private RoleIconView _role;
        private UserItemProxy _soul;
        private UserItemProxy _subSoul;
        private UserItemProxy _item;

        [SerializeField]
        private UILabel _toolTip;

        /// <summary>
        /// The detail button pushes a CharacterDetailView for the character stored by Set, and any
        /// result pops that one dialog.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _detailButton.tappedAction += (InteractionView obj) =>
            {
                var dialog = CharacterDetailView.Create();
                dialog.Initialize(_character);
                SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (DialogResult res) =>
                {
                    SingletonBehaviour<DialogStack>.instance.Pop(1);
                });
            };

            // The tooltip starts hidden; pressing the soul or substitute icon shows that item's
            // name at the icon, raised 60 local units, and releasing hides it again.
            _toolTip.gameObject.SetActive(false);

            _soulTex.GetComponent<InteractionView>().pressedAction += (InteractionView obj) =>
            {
                _toolTip.text = _soul.item.name;
                _toolTip.transform.position = obj.transform.position;
                _toolTip.transform.localPosition += Vector3.up * 60f;
                _toolTip.gameObject.SetActive(true);
            };

            _soulTex.GetComponent<InteractionView>().releasedAction += (InteractionView obj) =>
            {
                _toolTip.gameObject.SetActive(false);
            };

            _itemTex.GetComponent<InteractionView>().pressedAction += (InteractionView obj) =>
            {
                _toolTip.text = _item.item.name;
                _toolTip.transform.position = obj.transform.position;
                _toolTip.transform.localPosition += Vector3.up * 60f;
                _toolTip.gameObject.SetActive(true);
            };

            _itemTex.GetComponent<InteractionView>().releasedAction += (InteractionView obj) =>
            {
                _toolTip.gameObject.SetActive(false);
            };
        }

        /// <summary>
        /// Must run before UpdateView, since UpdateView reads _soul and _item, which only this
        /// method assigns.
        /// </summary>
        public void Set(UserCharacterProxy character)
        {
            _character = character;

            // 関連アイテム
            var subSouls = Items.GetByType(ItemType.SOUL_SUBSTITUTE);
            // Icon textures for both items are looked up by asset name in the assets of the item
            // icon bundle fetched here.
            var fetch = Singleton<AssetPool>.instance.Fetch(Item.iconAssetBundleName);

            // The soul item is the open resource of index 1 on the character's
            // recursiveAwakingBoardId1 board; if the user holds none, a zero-count proxy with that
            // item id is used.
            var soulAwakingBoard = Master.AwakingBoards.GetByAwakingBoardIdIndex(_character.recursiveAwakingBoardId1, 1);
            if (soulAwakingBoard != null)
            {
                var openResource = soulAwakingBoard.OpenResource;
                if (openResource != null)
                {
                    _soulTex.mainTexture = fetch.assets[openResource.iconAssetName] as Texture;
                    _soul = Singleton<UserDataProxy>.instance.GetUserItemProxy(openResource.id);
                    if (_soul == null)
                    {
                        _soul = new UserItemProxy(openResource.id, 0);
                    }
                }
                else
                {
                    // When the board has no open resource, or no board is found, the proxy gets id
                    // 0 and the soul texture is left unchanged.
                    _soul = new UserItemProxy(0, 0);
                }
            }
            else
            {
                _soul = new UserItemProxy(0, 0);
            }

            // The substitute is the first SOUL_SUBSTITUTE item whose param_1 or param_2 equals the
            // character's role_id, found the same way as the soul item.
            var subSoul = subSouls.Find(obj => obj.param_1 == _character.role_id || obj.param_2 == _character.role_id);
            if (subSoul != null)
            {
                _itemTex.mainTexture = fetch.assets[subSoul.iconAssetName] as Texture;
                _item = Singleton<UserDataProxy>.instance.GetUserItemProxy(subSoul.id);
                if (_item == null)
                {
                    _item = new UserItemProxy(subSoul.id, 0);
                }
            }
            else
            {
                _item = new UserItemProxy(0, 0);
            }

            _characterName.text = _character.name;
            // Rarity and role icons are created on the first Set and only updated on later calls,
            // so repeated Sets don't stack icons.
            if (null != _rarity)
            {
                _rarity.UpdateRarity(_character.master);
            }
            else
            {
                _rarity = RarityIconView.Create(_character.master, _rarityAnchor, 100, 1f, false);
            }

            if (null != _role)
            {
                _role.UpdateIcon(_character);
            }
            else
            {
                _role = RoleIconView.Create(_character.master, _roleAnchor, 200, 3f);
            }

            // The UV rect is set at once while the texture arrives in a callback, which returns
            // early if the portrait has been destroyed by then.
            _portrait.uvRect = Constants.portraitAwakeUV;
            Singleton<AssetPool>.instance.Fetch(_character.portraitAssetName, texture =>
            {
                if (null == _portrait)
                {
                    return;
                }
                _portrait.mainTexture = texture.asset as Texture;
            });

            UpdateView();
        }

        public void UpdateView()
        {
            // If no board was found above, _soul is a zero-count stand-in, so the count shows 0.
            _soulQuantity.text = _soul.userItem.num.ToString();
            // The substitute count follows the same rule as the soul count: user holdings, or 0
            // when the item is missing.
            _itemQuantity.text = _item.userItem.num.ToString();
            // Gold uses the "N0" format, e.g. 1234567 gives "1,234,567" with comma-grouping
            // cultures.
            _goldQuantity.text = Singleton<UserDataProxy>.instance.user.gold.ToString("N0");
        }
    }

    public class AwakingNodeTest : InteractionView, IInventoryIconView<AwakingNodeTest.AwakingModel>
    {
        /// <summary>
        /// Identifies one board cell by board id and element index, plus whether the user has
        /// unlocked it.
        /// </summary>
        public class AwakingModel
        {
            public int awakingBoardId;
            public int index;
            public bool unlocked;
            public AwakingModel(int awakingBoardId, int index, bool unlocked)
            {
                this.awakingBoardId = awakingBoardId;
                this.index = index;
                this.unlocked = unlocked;
            }

            /// <summary>
            /// Cached on first access: the first board in AwakingBoards.List whose awaking_board_id
            /// and elements_id both match; if none matches it stays null, and every access scans
            /// again.
            /// </summary>
            private AwakingBoard _master;
            public AwakingBoard AwakingBoard
            {
                get
                {
                    if (_master == null)
                    {
                        foreach (var key in AwakingBoards.List)
                        {
                            if (key.awaking_board_id == awakingBoardId && key.elements_id == index)
                            {
                                _master = key;
                                break;
                            }
                        }
                    }
                    return _master;
                }
            }
        }

        private AwakingModel _model;
        [SerializeField]
        private UILabel _name;
        [SerializeField]
        private UILabel _info;
        [SerializeField]
        private UISprite _bg;

        public AwakingModel model
        {
            get
            {
                return _model;
            }
        }

        public void Initialize(AwakingModel model, TaskExecutor te = null)
        {
            _model = model;
            UpdateView();
        }

        /// <summary>
        /// Openable here means locked, with gold at least open_sc and level at least
        /// open_level_conditions; items and board requirements are not checked, unlike
        /// AwakingNodeView.awakable.
        /// </summary>
        public bool Valid(UserCharacterProxy proxy)
        {
            if (_model.unlocked)
            {
                return false;
            }

            var sc = Singleton<UserDataProxy>.instance.user.gold;
            if (sc < _model.AwakingBoard.open_sc)
            {
                return false;
            }

            if (proxy.level < _model.AwakingBoard.open_level_conditions)
            {
                return false;
            }

            return true;
        }

        public void UpdateView()
        {
            var model = this.model;
            // Builds one line of raw values, e.g. label, params 2 and 0, 500 SC and level 10 give
            // "label ( 2 , 0 )500SC 10Lv".
            _name.text = model.AwakingBoard.function_type.GetLabel() + " ( " + model.AwakingBoard.function_param_1 + " , " + model.AwakingBoard.function_param_2 + " )" + model.AwakingBoard.open_sc + "SC " + model.AwakingBoard.open_level_conditions + "Lv";

            string info = string.Empty;

            // For each resource the text is name, required count and "個", then the user's count in
            // brackets, or "(0)" when the user has none; both parts join with no separator.
            var material = model.AwakingBoard.OpenResource;
            if (material != null)
            {
                info += material.name + model.AwakingBoard.open_resource_value + "個";
                var userItem = Singleton<UserDataProxy>.instance.GetUserItemProxy(material.id);
                if (userItem == null)
                {
                    info += "(0)";
                }
                else
                {
                    info += "(" + userItem.userItem.num + ")";
                }
            }

            var substitution = model.AwakingBoard.OpenSubstitutionResource;
            if (substitution != null)
            {
                info += substitution.name + model.AwakingBoard.open_substitution_resource_value + "個";
                var userItem = Singleton<UserDataProxy>.instance.GetUserItemProxy(substitution.id);
                if (userItem == null)
                {
                    info += "(0)";
                }
                else
                {
                    info += "(" + userItem.userItem.num + ")";
                }
            }

            _info.text = info;
        }

        /// <summary>
        /// Disable greys the background and Enable restores white; neither touches the labels or
        /// the model.
        /// </summary>
        public void Disable()
        {
            _bg.color = Color.gray;
        }

        public void Enable()
        {
            _bg.color = Color.white;
        }
    }

    public class AwakingNodeView : InteractionView
    {
        private UserCharacterProxy _character;
        private AwakingBoard _board;
        private bool _unlocked;
        /// <summary>
        /// Called with this node and the substitution flag when the detail dialog is submitted to
        /// open the board.
        /// </summary>
        private Action<AwakingNodeView, bool> _onAwake;

        public AwakingBoard model
        {
            get { return _board; }
        }

        [SerializeField]
        private UISprite _awakableCursor;
        [SerializeField]
        private UISprite _awakedCursor;

        [SerializeField]
        private UISprite _nodeIcon;
        /// <summary>
        /// Taken from the object name: "Node_L_3" gives "L", so the sprite becomes "&lt;function
        /// type number&gt;_L_on"; the name must contain an underscore or Split leaves no second
        /// part.
        /// </summary>
        private string _size;
        public AwakingPathView path;
        /// <summary>
        /// Set when the node is drawn as not yet reachable, so a later Set that finds it reachable
        /// plays the fade-in once and clears the flag.
        /// </summary>
        private bool _locked;

        /// <summary>
        /// Can be called again to redraw the node after the character changes; the path and _locked
        /// persist between calls.
        /// </summary>
        public void Set(UserCharacterProxy character, AwakingBoard board, bool unlocked, Action<AwakingNodeView, bool> onawake)
        {
            _size = gameObject.name.Split('_')[1];

            _character = character;
            _board = board;
            _unlocked = unlocked;
            _onAwake = onawake;

            // The path is hidden on its first Init only, and shown in full here only for unlocked
            // nodes; locked ones can animate it later through its Transit.
            if (null != path)
            {
                path.Init();
                if (unlocked)
                {
                    path.Show();
                }
            }

            // Defaults come first and each branch overrides them: unlocked gets the awaked cursor
            // and UnlitWhite, reachable gets the awakable cursor when affordable, and unreachable
            // goes grey with UnlitGrayScale.
            _awakableCursor.enabled = false;
            _nodeIcon.color = Color.black;
            _awakedCursor.enabled = _unlocked;
            _nodeIcon.spriteName = (int)_board.function_type + "_" + _size + "_on";
            if (!unlocked)
            {
                if (isNextNode)
                {
                    if (awakable)
                    {
                        _awakableCursor.enabled = true;
                    }
                    _nodeIcon.color = Color.black;
                    _nodeIcon.material = Resources.Load<Material>("UnlitWhite");

                    if (_locked)
                    {
                        // Tweens the icon colour from white (a = 1) to black (a = 0) over one
                        // second.
                        DOTween.To((float a) =>
                        {
                            _nodeIcon.color = new Color(a, a, a, 1f);
                        }, 1f, 0f, 1f);
                        _locked = false;
                    }
                }
                else
                {
                    _nodeIcon.color = Color.gray;
                    _locked = true;
                    _nodeIcon.material = Resources.Load<Material>("UnlitGrayScale");
                }
            }
            else
            {
                _nodeIcon.material = Resources.Load<Material>("UnlitWhite");
                _nodeIcon.SetDirty();
            }
        }

        /// <summary>
        /// A node is next in line unless its requirement names a positive element id the character
        /// has not yet awaked.
        /// </summary>
        private bool isNextNode
        {
            get
            {
                var require = AwakingBoardRequires.GetByElementId(_board.elements_id);
                if (0 < require.require_elements_id && !_character.Awaked(require.require_elements_id))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure returns false: gold, level, board membership,
        /// items, requirement row, rarity, required element and awaked count.
        /// </summary>
        private bool awakable
        {
            get
            {
                // ゴールド
                var sc = Singleton<UserDataProxy>.instance.user.gold;
                if (sc < _board.open_sc)
                {
                    return false;
                }

                // Lv
                if (_character.level < _board.open_level_conditions)
                {
                    return false;
                }

                // 開放
                var master = _character.master;
                var openboard = new List<int>()
                {
                    master.awaking_board_id_1,
                    master.awaking_board_id_2,
                    master.awaking_board_id_3,
                    master.awaking_board_id_4,
                    master.awaking_board_id_5,
                    master.awaking_board_id_6,
                    master.awaking_board_id_7,
                    master.awaking_board_id_8,
                    master.awaking_board_id_9,
                    master.awaking_board_id_10,
                };
                // Empty board slots are stored as 0; removing them means a board id of 0 cannot
                // match an empty slot.
                openboard.RemoveAll(obj => obj == 0);
                if (!openboard.Contains(_board.awaking_board_id))
                {
                    return false;
                }

                // アイテム
                var item = Singleton<UserDataProxy>.instance.GetUserItemProxy(_board.open_resource_id);
                // The main resource is enough on its own; only when it falls short is the
                // substitution resource checked, and then it alone must cover its own required
                // amount.
                if (item == null || item.userItem.num < _board.open_resource_value)
                {
                    var alt = Singleton<UserDataProxy>.instance.GetUserItemProxy(_board.open_substitution_resource_id);
                    if (alt == null || alt.userItem.num < _board.open_substitution_resource_value)
                    {
                        return false;
                    }
                }

                // 前提条件
                var require = AwakingBoardRequires.GetByElementId(_board.elements_id);
                // Unlike the detail dialog and isNextNode, this check treats a missing requirement
                // row as not awakable.
                if (require == null)
                {
                    return false;
                }

                // レアリティ
                if (_character.master.rarity < require.require_rarity)
                {
                    return false;
                }

                // 未開放SET
                if (0 < require.require_elements_id && !_character.Awaked(require.require_elements_id))
                {
                    return false;
                }

                // 開放済SET
                if (0 < require.require_awaked_count && _character.awakedCount < require.require_awaked_count)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The dialog prefab depends on whether the node is unlocked, and Show runs before the push
        /// so it opens filled.
        /// </summary>
        protected override void OnTapped()
        {
            AwakingDetailDialogView view;
            if (_unlocked)
            {
                view = AwakingDetailDialogView.CreateAwaked();
            }
            else
            {
                view = AwakingDetailDialogView.Create();
            }
            view.Show(_character, _board, _unlocked);

            SingletonBehaviour<DialogStack>.instance.PushInstance(
                view,
                (obj) =>
                {
                    // Only an AwakingDialogResult with open set triggers the awaken callback; any
                    // result, including a cancel, pops one dialog.
                    if (obj is AwakingDetailDialogView.AwakingDialogResult)
                    {
                        var result = (AwakingDetailDialogView.AwakingDialogResult)obj;
                        if (result.open)
                        {
                            _onAwake(this, result.substitution);
                        }
                    }

                    SingletonBehaviour<DialogStack>.instance.Pop(1);
                }
            );
        }

        /// <summary>
        /// Coroutine that plays the awaken effect: after 0.25 s the icon fades from white to black
        /// over one second, and after another 0.25 s the cursors swap.
        /// </summary>
        public IEnumerator Transit()
        {
            yield return new WaitForSeconds(0.25f);
            DOTween.To((float a) =>
            {
                _nodeIcon.color = new Color(a, a, a, 1f);
            }, 1f, 0f, 1f);

            yield return new WaitForSeconds(0.25f);
            _awakableCursor.enabled = false;
            _awakedCursor.enabled = true;
            // The awaked cursor starts clear and is tweened from transparent white (a = 0) to
            // opaque black (a = 1) while its TweenScale runs; the coroutine ends without waiting
            // for these tweens.
            _awakedCursor.color = Color.clear;
            _awakedCursor.GetComponent<TweenScale>().enabled = true;
            DOTween.To((float a) =>
            {
                _awakedCursor.color = new Color(1f - a, 1f - a, 1f - a, a);
            }, 0f, 1f, 1f);
        }
    }

    public class AwakingPathView : MonoBehaviour
    {
        [SerializeField]
        private List<UISprite> _path;
        [SerializeField]
        private List<UISprite> _dot;
        /// <summary>
        /// Each segment's height as captured by the first Init; null means Init has not yet run,
        /// and Show, SetLength and Transit all index into it.
        /// </summary>
        private List<int> _defaultLength;

        /// <summary>
        /// Replaces the segment lists; if Init already ran, the heights it stored still belong to
        /// the old lists.
        /// </summary>
        public void Set(List<UISprite> path, List<UISprite> dot)
        {
            _path = path;
            _dot = dot;
        }

        public void Init()
        {
            // The guard keeps a second Init from recording the zero heights set below as the
            // defaults.
            if (_defaultLength != null)
            {
                return;
            }

            _defaultLength = new List<int>();
            foreach (var path in _path)
            {
                _defaultLength.Add(path.height);
                path.height = 0;

                path.transform.localScale = new Vector3(1f, 0f, 1f);
            }
            foreach (var dot in _dot)
            {
                dot.enabled = false;
            }
        }
        /// <summary>
        /// Restores every segment to its stored height and full scale and shows all dots, with no
        /// animation.
        /// </summary>
        public void Show()
        {
            for (var i = 0; i < _defaultLength.Count; ++i)
            {
                _path[i].transform.localScale = Vector3.one;
                _path[i].height = _defaultLength[i];
            }
            foreach (var dot in _dot)
            {
                dot.enabled = true;
            }
        }

        /// <summary>
        /// length01 is the filled fraction of one segment; its dot is hidden first and shown again
        /// only at 1, e.g. a default of 120 and 0.5 give height 60.
        /// </summary>
        private void SetLength(int index, float length01)
        {
            if (index < _dot.Count)
            {
                _dot[index].enabled = false;
            }
            // At zero, the segment is collapsed by scaling Y to 0 rather than by height, matching
            // the state Init leaves it in.
            if (length01 <= 0f)
            {
                _path[index].transform.localScale = new Vector3(1f, 0f, 1f);
            }
            else
            {
                _path[index].transform.localScale = Vector3.one;
                _path[index].height = (int)(_defaultLength[index] * length01);
                if (index < _dot.Count && 1f <= length01)
                {
                    _dot[index].enabled = true;
                }
            }
        }

        /// <summary>
        /// Tweens a value from 0 to the segment count at linear speed, so segments fill one after
        /// another; e.g. 1.4 leaves segment 0 full and segment 1 at 0.4.
        /// </summary>
        public IEnumerator Transit(float duration = 0.25f)
        {
            bool complete = false;
            DOTween.To(
                (pNewValue) =>
                {
                    // Only segments below the current value are touched; later ones keep whatever
                    // state Init left them in.
                    for (var i = 0; i < pNewValue; ++i)
                    {
                        SetLength(i, Mathf.Clamp01(pNewValue - i));
                    }
                },
                0f, _path.Count, duration)
            .OnComplete(() =>
            {
                complete = true;
            })
            .SetEase(Ease.Linear);

            // Waits for OnComplete, so a caller that yields on this coroutine resumes only after
            // the last segment is full.
            while (!complete)
            {
                yield return null;
            }
        }
    }
}
