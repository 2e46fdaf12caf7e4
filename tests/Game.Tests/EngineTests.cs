using Game.Scene;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
    public class EngineTests
    {
        [Fact]
        public void ScreenLockDotsAdvanceWithWaitForSecondsAndStopOnHide()
        {
            Fresh.Player();
            var lockView = Fresh.SceneObject<ScreenLock>();
            var dot = lockView.transform.Find("_dot").GetComponent<UILabel>();
            ScreenLock.ShowLoading();
            Assert.Equal("", dot.text);
            HeadlessPlayer.Run(8); // 8 frames of 1/30 s pass the first quarter second
            Assert.Equal(".", dot.text);
            HeadlessPlayer.Run(8);
            Assert.Equal("..", dot.text);
            ScreenLock.Hide();
            HeadlessPlayer.Run(30);
            Assert.Equal("..", dot.text);
        }

        [Fact]
        public void FgViewTweensItsEdgesOnTheFrameLoop()
        {
            Fresh.Player();
            var fg = Fresh.SceneObject<FgView>();
            var top = fg.transform.Find("_top");
            fg.Show();
            HeadlessPlayer.Run(2);
            Assert.InRange(top.localPosition.y, 1f, 811f);
            HeadlessPlayer.Run(10); // past Constants.viewTransitDuration
            Assert.Equal(812f, top.localPosition.y, 3);
            fg.Hide();
            HeadlessPlayer.Run(10);
            Assert.Equal(1004f, top.localPosition.y, 3);
        }

        // A web view made to hand its page to the system browser is set up for it (full screen, links outside).
        [Fact]
        public void WebViewPresenterSetsUpTheViewTypeItIsCreatedWith()
        {
            Fresh.Player();
            var presenter = Game.Scene.Web.WebViewPresenter.Create(new GameObject("parent"), "http://127.0.0.1/info.html", Game.Scene.Web.ViewType.ExternalBrowser);
            var web = presenter.GetComponentInChildren<UniWebView>();
            Assert.True(web.FullScreen);
            Assert.True(web.openLinksInExternalBrowser);
        }
    }
}
