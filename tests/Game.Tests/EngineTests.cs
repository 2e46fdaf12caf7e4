using Game.Scene;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
    public class EngineTests
    {
        // An effect unit built through the contents manager loads its particle clip's prefab from the bundle named with the
        // "effect_" prefix ("eff_p" -> "effect_p"); disposed, the unit releases that bundle too.
        [Fact]
        public void AnEffectUnitReleasesItsParticlePrefabBundleWhenDisposed()
        {
            GameFlow.SignUp();
            var pool = Engine.Platforms.Unity.Asset.AssetPool.instance;
            var loaded = 0;
            foreach (var name in new[] { "effect_unit", "clip_t18", "effect_p_t18" }) pool.Load(name, _ => loaded++);
            Fresh.RunUntil(() => loaded == 3);
            // the bundles' contents as the effect editor makes them: the unit, its clip, the clip's prefab
            var clip = Game.Studio.Effect.EffectClip.CreateInstance();
            clip.type = Game.Studio.Effect.EffectClipType.Particle;
            clip._assetName = "eff_p_t18";
            pool.Fetch("clip_t18").assets["clip_t18"] = clip;
            pool.Fetch("effect_p_t18").assets["effect_p_t18"] = new GameObject("effect_p_t18");
            var unit = ScriptableObject.CreateInstance<Game.Studio.Effect.EffectUnit>();
            unit.clips.Add(new Game.Studio.Effect.EffectUnit.EffectDescription(null) { clipName = "clip_t18", assetName = "eff_p_t18" });
            unit.clipCount = 1;
            pool.Fetch("effect_unit").assets["unit_t18"] = unit;

            Game.Studio.Effect.EffectUnit built = null;
            Game.Studio.ContentsManager.instance.BuildEffectUnit("unit_t18", u => built = u);
            Fresh.RunUntil(() => built != null);
            Assert.Same(pool.Fetch("effect_p_t18").assets["effect_p_t18"], clip.effPrefab);
            Game.Studio.ContentsManager.instance.Release(built);
            Game.Studio.ContentsManager.instance.Dispose();
            Assert.False(pool.isCached("clip_t18"));
            Assert.False(pool.isCached("effect_p_t18"));
        }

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
