/*
 * Switches full-screen background textures by key. BgView builds one BgObject per texture in
 * _texList, keyed by the texture's name, and tracks the current key. Show and Hide switch at once,
 * while the overloads that take a duration cross-fade through DOTween. Each BgObject raises its
 * texture's depth by one when shown and lowers it by one when hidden, so the incoming background
 * draws above the outgoing one.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene
{
    public class BgObject
    {
        public BgObject(string key, UITexture tex)
        {
            _tex = tex;
            _key = key;
        }

        private UITexture _tex;

        private string _key;
        public string key
        {
            get { return _key; }
        }

        public void Show()
        {
            _tex.SetActive(true);
            _tex.alpha = 1.0f;
            _tex.depth += 1; // 常にDepthは1あげておいてやる
        }
        public void Hide()
        {
            _tex.SetActive(false);
            _tex.alpha = 0.0f;
            _tex.depth -= 1;
        }

        /// <summary>
        /// Starts the incoming texture transparent and one depth higher, and lowers the previous
        /// one by one at once so the fade-in covers it. The previous texture stays visible
        /// underneath and is deactivated only when the fade completes.
        /// </summary>
        public void ShowTransit(float duration, BgObject prev)
        {
            _tex.SetActive(true);
            _tex.alpha = 0.0f;
            _tex.depth += 1; // 常にDepthは1あげておいてやる
            if (prev != null)
            {
                prev._tex.depth -= 1;
            }

            DOTween.To((float pNewValue) => { this._tex.alpha = pNewValue; }, this._tex.alpha, 1.0f, duration).OnComplete(() =>
            {
                if (prev != null)
                {
                    prev._tex.SetActive(false);
                    prev._tex.alpha = 0.0f;
                }
            });
        }

        /// <summary>
        /// The texture stays active during the fade; only on completion is it deactivated and its
        /// depth lowered.
        /// </summary>
        public void HideTransit(float duration)
        {
            DOTween.To((float pNewValue) => { this._tex.alpha = pNewValue; }, this._tex.alpha, 0.0f, duration).OnComplete(() =>
            {
                _tex.SetActive(false);
                _tex.depth -= 1;
            });
        }
    }

    public class BgView : SingletonBehaviour<BgView>
    {
        public UITexture[] _texList;

        private Dictionary<string, BgObject> _dictBg;

        private string _currentBg = string.Empty;

        /// <summary>
        /// Null when no background is current or the current key matches no texture.
        /// </summary>
        private BgObject _currentBgObject
        {
            get
            {
                if (string.IsNullOrEmpty(_currentBg)) return null;
                if (_dictBg.ContainsKey(_currentBg) == false) return null;
                return _dictBg[_currentBg];
            }
        }

        /// <summary>
        /// Texture names must be unique, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        protected override void OnAwake()
        {
            _dictBg = new Dictionary<string, BgObject>();

            foreach (UITexture tex in _texList)
            {
                BgObject bg = new BgObject(tex.name, tex);
                _dictBg.Add(bg.key, bg);
            }
        }

        /// <summary>
        /// Shows the new background before hiding the old one. A key with no texture still hides
        /// the current background and becomes current, so none of this view's backgrounds stays on
        /// screen.
        /// </summary>
        public void Show(string key)
        {
            if (key == _currentBg) return;
            
            if (_dictBg.ContainsKey(key))
            {
                _dictBg[key].Show();
            }

            if (string.IsNullOrEmpty(_currentBg) == false)
            {
                if (_dictBg.ContainsKey(_currentBg))
                {
                    _dictBg[_currentBg].Hide();
                }
            }

            _currentBg = key;
        }

        /// <summary>
        /// Unlike the instant Show, an unknown key leaves the current background visible while the
        /// key still becomes current.
        /// </summary>
        public void Show(string key, float duration)
        {
            if (key == _currentBg) return;

            if (_dictBg.ContainsKey(key))
            {
                _dictBg[key].ShowTransit(duration, _currentBgObject);
            }

            _currentBg = key;
        }

        public void Hide()
        {
            if (string.IsNullOrEmpty(_currentBg)) return;

            if (_dictBg.ContainsKey(_currentBg))
            {
                _dictBg[_currentBg].Hide();
            }
            _currentBg = string.Empty;
        }

        /// <summary>
        /// The current key is cleared at once while the fade keeps running, so a Show during the
        /// fade treats no background as current.
        /// </summary>
        public void Hide(float duration)
        {
            if (string.IsNullOrEmpty(_currentBg)) return;

            if (_dictBg.ContainsKey(_currentBg))
            {
                _dictBg[_currentBg].HideTransit(duration);
            }

            _currentBg = string.Empty;
        }

        public void HideAll()
        {
            foreach (var keyValue in _dictBg)
            {
                keyValue.Value.Hide();
            }

            _currentBg = string.Empty;
        }
    }
}
