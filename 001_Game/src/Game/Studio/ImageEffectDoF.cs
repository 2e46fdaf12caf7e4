/*
 * Singleton depth-of-field post effect hooked into OffScreenHolder's default post-render event.
 * Each frame while enabled, it blurs the current off-screen target through three successive
 * copies. It then draws a full-screen quad with the depth-of-field material, fed the blurred
 * texture, the depth texture and dofParam. SetFocalDistance and SetFocusSize store
 * depth-normalised values in dofParam.x and dofParam.y, and StartAnimation tweens both.
 */
using UnityEngine;

using Engine.Common;

namespace Game.Studio
{
	public class ImageEffectDoF : Singleton<ImageEffectDoF>
	{
	    public Vector4 dofParam = new Vector4( 0.0f, 0.2f, 1f, 0 );
	    public Vector4 blurParam = new Vector4( 512, 512, 1, 1 );

	    Material dofMat = null;
	    Material blurMat = null;

	    bool _enable = false;

	    ImageEffectDoF()
	    {
			dofMat = new Material( Shader.Find("A3/Transparent/DepthOfField") );
			blurMat = new Material( Shader.Find("A3/Transparent/GaussianBlur") );
	    }

		public bool enable
		{
			get { return _enable; }
			set
			{
				// Subscribing only on a change keeps the handler from being added twice or removed
				// when not attached.
				if( _enable != value )
				{
					_enable = value;
					if( _enable ){
						OffScreenHolder.instance.OnPostRenderDefault += OnRenderImage;
					}else{
						OffScreenHolder.instance.OnPostRenderDefault -= OnRenderImage;
					}
				}
			}
		}

		/// <summary>
		/// Sets both z and w of the vector passed to the blur material as _Param.
		/// </summary>
		public float blurSize { set{ blurParam.z = value; blurParam.w = value; } }

		float Linear01Depth(Camera camera, float focalDistance)
		{
			float zc0 = camera.farClipPlane / camera.nearClipPlane;
			float zc1 = 1.0f - camera.farClipPlane / camera.nearClipPlane;
			float zBufferParam = 1 / (focalDistance*zc1 + zc0);// = z0/far
			// The result is the distance divided by the clip range: for near 0.1, far 100.1 and
			// distance 10, it is 0.1.
			zBufferParam = focalDistance / (camera.farClipPlane - camera.nearClipPlane);
			return zBufferParam;
		}

		public void SetFocalDistance( Camera camera, float dist )
		{
			dofParam.x = Linear01Depth( camera, dist );
		}

		public void SetFocusSize( Camera camera, float size )
		{
			dofParam.y = Linear01Depth( camera, size );
		}

		public void StartAnimation( Camera camera, float startFD, float endFD, float startFS, float endFS, float duration )
		{
			SetFocalDistance( camera, startFD );
			SetFocusSize( camera, startFS );
			// The start values apply at once, then a tween drives a factor from 0 to 1 over
			// duration, lerping both distances and converting each step.
			DG.Tweening.DOTween.To( (val) =>
			{
				SetFocalDistance( camera, Mathf.Lerp( startFD, endFD, val ) );
				SetFocusSize( camera, Mathf.Lerp( startFS, endFS, val ) );
			}, 0, 1, duration );
		}
		
		// Called by camera to apply image effect
		void OnRenderImage( Camera camera )
		{
			blurMat.SetVector ("_Param", blurParam);
			OffScreenPresenter.Copy( OffScreenHolder.instance.current, OffScreenHolder.instance.screen1_2, blurMat );
			OffScreenPresenter.Copy( OffScreenHolder.instance.screen1_2, OffScreenHolder.instance.screen1_4, blurMat );
			OffScreenPresenter.Copy( OffScreenHolder.instance.screen1_4, OffScreenHolder.instance.screen1_4_2, blurMat );
			
			// Rebinding current makes the final quad draw onto the current off-screen target after
			// the blur copies.
			Graphics.SetRenderTarget(OffScreenHolder.instance.current);

			dofMat.mainTexture = OffScreenHolder.instance.screen1_4_2;
			dofMat.SetTexture("_DepthTex", OffScreenHolder.instance.depth );
			dofMat.SetVector ("_Param", dofParam);
			dofMat.SetPass (0);

			float widthOverHeight = (1.0f * Screen.width) / (1.0f * Screen.height);
			float texCoord = 0.0f;
			GL.PushMatrix();
			GL.LoadOrtho();
			GL.Begin( GL.QUADS );
			GL.Color( Color.white );
			GL.TexCoord2( texCoord, 1.0f ); GL.Vertex3( 0, 1, 0 );
			GL.TexCoord2( 1.0f - texCoord, 1.0f ); GL.Vertex3( 1, 1, 0 );
			GL.TexCoord2( 1.0f - texCoord, 0.0f ); GL.Vertex3( 1, 0, 0 );
			GL.TexCoord2( texCoord, 0.0f ); GL.Vertex3( 0, 0, 0 );
			GL.End();
			GL.PopMatrix();
		}
	}
}
