/*
 * Runs the dungeon departure scene inside the scene tree, where the lifecycle overrides are called
 * in turn: OnPrepare, OnLoad, OnArrive, then OnLeave and OnUnload. OnLoad fills the party
 * selector, stamina gauge and point label, and records in _resultComment whether the scene was
 * entered with a result argument. OnArrive reads that value, shows the matching navigator line,
 * and clears it. OnArrive then restores the title, header and footer. A submit tap checks the open
 * periods, the stamina and the refill items, then opens one of three dialogs. Confirming a dungeon
 * run starts a request coroutine that moves on to floor selection.
 */
using DG.Tweening;
using Engine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Dungeon;
using Game.Scene.UI;
using Game.Utility;
using SceneTree;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PartySelectView = Game.Scene.PartyOrganize.PartySelectView;

namespace Game.Scene
{
  public class DungeonScene : SceneTree.SceneObject
  {
    [SerializeField]
    private AlphaTransitioner _departureHeader;
    [SerializeField]
    private PartySelectView _partySelectView;
    [SerializeField]
    private ContentsView _transit;
    [SerializeField]
    private UILabel _partyNameLabel;
    [SerializeField]
    private InteractionView _organizeButton;
    [SerializeField]
    private CountGaugeView _staminaView;
    [SerializeField]
    private UILabel _dungeonPointLabel;
    [SerializeField]
    private UITexture _chongaraTex;
    [SerializeField]
    private PagingSerifView _serifView;
    [SerializeField]
    private InteractionView _submitButton;
    [SerializeField]
    private ContentsView _naviView;
    [SerializeField]
    private AlphaTransitioner _bg;

    /// <summary>
    /// Carries the return result from OnLoad to OnArrive. 0 means no line, 1 means the first scene
    /// argument was true, and 2 means it was false. OnArrive resets it to 0 after the line is
    /// shown.
    /// </summary>
    private int _resultComment;

    public DungeonScene()
    {
    }

    public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
    {
      // Every animated view is readied here, before the base preparation runs, because OnArrive
      // later calls Show or ShowTransition on these views.
      _departureHeader.PrepareTransition();
      _partySelectView.PrepareTransition();
      _transit.PrepareTransition();
      _naviView.PrepareTransition();
      _bg.PrepareTransition();

      return base.OnPrepare(scene_request);
    }

    public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
    {
      _partySelectView.Init(UserDataProxy.instance.GetUserDeckProxyList(), UserDataProxy.instance.currentDeckIndex);

      _partyNameLabel.text = UserDataProxy.instance.currentDeck.name;
      // Picking a party also stores its index in UserDataProxy. OnArrive, OnUnload and
      // StartDungeon all read that choice back through currentDeck.
      _partySelectView.onChanged += (UserDeckProxy party) => {
        _partyNameLabel.text = party.name;
        UserDataProxy.instance.currentDeckIndex = party.index;
      };
      _organizeButton.tappedAction += obj =>  {
        _departureHeader.Hide(false);
        _transit.Hide(false);
        // The header and transit are hidden at once, and the selector is passed as the argument to
        // the relative organize scene.
        SingletonBehaviour<SceneProcessor>.instance.Goto("./DungeonPartyOrganize", _partySelectView);
      };
      _staminaView.Set(UserDataProxy.instance.user.dungeon_stamina, Master.Consts.GetByName("DUNGEON_STAMINA_MAX").value_int);
      // Only the first item of the DUNGEON_POINT type is shown. If there is no such item type, or
      // the user does not hold it, the label keeps its prefab text.
      var ipx_list = Master.Items.GetByType(Master.Entity.ItemType.DUNGEON_POINT);
      if (0 < ipx_list.Count)
      {
        var ipx = UserDataProxy.instance.GetUserItemProxy(ipx_list[0].id);
        if (null != ipx)
        {
          _dungeonPointLabel.text = ipx.userItem.num.ToString("N0");
        }
      }

      Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_ui04_dungeon");

      // The closed state only greys the button out. Input stays on and the earlier actions are
      // cleared, so the OnTapSubmit handler attached below is the only one, and it shows the
      // closed notice.
      if (!dungeonOpened)
      {
        _submitButton.GetComponent<ButtonTweener>().SetEnable(false);
        _submitButton.ClearAction();
        _submitButton.enableInput = true;
      }
      // Any argument means the scene was entered with a result, so the header, footer, title and
      // back button stay hidden until OnArrive has shown the navigator line.
      if (0 < scene_request.args.Count)
      {
        UICameraSet.EnableUI(true);
        SingletonBehaviour<HeaderView>.instance.SetActive(false);
        SingletonBehaviour<FooterView>.instance.SetActive(false);
        SceneTitleView.Hide();
        SceneBackButtonView.Hide();
        if ((bool)scene_request.GetArg(0))
        {
          _resultComment = 1;
        }
        else
        {
          _resultComment = 2;
        }
      }

      _submitButton.tappedAction += OnTapSubmit;

      yield break;
    }

    public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
    {
      _bg.Show();
      // This waits for the player to tap the navigator line before the title and header come back.
      if (0 < _resultComment)
      {
        if (_resultComment == 1)
        {
          yield return ShowNaviSerif("よく戻って来れたな！！　ワシにもお宝を分けてくれ！！");
        }
        else if (_resultComment == 2)
        {
          yield return ShowNaviSerif("なんじゃ、お宝は無しか……");
        }
        _resultComment = 0;
      }

      SceneTitleView.Show("古代王の地下遺跡");
      SceneBackButtonView.SetBack(OnBack, false);

      SingletonBehaviour<HeaderView>.instance.SetActive(true);
      SingletonBehaviour<FooterView>.instance.SetActive(true);

      FirstViewTutorialButtonView.Show("dungeon");

      // The name is read again on every arrival, so a deck picked while the player was in another
      // scene is shown.
      _partyNameLabel.text = UserDataProxy.instance.currentDeck.name;

      _departureHeader.Show();
      _partySelectView.Show();
      _naviView.Show();
      _serifView.Set(new List<string>() {
        "地下遺跡内ではメンバー変更はできんので慎重に選べよ。" + "\n" + "\n" +
        "階層が深いほどいいお宝が手に入るが危なくなったらすぐに引き返すからな。",
        });
      yield return _transit.ShowTransition();
    }

    public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
    {
      FirstViewTutorialButtonView.Hide();

      _naviView.Hide(false);

      HomeBackground.instance.ReloadActor();

      yield break;
    }

    public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
    {
      _partySelectView.Hide(false);
      _departureHeader.Hide(false);
      _bg.Hide(false);

      // The home background is reloaded with the current deck unless the target path contains
      // "Battle/".
      if (!scene_request.toPath.Contains("Battle/"))
      {
        yield return HomeBackground.instance.Load(UserDataProxy.instance.currentDeck);
      }
    }

    public override IEnumerator OnAbort(System.Exception e)
    {
      return base.OnAbort(e);
    }

    public override void OnBack()
    {
      // If there is scene history, going back returns to the previous scene; with no history it
      // goes to /Home.
      if (SingletonBehaviour<SceneProcessor>.instance.CanHistoryBack())
      {
        SingletonBehaviour<SceneProcessor>.instance.HistoryBack();
      }
      else
      {
        SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
      }
    }

    /// <summary>
    /// Shows one line in the navigator box and then waits, one frame at a time, until it is tapped.
    /// The text, collider and tap handler are set up inside the transition callback. Afterwards the
    /// actions are cleared and the collider turned off, so the box no longer catches taps.
    /// </summary>
    IEnumerator ShowNaviSerif(string serif)
    {
      var tapped = false;
      yield return _naviView.ShowTransition(() => {
        _serifView.Set(new List<string>() {
          serif
        }) ;
        _naviView.boxCollider.enabled = true;
        _naviView.tappedAction += (obj) => {
          tapped = true;
        };
      });
      while (!tapped)
      {
        yield return null;
      }
      _naviView.ClearAction();
      _naviView.boxCollider.enabled = false;
    }

    /// <summary>
    /// This is checked again on every access. It is true as soon as one master dungeon is within
    /// its opened_at and closed_at period, and false when the list is empty.
    /// </summary>
    private bool dungeonOpened
    {
      get
      {
        foreach (var dp in Master.Dungeons.List)
        {
          if (DateUtility.WithInStartEnd(dp.opened_at, dp.closed_at))
          {
            return true;
          }
        }
        return false;
      }
    }

    private void OnTapSubmit(InteractionView obj)
    {
      if (!dungeonOpened)
      {
        SingletonBehaviour<DialogStack>.instance.PushGenericNotify(
            string.Empty,
            "遺跡は閉鎖中です",
            (DialogResult res) => {
              SingletonBehaviour<DialogStack>.instance.Pop(1);
            }
        );

        return;
      }

      // Stamina is checked before refill items. For example, stamina 0 with a refill item count of
      // 2 opens the refill dialog. Stamina 0 with no refill item opens the shortage dialog, which
      // leads to the shop.
      if (0 < UserDataProxy.instance.user.dungeon_stamina)
      {
        var dlg = DungeonChallangeDialogView.Create();
        dlg.Set();
        SingletonBehaviour<DialogStack>.instance.PushInstance(
            dlg,
            (DialogResult res) => {
              SingletonBehaviour<DialogStack>.instance.Pop(1);
              if (((ConfirmDialogResult)res).isYes)
              {
                StartCoroutine(StartDungeon());
              }
            }
        );
      }
      else if (null != UserDataProxy.instance.dungeonStaminaRefillUserItem &&
          1 <= UserDataProxy.instance.dungeonStaminaRefillUserItem.num)
      {
        var dlg = DungeonStaminaRefillDialogView.Create();
        dlg.Set(Master.Consts.GetByName("DUNGEON_STAMINA_MAX").value_int);
        SingletonBehaviour<DialogStack>.instance.PushInstance(
            dlg,
            (DialogResult res) => {
              SingletonBehaviour<DialogStack>.instance.Pop(1);
              if (((ConfirmDialogResult)res).isYes)
              {
                StartCoroutine(StartDungeon());
              }
            }
        );
      }
      else
      {
        var dlg = DungeonStaminaShortageDialogView.Create();
        dlg.Set(Master.Consts.GetByName("DUNGEON_STAMINA_MAX").value_int);
        SingletonBehaviour<DialogStack>.instance.PushInstance(
            dlg,
            (DialogResult res) => {
              SingletonBehaviour<DialogStack>.instance.Pop(1);
              if (((ConfirmDialogResult)res).isYes)
              {
                // If the master data has a stamina shop spec, the shop opens on that spec;
                // otherwise the general shop opens.
                var shop_spec = Master.ShopSpecs.dungeonStaminaShopSpec;
                if(null != shop_spec)
                {
                  SingletonBehaviour<SceneProcessor>.instance.Goto("/Shop", shop_spec.id);
                }
                else
                {
                  SingletonBehaviour<SceneProcessor>.instance.Goto("/Shop");
                }
              }
            }
        );
      }
    }

    private IEnumerator StartDungeon()
    {
      // The request uses the deck id of the party currently selected. The views are hidden and
      // floor selection is entered only in the success callback.
      var req = new global::Network.Api.DungeonStartRequest(UserDataProxy.instance.currentDeck.id);

      yield return RequestProcessor.instance.Request<global::Network.Api.DungeonStartRequest, global::Network.Api.DungeonStartResponse, DungeonStartProxy>(req, (DungeonStartProxy proxy) => {
        _departureHeader.Hide(false);
        _transit.Hide(false);
        _partySelectView.Hide(false);
        SingletonBehaviour<SceneProcessor>.instance.Goto("DungeonFloorSelect");
      });
    }
  }
}
