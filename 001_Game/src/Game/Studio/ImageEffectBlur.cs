/*
 * While enabled, redraws the previous or current offscreen frame onto current as a full-screen
 * quad after each default post-render, tinted by intensity. With the multiplicative material
 * intensity becomes the alpha; with the additive one it scales the RGB. StartAnimation tweens
 * intensity through DOTween, and uvTransform moves or scales the sampled region.
 */
using UnityEngine;
using Engine.Common;
using DG.Tweening;

namespace Game.Studio
{
	public class ImageEffectBlur : Engine.Common.Singleton<ImageEffectBlur>
	{
		private bool _enable;
		private Material _matMul;
		private Material _matAdd;
		private Material _matCurrent;
		public float intensity = 0.7f;
		public bool usePrevScreen = false;

		/// <summary>
		/// Loads both materials once and starts in multiplicative mode.
		/// </summary>
		private ImageEffectBlur()
		{
			Shader shaderAdd = Shader.Find("A3/Transparent/Add");
			_matAdd = new Material(shaderAdd);
			Shader shaderMul = Shader.Find("A3/Transparent/Mult");
			_matMul = new Material(shaderMul);
			additive = false;
		}

		private Matrix4x4 uvMat = Matrix4x4.identity;
		public Matrix4x4 uvTransform
		{
			get { return uvMat; }
			set { uvMat = value; }
		}

		/// <summary>
		/// The subscription changes only on a real transition, so setting true twice does not
		/// subscribe twice.
		/// </summary>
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

		/// <summary>
		/// Enables the effect and fades 1 to 0, but does not disable it at the end; the callback
		/// stays subscribed until enable is set to false.
		/// </summary>
		public void StartAnimation(float duration)
		{
			enable = true;
			DOTween.To(val =>
					{
						intensity = val;
					}, 1f, 0f, duration);
		}

		/// <summary>
		/// Does not enable the effect; the tween is not kept, so overlapping calls both write
		/// intensity.
		/// </summary>
		public void StartAnimation(float start, float end, float duration)
		{
			intensity = start;
			DOTween.To(val =>
					{
						intensity = val;
					}, start, end, duration);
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

		/// <summary>
		/// Quad corners in the 0–1 ortho space, in the order top-left, top-right, bottom-right,
		/// bottom-left, paired by index with uvs.
		/// </summary>
		private Vector3[] poins = new Vector3[]
		{
			new Vector3(0f, 1f, 0f),
			new Vector3(1f, 1f, 0f),
			new Vector3(1f, 0f, 0f),
			new Vector3(0f, 0f, 0f),
		};

		private Vector3[] uvs = new Vector3[]
		{
			new Vector3(0f, 1f, 0f),
			new Vector3(1f, 1f, 0f),
			new Vector3(1f, 0f, 0f),
			new Vector3(0f, 0f, 0f),
		};

		private void OnRenderImage(Camera camera)
		{
			if (usePrevScreen)
			{
				_matCurrent.mainTexture = Singleton<OffScreenHolder>.instance.prev;
			}
			else
			{
				_matCurrent.mainTexture = Singleton<OffScreenHolder>.instance.current;
			}
			if (additive)
			{
				_matCurrent.color = new Color(intensity, intensity, intensity, 1f);
			}
			else
			{
				_matCurrent.color = new Color(1f, 1f, 1f, intensity);
			}
			
			// 一旦 current に入れる
			Graphics.SetRenderTarget(Singleton<OffScreenHolder>.instance.current);
			_matCurrent.SetPass(0);

			GL.PushMatrix();
			GL.LoadOrtho();
			GL.Begin(GL.QUADS);
			GL.Color(Color.white);
			int idx = 0;
			foreach (Vector3 point in poins)
			{
				// With identity the UV equals the corner. A uniform 0.5 scale maps (1,1) to
				// (0.5,0.5), so the quad shows the lower-left quarter of the texture enlarged.
				Vector3 uv = uvMat.MultiplyPoint3x4(uvs[idx]);
				GL.TexCoord2(uv.x, uv.y);
				GL.Vertex3(point.x, point.y, 0);
				++idx;
			}
			GL.End();
			GL.PopMatrix();
		}
	}
}
