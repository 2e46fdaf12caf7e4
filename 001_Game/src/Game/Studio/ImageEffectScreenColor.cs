/*
 * Singleton full-screen colour overlay whose strength is the alpha of fadeColor, taken from
 * _intensity. StartAnimation sets the draw callback, enables the post-render hook, and either
 * jumps to or tweens _intensity toward the target. Reaching zero or below disables the overlay
 * again. Each frame, OnRenderImage writes fadeColor with that alpha into the untextured material
 * and hands it to the callback, which by default draws a full-screen quad.
 */
using System;
using UnityEngine;

using DG.Tweening;

using Engine.Common;

namespace Game.Studio
{
	public class ImageEffectScreenColor : Singleton<ImageEffectScreenColor>
	{
		protected bool _enable = false;

		public RenderTexture savedImage;


	// 四角を描くために使う座標
		protected Vector3[] poins = new Vector3[]{
			new Vector3(0.0f, 1.0f, 0f),
			new Vector3(1.0f, 1.0f, 0f),
			new Vector3(1.0f, 0.0f, 0f),
			new Vector3(0.0f, 0.0f, 0f)
		};
	// 上記に対応するUV
		protected Vector3[] uvs = new Vector3[]
		{
			new Vector3(0.0f, 1.0f, 0f),
			new Vector3(1.0f, 1.0f, 0f),
			new Vector3(1.0f, 0.0f, 0f),
			new Vector3(0.0f, 0.0f, 0f)
		};

		public Color startColor = Color.red;
		public Color fadeColor = Color.white;
		
		protected float _intensity = 0.0f;

		protected Material _matNoTex = null;

		protected Action< Camera, Material > _OnRenderImage;

		protected DG.Tweening.Tweener _tweener = null;

		protected ImageEffectScreenColor()
		{
			Shader shader = Shader.Find("A3/Transparent/NoTexColor");

			_matNoTex = new Material( shader );
			_matNoTex.color = startColor;
		}

		public bool enable
		{
			get { return _enable; }
			set
			{
				if( _enable != value )
				{
					_enable = value;
					
					if( _enable){
						OffScreenHolder.instance.OnPostRenderDefault += OnRenderImage;
					}else{
						OffScreenHolder.instance.OnPostRenderDefault -= OnRenderImage;
					}
				}
			}
		}

		/// <summary>
		/// Starts from the intensity currently showing, so a fade can be retargeted without a jump.
		/// </summary>
		public void StartAnimation( float end, float duration, Action< Camera, Material > onRenderImage = null )
		{
			StartAnimation( _intensity, end, duration, onRenderImage );
		}

		public void StartAnimation( float start, float end, float duration, Action< Camera, Material > onRenderImage = null )
		{
			// A playing tween is killed without completing, so its OnComplete does not run and
			// cannot disable the overlay midway.
			if( _tweener != null && _tweener.IsPlaying() )
			{
				_tweener.Kill( false );
			}
			
			
			savedImage = null;
			_OnRenderImage = null == onRenderImage ? OnRenderImageImpl : onRenderImage;

			enable = true;
			_intensity = start;

			// A zero or negative duration sets the end value at once; for example, end 0 with
			// duration 0 turns the overlay off immediately.
			if( duration <= 0f )
			{
				_intensity = end;
				if( _intensity <= 0f )
				{
					enable = false;
				}
				return;
			}

			_tweener = DG.Tweening.DOTween.To( (val) =>
				{
					_intensity = val;
				}, start, end, duration ).OnComplete( () => {
					if( _intensity <= 0f )
					{
						enable = false;
					}
					_tweener = null;
				} );
		}

		public void Reset( float duration )
		{
			// Fades from the current intensity down to 0 and then disables the effect; passing no
			// callback reinstates the default quad drawing.
			StartAnimation( _intensity, 0f, duration );
		}

		public void Pause()
		{
			if( _tweener != null )
			{
				_tweener.Pause();
			}
		}

		public void Resume()
		{
			if( _tweener != null )
			{
				_tweener.Play();
			}
		}

		void OnRenderImageImpl( Camera camera, Material mat )
		{
			Graphics.SetRenderTarget(OffScreenHolder.instance.current);
		
			mat.SetPass (0);

			GL.PushMatrix();
			GL.LoadOrtho();
			GL.Begin( GL.QUADS );
			GL.Color( fadeColor );
			int i = 0;
			foreach( Vector3 point in poins )
			{
				Vector3 uv = uvs[i];
				GL.TexCoord2( uv.x, uv.y ); GL.Vertex3( point.x, point.y, 0f );
				++i;
			}
			GL.End();
			GL.PopMatrix();
		}

		// Called by camera to apply image effect
		void OnRenderImage(Camera camera)
		{
			_matNoTex.color = new Color( fadeColor.r, fadeColor.g, fadeColor.b, _intensity );
			_OnRenderImage( camera, _matNoTex );
		}
	}

}
