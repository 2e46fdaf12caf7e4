/*
 * Runs the skip and fast-forward buttons shown during cinema playback, and handles the back key.
 * Init wires the buttons to one CinemaPlayer and shows them, and Dispose unhooks and hides them.
 * Fast mode pushes a 3x time scale that must be popped again, so Dispose turns fast mode off if it
 * is still on.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using System.Collections;
using UnityEngine;


namespace Game.Stage {
  public class CinemaMenuView : MonoBehaviour {


    [SerializeField]
    InteractionView _SkipButton;
    [SerializeField]
    InteractionView _FastButton;
    [SerializeField]
    GameObject _SkipButtonDummy;
    [SerializeField]
    UISprite _FastButtonSprite;

		public static bool forceEnableSkip;
    Game.Cinema.CinemaPlayer _cp;
    bool _fade;
    bool _fast;
    bool _skipEnable;

    public CinemaMenuView() {
    }

    public void Init(Game.Cinema.CinemaPlayer cp, bool fade, bool skip_enable) {
      _cp = cp;
      _fade = fade;
      _skipEnable = skip_enable;
      _SkipButton.SetActive(skip_enable);
      _SkipButtonDummy.SetActive(skip_enable);
			// The static forceEnableSkip shows the skip button even when skip_enable is false.
			_SkipButton.SetActive(forceEnableSkip == true ? true : skip_enable);
			_SkipButtonDummy.SetActive(forceEnableSkip == true ? true : skip_enable);
      
			// Clearing first keeps a second Init from adding the handlers twice.
			_SkipButton.ClearAction();
      _SkipButton.tappedAction += OnSkip;
      _SkipButton.enableInput = true;
      _FastButton.ClearAction();
      _FastButton.tappedAction += OnFast;
      _FastButton.enableInput = true;
      this.gameObject.SetActive(true);
    }
    public void Dispose() {
      _SkipButton.ClearAction();
      _FastButton.ClearAction();
      this.gameObject.SetActive(false);
      if (_fast) {
        OnFast(null);
      }
    }

    void OnSkip(InteractionView obj) {
      // Input is turned off so that further taps can't skip again. With fade on, the screen fades
      // out before the skip.
      _SkipButton.enableInput = false;
      if (_fade == false) {
        _cp.Skip();
      } else {
        StartCoroutine(SkipAction());
      }
    }

    IEnumerator SkipAction() {
      yield return SingletonBehaviour<Game.Scene.ScreenFade>.instance.StartFade(false, Constants.screenTransitDuration, null, 5100);
      _cp.Skip();
    }

    void OnFast(InteractionView obj) {
      _fast = !_fast;
      _cp.fast = _fast;
      // The sprite is opaque while fast mode is on and dimmed to 0.4 alpha otherwise.
      if (_fast == true) {
        TimeScaleStack.Push(3.0f);
        _FastButtonSprite.color = Color.white;
      } else {
        TimeScaleStack.Pop();
        _FastButtonSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
      }
    }

    public void OnBack() {
      // The back key follows skip_enable only, not forceEnableSkip. Otherwise the game freezes
      // with a zero time scale and paused BGM while a notice says the back key can't be used; the
      // dialog callback undoes both and pops the dialog.
      if (_skipEnable == true) {
        OnSkip(null);
      } else {
        Singleton<SoundPlayer>.instance.PauseBgm(true);
        TimeScaleStack.Push(0.0f);
        Engine.Platforms.Unity.NGUI.Dialog.DialogStack dialog_stack = Engine.Platforms.Unity.SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance;
				dialog_stack.PushGenericNotify(string.Empty, "現在バックキーは使用できません", (Engine.Platforms.Unity.NGUI.Dialog.DialogResult res)=> {
          Singleton<SoundPlayer>.instance.PauseBgm(false);
          TimeScaleStack.Pop();
          SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop(1);
        });
      }
    }
  }
}
