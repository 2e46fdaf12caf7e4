/*
 * Scene that runs the present box. On arrival it sets up the shared header, footer and background,
 * waits for the Home scene's task display when that scene exists, and then pushes
 * PresentBoxDialogView. Receiving one or all presents sends a PresentTakeRequest and downloads
 * assets for any unit rewards. It then shows the reward and overflow dialogs in turn before
 * refreshing the list. A gacha-ticket present goes through a confirmation dialog and a gacha draw
 * request instead, ending in the GachaPerformance scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.PresentBox;
using Game.Scene.UI;
using Game.Studio;
using Master;
using Master.Entity;
using Network.Api;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
    public class PresentBoxScene : SceneObject
    {
        /// <summary>
        /// Set by ShowPresentBox and read by ShowResult's refresh callback. It is null again once
        /// the box's close callback has run.
        /// </summary>
        private PresentBoxDialogView _presentDialog;

        // Use this for initialization
        private void Start()
        {
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);
            SceneTitleView.Hide();
            SceneBackButtonView.Hide();
            SingletonBehaviour<BgView>.instance.Hide(Constants.viewTransitDuration);
        
            // The Home task display is awaited here, but DrawGacha only starts it without waiting.
            HomeScene home = SingletonBehaviour<SceneProcessor>.instance.GetScene<HomeScene>("/Home/");
            if (home != null)
            {
                yield return home.ShowTask(true);
            }

            // The box is pushed only after the Home task display has finished.
            ShowPresentBox();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            // Leaving waits for the home background actor to reload.
            yield return Singleton<HomeBackground>.instance.ReloadActor();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        private void ReceivePresent(UserPresentProxy userPresentProxy)
        {
            // Gacha tickets do not go through PresentTakeRequest; they branch to the confirmation
            // dialog.
            if (userPresentProxy.GetGachaTicket() != null)
            {
                ShowGachaDraw(userPresentProxy);
                return;
            }

            List<UserPresentProxy> list = new List<UserPresentProxy>();
            list.Add(userPresentProxy);
            // Wraps the single present in a list so it shares the request path with receive-all.
            StartCoroutine(ReceivePresent(list));
        }

        private void ReceiveAllPresent()
        {
            // Receive-all sends every present that GetUserPresentProxyList returns, so expired
            // ones are left out.
            StartCoroutine(ReceivePresent(GetUserPresentProxyList()));
        }

        private IEnumerator ReceivePresent(List<UserPresentProxy> userPresentProxyList)
        {
            PresentTakeRequest request = new PresentTakeRequest();
            // One request carries all chosen ids; for example, three presents send an array of
            // three ids.
            request.user_present_ids = userPresentProxyList.Select(arg => arg.userPresentId).ToArray();

            PresentTakeProxy resultProxy = null;
            yield return Singleton<RequestProcessor>.instance.Request<PresentTakeRequest, PresentTakeResponse, PresentTakeProxy>(
                request,
                proxy =>
                {
                    resultProxy = proxy;
                    Debug.Log(request.GetResponse().ToJson());
                },
                false);

            // On a failed request nothing further happens and the open list is left as it was.
            if (request.IsError())
            {
                yield break;
            }

            // UI input stays off while unit assets are gathered and downloaded. It is turned back
            // on only after the download reports no error.
            UICameraSet.EnableUI(false);

            // ユニットがでる場合、ダウンロードを行う
            List<string> asset_names = new List<string>();
            foreach (InventoryProxy inventory in resultProxy.rewardList)
            {
                // Only UNIT rewards add asset names. A result with no units passes an empty list
                // to DownloadView.Download.
                if (inventory.type == InventoryProxy.InventoryType.UNIT)
                {
                    UnitAssetDescripter unitAssetDescripter = new UnitAssetDescripter(inventory.inventory as Unit);
                    asset_names.AddRange(unitAssetDescripter.ReferencedAssetNameList());
                }
            }

            yield return DownloadView.Download(asset_names);
            if (AssetInstaller.instance.error)
            {
                AssetInstaller.instance.OnError();
                yield break;
            }
      
            UICameraSet.EnableUI(true);
            // resultProxy stays null if the success callback never ran, and ShowResult then
            // returns without doing anything.
            ShowResult(resultProxy);
        }

        private void ShowPresentBox()
        {
            List<UserPresentProxy> _userPresentProxyList = GetUserPresentProxyList();
            _presentDialog = PresentBoxDialogView.Create(_userPresentProxyList);
            _presentDialog.onReceive = ReceivePresent;
            _presentDialog.onReceiveAll = () => ReceiveAllPresent();
            _presentDialog.onShowHistory = ShowPresentHistory;
            // Closing the box clears the field, pops the dialog stack and calls OnBack to leave
            // the scene.
            SingletonBehaviour<DialogStack>.instance.PushInstance(_presentDialog, obj =>
            {
                _presentDialog = null;
                SingletonBehaviour<DialogStack>.instance.Pop();
                OnBack();
            });
        }

        private void ShowResult(PresentTakeProxy resultProxy)
        {
            if (resultProxy == null)
            {
                return;
            }

            System.Action callback = () =>
            {
                // Refreshes the open box with the remaining non-expired presents, then starts the
                // character conversion dialog for the same result.
                _presentDialog.UpdateData(GetUserPresentProxyList());
                StartCoroutine(CharacterConvertService.ShowCharacterConvertDialog(resultProxy));
            };

            // Shows the rewards first with the alert off, then the overflowed items with the alert
            // on, then runs the refresh callback. For example, two rewards and an empty overflow
            // list show one dialog; the overflow step then calls the callback at once.
            ShowPresentReceive(resultProxy.rewardList, false, () =>
            {
                ShowPresentReceive(resultProxy.overflowList, true, callback);
            });
        }

        private void ShowPresentReceive(List<InventoryProxy> inventoryList, bool overflow,
            System.Action onComplete)
        {
            // A null or empty list skips its dialog but still calls onComplete, so the chain in
            // ShowResult moves on to its next step.
            if (inventoryList.IsNullOrEmpty())
            {
                if (onComplete != null)
                {
                    onComplete();
                }

                return;
            }

            PresentBoxReceiveDialogView dialog = PresentBoxReceiveDialogView.Create(
                inventoryList);
            dialog.SetAlertActive(overflow);
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, obj =>
            {
                // The stack is popped before onComplete runs, so the next dialog in the chain is
                // pushed only after this one is popped.
                SingletonBehaviour<DialogStack>.instance.Pop(1);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        private void ShowPresentHistory()
        {
            List<UserPresentProxy> _userPresentProxyList = Singleton<UserDataProxy>.instance.GetUserPresentHistoryProxyList();
            PresentHistoryDialogView _historyDialog = PresentHistoryDialogView.Create(_userPresentProxyList);
            // The history dialog only pops itself; the present list is not refreshed.
            SingletonBehaviour<DialogStack>.instance.PushInstance(_historyDialog, result =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        private void ShowGachaDraw(UserPresentProxy userPresentProxy)
        {
            PresentBoxGachaTicketDialogView dialog = PresentBoxGachaTicketDialogView.Create();
            dialog.Init(userPresentProxy);
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, result =>
            {
                // Only a yes answer starts the draw, and the stack is popped either way.
                // StartCoroutine runs DrawGacha up to its first yield before returning, so the Pop
                // inside DrawGacha happens before this one.
                if (((ConfirmDialogResult)result).isYes)
                {
                    StartCoroutine(DrawGacha(userPresentProxy));
                }

                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }

        private List<UserPresentProxy> GetUserPresentProxyList()
        {
            List<UserPresentProxy> _userPresentProxyList = Singleton<UserDataProxy>.instance.GetUserPresentProxyList();
            // Expired presents are removed from the list UserDataProxy returns before it is shown
            // or sent.
            _userPresentProxyList.RemoveAll(obj => obj.isExpired);
            return _userPresentProxyList;
        }

        private IEnumerator DrawGacha(UserPresentProxy userPresentProxy)
        {
            HomeScene home = SingletonBehaviour<SceneProcessor>.instance.GetScene<HomeScene>("/Home/");
            if (home != null)
            {
                StartCoroutine(home.ShowTask(false));
            }

            SingletonBehaviour<DialogStack>.instance.Pop();
         
            Item item = userPresentProxy.GetGachaTicket();
            // A missing ticket, or one whose id is 0, stops the draw with a warning.
            if (item == null || item.id == 0)
            {
                Debug.LogWarning("ガチャチケットが見つかりません");
                yield break;
            }
            GachaCourse course = null;
            List<GachaCourse> courseList = GachaCourses.GetByCostType(GachaCostType.ITEM);
            // Takes the first item-cost gacha course whose cost item matches the ticket. If none
            // matches, the draw stops with a warning.
            foreach (GachaCourse c in courseList)
            {
                if (c.cost_item_id == item.id)
                {
                    course = c;
                    break;
                }
            }

            if (course == null)
            {
                Debug.LogWarning("ガチャチケットに対応したガチャコースが見つかりません");
                yield break;
            }

            // On success, the callback pops the dialog stack once more and moves to the
            // GachaPerformance scene, passing along the draw result.
            GachaDrawRequest gachaRequest = new GachaDrawRequest(course.id, userPresentProxy.userPresentId);
            yield return Singleton<RequestProcessor>
            .instance.Request<GachaDrawRequest,
                GachaDrawResponse, CharacterConvertProxy>(
                gachaRequest,
                result =>
                {
                    SingletonBehaviour<DialogStack>.instance.Pop();
                    SingletonBehaviour<SceneProcessor>.instance.Goto(
                        "GachaPerformance", result);
                },
                false);
        }
    }
}
