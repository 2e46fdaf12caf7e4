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

        [Fact]
        public void AFaceOfThreeMaterialsPlaysItsTimelineOnTheFaceMaterial()
        {
            Fresh.Player();
            var renderer = new GameObject("face").AddComponent<SkinnedMeshRenderer>();
            renderer.materials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
            var desc = ScriptableObject.CreateInstance<Game.Studio.ActorFaceAnimationDescription>();
            desc.Init();
            desc.mapping.Add(new Game.Studio.ActorFaceAnimationDescription.Mapping("smile", Game.Studio.ActorFaceAnimationDescription.FacePart.FACE, 2, 0));
            desc.animation.Add(new Game.Studio.ActorFaceAnimationDescription.Timeline("smile", desc));
            var face = new Game.Studio.ActorFaceAnimationTask(desc, renderer);
            face.Play("smile", 0, 0);
            // cell (2,0) of the 8x8 atlas, one cell to the right as Apply places it
            Assert.Equal(new Vector2(0.375f, 0.875f), renderer.materials[0].mainTextureOffset);
            face.Execute();
            Assert.Equal(new Vector2(0.375f, 0.875f), renderer.materials[0].mainTextureOffset);
        }
    }
}
