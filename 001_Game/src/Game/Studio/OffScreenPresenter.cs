/*
 * Keeps the studio's off-screen frame buffers and the camera that presents them. A singleton
 * holder sizes a set of render textures from the screen height and a render-scale preference, and
 * creates a presenter object whose camera draws no scene objects. After that camera renders, the
 * presenter copies the current buffer to the screen within the camera rect and calls Flip. Flip
 * swaps the current and previous buffers and then notifies OnFlip listeners. Setup rebuilds the
 * buffers and the presenter and clears the OnFlip listeners.
 */
using System;
using Engine.Common;
using UnityEngine;

using DG.Tweening;
using Engine.Platforms.Unity;

namespace Game.Studio
{
    public class OffScreenHolder : Singleton<OffScreenHolder>
    {
        public Action OnFlip;
        public Action<Camera> OnPostRenderDefault;
        public Action<Camera> OnPostRenderFramebuffer;
        public Action<Camera> OnPreRenderGlow;
        public Action<Camera> OnPostRenderGlow;

        /// <summary>
        /// current and prev swap roles on each Flip; the other textures stay fixed until the next
        /// Setup.
        /// </summary>
        private RenderTexture _screenCurrent;
        private RenderTexture _screenPrev;
        private RenderTexture _screenWork;
        private RenderTexture _depth;
        private RenderTexture _screen1_2;
        private RenderTexture _screen1_4;
        private RenderTexture _screen1_4_2;
        private RenderTexture _savedImage;

        private GameObject _presenter;

        /// <summary>
        /// Buffers and presenter are created during construction, so they exist as soon as the
        /// instance does.
        /// </summary>
        private OffScreenHolder()
        {
            CreateOffscreen();
            CreatePresenter();
        }

        /// <summary>
        /// Rebuilds the presenter and the buffers, and drops every OnFlip listener. The old render
        /// textures are released before being replaced.
        /// </summary>
        public void Setup()
        {
            if (null != _presenter)
            {
                // DestroyImmediate removes the old presenter now, before its replacement is
                // created, rather than at the end of the frame.
                UnityEngine.Object.DestroyImmediate(_presenter);
            }

            foreach (var rt in new[] { _screenCurrent, _screenPrev, _screenWork, _depth, _screen1_2, _screen1_4, _screen1_4_2, _savedImage })
            {
                if (null != rt)
                {
                    rt.Release();
                }
            }

            this.OnFlip = null;

            CreateOffscreen();
            CreatePresenter();
        }

        /// <summary>
        /// Applies shared settings to a new texture before allocating it: no mipmaps, no
        /// multisampling and bilinear filtering. A failed Create only logs an error, and the field
        /// keeps the texture that was not allocated.
        /// </summary>
        void _Create(RenderTexture rt)
        {
            rt.autoGenerateMips = false;
            rt.antiAliasing = 1;
            rt.filterMode = FilterMode.Bilinear;
            if (!rt.Create())
            {
                Debug.LogError("create offscreen failed");
            }
        }

        void LogRTFormat(RenderTextureFormat format)
        {
            Debug.Log( format.ToString() +" is " + SystemInfo.SupportsRenderTextureFormat(format));
        }
        
        private void CreateOffscreen()
        {
            // Logs, for every RenderTextureFormat value, whether this device supports it.
            foreach( var it in Enum.GetValues(typeof(RenderTextureFormat)))
            {
                LogRTFormat((RenderTextureFormat)it);
            }
            
            var width = (float)Screen.width;
            var height= (float)Screen.height;

            // render_scale is a percentage, read from preferences once they are loaded and from
            // the constant otherwise; a value of 100 gives a scale of 1.0.
            double renderScale = Prefs.loaded ? 
                                Prefs.Get("render_scale", Constants.renderScale) * 0.01 :
                                Constants.renderScale * 0.01;
            
            float scrW = width * (float)renderScale;
            float scrH = height * (float)renderScale;

            // Buffers are square, with a side equal to 2 raised to the integer part of the scaled
            // height's base-2 log plus one. A height of 750 gives log2 ≈ 9.55, so the side is 2^10
            // = 1024. The width plays no part in the size.
            var nearestPow = (int)Mathf.Log(scrH, 2) + 1;
            int size = (int)Mathf.Pow(2, nearestPow);
            Debug.Log("フレームバッファサイズ:" + size);
            _screenCurrent = new RenderTexture(size, size, 0, RenderTextureFormat.ARGB32);
            _Create(_screenCurrent);

            _screenPrev = new RenderTexture(_screenCurrent.width, _screenCurrent.height, 0, RenderTextureFormat.ARGB32);
            _Create(_screenPrev);

            _screenWork = new RenderTexture(_screenCurrent.width, _screenCurrent.height, 0, RenderTextureFormat.ARGB32);
            _Create(_screenWork);

            // Only the depth buffer has 24 depth bits; the colour buffers are created with none.
            _depth = new RenderTexture(_screenCurrent.width, _screenCurrent.height, 24, RenderTextureFormat.Depth);
            _Create(_depth);
            
            // The reduced buffers shift the side right: with a 1024 side they are 512 and 256
            // square, and there are two quarter-size buffers.
            _screen1_2 = new RenderTexture(_screenCurrent.width >> 1, _screenCurrent.height >> 1, 0, RenderTextureFormat.ARGB32);
            _Create(_screen1_2);

            _screen1_4 = new RenderTexture(_screenCurrent.width >> 2, _screenCurrent.height >> 2, 0, RenderTextureFormat.ARGB32);
            _Create(_screen1_4);

            _screen1_4_2 = new RenderTexture(_screenCurrent.width >> 2, _screenCurrent.height >> 2, 0, RenderTextureFormat.ARGB32);
            _Create(_screen1_4_2);

            _savedImage = new RenderTexture( _screenCurrent.width, _screenCurrent.height, 0, RenderTextureFormat.ARGB32);
            _Create(_savedImage);
        }

        /// <summary>
        /// A culling mask of zero means the presenter camera renders no objects, and an event mask
        /// of zero keeps it out of mouse events. Its image comes only from what OnPostRender draws.
        /// </summary>
        private void CreatePresenter()
        {
            _presenter = new GameObject();
            _presenter.name = "Presenter";

            var camera = _presenter.AddComponent<Camera>();

            camera.cullingMask = 0;
            camera.eventMask = 0;
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.allowHDR = false;
            camera.allowMSAA = false;
            camera.useOcclusionCulling = false;
            
            _presenter.AddComponent<OffScreenPresenter>();
        }

        public RenderTexture current
        {
            get { return _screenCurrent; }
        }

        public RenderTexture prev
        {
            get { return _screenPrev; }
        }
        
        public RenderTexture work
        {
            get { return _screenWork; }
        }
        
        public RenderTexture depth
        {
            get { return _depth; }
        }

        public RenderTexture screen1_2
        {
            get { return _screen1_2; }
        }

        public RenderTexture screen1_4
        {
            get { return _screen1_4; }
        }

        public RenderTexture screen1_4_2
        {
            get { return _screen1_4_2; }
        }

        public RenderTexture savedImage
        {
            get { return _savedImage; }
        }
        
        /// <summary>
        /// Swaps current and previous without copying, so after a flip prev holds the frame just
        /// shown. Listeners run after the swap and so see the new roles.
        /// </summary>
        public void Flip()
        {
            var swap = _screenCurrent;
            _screenCurrent = _screenPrev;
            _screenPrev = swap;
            
            OnFlip?.Invoke();
        }
    }

    /// <summary>
    /// ExecuteInEditMode lets the presenter run its callbacks in the editor too.
    /// </summary>
    [ExecuteInEditMode]
    public class OffScreenPresenter : MonoBehaviour
    {
        /// <summary>
        /// copyMat is static, so each Awake replaces it, and Copy uses whichever material was
        /// created last.
        /// </summary>
        private static Material copyMat;
        private Rect renderRect;

        void Awake()
        {   
            var shader = Shader.Find("Unlit/Texture");
            if (!shader)
            {
                Debug.LogError("copy shader is not found");
            }
            copyMat = new Material(shader);
            // The camera rect is read once in Awake and is not refreshed afterwards.
            renderRect = CameraResource.GetCameraRect();
        }

        /// <summary>
        /// Clears dest's colour and depth to transparent black, then draws src over the whole of
        /// dest as one textured quad in 0–1 orthographic space; a null dest means the screen.
        /// cameraRect picks the source area in UV terms and defaults to the full texture. Without
        /// mat, the shared copy material is used, and its mainTexture is overwritten on every call.
        /// </summary>
        public static void Copy(RenderTexture src, RenderTexture dest, Material mat = null, Rect? cameraRect = null)
        {
            Graphics.SetRenderTarget(dest);
            GL.Clear(true, true, new Color(0, 0, 0, 0));
            
            if (null == mat)
            {
                mat = copyMat;
            }
            mat.mainTexture = src;
            mat.SetPass(0);
            float destWidth, destHeight;
            if (null == dest)
            {
                destWidth = Screen.width;
                destHeight = Screen.height;
            }
            else
            {
                destWidth = dest.width;
                destHeight = dest.height;
            }

            var uvRect = cameraRect != null ? cameraRect.GetValueOrDefault() : new Rect(0f, 0f, 1f, 1f);

            GL.PushMatrix();
            GL.LoadOrtho();
            GL.Begin(GL.QUADS);
            GL.Color(Color.white);

            // Corners run top-left, top-right, bottom-right, bottom-left, each paired with the
            // matching corner of uvRect so the image keeps its orientation.
            GL.TexCoord2(uvRect.x, uvRect.y + uvRect.height);
            GL.Vertex3(0f, 1f, 0f);

            GL.TexCoord2(uvRect.x + uvRect.width, uvRect.y + uvRect.height);
            GL.Vertex3(1f, 1f, 0f);

            GL.TexCoord2(uvRect.x + uvRect.width, uvRect.y);
            GL.Vertex3(1f, 0f, 0f);
            
            GL.TexCoord2(uvRect.x, uvRect.y);
            GL.Vertex3(0f, 0f, 0f);

            GL.End();
            GL.PopMatrix();
        }

        /// <summary>
        /// The copy must come before Flip, because Flip turns the buffer just shown into prev.
        /// </summary>
        void OnPostRender()
        {
            // イラスト側でカメラレンダリングが終わった後にユーザー描画部分を塗り後ろから持ってくる
            // 本当は最後のフリップをOnRenderImageでやりたかったけど、それだと生成順の関係でこっちで塗ったユーザー描画が下に行っちゃう
            Copy(OffScreenHolder.instance.current, null, null, renderRect);
            // ユーザー描画管理しているレイヤーと背景やキャラクター表示などを分ける目的のフレームバッファのフリップ
            OffScreenHolder.instance.Flip();
        }
    }
}
