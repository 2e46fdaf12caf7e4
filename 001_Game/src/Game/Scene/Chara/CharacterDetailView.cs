/*
 * Character detail dialog. PrepareAsset downloads the unit's assets while UI input is off, Create
 * instantiates the prefab from Resources, and Initialize fills the header, stats, equipment slots
 * and skill banners from a UserCharacterProxy. Initialize then asks ContentsManager to build the
 * 3D actor, which arrives later through a callback. Once the actor is built it is ticked by a
 * TaskExecutor that Update drives, and it is shown through _actorTexture. Dragging the actor
 * texture rotates the actor's anchor and tapping it cycles motions, while the zoom and back
 * buttons (and OnBack) switch between layouts. OnPop removes the model and OnDestroy releases the
 * actor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.Equipment;
using Game.Studio;
using UnityEngine;

namespace Game.Scene.Chara
{
    /// <summary>
    /// キャラクター詳細ダイアログ
    /// </summary>
    public class CharacterDetailView : Engine.Platforms.Unity.NGUI.Dialog.CommonNotifyDialogView
    {
        //==============================
        // Inspector
        //==============================
        [SerializeField]
        Engine.Platforms.Unity.NGUI.InteractionView _zoomButton;

        [Header("Header")]
        [SerializeField]
        UILabel _characterName;
        [SerializeField]
        UIWidget _rarityIconAnchor;

        [SerializeField]
        UIWidget _roleIcon;

        [Header("Actor")]
        [SerializeField]
        Transform _actorAnchor;
        [SerializeField]
        Game.Scene.UI.UI3DModelPresenter _actorTexture;

        [Header("Status")]
        [SerializeField]
        UILabel _lv;
        [SerializeField]
        Game.Scene.UI.MultiSliderBar _expGauge;
        [SerializeField]
        UILabel _hpValue;
        [SerializeField]
        UILabel _atkValue;
        [SerializeField]
        UILabel _defValue;
        [SerializeField]
        UILabel _resValue;
        [SerializeField]
        UILabel _agiValue;
        [SerializeField]
        UILabel _movValue;
        [SerializeField]
        UILabel _mpInitialValue;
        [SerializeField]
        UILabel _mpMaxValue;
        [SerializeField]
        UILabel _moveTypeValue;
        [SerializeField]
        UILabel _genderValue;
        [SerializeField]
        UILabel _affinityValue;
        [SerializeField]
        UILabel _typeValue;

        [Header("Equip")]
        [SerializeField]
        UIWidget _weapon1;
        [SerializeField]
        UIWidget _weapon2;
        [SerializeField]
        UIWidget _protector1;
        [SerializeField]
        UIWidget _protector2;
        [SerializeField]
        UIWidget _accessory1;
        [SerializeField]
        UIWidget _accessory2;
        [SerializeField]
        UISprite _weapon1Lock;
        [SerializeField]
        UISprite _weapon2Lock;
        [SerializeField]
        UISprite _protector1Lock;
        [SerializeField]
        UISprite _protector2Lock;
        [SerializeField]
        UISprite _accessory1Lock;
        [SerializeField]
        UISprite _accessory2Lock;


        [Header("Skill")]
        [SerializeField]
        CharacterDetailActiveSkillBannerView _skill1;
        [SerializeField]
        CharacterDetailActiveSkillBannerView _skill2;

        [SerializeField]
        CharacterDetailAutoSkillBannerView _autoSkill1;
        [SerializeField]
        CharacterDetailAutoSkillBannerView _autoSkill2;
        [SerializeField]
        CharacterDetailAutoSkillBannerView _autoSkill3;
        [SerializeField]
        CharacterDetailAutoSkillBannerView _autoSkill4;

        [SerializeField]
        Engine.Platforms.Unity.NGUI.SomehowScrollView _skillScroll;

        [Header("Detail")]
        [SerializeField]
        GameObject _detail;

        [SerializeField]
        Engine.Platforms.Unity.NGUI.InteractionView _backBtn;
        [SerializeField]
        Engine.Platforms.Unity.NGUI.InteractionView _actorTex;

        [Header("Tooltop")]
        [SerializeField]
        UnitSkillTooltipView _tooltip;

        //==============================
        // Member
        //==============================
        Game.Model.Proxy.UserCharacterProxy _model;
        /// <summary>
        /// Stays null until the BuildActor callback delivers an actor. OnDestroy checks it before
        /// releasing anything.
        /// </summary>
        Game.Studio.Actor _actor;
        /// <summary>
        /// Created in Initialize; Update does nothing until this is set.
        /// </summary>
        Engine.Common.TaskExecutor _te;

        /// <summary>
        /// True while the zoomed layout is shown. OnBack reads it to decide between leaving zoom
        /// and closing the dialog.
        /// </summary>
        bool _zoomed = false;

        /// <summary>
        /// Order in which taps cycle through motions. Indexes 0 and 1 (STAND, WALK) hide the weapon
        /// and the rest show it.
        /// </summary>
        Game.Studio.ActorMotion[] _anim = new ActorMotion[] { ActorMotion.STAND, ActorMotion.WALK, ActorMotion.IDLE, ActorMotion.RUN, ActorMotion.ATTACK };
        /// <summary>
        /// Index 2 is the IDLE entry in _anim, which is the motion the actor starts in once built.
        /// </summary>
        int _animItr = 2; // IDLEからスタートなので

        //==============================
        // Method (public/protected)
        //==============================
        public static CharacterDetailView Create()
        {
            // The loaded prefab itself is left unchanged; callers get a fresh instance.
            var res = Resources.Load<CharacterDetailView>("Scene/UI/CharacterDetail");
            var view = GameObject.Instantiate<CharacterDetailView>(res);
            return view;
        }

        public static System.Collections.IEnumerator PrepareAsset(Master.Entity.Unit unit)
        {
            // Input is switched back on only after the download yield returns, so the coroutine
            // has to run to the end for the UI to respond again.
            UICameraSet.EnableUI(false);

            var asset_names = new List<string>();

            // Unit
            var unitAsset = new Game.Studio.UnitAssetDescripter(unit);
            // Collects every asset name the unit's descriptor lists.
            asset_names.AddRange(unitAsset.ReferencedAssetNameList());

            // Waits for all of these downloads before input is restored.
            yield return DownloadView.Download(asset_names);

            // ここから入力を受け付ける
            UICameraSet.EnableUI(true);
        }

        public void Initialize(Game.Model.Proxy.UserCharacterProxy user_character_proxy)
        {
            // Task
            _te = new Engine.Common.TaskExecutor();

            _model = user_character_proxy;

            _characterName.text = _model.name;

            Game.Scene.UI.RarityIconView.Create(_model.master, _rarityIconAnchor.transform, _rarityIconAnchor.depth, 1f, false);

            Game.Scene.UI.RoleIconView.Create(_model.master, _roleIcon.transform, _roleIcon.depth, 3);

            // For example, level 12 of a maximum 50 shows "12/50".
            _lv.text = _model.level.ToString() + "/" + _model.max_level.ToString();

            _expGauge.Init();
            // The float cast avoids integer division. For example, exp 150 out of 600 gives a
            // gauge value of 0.25.
            _expGauge.SetCurrent((float)_model.exp / _model.currentLevelRequireExp);
            // Below the maximum level the gauge shows the exp still needed, so 600 − 150 shows
            // "あと450". At the maximum it shows "Max".
            if (_model.level < _model.max_level)
            {
                _expGauge.SetText("あと" + (_model.currentLevelRequireExp - _model.exp).ToString("N0"));
            }
            else
            {
                _expGauge.SetText("Max");
            }

            _hpValue.text = _model.hp.ToString();
            _atkValue.text = _model.strength.ToString();
            _defValue.text = _model.defence.ToString();
            _resValue.text = _model.magicalDefence.ToString();
            _agiValue.text = _model.agility.ToString();
            _movValue.text = _model.movementValue.ToString();
            _moveTypeValue.text = _model.moveType.GetLabel();
            _mpInitialValue.text = _model.mp_initial.ToString();
            _mpMaxValue.text = _model.mp_max.ToString();
            _genderValue.text = _model.master.Sex.name;
            _affinityValue.text = _model.master.Type.name;
            _typeValue.text = _model.typeString;

            _zoomButton.tappedAction += _zoomButton_TappedAction;
            _backBtn.tappedAction += _backButton_TappedAction;
            _actorTex.dragAction += _actorTex_DragAction;
            _actorTex.tappedAction += _actorTex_TappedAction;

            // A slot value below 0 keeps the lock sprite visible. A value of 0 hides the lock but
            // leaves the slot empty. A positive value also creates a small icon for that user
            // equipment and places it at the anchor. For example, -1 stays locked, 0 is empty and
            // 42 shows equipment 42.
            Action<long, UISprite, long, UIWidget> equipment_set_up = (user_unit_equipment_val, lock_spr, user_euipment_id, anchor) =>
            {
                if (0 <= user_unit_equipment_val)
                {
                    lock_spr.enabled = false;

                    if (0 < user_unit_equipment_val)
                    {
                        var icon_view = UserEquipmentIconView.CreateSmall();
                        var user_equipment = Engine.Common.Singleton<UserDataProxy>.instance.GetUserEquipment(user_euipment_id);
                        icon_view.Initialize(user_equipment, null);
                        icon_view.transform.ResetTo(anchor);
                    }
                }
            };

            // The same slot value is passed twice, once as the state flag and once as the user
            // equipment id.
            equipment_set_up(_model.userUnitEquipment.weapon1, _weapon1Lock, _model.userUnitEquipment.weapon1, _weapon1);
            equipment_set_up(_model.userUnitEquipment.weapon2, _weapon2Lock, _model.userUnitEquipment.weapon2, _weapon2); 
            equipment_set_up(_model.userUnitEquipment.protector1, _protector1Lock, _model.userUnitEquipment.protector1, _protector1);
            equipment_set_up(_model.userUnitEquipment.protector2, _protector2Lock, _model.userUnitEquipment.protector2, _protector2);
            equipment_set_up(_model.userUnitEquipment.accessory1, _accessory1Lock, _model.userUnitEquipment.accessory1, _accessory1);
            equipment_set_up(_model.userUnitEquipment.accessory2, _accessory2Lock, _model.userUnitEquipment.accessory2, _accessory2);

            // Activeスキル登録
            _skillScroll.releasedAction += _tooltip.Hide;
            // A skill counts only if it is present and its id is positive. Otherwise the banner is
            // detached before Destroy, because Destroy takes effect only at the end of the frame
            // and the banner must already be gone when _skillScroll.Initialize runs below. The
            // same pattern repeats for every skill slot.
            if (_model.activeSkill1 != null && 0 < _model.activeSkill1.id)
            {
                _skill1.Initialize(_model.activeSkill1);
                _skill1.pressedAction += (obj) =>
                {
                    // Pressing a banner fills the tooltip with that banner's skill.
                    _tooltip.Initialize(_model.activeSkill1);
                };
                // Passes the banner's input on to the scroll view.
                _skill1.inputTransfer = _skillScroll;
            }
            else
            {
                _skill1.transform.parent = null;
                GameObject.Destroy(_skill1.gameObject);
            }

            if (_model.activeSkill2 != null && 0 < _model.activeSkill2.id)
            {
                _skill2.Initialize(_model.activeSkill2);
                _skill2.pressedAction += (obj) =>
                {
                    _tooltip.Initialize(_model.activeSkill2);
                };
                _skill2.inputTransfer = _skillScroll;
            }
            else
            {
                _skill2.transform.parent = null;
                GameObject.Destroy(_skill2.gameObject);
            }

            // Autoスキル登録
            if (_model.autoSkill1 != null && 0 < _model.autoSkill1.id)
            {
                _autoSkill1.Initialize(_model.autoSkill1);
                _autoSkill1.pressedAction += (obj) =>
                {
                    _tooltip.Initialize(_model.autoSkill1);
                };
                _autoSkill1.inputTransfer = _skillScroll;
            }
            else
            {
                _autoSkill1.transform.parent = null;
                GameObject.Destroy(_autoSkill1.gameObject);
            }

            if (_model.autoSkill2 != null && 0 < _model.autoSkill2.id)
            {
                _autoSkill2.Initialize(_model.autoSkill2);
                _autoSkill2.pressedAction += (obj) =>
                {
                    _tooltip.Initialize(_model.autoSkill2);
                };
                _autoSkill2.inputTransfer = _skillScroll;
            }
            else
            {
                _autoSkill2.transform.parent = null;
                GameObject.Destroy(_autoSkill2.gameObject);
            }

            if (_model.autoSkill3 != null && 0 < _model.autoSkill3.id)
            {
                _autoSkill3.Initialize(_model.autoSkill3);
                _autoSkill3.pressedAction += (obj) =>
                {
                    _tooltip.Initialize(_model.autoSkill3);
                };
                _autoSkill3.inputTransfer = _skillScroll;
            }
            else
            {
                _autoSkill3.transform.parent = null;
                GameObject.Destroy(_autoSkill3.gameObject);
            }

            if (_model.autoSkill4 != null && 0 < _model.autoSkill4.id)
            {
                _autoSkill4.Initialize(_model.autoSkill4);
                _autoSkill4.pressedAction += (obj) =>
                {
                    _tooltip.Initialize(_model.autoSkill4);
                };
                _autoSkill4.inputTransfer = _skillScroll;
            }
            else
            {
                _autoSkill4.transform.parent = null;
                GameObject.Destroy(_autoSkill4.gameObject);
            }
            // Runs only after every unused banner has been detached, so it sees just the remaining
            // banners.
            _skillScroll.Initialize();

            // アクター
            Singleton<ContentsManager>.instance.BuildActor(_model.modelName, delegate (Actor obj) {
                // Unity's == null is true for a destroyed MonoBehaviour, so this condition catches
                // the dialog closing while the actor was still being built.
                if (this == null)
                {
                    // HACK: Actorをリリースするとキャンセルがかかる
                    // Actor生成時にViewがいなくなったら何もしない
                    Singleton<ContentsManager>.instance.Release(obj);
                    return;
                }

                // キャンセルが来ている可能性
                if (obj == null)
                    return;

                _actor = obj;

                _actor.gameObject.SetActive(true);
                _actor.transform.ResetTo(_actorAnchor);
                // Starts IDLE, which matches the starting _animItr of 2.
                _actor.Motion(ActorMotion.IDLE, true, 0f, 0f, null, 1, true);
                _actor.Show();
                // Registering the actor lets Update's Execute tick it every frame. OnDestroy
                // removes it again.
                _te.AddTask(_actor);

                // レイヤーを変更しておく
                Transform[] transforms = _actor.gameObject.GetComponentsInChildren<Transform>();
                foreach (var trans in transforms)
                {
                    // Every child transform is given this view's layer. OnDestroy later sets them
                    // back to layer 0.
                    trans.gameObject.layer = this.gameObject.layer;
                }

                // アクターのRenderTextureを用意
                _actorTexture.Init(0.6f);

                // アクターをセットアップ
                _actorTexture.SetModel(_actor, Constants.viewTransitDuration);
            });
        }

        public override IEnumerator OnPop()
        {
            // Removes the actor from the render texture when the dialog is popped.
            _actorTexture.RemoveModel(_actor);

            yield break;
        }

        public override void OnBack()
        {
            // While zoomed, the back action leaves zoom instead of closing the dialog.
            if (_zoomed)
            {
                _backButton_TappedAction(null);
            }
            else
            {
                base.OnBack();
            }
        }

        private void _zoomButton_TappedAction(InteractionView obj)
        {
            _zoomed = true;
            _detail.SetActive(false);
            _backBtn.SetActive(true);
            this.submitVisible = false;

            // The zoomed position comes from _actorTexture's position. For example, (100, 40, 0)
            // becomes (-200, -60, 0), and the scale becomes 1.5.
            _actorTex.transform.localPosition = new Vector3(_actorTexture.transform.localPosition.x * -2f, _actorTexture.transform.localPosition.y * -1.5f, _actorTexture.transform.localPosition.z);
            _actorTex.transform.localScale = Vector3.one * 1.5f;
        }

        private void _backButton_TappedAction(InteractionView obj)
        {
            _zoomed = false;
            _detail.SetActive(true);
            _backBtn.SetActive(false);
            this.submitVisible = true;

            // Restores the unzoomed position at the origin and a scale of 1.
            _actorTex.transform.localPosition = Vector3.zero;
            _actorTex.transform.localScale = Vector3.one * 1f;
        }

        private void _actorTex_DragAction(InteractionView arg1, Vector2 arg2)
        {
            Vector3 worldEulerRotation = _actorAnchor.transform.localRotation.eulerAngles;
            // A horizontal drag turns the anchor around y, one degree per 3 units. Dragging 90
            // units right subtracts 30 degrees.
            worldEulerRotation.y -= (arg2.x / 3f);

            _actorAnchor.transform.localRotation = Quaternion.Euler(worldEulerRotation);
        }

        private void _actorTex_TappedAction(InteractionView obj)
        {
            // Moves to the next motion the actor has, wrapping past the end. For example, from
            // IDLE (2) it tries RUN (3), then ATTACK (4), then index 0.
            int nextItr = _animItr + 1;
            if (_anim.Length <= nextItr)
                nextItr = 0;

            while (!_actor.HasMotion(_anim[nextItr]))
            {
                nextItr++;
                if (_anim.Length <= nextItr)
                    nextItr = 0;

                // Every other motion was checked and none exists, so the current motion stays.
                if (nextItr == _animItr)
                    return;
            }

            _animItr = nextItr;

            Debug.Log("play motion " + _anim[nextItr]);

            // 武器表示切り替え
            if (_animItr < 2) // STAND or WALK
            {
                _actor.Weapon(show: false);

            }
            else
            {
                _actor.Weapon(show: true);

            }

            // The callback passed to Motion switches the actor back to IDLE.
            _actor.Motion(_anim[_animItr], true, 0f, 0f, delegate { _actor.Motion(ActorMotion.IDLE, true, 0f, 0f, null, 1, false); }, 1, false);
        }


        private void Update()
        {
            // Update does nothing until Initialize has created _te.
            if (_te != null)
            {
                _te.Execute();
            }
        }

        private void OnDestroy()
        {
            // Runs only if the actor was built. The actor is removed from the executor, hidden,
            // detached and released, then its layers are reset to 0 and ContentsManager is
            // disposed.
            if (_actor != null)
            {
                _te.RemoveTask(_actor);
                _actor.Hide();
                _actor.transform.parent = null;
                Singleton<ContentsManager>.instance.Release(_actor);

                // レイヤーを元に戻す
                Transform[] transforms = _actor.gameObject.GetComponentsInChildren<Transform>();
                foreach (var trans in transforms)
                {
                    trans.gameObject.layer = 0;
                }

                Singleton<ContentsManager>.instance.Dispose();
            }
        }
    }
}
