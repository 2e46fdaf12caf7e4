/*
 * Shows a paged tutorial dialog whose pages come from master rows picked by a key, and records
 * that the key was seen. Load downloads the first row's asset bundle and then calls on_load.
 * Create instantiates the prefab, and Init binds the buttons, reads the rows and sets the seen
 * flag. OnPush waits for the bundle before drawing the first page. Paging moves _current between 0
 * and _max, and OnPop unloads the bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.MasterLegacy;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;

namespace Game.Scene.Tutorial
{
  public class FirstViewTutorialDialogView : CommonNotifyDialogView
  {
    [SerializeField] private UILabel _title;
    [SerializeField] private UILabel _index;
    [SerializeField] private UILabel _body;
    [SerializeField] private UITexture _tex;
    [SerializeField] private ButtonTweener _backTween;
    [SerializeField] private ButtonTweener _nextTween;
    [SerializeField] private GameObject _submitButton;
    /// <summary>
    /// _max is the last page index, taken from the first row, so the dialog has _max + 1 pages;
    /// _current is the page shown.
    /// </summary>
    int _max = 0;
    int _current = 0;
    List<FirstViewTutorialMasterRow> _rows;

    public static bool IsSeen(string key)
    {
      // Reads the same prefs key that Init writes, so this becomes true as soon as a dialog for
      // the key is created, not when it is closed.
      return Prefs.Get("first_view_turorial_" + key, false);
    }

    public static FirstViewTutorialDialogView Create(string key)
    {
      var prefab = PrefabInstantiate.Create<FirstViewTutorialDialogView>("Scene/Tutorial/FirstViewTutorialDialog");
      prefab.Init(key);
      return prefab;
    }

    public static IEnumerator Load(string key, System.Action on_load)
    {
      var rows = MasterHolder.instance.firstViewTutorial.GetByKey(key);
      
      List<string> bundle_names = new List<string>();

      // Only the first row's bundle is downloaded; OnPush and UpdateView later load and fetch
      // assets by that bundle name.
      bundle_names.Add(rows[0].bundleName);

      yield return DownloadView.Download(bundle_names);

      // On a download error the installer's error handling runs and on_load is never called.
      if (AssetInstaller.instance.error)
      {
        AssetInstaller.instance.OnError();

        yield break;
      }

      on_load();
    }

    void Init(string key)
    {
      _backTween.GetComponent<InteractionView>().tappedAction += OnPrev;
      _nextTween.GetComponent<InteractionView>().tappedAction += OnNext;

      _rows = MasterHolder.instance.firstViewTutorial.GetByKey(key);

      if (_rows.Count == 0)
      {
        Debug.LogError("invalid first_view_tutorial key : " + key);
      }

      _max = _rows[0].max;

      // Marks the key as seen at creation time, before any page is shown.
      Prefs.Set("first_view_turorial_" + key, true);
    }

    public override IEnumerator OnPush()
    {
      IAsset asset = null;

      // Load reports through a callback, so the coroutine polls each frame until it fires;
      // UpdateView fetches the texture from this bundle and must not run earlier.
      AssetPool.instance.Load(_rows[0].bundleName, (obj) =>
      {
        asset = obj;
      });

      while (asset == null)
      {
        yield return null;
      }

      UpdateView();

      yield return base.OnPush();
    }

    public override IEnumerator OnPop()
    {
      AssetPool.instance.Unload(_rows[0].bundleName);

      yield return base.OnPop();
    }

    void OnPrev(InteractionView obj)
    {
      if (0 < _current)
      {
        _current--;
      }
      UpdateView();
    }

    void OnNext(InteractionView obj)
    {
      if (_current < _max)
      {
        _current++;
      }
      UpdateView();
    }

    void UpdateView()
    {
      // At the last page the next button hides and the submit button appears; with _max 3, submit
      // shows only when _current is 3.
      _backTween.SetEnable(0 < _current);
      _nextTween.SetActive(_current < _max);
      _submitButton.SetActive(_current == _max);

      _title.text = _rows[_current].title;
      // Page numbers are shown one-based: _current 0 with _max 3 reads 1/4.
      _index.text = (1 + _current) + "/" + (1 + _max);
      _body.text = _rows[_current].body;

      _tex.mainTexture = AssetPool.instance.Fetch(_rows[_current].bundleName).assets[_rows[_current].assetName] as Texture;
    }
  }
}
