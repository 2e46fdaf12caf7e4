/*
 * Shows a 3D Actor inside NGUI by giving it one of four reserved layers, rendering that layer with
 * an orthographic camera added to this object into the shared OffScreenHolder buffers, and
 * displaying the result on a UITexture. A static Actor-to-Layer map shared by every instance hands
 * out the layers, so different presenters draw different actors; SetModel claims a layer and
 * RemoveModel or OnDestroy frees it.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;
using Engine.Common;
using Game.Studio;

namespace Game.Scene.UI
{
	public class UI3DModelPresenter : MonoBehaviour 
	{
		/// <summary>
		/// 埋め込む先のレイヤー
		/// </summary>
		public enum Layer
		{
			UI3DModelPresenter1 = 28,
			UI3DModelPresenter2 = 29,
			UI3DModelPresenter3 = 30,
			UI3DModelPresenter4 = 31
		}

		// UI3DModelPresenterGeneratorから渡される、表示先のUITexture
		[SerializeField] private UITexture _texture;

		// 表示するアクター
		private Actor _model;

		// 表示に使うカメラ
		private Camera _camera;

		/// <summary>
		/// Shared by all instances; a layer counts as busy while any cached actor maps to it.
		/// Example: actor A takes layer 28, actor B then gets 29, and removing A makes 28 the next
		/// one handed out.
		/// </summary>
		private static Dictionary<Actor, Layer> _modelCache = new Dictionary<Actor, Layer>();

		public UITexture texture
		{
			get { return _texture; }
		}

		/// <summary>
		/// 初期化
		/// ※同一の親オブジェクト内に存在する同一クラスの各インスタンスごとに異なるレイヤーが
		/// 割り当てられる仕様のため、親子関係の修正には完全には対応していないので、注意してください。
		/// </summary>
		/// <param name="orthographicSize">表示カメラのOrthographicSize</param>
		public void Init(float orthographicSize)
		{
			if(null == _camera)
			{
				_camera = this.gameObject.AddComponent<Camera>();
				// GetLayer() here only picks a free layer without reserving it; SetModel later
				// replaces the mask with the actor's own layer.
				_camera.cullingMask = 1 << (int)GetLayer();
				// eventMask 0 keeps this camera from raising mouse events on the objects it
				// renders.
				_camera.eventMask = 0;
				_camera.clearFlags = CameraClearFlags.SolidColor;
				_camera.backgroundColor = Color.clear;
				_camera.orthographic = true;
				_camera.allowHDR = false;
				_camera.allowMSAA = false;
				_camera.useOcclusionCulling = false;
				_camera.SetTargetBuffers(OffScreenHolder.instance.savedImage.colorBuffer, OffScreenHolder.instance.depth.depthBuffer);
			}

			_camera.orthographicSize = orthographicSize;

			// 表示結果の画像をテクスチャに反映する
			_texture.mainTexture = OffScreenHolder.instance.savedImage;
		}

		private Layer GetLayer()
		{
			foreach(Layer layer in System.Enum.GetValues(typeof(Layer)))
			{
				if(false == _modelCache.ContainsValue(layer))
				{
					return layer;
				}
			}

			Debug.LogWarning("UI3DModelPresenterのレイヤーを使い過ぎています");
			// When all four layers are taken, layer 28 is shared, and GetLayer(Actor) then leaves
			// the actor out of the cache.
			return Layer.UI3DModelPresenter1;
		}

		private Layer GetLayer(Actor actor)
		{
			if(_modelCache.ContainsKey(actor))
			{
				return _modelCache[actor];
			}

			var layer = GetLayer();
			if (false == _modelCache.ContainsValue(layer))
			{
				_modelCache.Add(actor, layer);
			}

			return layer;
		}

		/// <summary>
		/// 表示するアクターを変更する
		/// </summary>
		/// <param name="model">新しく表示するアクター</param>
		/// <param name="alpha_fade_duration">フェードインにかける秒数</param>
		public void SetModel( Actor model, float alpha_fade_duration = 0f )
		{
			if( model == null )
			{
				return;
			}

			_model = model;

			// レイヤーを決定する
			this.gameObject.layer = (int)GetLayer(_model);
			if(null != _camera)
			{
				_camera.cullingMask = 1 << this.gameObject.layer;
			}
			
			_model.gameObject.layer = this.gameObject.layer;
			// Moves the actor and all its children onto the layer so that the camera's culling
			// mask includes them.
			NGUITools.SetChildLayer(_model.transform, this.gameObject.layer);

			if( 0.0f < alpha_fade_duration )
			{
				_texture.alpha = 0.0f;

				DOTween.To( (float alpha)=>
				           {
								// The tween is not tied to this object, so it checks for a texture
								// that OnDestroy has cleared.
								if( null != _texture )
					           {
						           _texture.alpha = alpha;
					           }
				           }, 0f, 1.0f, alpha_fade_duration );
			}
			else
			{
				_texture.alpha = 1.0f;	
			}

			// 出てくる際に光を入れている感じが強くなるように、通常光の強さを弱める。
			_model.SetRimIntensity( 0.4f );
		}

		/// <summary>
		/// 表示を想定しているアクターを解除する
		/// </summary>
		/// <param name="model"></param>
		public void RemoveModel( Actor model )
		{
			if( model == null )
			{
				return;
			}
			// Restores the normal rim strength lowered in SetModel, then frees the actor's layer.
			model.SetRimIntensity( 1.0f );

			if(_modelCache.ContainsKey(model))
			{
				_modelCache.Remove(model);
			}
		}

		/// <summary>
		/// フォトスタジオ内でアクターの表示に使っているカメラを取得する
		/// </summary>
		/// <returns>アクターの表示に使っているカメラ</returns>
		public Camera GetCamera()
		{
			return _camera;
		}

		/// <summary>
		/// フォトスタジオ内でアクターを表示したときに使っているレンダーテクスチャ
		/// </summary>
		/// <returns>アクターを表示したときに使っているレンダーテクスチャ</returns>
		public RenderTexture GetRenderTexture()
		{
			return OffScreenHolder.instance.savedImage;
		}

		public void OnDestroy()
		{
			RemoveModel(_model);
			_model = null;
			_texture = null;
		}
	}
}
