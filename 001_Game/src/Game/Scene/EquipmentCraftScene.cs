/*
 * Shows the equipment recipe list and, once a recipe is picked, the craft view for it. ShowList
 * and OnRecipeSelect switch between the two views and repoint the back button: from the list it
 * leaves the scene, from the craft view it returns to the list. Update pumps the TaskExecutor made
 * in OnPrepare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Equipment;
using Game.Scene.UI;
using Network.Api;
using UnityEngine;
using Master.Entity;

namespace Game.Scene
{
    public class EquipmentCraftScene : SceneTree.SceneObject
    {
        [SerializeField]
        private EquipmentRecipeView _recipie;
        [SerializeField]
        private EquipmentCraftView _craft;

        private TaskExecutor _te;

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            _te = new TaskExecutor();

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            ShowList();
            FirstViewTutorialButtonView.Show("equipment_craft");

            return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.Hide();
            FirstViewTutorialButtonView.Hide();

            // The two views are hidden one after the other, each transition finishing before the
            // next starts.
            yield return _recipie.HideTransition();
            yield return _craft.HideTransition();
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

        void ShowList()
        {
            _recipie.Show();
            // OnRecipeSelect is the callback run with the chosen recipe.
            _recipie.Initialize(OnRecipeSelect);

            _craft.Hide();

            SceneTitleView.Show("装備作成");
            SceneBackButtonView.SetBack("../");
        }

        void OnRecipeSelect(EquipmentRecipe obj)
        {
            // Back from the craft view rebuilds the recipe list.
            SceneBackButtonView.SetBack(ShowList);

            _recipie.Hide();
            _craft.Show();
            // The craft view is shown first, then filled with the chosen recipe.
            _craft.Initialize(obj);
        }
    }
}
