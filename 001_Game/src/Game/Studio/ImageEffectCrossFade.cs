/*
 * Overlays a snapshot of the previous frame on current with a fading intensity. StartAnimation
 * captures the snapshot when isCrossFade is set, enables the post-render callback and runs one
 * tweener that disables the effect when it completes. A caller may replace the drawing step with
 * its own callback, which receives the material already textured and tinted. Only one tweener is
 * live, because each start kills the one before.
 */
using UnityEngine;
using Engine.Common;
using DG.Tweening;

namespace Game.Studio
{
	public class ImageEffectCrossFade : Engine.Common.Singleton<ImageEffectCrossFade>
	{
		protected bool _enable;
		public bool isCrossFade;
		public RenderTexture savedImage;

		protected float _intensity;
		protected Material _matMul;
		protected Material _matAdd;
		protected Material _matCurrent;
		protected System.Action<Camera, Material> _OnRenderImage;
		protected Tweener _tweener;
		protected ImageEffectCrossFade()
		{
			Shader shaderAdd = Shader.Find("A3/Transparent/Add");
			_matAdd = new Material(shaderAdd);
			Shader shaderMul = Shader.Find("A3/Transparent/Mult");
			_matMul = new Material(shaderMul);
			additive = false;
		}

		public bool enable
		{
			get { return _enable; }
			set
			{
				if (_enable != value)
				{
					_enable = value;
					if (_enable)
					{
						Singleton<OffScreenHolder>.instance.OnPostRenderDefault += OnRenderImage;
					}
					else
					{
						Singleton<OffScreenHolder>.instance.OnPostRenderDefault -= OnRenderImage;
					}
				}
			}
		}

		public void StartAnimation(float duration)
		{
			StartAnimation(1.0f, 0.0f, duration, null);
		}

		public void StartAnimation(float start, float end, float duration, System.Action<Camera, Material> onRenderImage = null)
		{
			// Unless isCrossFade is set or a caller assigns savedImage, the material is given a
			// null texture.
			savedImage = null;
			_OnRenderImage = onRenderImage != null ? onRenderImage : this.OnRenderImageImpl;
			// クロスフェード設定
			if (isCrossFade)
			{
				_CaptureCurrentImage();
			}
			enable = true;

			if (_tweener != null)
			{
				// Kill does not complete by default, so the old OnComplete cannot switch the
				// effect off in the middle of the new fade.
				_tweener.Kill();
			}
			_intensity = start;
			_tweener = DOTween.To(val =>
				{
					_intensity = val;
				}, start, end, duration).OnComplete(() =>
				{
					enable = false;
					_tweener = null;
				});
		}

		/// <summary>
		/// Pause and Resume do nothing when no fade is running.
		/// </summary>
		public void Pause()
		{
			if(_tweener != null)
			{
				_tweener.Pause();
			}
		}

		public void Resume()
		{
			if(_tweener != null)
			{
				_tweener.Play();
			}
		}

		public bool additive
		{
			get { return _matCurrent == _matAdd; }
			set
			{
				if (value)
				{
					_matCurrent = _matAdd;
				}
				else
				{
					_matCurrent = _matMul;
				}
			}
		}

		public Color fadeColor = Color.white;

		/// <summary>
		/// savedImage refers to the holder's shared savedImage texture, and prev is copied into it.
		/// </summary>
		protected void _CaptureCurrentImage()
		{
			savedImage = Singleton<OffScreenHolder>.instance.savedImage;
			OffScreenPresenter.Copy(Singleton<OffScreenHolder>.instance.prev, savedImage);
		}

		protected Vector3[] poins = new Vector3[]
		{
			new Vector3(0f, 1f, 0f),
			new Vector3(1f, 1f, 0f),
			new Vector3(1f, 0f, 0f),
			new Vector3(0f, 0f, 0f),
		};

		protected Vector3[] uvs = new Vector3[]
		{
			new Vector3(0f, 1f, 0f),
			new Vector3(1f, 1f, 0f),
			new Vector3(1f, 0f, 0f),
			new Vector3(0f, 0f, 0f),
		};
		
		/// <summary>
		/// Draws with fadeColor as the vertex colour and untransformed UVs.
		/// </summary>
		private void OnRenderImageImpl(Camera camera, Material mat)
		{			
			// 一旦 current に入れる
			Graphics.SetRenderTarget(Singleton<OffScreenHolder>.instance.current);
			mat.SetPass(0);

			GL.PushMatrix();
			GL.LoadOrtho();
			GL.Begin(GL.QUADS);
			GL.Color(fadeColor);
			int idx = 0;
			foreach (Vector3 point in poins)
			{
				Vector3 uv = uvs[idx];
				GL.TexCoord2(uv.x, uv.y);
				GL.Vertex3(point.x, point.y, 0);
				++idx;
			}
			GL.End();
			GL.PopMatrix();
		}
		/// <summary>
		/// Texture and tint are set again on every frame before drawing, so changes to savedImage
		/// or additive apply at once.
		/// </summary>
		private void OnRenderImage(Camera camera)
		{
			_matCurrent.mainTexture = savedImage;
			if (additive)
			{
				_matCurrent.color = new Color(_intensity, _intensity, _intensity, 1f);
			}
			else
			{
				_matCurrent.color = new Color(1f, 1f, 1f, _intensity);
			}
			
			// A custom callback must set its own render target and draw; nothing else is drawn.
			_OnRenderImage(camera, _matCurrent);
		}
	}
}
