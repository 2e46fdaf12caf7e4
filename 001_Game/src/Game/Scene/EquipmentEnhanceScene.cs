/*
 * Lists the user's equipment that can still be enhanced and hands the chosen item to the enhance
 * view. SelectBaseEquipment rebuilds the list on each call; OnEnhance hides the list and passes
 * the item, the TaskExecutor and SelectBaseEquipment to the enhance view, so that view can bring
 * the list back. The executor is made in OnLoad here, pumped by Update, and used by the list
 * handler and by the parallel hide in OnLeave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Scene.Equipment;
using Game.Scene.UI;
using UserEquipment = Network.Api.UserEquipment;
using UnityEngine;

namespace Game.Scene
{
    public class EquipmentEnhanceScene : SceneTree.SceneObject
    {
        [SerializeField]
        private EquipmentEnhanceBase _enhanceBase;


        /// <summary>
        /// Created at runtime in OnLoad, unlike the serialized enhance view.
        /// </summary>
        private SelectListView _equipmentList;
        private SelectListViewHandler<UserEquipment, UserEquipmentIconView> _equipmentListHandler;

        private TaskExecutor _te;

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            _te = new TaskExecutor();

            // The list view is created at runtime under this transform with the given name.
            _equipmentList = SelectListView.Create(transform, "equipment_list");
            _equipmentListHandler = new SelectListViewHandler<UserEquipment, UserEquipmentIconView>(_equipmentList);
            _equipmentListHandler.emptyText = "装備を所持していません";
            _equipmentListHandler.SetTitle("装備選択");
            _equipmentListHandler.SetCellSourceInstance(UserEquipmentIconView.CreateLarge());
            _equipmentListHandler.SetSort(EquipmentSortDialogView.Prefab(),"enhance");
            // The counter shows all owned equipment against equipment_max, not the filtered count.
            _equipmentListHandler.SetCounterFunc(
                () => { return Singleton<UserDataProxy>.instance.userEquipment.Length; },
                () => { return Singleton<UserDataProxy>.instance.user.equipment_max; }
            );

            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            FirstViewTutorialButtonView.Show("equipment_enhance");

            SelectBaseEquipment();

            return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.Hide();
            FirstViewTutorialButtonView.Hide();

            var pe = new ParallelExecutableTask();
            pe.AddTask(new CoroutineTask(_equipmentList.HideTransition()));
            pe.AddTask(new CoroutineTask(_enhanceBase.HideTransition()));

            _te.AddTask(pe);
            // Waits until both hide transitions finish, which needs Update to keep pumping _te.
            while (pe.status == TaskStatus.Execute)
            {
                yield return null;
            }
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override void OnBack()
        {
            SingletonBehaviour<DialogStack>.instance.Wipe();
            SceneBackButtonView.Back();
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        void Update()
        {
            if (_te != null)
            {
                _te.Execute();
            }
        }


        void SelectBaseEquipment()
        {
            SceneTitleView.Show("装備強化");
            SceneBackButtonView.SetBack("../");
            // Starts from the equippable items and drops those already at max level: an item at
            // level 10 with maxLevel 10 is removed, one at level 9 stays.
            var equipments = Singleton<UserDataProxy>.instance.EquippableUserEquipmentList();


            equipments.RemoveAll(
                (UserEquipment obj) =>
                {
                  var proxy = EquipmentProxy.CreateByUserEquipment(obj);
                  return proxy.level == proxy.maxLevel;
                }
            );

            _equipmentList.Show();
            // The enhance view is hidden whenever the list is rebuilt, including when it calls
            // back into this method.
            _enhanceBase.Hide();
            // Long tap opens the item detail; choosing a cell plays the confirm sound and opens
            // the enhance view for it.
            _equipmentListHandler.Init(_te, equipments, (UserEquipmentIconView obj) =>
            {
                obj.longTappedAction += (InteractionView icon) =>
                {
                    obj.ShowDetail();
                };
            }, obj =>
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1f);
                OnEnhance(obj.model);
            }).OnPressAction((arg1, arg2) =>
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f);
            });
        }

        void OnEnhance(UserEquipment user_equipment)
        {
            _equipmentList.Hide();
            // This method does not repoint the back button, so it keeps the relative path set in
            // SelectBaseEquipment.
            _enhanceBase.Initialize(user_equipment, _te, SelectBaseEquipment);
        }
    }
}
