/*
 * Drives a two-level camera rig, a root transform with a child camera, and keeps its pose in
 * static dictionaries keyed by camera name. The movement methods (Slide, Dolly, Focus, Pan, Zoom,
 * Spin, ObjectiveRotation, the two Curve overloads and their tweens) only write target values into
 * those dictionaries. Apply copies the values onto the transforms, and Execute calls it every
 * frame after it advances the shake and wiggle offsets. Methods given a duration of zero or less
 * set the final value at once. Clip and ClipCurve change the projection matrix instead of the
 * transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Engine;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Battle.Controller;

namespace Game.Studio{
	/// <summary>
	/// Position and rotation inputs pass through _offsetPosition and _offsetRotation (a yaw in
	/// degrees), so callers can work in a frame that is shifted and turned relative to the rig's
	/// parent.
	/// </summary>
	public class CameraManipulator: Entity{
		
		protected ICameraResource _cr;
		private Animator _anim;
		private AnimatorOverrideController _ov;
		private int _animatorStateSwapCount;
		protected Vector3 _offsetPosition;
		protected float _offsetRotation;
		protected Shaker _cameraShaker;
		protected Shaker _cameraWiggle;

		//ルートのトランスフォーム保持変数
		private static Dictionary<CameraName,Vector3> _rootPosDict;
		/// <summary>
		/// Static maps are shared by every manipulator with the same CameraName, so the stored pose
		/// outlives a destroyed instance and is picked up by a new one.
		/// </summary>
		private static Dictionary<CameraName,Quaternion> _rootRotDict;

		//カメラのトランスフォーム保持変数
		private static Dictionary<CameraName,Vector3> _cameraPosDict;
		private static Dictionary<CameraName,Quaternion> _cameraRotDict;

		static CameraManipulator(){
			_rootPosDict = new Dictionary<CameraName,Vector3>();
			_rootRotDict = new Dictionary<CameraName,Quaternion>();
			_cameraPosDict = new Dictionary<CameraName,Vector3>();
			_cameraRotDict = new Dictionary<CameraName,Quaternion>();

			// Every enum value is seeded here, so the indexers in the properties below never meet
			// a missing key.
			foreach(CameraName cameraName in System.Enum.GetValues(typeof(CameraName))){
				_rootPosDict.Add(cameraName,Vector3.zero);
				_rootRotDict.Add(cameraName,Quaternion.identity);
				_cameraPosDict.Add(cameraName,Vector3.zero);
				_cameraRotDict.Add(cameraName,Quaternion.identity);
			}
		}

		/// <summary>
		/// Reads and writes go through the camera resource's name, which selects the shared slot
		/// for this camera.
		/// </summary>
		protected Vector3 _rootPos{
			get{ return _rootPosDict[instance.name]; }
			set{ _rootPosDict[instance.name] = value; }
		}
		protected Vector3 _cameraPos{
			get{ return _cameraPosDict[instance.name]; }
			set{ _cameraPosDict[instance.name] = value; }
		}
		protected Quaternion _rootRot{
			get{ return _rootRotDict[instance.name]; }
			set{ _rootRotDict[instance.name] = value; }
		}
		protected Quaternion _cameraRot{
			get{ return _cameraRotDict[instance.name]; }
			set{ _cameraRotDict[instance.name] = value; }
		}

		public void SetOffset(Vector3 position, float rotation){
			_offsetPosition = position;
			_offsetRotation = rotation;
		}

		/// <summary>
		/// The Animator is created and wrapped in an override controller only when the root has
		/// none; otherwise the existing controller is expected to be an AnimatorOverrideController,
		/// because it is cast to one.
		/// </summary>
		public CameraManipulator(ICameraResource _cr) : base(_cr.root){
			this._cr = _cr;

			// Shakeに[0,0,0]で動けば、float誤差で折り返しが起こらない！
			_cameraShaker = new Shaker(Vector3.zero,Vector3.zero,Vector3.zero,0.0f);
			_cameraWiggle = new Shaker(Vector3.zero,Vector3.zero,Vector3.zero,0.0f);;

			_anim = _cr.root.GetComponent<Animator>();
			if(null == _anim){
				_anim = _cr.root.AddComponent<Animator>();
				_anim.applyRootMotion = true;
				_anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Camera/CameraAnimator");

				_ov = new AnimatorOverrideController();
				_ov.runtimeAnimatorController = _anim.runtimeAnimatorController;
				_anim.runtimeAnimatorController = _ov;

				MechanimTask mt = new MechanimTask(_anim);
				_animTaskDict.Add(_cr.root.gameObject.name, mt);
				_te.AddTask(mt);
			}else{
				_ov = (AnimatorOverrideController)_anim.runtimeAnimatorController;
			}

			// Starts from the camera's default projection with the recorded clip state set to
			// centre and zoom 1.
			ResetClip();

		}

		public CameraName name {
			get {
				return _cr.name;
			}
		}

		public ICameraResource instance {
			get {
				return _cr;
			}
		}
		
		public bool isActive {
			get {
				return _cr.enable;
			}
		}

		/// <summary>
		/// The camera resource is released by name before the entity is torn down; the static pose
		/// entries are kept.
		/// </summary>
		public override void Destroy() {
			Singleton<CameraResourceFactory>.instance.Delete(name);

			base.Destroy();
		}
		
		/// <summary>
		/// Returns silently when the bundle lacks the asset. The clip is put into the override slot
		/// "event0" or "event1" and that trigger is fired; the counter then toggles 0→1→0, so
		/// consecutive calls use different states.
		/// </summary>
		public void AssetMotion(string asset_name, bool apply_root_motion, string bundle_name){
			
			var da = Singleton<Engine.Platforms.Unity.Asset.AssetPool>.instance.Fetch(bundle_name);
            if (!da.assets.ContainsKey(asset_name))
            {
                return;
            }

            AnimationClip clip = da.assets[asset_name] as AnimationClip;
			string swap_name = "event" + _animatorStateSwapCount;
			_ov[swap_name] = clip;
			_anim.applyRootMotion = apply_root_motion;
			_anim.Rebind();
			_anim.SetTrigger(swap_name);
			_animatorStateSwapCount = ++_animatorStateSwapCount % 2;
		}
		
		/// <summary>
		/// Tilts toward the root position projected onto y = 0.
		/// </summary>
		public void BattleTilt(float duration){
			Vector3 pos = _rootPos;
			pos.y = 0.0f;
			BattleTilt(pos,duration);
		}
		/// <summary>
		/// The camera sits at the default distance on a line tilted by defaultRotationX. For
		/// example, 30° and distance 10 give a camera offset of y −5 and z +8.66 from the centre.
		/// </summary>
		public void BattleTilt(Vector3 center, float duration){
			float theta = BattleCamera.defaultRotationX * Mathf.Deg2Rad;
			float dis = BattleCamera.defaultDistance;
			Vector3 p = new Vector3(center.x, center.y + dis * -Mathf.Sin(theta), center.z + dis * Mathf.Cos(theta));
			Focus(center, p, 0.0f, duration, Ease.InQuad);
			FOV(BattleCamera.defaultFov, duration, Ease.InQuad);
		}

		/// <summary>
		/// Each tween step calls Focus with no duration, which applies that sample at once; the
		/// rotation curve feeds Focus's spin (camera roll).
		/// </summary>
		public void Curve(	AnimationCurve target_x_curve, AnimationCurve target_y_curve, AnimationCurve target_z_curve,
							AnimationCurve cam_x_curve, AnimationCurve cam_y_curve, AnimationCurve cam_z_curve, AnimationCurve cam_rot_curve, float duration){

			System.Action<float> tween_func = (p) => {
				Vector3 target = new Vector3(target_x_curve.Evaluate(p), target_y_curve.Evaluate(p), target_z_curve.Evaluate(p));
				Vector3 pos = new Vector3(cam_x_curve.Evaluate(p), cam_y_curve.Evaluate(p), cam_z_curve.Evaluate(p));
				Focus(target, pos, cam_rot_curve.Evaluate(p));
			};

			if(duration <= 0.0f){
				tween_func.Invoke(1.0f);
				Apply();
				return;
			}

			Tweener tempTween = DOTween.To(
				delegate(float p) {
					tween_func(p);
				}, 0.0f, 1.0f, duration)
				.SetEase(Ease.Linear);

			AddTween(tempTween);
		}

		/// <summary>
		/// The curves set the camera's local position and the four raw quaternion components
		/// directly, and each sample is applied right away.
		/// </summary>
		public void Curve(AnimationCurve ortho_curve, AnimationCurve x_curve, AnimationCurve y_curve, AnimationCurve z_curve,
							AnimationCurve rot_x_curve, AnimationCurve rot_y_curve, AnimationCurve rot_z_curve, AnimationCurve rot_w_curve, float duration){
			System.Action<float> tween_func = (p) => {
				_cameraPos = new Vector3(x_curve.Evaluate(p), y_curve.Evaluate(p), z_curve.Evaluate(p));
				_cameraRot = new Quaternion(rot_x_curve.Evaluate(p), rot_y_curve.Evaluate(p), rot_z_curve.Evaluate(p), rot_w_curve.Evaluate(p));
				Apply();
			};
			if(duration <= 0.0f){
				tween_func(1.0f);
				return;
			}
			AddTween(DOTween.To(delegate(float p) { tween_func(p); }, 0.0f, 1.0f, duration).SetEase(Ease.Linear));
		}

		/// <summary>
		/// Unlike Dolly, the tween starts from the root's actual localPosition rather than the
		/// stored value. The Tweener is returned, or null when the move is instant.
		/// </summary>
		public Tweener Slide(Vector3 target_pos, float duration=0.0f, Ease ease=Ease.Linear){

			target_pos = Quaternion.Euler(0,_offsetRotation,0) * target_pos + _offsetPosition;

			if(duration<=0.0f){
				_rootPos = target_pos;
				Apply();
				return null;
			}

			Vector3 src_pos = _cr.root.transform.localPosition;
			
			Tweener tempTween = DOTween.To(
				delegate(float p) {
					// The tween only updates the stored value; Execute's Apply moves the transform
					// each frame.
					_rootPos = Vector3.Lerp(src_pos, target_pos, p);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);

			AddTween(tempTween);

			return tempTween;
		}
		
		/// <summary>
		/// Current world positions are taken out of the offset frame (subtract position, then
		/// rotate by −yaw), interpolated there, and put back into it on every step.
		/// </summary>
		public void Focus(Vector3 dst_root_world_pos, Vector3 dst_camera_world_pos, float spin=0.0f, float duration=0.0f, Ease ease=Ease.Linear){

			Vector3 src_root_world_pos = Quaternion.Euler(0,-_offsetRotation,0) * (_cr.root.transform.position - _offsetPosition);
			Vector3 src_camera_world_pos = Quaternion.Euler(0,-_offsetRotation,0) * (_cr.camera.transform.position - _offsetPosition);

			Vector3 dst_root_to_cam = dst_camera_world_pos - dst_root_world_pos;

			Quaternion src_root_rot = Quaternion.Euler(0,-_offsetRotation,0) * _rootRot;
			Quaternion dst_root_rot = Quaternion.identity;
			// LookRotation needs a non-zero direction, so identity is used when camera and root
			// coincide. Otherwise the root faces from the camera toward the root.
			if(dst_camera_world_pos != dst_root_world_pos){
				dst_root_rot = Quaternion.LookRotation(-dst_root_to_cam, Vector3.up);
			}

			Quaternion src_cam_rot = _cameraRot;
			Quaternion dst_cam_rot = Quaternion.Euler(0,0,spin);

			System.Action<float> tween_func = (p) => {

				Vector3 root_pos = Vector3.Lerp(src_root_world_pos, dst_root_world_pos, p);
				Vector3 cam_pos = Vector3.Lerp (src_camera_world_pos, dst_camera_world_pos, p);

				Quaternion cam_rot = Quaternion.Slerp(src_cam_rot, dst_cam_rot, p);
				Quaternion root_rot = Quaternion.Slerp(src_root_rot, dst_root_rot, p);

				root_pos = Quaternion.Euler(0,_offsetRotation,0) * root_pos + _offsetPosition;
				cam_pos = Quaternion.Euler(0,_offsetRotation,0) * cam_pos + _offsetPosition;
				root_rot = Quaternion.Euler(0,_offsetRotation,0) * root_rot;

				_rootPos = root_pos;
				_rootRot = root_rot;
				// Stored camera position is local to the rotated root, so the world offset is
				// turned back by the inverse root rotation.
				_cameraPos = Quaternion.Inverse(root_rot) * (cam_pos - root_pos);
				_cameraRot = cam_rot;
			};

			if(duration <= 0.0f){
				tween_func.Invoke(1.0f);
				Apply();
				return;
			}


			Tweener tempTween = DOTween.To(
				delegate(float p) {
					tween_func.Invoke(p);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}


		// カメラの注視点を軸に回す
		public void Spin(float spin, float duration=0.0f, Ease ease=Ease.Linear){
			
			if(duration <= 0.0f){
				// Keeps pitch, adds the offset yaw to the current yaw and replaces the roll with
				// spin.
				_cameraRot = Quaternion.Euler(_cameraRot.eulerAngles.x, _cameraRot.eulerAngles.y + _offsetRotation, spin);
				Apply();
				return;
			}

			Quaternion src_rot = _cameraRot;
			Quaternion to_rot = Quaternion.Euler(new Vector3(src_rot.eulerAngles.x, src_rot.eulerAngles.y + _offsetRotation, spin));
			Tweener tempTween = DOTween.To(
				delegate(float p) {
					_cameraRot = Quaternion.Slerp(src_rot, to_rot, p);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}

		// ルート位置を補完で動かす
		public void Dolly(Vector3 target_pos, float duration=0.0f, Ease ease=Ease.Linear){

			// The target is mapped from the offset frame into the parent frame, the same way as in
			// Slide and Pan.
			target_pos = Quaternion.Euler(0,_offsetRotation,0) * target_pos + _offsetPosition;

			if(duration<=0.0f){
				_rootPos = target_pos;
				Apply();
				return;
			}

			Vector3 src_pos = _rootPos;

			Tweener tempTween = DOTween.To(
				delegate(float cur) {
					_rootPos = Vector3.Lerp(src_pos, target_pos, cur);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);


			AddTween(tempTween);

		}
		
		// ROOT の Transform.lookAt のようにカメラ自体を動かす
		public void Pan(Vector3 target_pos, float duration=0.0f, Ease ease=Ease.Linear){

			target_pos = Quaternion.Euler(0,_offsetRotation,0) * target_pos + _offsetPosition;

			// ローカル側で向きを探索させ後で停止
			Quaternion org_cam_rot = _cr.camera.transform.localRotation;
			// Detaching the camera lets the root rotate without carrying the camera along.
			// Assigning transform.parent keeps the world pose, so after reattaching, the camera's
			// local rotation cancels the new root rotation.
			_cr.camera.transform.parent = _cr.root.transform.parent;
			Quaternion rot = Quaternion.LookRotation(target_pos - _cr.camera.gameObject.transform.position, Vector3.up);
			_cr.root.transform.localRotation = rot;
			_rootRot = rot;
			_cr.camera.transform.parent = _cr.root.transform;

			// This compensated rotation still shows the old view. Blending it back to the original
			// local rotation turns the view toward the target.
			Quaternion reparented_cam_rot = _cr.camera.transform.localRotation;

			if(duration <= 0.0f){
				_cameraRot = org_cam_rot;
				Apply();
				return;
			}

			Tweener tempTween = DOTween.To(
				delegate(float pNewValue) {
					_cameraRot = Quaternion.Slerp(reparented_cam_rot, org_cam_rot, pNewValue);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}

		// カメラ自体をZ方向に動かす
		public void Zoom(float distant, float duration=0.0f, Ease ease=Ease.Linear){
			if(duration <= 0.0f){
				// Only the local z changes; the camera is pushed back along the root's forward
				// axis by distant.
				_cameraPos = new Vector3(_cr.camera.transform.localPosition.x, _cr.camera.transform.localPosition.y, -distant);
				Apply();
				return;
			}
			Vector3 src_pos = _cameraPos;
			Vector3 target_pos = new Vector3(src_pos.x, src_pos.y, -distant);

			Tweener tempTween = DOTween.To(
				delegate(float pNewValue) {
					_cameraPos = Vector3.Lerp(src_pos, target_pos, pNewValue);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}

		// 画角を設定して回したのと同じ見た目に
		public void FOV(float fov, float duration=0.0f, Ease ease=Ease.Linear) {
			if(duration <= 0.0f){
				// Field of view is not part of the transform, so no Apply is needed.
				_cr.camera.Set16v9HorizontalFoV(fov);
				return;
			}

			Tweener tempTween = DOTween.To(
				delegate(float pNewValue) {
					_cr.camera.Set16v9HorizontalFoV(pNewValue);
				}, _cr.camera.Get16v9VerticalFoV(), fov, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}
		
		/// <summary>
		/// Keeps the root's framed size while the FOV changes. Half-height at the root is
		/// tan(src/2)·dis, and the new distance is that divided by tan(fov/2). Example: 60°,
		/// distance 10 gives 5.77; a FOV of 30° then needs distance 21.55.
		/// </summary>
		public void ObjectiveFOV(float fov, float duration, Ease ease=Ease.Linear) {
			float src_fov = _cr.camera.Get16v9VerticalFoV();
			float dis = (_cr.root.transform.position - _cr.camera.transform.position).magnitude;
			float tan = Mathf.Tan(src_fov * Mathf.Deg2Rad/2.0f) * dis;

			if(duration <= 0.0f){
				float d = tan / Mathf.Tan(fov*Mathf.Deg2Rad/2.0f);
				// The camera is put straight behind the root on its local −z axis, and any x and y
				// offset is dropped.
				_cameraPos = new Vector3(0,0,-d);
				_cr.camera.Set16v9HorizontalFoV(fov);
				Apply();
				return;
			}

			Tweener tempTween = DOTween.To(
				delegate(float pNewValue) {
					float d = tan / Mathf.Tan(pNewValue*Mathf.Deg2Rad/2.0f);
					_cameraPos = new Vector3(0,0,-d);
					_cr.camera.Set16v9HorizontalFoV(pNewValue);
				}, src_fov, fov, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}

		public void ObjectiveRotation(float orientation, float elevation, float spin, float duration=0.0f, Ease ease=Ease.Linear){

			orientation += _offsetRotation;
			// Elevation is pitch and orientation is yaw (offset included); the whole result goes
			// to the root, so the camera orbits it.
			Quaternion dst_rot = Quaternion.Euler(elevation, orientation, spin);

			if(duration <= 0.0f){
				_rootRot = dst_rot;
				Apply();
				return;
			}
			
			Quaternion src_rot = _rootRot;

			Tweener tempTween = DOTween.To(
				delegate(float pNewValue) {
					_rootRot = Quaternion.Slerp(src_rot, dst_rot, pNewValue);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}

		public void InstantShake(Vector3 power, Vector3 speed, float duration) {
			// Two Set calls: full power with zero duration, then zero power over the duration.
			// ContinuousShake instead passes the power once with the duration.
			_cameraShaker.Set(power,speed,0.0f);
			_cameraShaker.Set(Vector3.zero,speed,duration);
		}

		public void ContinuousShake(Vector3 power, Vector3 speed, float duration) {
			_cameraShaker.Set(power,speed,duration);
		}

		/////////////////////////////ゆらゆら↓

		public void UnSteady(float power,float speed, float duration) {
			// Fixed per-axis ratios give each axis a different amplitude and rate, scaled by power
			// and speed.
			_cameraWiggle.Set(new Vector3(0.03f, 0.045f, 0.021f) * power, new Vector3(0.11f, 0.14f, 0.09f) * speed, duration);
			_cameraWiggle.Octave(4,4,4);

		}

		/////////////////////////////ゆらゆら↑

		// 重複防止のためにUIで使う物はここに記録
		private float _horzZoom = 0.0f;
		/// <summary>
		/// Stored in the units of a 0.3 near plane (see Clip), so a changed near plane does not
		/// alter the recorded values.
		/// </summary>
		public float horzZoomPos {
			get {
				return _horzZoom;
			}
		}

		private float _vertZoom = 0.0f;
		public float vertZoomPos {
			get {
				return _vertZoom;
			}
		}

		private float _zoomValue = 1.0f;
		public float zoomValue {
			get {
				return _zoomValue;
			}
		}

		// 収差レンズのように画面の一部分だけ拡大する (0.0f が画面中央)
		public void Clip(float horz, float vert, float zoom, float duration, Ease ease=Ease.Linear){

			// Half-height and half-width of the near plane for the current field of view.
			float max_height = _cr.camera.nearClipPlane * Mathf.Tan(_cr.camera.fieldOfView * 0.5f * (Mathf.PI/180));
			float max_width = max_height * _cr.camera.aspect;

			Matrix4x4 matrix = _cr.camera.projectionMatrix;

			// For example, near 0.3 gives ratio 1; near 0.6 gives 0.5, so horz 0.1 becomes 0.2 on
			// the near plane.
			float ratio = 0.3f / _cr.camera.nearClipPlane;

			// 現在の near_clip_plane 変更に伴う補正を受けない値で扱う
			horz = horz / ratio;
			vert = vert / ratio;

			System.Action<float,float,float> act = (h,v,z) => {

				// An off-centre frustum centred on (h, v) with half-extents divided by z. Zoom
				// must be non-zero; zoom 2 halves the visible area and doubles magnification.
				float left   = h - max_width/z;
				float right  = h + max_width/z;
				float top    = v + max_height/z;
				float bottom = v - max_height/z;

				// Reading the live matrix keeps its depth terms; only the scale and shear entries
				// of a standard off-centre perspective are replaced.
				matrix = _cr.camera.projectionMatrix;
				matrix.m00 = 2 * _cr.camera.nearClipPlane / (right - left);
				matrix.m11 = 2 * _cr.camera.nearClipPlane / (top - bottom);
				matrix.m02 = (right + left) / (right - left);
				matrix.m12 = (top + bottom) / (top - bottom);
				
				_cr.SetProjectionMatrix(matrix);

				_horzZoom = h * ratio;
				_vertZoom = v * ratio;
				_zoomValue = z;
			};

			if(duration <= 0.0f){
				act.Invoke(horz,vert,zoom);
				return;
			}

			// The tween starts from the recorded state, converted back to near-plane units.
			float start_horz = _horzZoom / ratio;
			float start_vert = _vertZoom / ratio;
			float start_zoom = _zoomValue;

			Tweener tempTween = DOTween.To(
				delegate(float pNewValue) {
					float h = Mathf.Lerp(start_horz, horz, pNewValue);
					float v = Mathf.Lerp(start_vert, vert, pNewValue);
					float z = Mathf.Lerp(start_zoom, zoom, pNewValue);
					act.Invoke(h,v,z);
				}, 0.0f, 1.0f, duration)
				.SetEase(ease);

			AddTween(tempTween);
		}

		public void ClipCurve(AnimationCurve horz_curve, AnimationCurve vert_curve, AnimationCurve zoom_curve, float duration) {

			System.Action<float> tween_func = (p) => {
				float horz = horz_curve.Evaluate(p);
				float vert = vert_curve.Evaluate(p);
				float zoom = zoom_curve.Evaluate(p);
				// Each sample goes through Clip with zero duration, so it is applied and recorded
				// at once.
				Clip(horz, vert, zoom, 0.0f);
			};

			if(duration <= 0.0f){
				tween_func.Invoke(1.0f);
				return;
			}

			Tweener tempTween = DOTween.To(
					delegate(float p) {
						tween_func(p);
				}, 0.0f, 1.0f, duration)
				.SetEase(Ease.Linear);

			AddTween(tempTween);
		}

		// デフォルトの near_clip_plane を設定する
		public void ResetClip() {
			// Guards the call from the constructor when the camera resource is not ready.
			if(_cr == null || null == _cr.camera) return;

			_cr.ResetProjectionMatrix();

			_horzZoom = 0.0f;
			_vertZoom = 0.0f;
			_zoomValue = 1.0f;
		}

		
		public static Vector3 WorldToUIPosition(Camera cam, Vector3 world_pos){
			Camera ui_camera = CameraSet.Fetch("UI");
            if (null == ui_camera)
            {
                //CameraSetが見つからない場合、別の方法、Findで探す
                ui_camera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
            }

            return cam.WorldToUIPosition(ui_camera.GetComponentInParent<UIRoot>(), world_pos);
		}
		
		public Vector3 WorldToUIPosition(Vector3 world_pos){
			// Shake and wiggle are removed while projecting, so UI markers do not jitter, and are
			// added back in the same order afterwards.
			_cr.camera.transform.localPosition -= _cameraShaker.position;
			_cr.camera.transform.localPosition -= _cameraWiggle.position;
			
			Vector3 p = CameraManipulator.WorldToUIPosition(_cr.camera, world_pos);

			_cr.camera.transform.localPosition += _cameraShaker.position;
			_cr.camera.transform.localPosition += _cameraWiggle.position;
			
			return p;
		}
		
		public Vector3 GameObjectUIPosition(GameObject instance){
			return WorldToUIPosition(instance.transform.position);
		}
		
		public Shaker shaker{
			get{
				return _cameraShaker;
			}
		}

		public Shaker wiggle{
			get{
				return _cameraWiggle;
			}
		}

		public override void Execute(){

			base.Execute();

			// Shakers advance on smoothed frame time scaled by the entity's timeScale.
			_cameraShaker.Update(Time.smoothDeltaTime * timeScale);
			_cameraWiggle.Update(Time.smoothDeltaTime * timeScale);

			Apply();
		}

		private void Apply(){
			_cr.root.transform.localPosition = _rootPos;
			_cr.root.transform.localRotation = _rootRot;

			// Shake and wiggle are added only on the transform, so the stored camera position
			// stays free of them.
			_cr.camera.transform.localPosition = _cameraPos + _cameraShaker.position + _cameraWiggle.position;
			_cr.camera.transform.localRotation = _cameraRot;
		}
		
		//デバッグ用
		public override string ToString(){
			return string.Format ("[CameraManipulator: _rootPos={0}, _cameraPos={1}, _rootRot={2}, _cameraRot={3}, _shake={4}]", _rootPos, _cameraPos, _rootRot, _cameraRot, _cameraShaker.position);
		}
		
	}
}
