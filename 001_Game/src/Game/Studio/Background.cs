/*
 * Builds and controls the single studio backdrop. Load queues the map bundle, the optional skybox
 * and each prop that is not stored in the map bundle on a fresh AssetRequester. The callback from
 * _OnAssetLoadAction then instantiates terrain pieces, an optional extra object and props under a
 * reused "__background" object. The static _entity holds the one live instance: Fetch hands it out
 * and Destroy clears it, while Unload separately releases the requester's assets. Materials found
 * under the backdrop are gathered into _materials so that SetColor can drive their "_Intensity"
 * value, either at once or through a tween.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.Shader;
using Game.Model;

namespace Game.Studio {
	public class Background : Entity {

		private static Background _entity = null;

		private static AssetRequester _req;

		/// <summary>
		/// The previous backdrop is destroyed at once, but the new one exists only when the
		/// request's callback runs, so Fetch returns null in between. Empty names are skipped, and
		/// map props are not requested because they are read from the map bundle itself.
		/// </summary>
		public static void Load(string map_bundle_name, string skybox, float height, List<MapLayoutDescription> map, List<PropLayoutDescription> prop, System.Action<Background> onload) {
			if (_entity != null) {
				_entity.Destroy();
			}
			_req = new AssetRequester();
			if (!string.IsNullOrEmpty(map_bundle_name)) {
				_req.Add(map_bundle_name);
			}
			if (!string.IsNullOrEmpty(skybox)) {
				_req.Add(skybox);
			}
			if (prop != null) {
				foreach (PropLayoutDescription p in prop) {
					if (p.is_map_prop)
						continue;
					_req.Add(p.asset_name);
				}
			}
			// The returned delegate captures the same list references, so any change the caller
			// makes to them before the callback runs is seen when the backdrop is built.
			_req.Request(_OnAssetLoadAction(map_bundle_name, skybox, height, map, prop, onload));
		}

		private static System.Action<Dictionary<string, IAsset>> _OnAssetLoadAction(string map_bundle_name, string skybox, float height, List<MapLayoutDescription> map, List<PropLayoutDescription> prop, System.Action<Background> onload) {
			return delegate (Dictionary<string, IAsset> req) {
				// An existing "__background" object is reused and its children are cleared, so a
				// reload replaces the old content instead of stacking a second container.
				GameObject container = GameObject.Find("__background");
				container = (container == null) ? new GameObject("__background") : container;
				NGUITools.DestroyChildren(container.transform);
				_entity = new Background(container);

				// skybox
				if (!string.IsNullOrEmpty(skybox)) {
					// The material is instantiated so the skybox gets its own copy rather than the
					// bundle's asset. A skybox name that is missing from the results leaves the
					// current skybox as it is, while an empty name clears it.
					if (req.ContainsKey(skybox) && req[skybox].assets.ContainsKey(skybox)) {
						CameraResourceFactory.instance.AssignSkyBox(UnityEngine.Object.Instantiate(req[skybox].assets[skybox] as Material));
					}
				}
				else {
					CameraResourceFactory.instance.AssignSkyBox(null);
				}

				// BG地形
				IAsset map_bundle = null;
				// Without a loaded map bundle, no terrain or extra object is built, and every map
				// prop is later skipped with an error.
				if (req.ContainsKey(map_bundle_name)) {
					map_bundle = req[map_bundle_name];
				}
				if (map_bundle != null) {
					foreach (MapLayoutDescription data in map) {
						GameObject prefab = map_bundle.assets[data.asset_name] as GameObject;
						if (prefab == null) {
							Debug.LogError("BG " + data.asset_name + " のアセットが見つかりません");
							continue;
						}
						// The layout's height is replaced by the height argument, so all terrain
						// pieces sit on one level; for example, layout (3, 7, 5) with height 0 is
						// placed at (3, 0, 5).
						Vector3 wp = data.layout.ToVector3();
						wp.y = height;
						// The key is the id and the asset name joined by an underscore;
						// Dictionary.Add throws if two entries share both.
						_entity._bases.Add(
							data.id + "_" + data.asset_name,
							GameObject.Instantiate(prefab, wp, data.layout.ori.Quaternion(), _entity.transform)
						);
					}

					// Extra(データがあるときのみ)
					foreach (KeyValuePair<string, object> item in map_bundle.assets) {
						// A key matches only when "_ext" occurs after its first character, so a
						// name that starts with "_ext" is ignored. Only the first match in
						// enumeration order is built, and it stays hidden until SetActiveExtra
						// turns it on.
						if (item.Key.LastIndexOf("_ext") > 0) {
							_entity._extra = GameObject.Instantiate(item.Value as GameObject, _entity.transform);
							_entity._extra.SetActive(false);
							break;
						}
					}
				}
				// プロップ
				if (prop != null) {
					foreach (PropLayoutDescription data in prop) {
						GameObject p;
						if (data.is_map_prop) {
							if (map_bundle == null) {
								Debug.LogError("BGのアセットがありません");
								continue;
							}
							GameObject prefab = map_bundle.assets[data.asset_name] as GameObject;
							if (prefab == null) {
								Debug.LogError("BG内の置物 " + data.asset_name + " のアセットが見つかりません");
								continue;
							}

							// An empty node named after the prop id is placed under the backdrop
							// with the layout as its local transform, and the instance is created
							// beneath it.
							var node = new GameObject(data.id.ToString());
							node.transform.parent = _entity.transform;
							node.transform.localPosition = data.layout.ToVector3();
							node.transform.localRotation = data.layout.ori.Quaternion();
							node.transform.localScale = Vector3.one;
							p = GameObject.Instantiate(prefab, data.layout.ToVector3(), data.layout.ori.Quaternion(), node.transform);
						}
						else {
							// Unlike map props, these come from their own bundle, which Load
							// requested under the same asset name.
							GameObject prefab = req[data.asset_name].assets[data.asset_name] as GameObject;
							if (prefab == null) {
								Debug.LogError("BG上の置物 " + data.asset_name + " のアセットが見つかりません");
								continue;
							}

							var node = new GameObject(data.id.ToString());
							node.transform.parent = _entity.transform;
							node.transform.localPosition = data.layout.ToVector3();
							node.transform.localRotation = data.layout.ori.Quaternion();
							node.transform.localScale = Vector3.one;
							p = GameObject.Instantiate(prefab, data.layout.ToVector3(), data.layout.ori.Quaternion(), node.transform);
						}

						Prop prop1 = new Prop(p);
						// Props are keyed by data.asset_id, not data.id, so two layouts with the
						// same asset_id make Dictionary.Add throw.
						_entity.AddProp(data.asset_id, prop1);
					}
				}
				// マテリアルアセット
				_entity.BindMaterials();
				_entity.RebindAnimator();

				// The callback receives the backdrop only after its materials are bound, so
				// callers can set colours straight away.
				if (onload != null) {
					onload(_entity);
				}
			};
		}

		/// <summary>
		/// Optional extra object; it is null when the map bundle has no matching asset, a case that
		/// SetActiveExtra and SetExtraPosition check for.
		/// </summary>
		GameObject _extra;

		/// <summary>
		/// Terrain instances keyed by id and asset name, toggled together by SetActiveBase.
		/// </summary>
		Dictionary<string, GameObject> _bases;

		Dictionary<string, Prop> _prop;

		/// <summary>
		/// Distinct shared materials; a change to one reaches every renderer that uses it, since
		/// these are not per-renderer copies.
		/// </summary>
		List<Material> _materials = new List<Material>();

		int _intensityPropertyId;

		public Background(GameObject _go) : base(_go) {
			_bases = new Dictionary<string, GameObject>();
			_prop = new Dictionary<string, Prop>();
			// The property ID is looked up once, so each SetColor call sets "_Intensity" without a
			// string lookup.
			_intensityPropertyId = Shader.PropertyToID("_Intensity");
		}

		public static Background Fetch() {
			// Unity's overloaded == treats a destroyed GameObject as null, so a backdrop whose
			// object was destroyed elsewhere is reported as absent even while _entity is still
			// set.
			if (_entity != null && null == _entity.gameObject) {
				return null;
			}
			return _entity;
		}

		/// <summary>
		/// Releases the assets held by the current requester; this does not destroy the backdrop,
		/// and Destroy does not touch the requester.
		/// </summary>
		public static void Unload() {
			if (_req != null)
				_req.Unload();
			_req = null;
		}

		// マテリアル情報を束ねておく
		public void BindMaterials() {
			// Collects materials from the whole hierarchy, including inactive renderers, and
			// resets their intensity to white before passing the list on.
			AddMaterial(_go);
			SetColor(Color.white);

			// Shaderプロパティのコマンダ
			var sp = _go.GetComponentInChildren<ShaderCountedProperty>();
			// The ShaderCountedProperty gets an array copy of the list, so materials added later
			// by AddProp are not in it.
			if (sp != null) {
				sp.SetExternalMaterials(_materials.ToArray());
			}
		}

		private void AddMaterial(GameObject obj) {
			var renderers = obj.GetComponentsInChildren<Renderer>(true);
			foreach (var renderer in renderers) {
				var materials = renderer.sharedMaterials;
				foreach (var material in materials) {
					if (null == material) {
						continue;
					}
					// Each material is kept only once, so repeated calls from AddProp and
					// BindMaterials do not set the same material twice per colour change.
					if (!_materials.Contains(material)) {
						_materials.Add(material);
					}
				}
			}
			// Resets every collected material to white intensity, not just the newly added ones.
			SetColor(Color.white);
		}

		public override void SetColor(Color color, float duration = 0) {
			// A zero or negative duration applies the colour at once. Otherwise a 0-to-1 tween
			// lerps from the colour current at call time; for example, white to black over 2
			// seconds gives mid grey after 1 second.
			if (duration <= 0) {
				this._color = color;
				foreach (var material in _materials) {
					material.SetColor(_intensityPropertyId, color);
				}
			}
			else {
				Color start_color = _color;
				AddTween(DOTween.To((float pNewValue) => {
					Color c = Color.Lerp(start_color, color, pNewValue);
					_color = c;
					foreach (var material in _materials) {
						material.SetColor(_intensityPropertyId, c);
					}
				}, 0, 1, duration).OnComplete(() => {
					// Stores the exact target at the end, so _color does not keep the last
					// interpolated step.
					_color = color;
				}));
			}
		}

		public bool activeSelf {
			get {
				return _go.activeSelf;
			}
		}

		public override void Show() {
			_go.SetActive(true);
		}

		public override void Hide() {
			_go.SetActive(false);
		}

		public void SetActive(bool active) {
			_go.SetActive(active);
		}

		/// <summary>
		/// Unknown ids are ignored.
		/// </summary>
		public void ShowProp(string id, bool show) {
			if (!_prop.ContainsKey(id)) {
				return;
			}
			if (show) {
				_prop[id].Show();
			}
			else {
				_prop[id].Hide();
			}
		}

		public void AddProp(string id, Prop prop) {
			// Dictionary.Add throws on a duplicate id; the prop's materials join the intensity
			// list.
			_prop.Add(id, prop);
			AddMaterial(prop.gameObject);
		}

		public List<string> propIds {
			get {
				// Returns a copy, so changing the list does not affect the stored props.
				return new List<string>(_prop.Keys);
			}
		}

		public Prop GetProp(string id) {
			if (!_prop.ContainsKey(id)) {
				return null;
			}
			return _prop[id];
		}

		/// <summary>
		/// Toggles terrain pieces and props together but leaves _extra alone, since SetActiveExtra
		/// controls it.
		/// </summary>
		public void SetActiveBase(bool active) {
			foreach (var item in _bases) {
				item.Value.SetActive(active);
			}
			foreach (var kv in _prop) {
				if (active) {
					kv.Value.Show();
				}
				else {
					kv.Value.Hide();
				}
			}
		}

		public void SetActiveExtra(bool active) {
			if (_extra != null) {
				_extra.SetActive(active);
			}
		}

		public void SetExtraPosition(Vector3 pos) {
			if (_extra != null) {
				_extra.transform.position = pos;
			}
		}

		public void Position(float x, float y, float z, float duration, Ease ease = Ease.Linear) {
			// Moves in local space, either instantly or through a tween registered with AddTween.
			if (duration <= 0) {
				transform.localPosition = new Vector3(x, y, z);
			}
			else {
				AddTween(transform.DOLocalMove(new Vector3(x, y, z), duration, false).SetEase(ease));
			}
		}

		public void Motion(string gameobject_name, string state_name, float normalized_time = 0, float duration = 0) {
			if (!animDictList.ContainsKey(gameobject_name))
				return;
			// The clip is found by state name in that object's list. Speed is the clip length
			// divided by duration: a 2-second clip with duration 4 plays at 0.5, and a duration of
			// zero or less gives speed 1.
			var clip = animDictList[gameobject_name].Find(obj => obj.name == state_name);
			if(duration <= 0)
				duration = clip.length;
			_animTaskDict[gameobject_name].speed = clip.length/duration;
			_animTaskDict[gameobject_name].Play(state_name, normalized_time);
		}

		public void OffsetYFromView(ICameraResource camera, float ofsY, float duration, Ease ease = Ease.Linear) {
			// This is the direction from the camera towards the root. Scaling it by ofsY over its
			// y part makes the offset's y equal ofsY while keeping it on that line; for example,
			// (0, -0.5, 0.866) with ofsY 1 becomes (0, 1, -1.732). A level direction, with y of
			// zero, gives no finite offset.
			Vector3 base_dir =
				(camera.root.gameObject.transform.position - camera.camera.gameObject.transform.position).normalized;
			base_dir *= ofsY / base_dir.y;

			if (duration <= 0) {
				transform.localPosition = transform.localPosition + base_dir;
			}
			else {
				AddTween(transform.DOLocalMove(transform.localPosition + base_dir, duration, false).SetEase(ease));
			}
		}

		public override void Destroy() {
			// Clearing the static first lets Fetch return null and stops a later Load from
			// destroying this backdrop again.
			_entity = null;
			base.Destroy();
		}
	}
}
