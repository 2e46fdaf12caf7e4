/*
 * Shows a web page inside a rect through WebViewPresenter. Create loads and instantiates the
 * prefab, then sets the title and URL. The page is started only after base OnPush. The close
 * button and back only call Hide; the dialog submits ConfirmDialogResult(true) only from the
 * second callback passed to Show.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity;

using Game.Scene.Shop;
using Game.Utility;
using Game.Model.Proxy;

using Network;
using Master;
using Game.Scene.Web;

namespace Game.Scene.News
{

    public class WebViewDialog : DialogView
    {
		[SerializeField]
		WebViewPresenter  _webViewPresenter;
		[SerializeField]
		private InteractionView _closeButton;

        [SerializeField]
        private string urlNews;

        [SerializeField]
        private UILabel _title;

        public static WebViewDialog Create(string title, string url)
        {


			var path = "Scene/News/WebViewDialog";
			var prefab = Resources.Load<WebViewDialog>(path);

            var view = GameObject.Instantiate(prefab);

            view.Init(title, url);
            return view;
        }

        private void Init(string title, string url)
        {
            urlNews = url;
            _title.text = title;


            // Removing before adding keeps the handler from being subscribed twice if Init runs
            // again.
            _closeButton.tappedAction -= OnYes;
            _closeButton.tappedAction += OnYes;
        }

		public override IEnumerator OnPush()
		{
			yield return base.OnPush();
			// The presenter is initialized with this dialog's object and the URL stored by Init.
			_webViewPresenter.Init(this.gameObject, urlNews, ViewType.Rect);
			_webViewPresenter.Show(() => {
				Debug.Log("Show onFinish");
			}, () => {
				Debug.Log("OnTapClose Hide");
				Submit( new ConfirmDialogResult( true ) );
			});
		}

        void OnYes (InteractionView obj)
        {
            OnTapClose();
        }

        private void OnTapClose()
        {
            _webViewPresenter.Hide();
        }
		public override void OnBack()
		{
			OnTapClose();

		}

    }
}
