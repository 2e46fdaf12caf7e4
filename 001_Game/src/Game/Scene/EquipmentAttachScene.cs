/*
 * Drives a screen where the player picks a character, then a slot, then an owned item to put in
 * that slot, take out of it or swap. Control runs ShowUnitList, then OnSelectUnit (downloads the
 * character's assets), then ShowBase, then ShowEquipmentList (called back by the slot summary with
 * the chosen slot), then OnTapUserEquipment, and finally AttachSubmit, which sends one of three
 * requests and on success returns to ShowBase. _userUnitId, _userCharacterProxy and
 * _userUnitEquipment hold the chosen character, while _attachingUserEquipment and _attachingSlot
 * carry the pending choice from the tap to the submit. List handlers and the hide transitions in
 * OnLeave run on the TaskExecutor made in OnPrepare and pumped every frame by Update, so it must
 * exist before OnArrive calls ShowUnitList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Chara;
using Game.Scene.Equipment;
using Game.Scene.UI;
using Game.Studio;
using Master.Entity;
using Network.Api;
using UnityEngine;
using Object = UnityEngine.Object;
using UserEquipment = Network.Api.UserEquipment;

namespace Game.Scene
{
    public class EquipmentAttachScene : SceneTree.SceneObject
    {
        // 装着キャラリスト
        private SelectListView _unitSelect;
        /// <summary>
        /// Built once in OnLoad; its Init is called again each time ShowUnitList runs, which
        /// refills the character list.
        /// </summary>
        private SelectListViewHandler<UserCharacterProxy, CharacterIconCell> _unitSelectHandler;


        [SerializeField]
        private AttachEquipmentView _attachEquipment;
        [SerializeField]
        private ParameterSummaryView _unitParameter;
        [SerializeField]
        private ContentsView _unitParameterContentsView;
        [SerializeField]
        private SelectListView _equipmentSelect;
        /// <summary>
        /// Not serialized: ShowEquipmentList replaces it with a new handler each time a slot is
        /// chosen.
        /// </summary>
        private SelectListViewHandler<UserEquipment, EquipmentAttachIconCell> _equipmentSelectHandler;
        [SerializeField]
        private UserEquipmentSummaryView _detouchEquipment;
        [SerializeField]
        private ContentsView _detouchEquipmentContentsView;
        [SerializeField]
        private UserUnitEquipmentSummaryView _userUnitEquipmentSummary;

        /// <summary>
        /// Stays null until OnPrepare, which is why Update checks it before pumping.
        /// </summary>
        private TaskExecutor _te;
        /// <summary>
        /// Set when a character cell is chosen; ShowBase looks up the proxy and the slot data again
        /// from this id each time it runs.
        /// </summary>
        private long _userUnitId;
        private UserCharacterProxy _userCharacterProxy;
        private UserUnitEquipment _userUnitEquipment;
        /// <summary>
        /// Null means the leading empty entry was tapped, which AttachSubmit turns into an
        /// EquipOffRequest instead of an equip or swap.
        /// </summary>
        private UserEquipment _attachingUserEquipment;
        private EquipmentSlotType _attachingSlot;

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            _te = new TaskExecutor();

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            // The character list view is created at runtime under this transform rather than
            // assigned in the inspector like the other views.
            _unitSelect = SelectListView.Create(transform);
            _unitSelectHandler = new SelectListViewHandler<UserCharacterProxy, CharacterIconCell>(_unitSelect);
            _unitSelectHandler.SetTitle("装備着用キャラ選択");
            // The handler calls the lambda, so the counter shows the current number of user units
            // each time it reads it.
            _unitSelectHandler.SetCounterFunc(
                () => { return Singleton<UserDataProxy>.instance.userUnits.Length; }
            );
            _unitSelectHandler.SetCellSourceInstance(CharacterIconCell.Create(gameObject));
            _unitSelectHandler.SetSort(CharacterSortDialogView.GetPrefab(),"equipm_unit");
            _unitSelectHandler.SetPadding(new UnityEngine.Vector2(10, 15));

            // Each of the six views that OnLeave later hides with HideTransition is prepared here.
            _unitSelect.PrepareTransition();
            _attachEquipment.PrepareTransition();
            _unitParameterContentsView.PrepareTransition();
            _equipmentSelect.PrepareTransition();
            _detouchEquipmentContentsView.PrepareTransition();
            _userUnitEquipmentSummary.PrepareTransition();

            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Show("装備着用");
            FirstViewTutorialButtonView.Show("equipment_attach");

            ShowUnitList();

            yield break;
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.Hide();
            FirstViewTutorialButtonView.Hide();

            // All six hide transitions run in parallel on _te; the loop only ends once the
            // parallel task leaves Execute, which needs Update to keep pumping _te.
            var pe = new ParallelExecutableTask();

            pe.AddTask(new CoroutineTask(_unitSelect.HideTransition()));
            pe.AddTask(new CoroutineTask(_attachEquipment.HideTransition()));
            pe.AddTask(new CoroutineTask(_unitParameterContentsView.HideTransition()));
            pe.AddTask(new CoroutineTask(_equipmentSelect.HideTransition()));
            pe.AddTask(new CoroutineTask(_detouchEquipmentContentsView.HideTransition()));
            pe.AddTask(new CoroutineTask(_userUnitEquipmentSummary.HideTransition()));

            _te.AddTask(pe);
            while (pe.status == TaskStatus.Execute)
            {
                yield return null;
            }
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        public override void OnBack()
        {
            // Open dialogs are wiped first so none stays on screen after going back.
            SingletonBehaviour<DialogStack>.instance.Wipe();
            SceneBackButtonView.Back();
        }

        void Update()
        {
            if (_te != null)
            {
                _te.Execute();
            }
        }

        void ShowUnitList()
        {
            // At the character list stage, back leaves the scene by the relative path; ShowBase
            // later replaces this with a delegate that returns here.
            SceneBackButtonView.SetBack("../");
            // Ids of units placed in any deck are gathered so their cells can be marked through
            // SetEmbedded; duplicate ids do not affect the Contains check.
            var user_unit_ids = new List<long>();
            foreach (var user_deck in Singleton<UserDataProxy>.instance.userDecks)
            {
                user_unit_ids.AddRange(user_deck.user_unit_ids);
            }
            var users = Singleton<UserDataProxy>.instance.GetUserCharacterProxyList();
            // The first lambda sets up each cell (long tap opens the character detail, deck
            // marker); the second runs when a cell is chosen.
            _unitSelectHandler.Init(_te, users, obj =>
            {
                obj.longTappedAction += (InteractionView view) =>
                {
                    obj.ShowCharacterDetailView();
                };
                obj.SetEmbedded(user_unit_ids.Contains(obj.model.userUnitId));
            }, obj =>
            {
                // The list is hidden and the id is stored before the coroutine starts, since
                // ShowBase reads _userUnitId once the download finishes.
                _unitSelect.Hide();
                _userUnitId = obj.model.userUnitId;
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1f);
                StartCoroutine(this.OnSelectUnit(obj.model.master));
            }).OnPressAction((arg1, arg2) =>
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f);
            });
            _unitSelect.Show();
        }

        IEnumerator OnSelectUnit(Unit unit)
        {
            var descripter = new UnitAssetDescripter(unit);
            // Waits for every asset the unit's descriptor references; if the installer reports an
            // error, OnError is called and ShowBase is not reached.
            yield return DownloadView.Download(descripter.ReferencedAssetNameList());
            if (AssetInstaller.instance.error)
            {
                AssetInstaller.instance.OnError();
                yield break;
            }

            ShowBase();
        }

        void ShowBase()
        {
            // Both are looked up again on every call, so coming back here after a request shows
            // the data as UserDataProxy now holds it.
            _userCharacterProxy = Singleton<UserDataProxy>.instance.GetUserCharacterProxy(_userUnitId);
            _userUnitEquipment = Singleton<UserDataProxy>.instance.GetUserUnitEquipment(_userCharacterProxy.userUnitId);

            _userUnitEquipmentSummary.EnableCursor();
            // ShowEquipmentList is the callback the summary invokes with the slot the player
            // picks.
            _userUnitEquipmentSummary.Initialize(_userUnitEquipment, ShowEquipmentList);
            _userUnitEquipmentSummary.Show();


            _unitParameter.SetCurrent(_userCharacterProxy);
            // Drops any preview left from an earlier tap so only the current stats are shown.
            _unitParameter.ClearUpdated();
            _unitParameterContentsView.Show();

            _equipmentSelect.Show();

            // Hides the confirmation panels that OnTapUserEquipment may have opened, since back
            // from there lands here.
            _attachEquipment.Hide();
            _detouchEquipmentContentsView.Hide();

            // Back from this stage hides the three panels and rebuilds the character list.
            SceneBackButtonView.SetBack(() =>
            {
                _userUnitEquipmentSummary.Hide();
                _unitParameterContentsView.Hide();
                _equipmentSelect.Hide();
                ShowUnitList();
            });
        }

        void ShowEquipmentList(EquipmentSlotType equipment_slot_type)
        {
            // The list is copied so the RemoveAll calls below only shrink the copy.
            var equipments = new List<UserEquipment>(Singleton<UserDataProxy>.instance.userEquipment);

            //   カテゴリに該当しないものを除外
            equipments.RemoveAll((obj) => {
                // Keeps only items whose category fits the chosen slot.
                return !equipment_slot_type.SlotMatch(obj.Equipment.category);
            });
            {
                int unitId = _userCharacterProxy.unit_id;
                var unit = _userCharacterProxy.master;
                int unit_variation = unit.variation;
                // Items with variation 0 stay for any unit; any other item stays only when its
                // variation equals the unit's. For a unit of variation 2: item 0 kept, item 2
                // kept, item 3 removed.
                equipments.RemoveAll((UserEquipment obj)=>{
                  if(obj.Equipment.variation==0){return false;}
                  if(unit_variation==obj.Equipment.variation)
                  {
                    return false;
                  }

                  return true;
                });
            }
            // 装着されているものを除外
            if (_userCharacterProxy.Equipped(equipment_slot_type))
            {
                var eq = _userCharacterProxy.equipDict[equipment_slot_type];
                equipments.RemoveAll((obj) => {
                    return obj.user_equipment_id == eq.user_equipment_id;
                });
            }

            // The null entry at index 0 is the choice for taking out the current item; tapping it
            // reaches OnTapUserEquipment with null.
            equipments.Insert(0, null);

            _equipmentSelectHandler = new SelectListViewHandler<UserEquipment, EquipmentAttachIconCell>(_equipmentSelect);
            _equipmentSelectHandler.emptyText = "装備を所持していません";
            _equipmentSelectHandler.SetSort(EquipmentSortDialogView.Prefab(),"attach");
            // The counter shows all owned equipment against equipment_max, not the length of the
            // filtered list.
            _equipmentSelectHandler.SetCounterFunc(
                () => { return Singleton<UserDataProxy>.instance.userEquipment.Length; },
                () => { return Singleton<UserDataProxy>.instance.user.equipment_max; }
            );
            _equipmentSelectHandler.Init(_te, equipments, obj =>
            {
                obj.longTappedAction += (InteractionView view) =>
                {
                    obj.ShowDetail();
                };
            }, obj =>
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1f);
                OnTapUserEquipment(obj.model, equipment_slot_type);
            }).OnPressAction((arg1, arg2) =>
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f);
            });
        }

        void OnTapUserEquipment(UserEquipment user_equipment, EquipmentSlotType equipment_slot_type)
        {
            // Saved for AttachSubmit, which only runs later when the confirm panel calls
            // OnAttachSubmit.
            _attachingUserEquipment = user_equipment;
            _attachingSlot = equipment_slot_type;

            // A copy with the slot emptied is used as the preview, so the parameter view can
            // compare it with the unchanged current proxy.
            var updated_user_character_proxy = new UserCharacterProxy(_userCharacterProxy);
            updated_user_character_proxy.RemoveEquip(equipment_slot_type);
            _unitParameter.SetUpdated(updated_user_character_proxy);

            if (user_equipment == null)
            {
                // If the slot holds nothing (equipment_id <= 0), the tap on the empty entry does
                // nothing and the list stays on screen.
                var detouch_user_equipment_id = _userUnitEquipment.SlotUserEquipmentId(equipment_slot_type);
                var detouch_user_equipment = Singleton<UserDataProxy>.instance.GetUserEquipment(detouch_user_equipment_id);

                if (detouch_user_equipment.equipment_id <= 0)
                {
                    return;
                }

                _equipmentSelect.Hide();
                _attachEquipment.Show();
                // The outgoing item is shown in the attach panel with the removal alert;
                // confirming calls OnAttachSubmit.
                _attachEquipment.Initialize(detouch_user_equipment, OnAttachSubmit);
                _attachEquipment.DetouchAlert();
                updated_user_character_proxy.RemoveEquip(equipment_slot_type);
                _unitParameter.SetUpdated(updated_user_character_proxy);

                _userUnitEquipmentSummary.DisableCursor();

                // Back returns to ShowBase, which hides these panels and clears the preview.
                SceneBackButtonView.SetBack(ShowBase);
                return;
            }

            SceneBackButtonView.SetBack(ShowBase);
            _equipmentSelect.Hide();

            // The preview now holds the tapped item in the slot.
            updated_user_character_proxy.AddEquip(equipment_slot_type, EquipmentProxy.CreateByUserEquipment(user_equipment));

            // When the slot is occupied, the outgoing item is shown in the detouch panel in place
            // of the slot summary; otherwise the summary stays but its cursor is disabled.
            if (_userCharacterProxy.Equipped(equipment_slot_type))
            {
                _userUnitEquipmentSummary.Hide();
                _detouchEquipmentContentsView.Show();

                var detouch_user_equipment_id = _userUnitEquipment.SlotUserEquipmentId(equipment_slot_type);
                var detouch_user_equipment = Singleton<UserDataProxy>.instance.GetUserEquipment(detouch_user_equipment_id);

                _detouchEquipment.Set(detouch_user_equipment);
                _detouchEquipmentContentsView.Show();
            }
            else
            {
                _userUnitEquipmentSummary.DisableCursor();
            }

            _attachEquipment.Show();
            _attachEquipment.Initialize(user_equipment, OnAttachSubmit);
            // Occupied slot gives the change alert, empty slot the attach alert.
            if (_userCharacterProxy.Equipped(equipment_slot_type))
            {
                _attachEquipment.ChangeAlert();
            }
            else
            {
                _attachEquipment.AttachAlert();
            }
            _unitParameter.SetUpdated(updated_user_character_proxy);
        }

        void OnAttachSubmit()
        {
            // The panel's callback is void, so the request runs as a coroutine started here.
            StartCoroutine(AttachSubmit());
        }

        IEnumerator AttachSubmit()
        {
            if (_attachingUserEquipment != null)
            {
                // The item is already on this same unit, so a swap between _attachingSlot and its
                // Opposit is requested instead of an equip.
                if (_attachingUserEquipment.user_unit_id == _userUnitId)
                {
                    var request = new EquipSwapRequest(_userUnitId, _attachingSlot, _attachingSlot.Opposit());
                    // The coroutine waits for the request; the callback hides the panels and
                    // rebuilds the base view.
                    yield return StartCoroutine(
                        Singleton<RequestProcessor>.instance.Request(request, () =>
                        {
                            _attachEquipment.Hide();
                            _detouchEquipmentContentsView.Hide();

                            ShowBase();
                        })
                    );
                }
                else
                {
                    // Otherwise the item is equipped into the slot by its user_equipment_id.
                    var request = new EquipOnRequest(_userCharacterProxy.userUnitId, _attachingUserEquipment.user_equipment_id, _attachingSlot);
                    yield return StartCoroutine(
                        Singleton<RequestProcessor>.instance.Request(request, () =>
                        {
                            _attachEquipment.Hide();
                            _detouchEquipmentContentsView.Hide();

                            ShowBase();
                        })
                    );
                }
            }
            else
            {
                // Null means the empty entry was confirmed, so the slot is emptied.
                var request = new EquipOffRequest(_userCharacterProxy.userUnitId, _attachingSlot);
                yield return StartCoroutine(
                    Singleton<RequestProcessor>.instance.Request(request, () =>
                    {
                        _attachEquipment.Hide();
                        _detouchEquipmentContentsView.Hide();

                        ShowBase();
                    })
                );
            }
        }
    }
}
