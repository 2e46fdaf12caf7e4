/*
 * Lists the player's characters so one can be chosen for awakening. OnPrepare creates the task
 * executor that the list handler runs with. OnLoad builds the list view and its handler and waits
 * for the item icon bundle. OnArrive fills the list and wires the cell actions, and OnUnload
 * releases the bundle and reloads the home background actor. Choosing a cell goes to "./AwakeBase"
 * with that cell's character as the scene argument.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Chara;
using Game.Scene.UI;
using Master;
using Master.Entity;
using Network.Api;
using SceneTree;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.Asset;
using Engine.Sound;

namespace Game.Scene
{
    public class CharacterAwakeScene : SceneObject
    {

        SelectListView _unitList;
        SelectListViewHandler<UserCharacterProxy, CharacterIconCell> _unitListHandler;
        TaskExecutor _te;

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            _te = new TaskExecutor();

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            _unitList = SelectListView.Create(transform, string.Empty);

            _unitListHandler = new SelectListViewHandler<UserCharacterProxy, CharacterIconCell>(_unitList);
            _unitListHandler.SetTitle("能力解放キャラ選択");
            // The counter reports the length of the user's full unit array.
            _unitListHandler.SetCounterFunc(() => {
                return UserDataProxy.instance.userUnits.Length;
            });
            _unitListHandler.SetCellSourceInstance(CharacterIconCell.Create(gameObject));
            _unitListHandler.SetSort(CharacterSortDialogView.GetPrefab(), "awake");
            _unitListHandler.SetPadding(new Vector2(10, 15));

            SoundPlayer.instance.PlayBgm("bgm", "bgm_cut15_operation", 1, 0);

            bool loaded = false;
            // The flag is polled each frame, so OnLoad ends only after the icon bundle has loaded;
            // OnUnload releases the bundle.
            AssetPool.instance.Load(Item.iconAssetBundleName, obj => {
                loaded = true;
            });
            while (!loaded)
            {
                yield return null;
            }
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SoundPlayer.instance.PlayBgm("bgm", "bgm_cut15_operation", 1.0f, 0); // シーン到着時に指定

            SceneTitleView.Show("能力解放");
            SceneBackButtonView.SetBack("..", false);

            FirstViewTutorialButtonView.Show("character_awake");

            // Collects the unit ids from every deck, duplicates included, so each cell can be
            // marked embedded when its unit sits in any deck.
            List<long> user_unit_ids = new List<long>();
            foreach (var deck in UserDataProxy.instance.userDecks)
            {
                user_unit_ids.AddRange(deck.user_unit_ids);
            }

            _unitListHandler.Init(
                _te,
                UserDataProxy.instance.GetUserCharacterProxyList(obj => {
                    // Only characters whose unit master has awaking_board_id_1 equal to 0 are
                    // listed.
                    return obj.unitMaster.awaking_board_id_1 == 0;
                }),
                delegate (CharacterIconCell icon) {
                    icon.longTappedAction += obj => {
                        icon.ShowCharacterDetailView();
                    };
                    icon.SetEmbedded(user_unit_ids.Contains(icon.model.userUnitId));
                },
                        delegate (CharacterIconCell icon) {
                            SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1.0f);
                            SceneProcessor.instance.Goto("./AwakeBase", icon.model);
                        }
            ).OnPressAction((arg1, arg2) => {
                SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_touch, 1.0f);
            });
            yield return _unitList.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            FirstViewTutorialButtonView.Hide();
            yield return _unitList.HideTransition();
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            AssetPool.instance.Unload(Item.iconAssetBundleName);

            // The unload waits until the home background has reloaded its actor.
            yield return HomeBackground.instance.ReloadActor();
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

    }
}
