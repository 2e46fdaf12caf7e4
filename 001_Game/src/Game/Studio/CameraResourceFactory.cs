/*
 * Keeps at most one camera rig per CameraName in a singleton dictionary. Get creates rigs on
 * demand, subscribes each rig's OnFlipOffScreen to OffScreenHolder.OnFlip and replaces entries
 * whose root object has been destroyed. Delete undoes the subscription before destroying. Activate
 * enables the named camera and disables all others. The last skybox material is stored so rigs
 * created later get it as well.
 */
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using UnityEngine;

namespace Game.Studio
{
	public class CameraResourceFactory : Singleton<CameraResourceFactory>
	{
		private	CameraResourceFactory()
		{
		}

		private	ICameraResource		Create( CameraName name )
		{
			ICameraResource cameraResource = new CameraResource( name );

			//フリップが呼ばれるようにしておく
			OffScreenHolder.instance.OnFlip += cameraResource.OnFlipOffScreen;
			
			return	cameraResource;
		}

		private	void	CleanUp()
		{
			// Iterates a copy because Delete removes entries from _cameraDict. Main is the only
			// entry kept.
			foreach( var element in new List<KeyValuePair<CameraName, ICameraResource>>( _cameraDict ) )
			{
				if( element.Value.name == CameraName.Main )
				{
					continue;
				}
				Delete( element.Key );
			}
		}

		private	Dictionary<CameraName, ICameraResource>	_cameraDict = new Dictionary<CameraName, ICameraResource>();

		public	List<CameraName>	availableCameraList { get { return new List<CameraName>( _cameraDict.Keys ); } }

		private Material	_currentSkybox;

		// すでに作成されているCameraに対してSkyboxを貼ります. スカイボックスが存在しない環境向けにSkyboxコンポーネントも追加して貼ります.
		public	void	AssignSkyBox( Material skybox_material )
		{
			// Stored so that rigs created later in Get receive the same material.
			_currentSkybox = skybox_material;

			// skybox がないカメラにコンポーネントを追加して material を貼る
			foreach( var camera_resource in _cameraDict.Values )
			{
				// Unity's == reports destroyed objects as null, so rigs whose objects are gone are
				// skipped.
				if( null == camera_resource || null == camera_resource.camera || null ==  camera_resource.camera.gameObject)
				{
					continue;
				}
				var skybox = camera_resource.camera.GetComponent<Skybox>();
				if( null == skybox)
				{
					skybox = camera_resource.camera.gameObject.AddComponent<Skybox>();
				}
				skybox.material = skybox_material;
			}
		}

		public	Material	GetCurrentSkybox()
		{
			return	_currentSkybox;
		}

		public	ICameraResource		Get( string name, GameObject parent = null )
		{
			// Maps script names to enum names, e.g. "main_camera" becomes "main", then "Main". An
			// empty result throws in Substring, and a name with no matching member throws in
			// Enum.Parse.
			name = name.Replace( "_camera", string.Empty );
			name = name.Substring( 0, 1 ).ToUpper() + name.Substring( 1 );
			var	id = (CameraName)System.Enum.Parse( typeof( CameraName ), name );
			return	Get( id, parent );
		}

		public	ICameraResource		Get( CameraName name, GameObject parent = null )
		{
			ICameraResource cameraResource = null;
			if( _cameraDict.TryGetValue( name, out cameraResource ) )
			{
				//オブジェクトがnullなら参照切って新規にインスタンスを作る
				if( null != cameraResource.root )
				{
					return	cameraResource;
				}
				OffScreenHolder.instance.OnFlip -= cameraResource.OnFlipOffScreen;
				_cameraDict.Remove( name );
			}

			cameraResource = Create( name );
			_cameraDict.Add( name, cameraResource );

			if( parent != null )
			{
				cameraResource.root.transform.parent = parent.transform;
				cameraResource.root.transform.Reset();
			}

			// Every newly created rig gets a Skybox. Its material is null until AssignSkyBox has
			// been called.
			var skybox = cameraResource.camera.gameObject.AddComponent<Skybox>();
			skybox.material = _currentSkybox;

			return	cameraResource;
		}

		public	ICameraResource		FetchActiveCamera()
		{
			// Returns the first enabled rig in dictionary order, or null if none is enabled.
			foreach( var c in _cameraDict.Values )
			{
				if( c.enable )
				{
					return	c;
				}
			}
			return	null;
		}

		public	void				Delete( CameraName name )
		{
			ICameraResource cameraResource = null;

			if( _cameraDict.TryGetValue( name, out cameraResource ) )
			{
				//fraemeBufferへの登録を解除する
				OffScreenHolder.instance.OnFlip -= cameraResource.OnFlipOffScreen;

				GameObject.Destroy( cameraResource.root );
				_cameraDict.Remove( name );
			}
			else
			{
				// Deleting a name that is not cached only logs a warning.
				Debug.LogWarning( "camera not instantinated. : " + name.ToString() );
			}
		}

		public void DeleteAll()
		{
			// Keys are copied because Delete mutates the dictionary. Unlike CleanUp, this also
			// removes Main.
			var nameList = new List<CameraName>( _cameraDict.Keys );
			foreach( var name in nameList )
			{
				Delete( name );
			}
		}

		/// <summary>
		/// cmntファイルから取得した文字列からカメラをアクティブにするのに使用する
		/// </summary>
		/// <param name="name"></param>
		public	void				Activate( string name )
		{
			// Same name mapping and exceptions as Get(string).
			name = name.Replace( "_camera", string.Empty );
			name = name.Substring( 0, 1 ).ToUpper() + name.Substring( 1 );
			var	id = (CameraName)System.Enum.Parse( typeof( CameraName ), name );
			Activate( id );
		}

		/// <summary>
		/// カメラをアクティブ化する
		/// </summary>
		/// <param name="name">Name.</param>
		public	void				Activate( CameraName name )
		{
			// Only enables rigs that already exist; a name not in the cache leaves every camera
			// disabled and creates nothing.
			foreach( var c in _cameraDict.Values )
			{
				if( c.name == name )
				{
					c.enable = true;
				}
				else
				{
					c.enable = false;
				}
			}
		}
	}
}
