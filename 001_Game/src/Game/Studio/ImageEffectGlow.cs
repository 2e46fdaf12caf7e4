/*
 * Singleton glow post effect driven by OffScreenHolder's glow pre- and post-render events. Before
 * rendering, it clears the work target to transparent black. Afterwards it blurs work through
 * three successive copies and draws two full-screen quads onto current with the add material:
 * first work itself at white, then the blurred result tinted by intensity. Update turns the effect
 * on while at least one glow object is registered.
 */
using System.Collections.Generic;
using UnityEngine;

using Engine.Common;

namespace Game.Studio
{
	public class ImageEffectGlow : Singleton<ImageEffectGlow>
	{
	    public Vector4 blurParam = new Vector4( 512, 512, 2, 2 );
	    
	    Material addMat = null;
	    Material blurMat = null;

	    bool _enable = false;

	    List< GameObject > _glowObjs = new List<GameObject>();

	    ImageEffectGlow()
	    {
			addMat = new Material( Shader.Find("A3/Transparent/Add") );
			blurMat = new Material( Shader.Find("A3/Transparent/GaussianBlur") );

			// Default multiplier used as the RGB of the tint on the blurred layer.
			intensity = 1.4f;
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
						OffScreenHolder.instance.OnPreRenderGlow += OnPreRender;
						OffScreenHolder.instance.OnPostRenderGlow += OnRenderImage;
					}else{
						OffScreenHolder.instance.OnPreRenderGlow -= OnPreRender;
						OffScreenHolder.instance.OnPostRenderGlow -= OnRenderImage;
					}
				}
			}
		}

		public void AddGlowObj( GameObject obj )
		{
			// Registered objects move onto layer 17, and unregistered ones move back to layer 0.
			SetLayer( obj, 17 );
			_glowObjs.Add( obj );
		}

		public void RemoveGlowObj( GameObject obj )
		{
			SetLayer( obj, 0 );
			// Removing an object that was never added still resets its layers to 0.
			_glowObjs.Remove( obj );
		}

		void SetLayer( GameObject go, int layer )
		{
			// The root always takes the new layer, but children change only when on layer 0 or 17.
			// So a child on layer 5 stays on 5 through both adding and removing.
			go.layer = layer;
			foreach( Transform t in go.GetComponentsInChildren< Transform >() )
			{
				if( t.gameObject.layer == 0 || t.gameObject.layer == 17 )
				{
					t.gameObject.layer = layer;
				}
			}

		}

		public float blurSize { set{ blurParam.z = value; blurParam.w = value; } }

		public float intensity { get; set; }

		void OnPreRender( Camera camera )
		{
			Graphics.SetRenderTarget(OffScreenHolder.instance.work);
			// Clears colour only, not depth, to transparent black so the glow pass starts from an
			// empty image.
			GL.Clear( false, true, new Color( 0f, 0f, 0f, 0f ) );
		}

		void OnRenderImage( Camera camera )
		{
			blurMat.SetVector ("_Param", blurParam);
			OffScreenPresenter.Copy( OffScreenHolder.instance.work, OffScreenHolder.instance.screen1_2, blurMat );
			OffScreenPresenter.Copy( OffScreenHolder.instance.screen1_2, OffScreenHolder.instance.screen1_4, blurMat );
			OffScreenPresenter.Copy( OffScreenHolder.instance.screen1_4, OffScreenHolder.instance.screen1_4_2, blurMat );


			Graphics.SetRenderTarget(OffScreenHolder.instance.current);

			float texCoord = 0.0f;

			// 重ねる画像
			addMat.mainTexture = OffScreenHolder.instance.work;
			addMat.color = Color.white;
			addMat.SetPass (0);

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

			// 掛ける画像
			addMat.mainTexture = OffScreenHolder.instance.screen1_4_2;
			addMat.color = new Color( intensity, intensity, intensity, 1f );
			addMat.SetPass (0);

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
		
		public bool Update()
		{
			// Always returns false; the effect is switched on exactly while the glow list is
			// non-empty.
			if( 0 < _glowObjs.Count )
			{
				enable = true;
			}
			else
			{
				enable = false;
			}
			return false;
		}
	}
}
