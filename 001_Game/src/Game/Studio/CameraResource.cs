/*
 * Builds one screen's camera rig: a root object holding a main camera and four child cameras that
 * share its viewport rect, depth base, pose and projection, each child drawing one layer group
 * into the off-screen buffers owned by OffScreenHolder. The constructor sets up the main camera
 * first, because the children copy its depth and rect, then creates the children, binds render
 * targets and sets the floor culling masks. Whenever OffScreenHolder swaps its current buffer,
 * OnFlipOffScreen must run again to rebind targets. GetCameraRect centres the rendered area inside
 * a power-of-two square.
 */
using System;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using UnityEngine;

namespace Game.Studio
{
	public class CameraResource	: ICameraResource
	{
		protected	GameObject	_root;
		protected	Camera		_camera;
		protected	Camera[]	_childrenCamera;
		protected	CameraHook[]_childrenHook;
		protected	CameraHook	_hook;
		protected	Camera		_defaultCamera;
		private		CameraName  _name;

		public	CameraResource( CameraName name )
		{
			_root = new GameObject();

			var	cameraGameObject = new GameObject();
			
			cameraGameObject.transform.parent = _root.gameObject.transform;
			_camera = cameraGameObject.AddComponent<Camera>();
			_camera.clearFlags = CameraClearFlags.SolidColor;
			_camera.backgroundColor = Color.black;
			// The main camera starts drawing nothing; only SetFloorDrawSeparated(true) gives it a
			// layer.
			_camera.cullingMask = 0;
			// The enum value sets the base depth, e.g. value 2 gives -8; children add 1 to 4 on
			// top, so they draw after the main camera, here at -7 to -4.
			_camera.depth = -10 + (int)name;
			_camera.nearClipPlane = 0.05f;
			// Children copy this rect when created, so it must be set before CreateSubCameras
			// runs.
			_camera.rect = GetCameraRect();
			_camera.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );

			_name = name;
			_root.name = _name.ToString() + "CameraRoot";
			cameraGameObject.name = _name.ToString();
			_camera.depthTextureMode = DepthTextureMode.Depth;
			_camera.allowHDR = false;
			_camera.allowMSAA = false;
			
			_hook = cameraGameObject.AddComponent<CameraHook>();
			_hook.depthOffset = 0;
			_hook.onPostRender += (cam) =>
			{
			};
			// Order matters: OnFlipOffScreen indexes _childrenCamera and SetFloorDrawSeparated
			// uses _defaultCamera, so both need the children to exist first.
			CreateSubCameras();
			OnFlipOffScreen();
			SetFloorDrawSeparated( false );
		}

		public	GameObject	root { get { return _root; } }
		public	Camera		camera { get { return _camera; } }

		/// <summary>
		/// The child is parented to the main camera with an identity local transform, so it always
		/// shares the main camera's pose. drawMask is a single layer index, not a bitmask, and
		/// depth is an offset added to the main camera's depth. The new camera and its hook are
		/// appended to the caller's lists, whose order becomes the array index.
		/// </summary>
		private	Camera	_CreateSubCamera( List<Camera> children, List<CameraHook> hooks, string name, float depth, int drawMask, CameraClearFlags clear, Action<Camera> onPreRender, Action<Camera> onPostRender )
		{
			var	obj = new GameObject();
			obj.name = name;
			obj.transform.parent = _camera.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			var		cam = obj.AddComponent<Camera>();
			cam.clearFlags = clear;
			// Layer index to one bit, e.g. 16 gives 65536.
			cam.cullingMask = 1 << drawMask;
			cam.depth = _camera.depth + depth;
			cam.rect = _camera.rect;
			cam.depthTextureMode = DepthTextureMode.Depth;
			cam.allowHDR = false;
			cam.allowMSAA = false;
			cam.nearClipPlane = 0.05f;

			var		hook = obj.AddComponent<CameraHook>();
			hook.depthOffset = depth;
			
			// Callbacks are attached only when given; null means the hook gets no handler for that
			// event.
			if( null != onPreRender )
			{
				hook.onPreRender += onPreRender;
			}
			if( null != onPostRender )
			{
				hook.onPostRender += onPostRender;
			}

			children.Add( cam );
			hooks.Add( hook );

			return	cam;
		}

		/// <summary>
		/// Creates four children in a fixed order: index 0 Default (layer 0), 1 FramebufferUsable
		/// (layer 16), 2 RenderAsGlow (layer 17), 3 FramebufferUsable (layer 18). OnFlipOffScreen
		/// relies on these indices.
		/// </summary>
		private	void	CreateSubCameras()
		{
			var		children	= new List<Camera>();
			var		hooks		= new List<CameraHook>();

			//デフォルトを作成する
			_defaultCamera = _CreateSubCamera( children, hooks, "Default", 1.0f, 0, CameraClearFlags.Depth, null,
				(cam)=>
				{
					// After the default layers draw, the current buffer is copied to screen1_2
					// within the camera rect, then the holder's optional callback runs.
					OffScreenPresenter.Copy( OffScreenHolder.instance.current, OffScreenHolder.instance.screen1_2, null, _camera.rect );
					if( null != OffScreenHolder.instance.OnPostRenderDefault )
					{
						OffScreenHolder.instance.OnPostRenderDefault.Invoke( null );

					}
				}
			);
			// Adds layer 13 (value 8192) for now; SetFloorDrawSeparated replaces the whole mask
			// later in the constructor.
			_defaultCamera.cullingMask |= 1 << 13;

			//フレームバッファへの描画
			_CreateSubCamera( children, hooks, "FramebufferUsable", 2.0f, 16, CameraClearFlags.Nothing, null,
				(cam) => 
				{
					if( null != OffScreenHolder.instance.OnPostRenderFramebuffer )
					{
						OffScreenHolder.instance.OnPostRenderFramebuffer.Invoke( null );
					}
				}
			);

			//光らせる
			_CreateSubCamera( children, hooks, "RenderAsGlow", 3.0f, 17, CameraClearFlags.Nothing,
				(cam)=>
				{
					if( null != OffScreenHolder.instance.OnPreRenderGlow )
					{
						OffScreenHolder.instance.OnPreRenderGlow.Invoke( null );
					}
				},
				(cam)=>
				{
					if( null != OffScreenHolder.instance.OnPostRenderGlow )
					{
						OffScreenHolder.instance.OnPostRenderGlow.Invoke( null );
					}
				}
			).SetTargetBuffers( OffScreenHolder.instance.work.colorBuffer, OffScreenHolder.instance.depth.depthBuffer );
			
			//一般描画
			_CreateSubCamera( children, hooks, "FramebufferUsable", 4.0f, 18, CameraClearFlags.Depth, null, null );

			// The arrays are kept for OnFlipOffScreen and the projection methods, and handed to
			// the main hook.
			_childrenCamera = children.ToArray();
			_childrenHook = hooks.ToArray();
			_hook.syncCameras = _childrenCamera;
			_hook.childrenHooks = _childrenHook;
		}

		/// <summary>
		/// Converts the render-scale percentage into a viewport rect centred inside a square
		/// texture of the next power of two above the render height. Example: 1920x1080 at 100
		/// gives log2(1080) = 10.08, so norm 11 and size 2048; w = (2048-1920)/2/2048 = 0.03125, h
		/// = (2048-1080)/2/2048 = 0.2363, rect width 0.9375 (1920 px) and height 0.5273 (1080 px).
		/// An exact power such as 1024 still gives the next size up, 2048.
		/// </summary>
		public	static	Rect	GetCameraRect()
		{
			int width = Screen.width;
			int height = Screen.height;

			double dRenderScale;
			if ( Prefs.loaded )
			{
				// render_scale is a percentage; Constants.renderScale is passed as the default and
				// is used alone before Prefs has loaded.
				dRenderScale = Prefs.Get ( "render_scale", Constants.renderScale ) * 0.01;
			}
			else
			{
				dRenderScale = Constants.renderScale * 0.01;
			}
			float renderWidth = width * (float)dRenderScale;
			float renderHeight = height * (float)dRenderScale;
			int norm = (int)Mathf.Log( renderHeight, 2f ) + 1;
			int textureSize = (int)Mathf.Pow( 2, norm );
			float w = ( ( textureSize - renderWidth ) / 2f ) / textureSize;
			float h = ( ( textureSize - renderHeight ) / 2f ) / textureSize;

			var	rect = new Rect( w, h, 1f - w * 2f, 1f - h * 2f );
			Debug.Log( "描画解像度=>" + renderWidth + ", " + renderHeight );
			return rect;
		}

        /// <summary>
        /// Rebinds the main camera and children 0, 1 and 3 to the holder's current colour buffer
        /// and shared depth buffer. Child 2 (RenderAsGlow) is left on the work buffer set at
        /// creation.
        /// </summary>
        public  void	OnFlipOffScreen()
		{
			_camera.SetTargetBuffers( OffScreenHolder.instance.current.colorBuffer, OffScreenHolder.instance.depth.depthBuffer );
			_childrenCamera[0].SetTargetBuffers( OffScreenHolder.instance.current.colorBuffer, OffScreenHolder.instance.depth.depthBuffer );
			_childrenCamera[1].SetTargetBuffers( OffScreenHolder.instance.current.colorBuffer, OffScreenHolder.instance.depth.depthBuffer );
			_childrenCamera[3].SetTargetBuffers( OffScreenHolder.instance.current.colorBuffer, OffScreenHolder.instance.depth.depthBuffer );
        }

		public	CameraName	name { get { return _name; } }
		/// <summary>
		/// Setting toggles both the camera and its hook; reading reports only the main camera.
		/// </summary>
		public	bool		enable
		{
			set
			{
				_camera.enabled = value;
				_hook.SetEnable( value );
			}
			get
			{
				return _camera.enabled;
			}
		}
		public	Vector3		rootPosition { get { return _root.transform.position; } }
		public	Vector3		rootLocalPosition { get { return _root.transform.localPosition; } }
		public	Vector3		cameraPosition { get { return _camera.transform.position; } }
		public	Vector3		cameraLocalPosition { get { return _camera.transform.localPosition; } }
		public	Quaternion	rootRotation { get { return _root.transform.rotation; } }
		public	Quaternion	rootLocalRotition { get { return _root.transform.localRotation; } }
		public	Quaternion	cameraRotation { get { return _camera.transform.rotation; } }
		public	Quaternion	cameraLocalRotation { get { return _camera.transform.localRotation; } }

		/// <summary>
		/// Applied to every child too, so all layers project identically and line up.
		/// </summary>
		public	void	SetProjectionMatrix( Matrix4x4 matrix )
		{
			_camera.projectionMatrix = matrix;
			foreach( var cam in _childrenCamera )
			{
				cam.projectionMatrix = matrix;
			}
		}

		public	void	ResetProjectionMatrix()
		{
			_camera.ResetProjectionMatrix();
			foreach( var cam in _childrenCamera )
			{
				cam.ResetProjectionMatrix();
			}
		}

		/// <summary>
		/// 8193 is layers 0 and 13. Separated: Default draws only layer 0 and the main camera,
		/// which has lower depth and so draws earlier, takes layer 13 alone. Not separated: Default
		/// draws both and the main camera draws nothing.
		/// </summary>
		public	void		SetFloorDrawSeparated( bool separate )
		{
			if( separate )
			{
				_defaultCamera.cullingMask = 1;
				_camera.cullingMask = 8192;
			}
			else
			{
				_defaultCamera.cullingMask = 8193;
				_camera.cullingMask = 0;
			}
		}
	}
}
