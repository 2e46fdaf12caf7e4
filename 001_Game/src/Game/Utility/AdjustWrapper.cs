/*
 * Sends analytics events through the Adjust SDK, each named by a fixed token string. The singleton
 * builds a table from shop item IDs to purchase token sets when constructed. Each On... method
 * picks a token from that table, a switch, a string comparison or a master-data lookup and passes
 * it to _TrackEvent, which logs it and hands it to Adjust.trackEvent. OnPurchase, OnClearMission
 * and OnArriveScene send nothing when their input has no match.
 */
using System.Collections.Generic;
using com.adjust.sdk;
using Engine.Common;

namespace Game.Utility
{
  public class AdjustWrapper : Singleton<AdjustWrapper>
  {
    private AdjustWrapper()
    {
      // Keys are the IDs OnPurchase receives; the last argument is the tier: 2 adds the heavy
      // event, 1 the light event, 0 neither.
      purchaseTokenDict = new Dictionary<int, PurchaseTokenDesc>()
      {
        { 100120, new PurchaseTokenDesc("oc4k05", 1) },
        { 100600, new PurchaseTokenDesc("qqf5uk", 1) },
        { 100960, new PurchaseTokenDesc("5i773v", 1) },
        { 101800, new PurchaseTokenDesc("5kayod", 1) },
        { 103600, new PurchaseTokenDesc("xiymhn", 1) },
        { 105400, new PurchaseTokenDesc("aj4h0b", 2) },
        { 109800, new PurchaseTokenDesc("vtrih9", 2) },

        { 200600, new PurchaseTokenDesc("cu74os", 1) },
        { 200960, new PurchaseTokenDesc("1x1g9p", 1) },
        { 201800, new PurchaseTokenDesc("gkraej", 1) },
        { 203600, new PurchaseTokenDesc("eby38s", 2) },
        { 205400, new PurchaseTokenDesc("hkov9u", 2) },
        { 209800, new PurchaseTokenDesc("8phncm", 2) },

        { 1, new PurchaseTokenDesc("2cskcb", "97o4y6", 0) },
        
        { 900480, new PurchaseTokenDesc("5enffl", "h3jo1y", "w5tivc", 0) },

        // テスト
        { 901600, new PurchaseTokenDesc("wqucka", "h3jo1y", "w5tivc", 0) },
      };
    }

    #region AdjustKPI管理用 PurchaseToken設定クラス
    /// <summary>
    /// Holds one to three tokens for a purchase plus its tier; tokens a constructor does not set
    /// stay null and are skipped.
    /// </summary>
    private class PurchaseTokenDesc
    {
      public PurchaseTokenDesc(string token, int lightOrHeavy)
      {
        _token1        = token;
        _lightOrHeavy = lightOrHeavy;
      }

      public PurchaseTokenDesc(string token1, string token2, int lightOrHeavy)
      {
        _token1        = token1;
        _token2        = token2;
        _lightOrHeavy = lightOrHeavy;
      }

      public PurchaseTokenDesc(string token1, string token2, string token3, int lightOrHeavy)
      {
        _token1        = token1;
        _token2        = token2;
        _token3        = token3;
        _lightOrHeavy = lightOrHeavy;
      }

      private void _OnPurchaseLight()
      {
        AdjustWrapper._TrackEvent("1jzdca");
      }

      private void _OnPurchaseHeavy()
      {
        AdjustWrapper._TrackEvent("hevog8");
      }

      /// <summary>
      /// Sends a common purchase event, then token1, then token2 and token3 when set, then the tier
      /// event; item 105400 sends three events, item 1 sends three with no tier event.
      /// </summary>
      public void TrackEvent()
      {
        AdjustWrapper._TrackEvent("i7962k");
        AdjustWrapper._TrackEvent(_token1);

        if (!string.IsNullOrEmpty(_token2))
        {
          AdjustWrapper._TrackEvent(_token2);
        }

        if (!string.IsNullOrEmpty(_token3))
        {
          AdjustWrapper._TrackEvent(_token3);
        }

        if (_lightOrHeavy == 2)
        {
          _OnPurchaseHeavy();
        }
        else if (_lightOrHeavy == 1)
        {
          _OnPurchaseLight();
        }
      }

      string _token1;
      string _token2;
      string _token3;
      int _lightOrHeavy;
    }
    #endregion // AdjustKPI管理用 PurchaseToken設定クラス

    public void OnSignUp()
    {
      _TrackEvent("v0rz49");
    }

    public void OnSignIn()
    {
      _TrackEvent("mbvk8s");
    }

    public void OnArriveScene(string scene_path)
    {
      // Only an exact, case-sensitive match sends the event.
      if (scene_path == "/Shop/")
      {
        _TrackEvent("9m1slm");
      }
    }

    public void OnEndTutorial()
    {
      _TrackEvent("zaelej");
    }

    public void OnClearMission(int mission_id)
    {
     // Mission IDs without a case send nothing.
     switch (mission_id)
      {
        case 12001:
          _TrackEvent("vmthk9");
          break;
        case 12002:
          _TrackEvent("oedppy");
          break;
        case 12003:
          _TrackEvent("k7bdrg");
          break;
        case 16001:
          _TrackEvent("hfu0cy");
          break;
        case 17002:
          _TrackEvent("2ombn8");
          break;
        case 17003:
          _TrackEvent("t9xp31");
          break;
        case 17004:
          _TrackEvent("r1ew35");
          break;
        case 17005:
          _TrackEvent("2o80gc");
          break;
      }
    }

    public void OnPlayArena()
    {
      _TrackEvent("hicbo7");
    }

    public void OnUnlockGuild()
    {
      _TrackEvent("r0radb");
    }

    public void OnUnlockDungeon()
    {
      _TrackEvent("kg17vo");
    }

    public void OnPurchase(int hc_shop_item_id)
    {
      // Unknown item IDs are ignored.
      if (this.purchaseTokenDict.ContainsKey(hc_shop_item_id))
      {
        this.purchaseTokenDict[hc_shop_item_id].TrackEvent();
      }
    }

    public void OnDrawRootBox(int gachacource_id)
    {
      Master.Entity.GachaCourse gacha_course_entity = Master.GachaCourses.GetById(gachacource_id);
      // Course id 2 is checked first, so it sends its own event whatever its draw count; other
      // courses send the ten-draw event only when draw_count is exactly 10.
      if (gacha_course_entity.id == 2)
      {
        _TrackEvent("r1zqz0");
      }
      else if (gacha_course_entity.draw_count == 10)
      {
        _TrackEvent("k2botp");
      }
      else
      {
        _TrackEvent("gwfaor");
      }
    }


    /// <summary>
    /// Every event is also written to the Unity log before it is sent.
    /// </summary>
    static void _TrackEvent(string token)
    {
      UnityEngine.Debug.Log("track event => " + token);
      AdjustEvent adjust_event = new AdjustEvent(token);
      Adjust.trackEvent(adjust_event);
    }

    private Dictionary<int, PurchaseTokenDesc> purchaseTokenDict = null;
  }
}
