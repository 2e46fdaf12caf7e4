using DG.Tweening;
using Engine.Platforms.Unity.NGUI;
using Game.Battle.Controller;
using Game.Line;
using Game.Script;
using Game.Studio;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 1591

namespace Game.Cinema
{
    /// <summary>
    /// CutScene Script内で使用するインタフェース
    /// </summary>
    public class CinemaLuaInterface
    {
        /// <summary>
        /// Player that owns the coroutine queue, task list, offsets and caption/dialogue display;
        /// every registered object is also added to it as a task.
        /// </summary>
        ICinemaPlayerAccessor _cinemaPlayer;

        BackgroundLuaInterface _bg;
        TheaterLuaInterface _theater;

        /// <summary>
        /// Objects are keyed by the script-side object name; registering the same name twice throws
        /// from Dictionary.Add.
        /// </summary>
        Dictionary<string, ActorLuaInterface> _actorDict;
        Dictionary<string, PropLuaInterface> _propDict;
        Dictionary<string, EffectLuaInterface> _effectDict;
        Dictionary<string, PictureLuaInterface> _pictureDict;
        Dictionary<CameraName, CameraLuaInterface> _cameraDict;

        /// <summary>
        /// Entities handed in by the player rather than loaded here; ReleaseContents resets them
        /// but does not release them to ContentsManager.
        /// </summary>
        List<Entity> _proxyList;
        /// <summary>
        /// Placeholder actors made when no proxy exists for an index; they are destroyed in
        /// ReleaseContents.
        /// </summary>
        List<Entity> _nullEntityList;

        bool _jump = false;
        bool _skip = false;

        float _waitProgress = 0.0f;

        Engine.Platforms.Unity.NGUI.InteractionView _inputAccepter;
        LinePlayer _linePlayer;

        /// <summary>
        /// Cameras listed by the factory at construction; ReleaseContents keeps these and Main and
        /// deletes any other camera this script created.
        /// </summary>
        List<CameraName> _recentCamera;

        float _timeScale = 1.0f;

        /// <summary>
        /// Overshoot left by the previous wait, zero or negative, added to the next wait so frame
        /// rounding does not add up across consecutive waits.
        /// </summary>
        float _waitCarryOver = 0.0f;

        public CinemaLuaInterface(ICinemaPlayerAccessor _player)
        {
            _cinemaPlayer = _player;
            // Captured once here, so cameras added to the factory's list later are treated as
            // cutscene-only and deleted on release.
            _recentCamera = CameraResourceFactory.instance.availableCameraList;

            _actorDict = new Dictionary<string, ActorLuaInterface>();
            _propDict = new Dictionary<string, PropLuaInterface>();
            _effectDict = new Dictionary<string, EffectLuaInterface>();
            _pictureDict = new Dictionary<string, PictureLuaInterface>();
            _cameraDict = new Dictionary<CameraName, CameraLuaInterface>();
            _proxyList = new List<Entity>();
            _nullEntityList = new List<Entity>();
        }

        /// <summary>
        /// Waitで経過した待ち時間の累計を返す
        /// </summary>
        public float waitProgress
        {
            get {
                return _waitProgress;
            }
        }

        /// <summary>
        /// スキップ時に呼ばれ各モデレータの終了処理を行う
        /// </summary>
        public void Skip()
        {
            // Tap input is removed first so a tap during skip handling cannot call Cut again.
            if (null != _inputAccepter)
            {
                GameObject.Destroy(_inputAccepter.gameObject);
            }

            // Each object's running tweens are solved so objects land on their end state before
            // the skip flag makes later durations zero.
            foreach (ActorLuaInterface actor in _actorDict.Values)
            {
                actor.actor.SolveTween();
            }

            foreach (PropLuaInterface prop in _propDict.Values)
            {
                prop.prop.SolveTween();
            }

            foreach (EffectLuaInterface effect in _effectDict.Values)
            {
                effect.effect.SolveTween();
            }

            foreach (PictureLuaInterface picture in _pictureDict.Values)
            {
                picture.picture.SolveTween();
            }

            foreach (CameraLuaInterface cla in _cameraDict.Values)
            {
                cla.manipurator.SolveTween();
            }

            // Disposing the line player also ends LineAction, whose loop stops once the field is
            // null.
            if (_linePlayer != null)
            {
                _linePlayer.Dispose();
                _linePlayer = null;
            }

            // Set last; from here on waits, lines, dialogue and sound effects return at once and
            // durations collapse to zero.
            _skip = true;
        }

        public void JumpStart()
        {
        }

        public void JumpEnd()
        {
        }

        /// <summary>
        /// カット処理開始時に呼ばれるのでタップでカットすることも可能
        /// </summary>
        public void CutStart()
        {
            // During a skip no tap catcher is created, so CutEnd sees no input accepter and leaves
            // the skip flag set.
            if (_skip)
            {
                return;
            }

            InteractionView light = Resources.Load<InteractionView>("Scene/Cinema/CinemaInputAccepter");
            _inputAccepter = GameObject.Instantiate(light);
            // A tap only raises the skip flag; tweens already running are not solved as they are
            // in Skip.
            _inputAccepter.tappedAction += (obj) =>
            {
                Cut();
            };
        }

        /// <summary>
        /// カット時にこの処理が行われるとスキップ時と同様のカット処理となる
        /// </summary>
        public void Cut()
        {
            _skip = true;
        }

        /// <summary>
        /// カット処理終了時に呼ばれ、入力受付を破棄してスキップ状態を解除する
        /// </summary>
        public void CutEnd()
        {
            // The skip flag is cleared only when a tap catcher exists, so a full Skip stays in
            // effect past CutEnd.
            if (null != _inputAccepter)
            {
                _skip = false;
                GameObject.Destroy(_inputAccepter.gameObject);
            }
        }

        public void ReviseActorMotion()
        {
            // Assumes every proxy is an Actor; a proxy prop in the list makes the cast null and
            // the call throws.
            foreach (Entity entity in _proxyList)
            {
                (entity as Actor).ReviseRecentMotion();
            }
        }

        public void ReleaseContents()
        {
            // Goes through the property, but the dictionaries are still full here, so every
            // registered object is reset to normal speed before release.
            timeScale = 1.0f;
            _waitProgress = 0.0f;

            foreach (ActorLuaInterface actor in _actorDict.Values)
            {
                actor.actor.DisposeTween();
                actor.actor.Reset();
                actor.actor.PopOffset();

                // Proxies belong to the player, so they are reset and offset-popped but not
                // returned to ContentsManager.
                if (_proxyList.Contains(actor.actor))
                {
                    continue;
                }

                ContentsManager.instance.Release(actor.actor);
            }

            foreach (PropLuaInterface prop in _propDict.Values)
            {
                prop.prop.DisposeTween();
                prop.prop.PopOffset();

                if (_proxyList.Contains(prop.prop))
                {
                    continue;
                }

                ContentsManager.instance.Release(prop.prop);
            }

            foreach (EffectLuaInterface effect in _effectDict.Values)
            {
                effect.effect.DisposeTween();
                effect.effect.PopOffset();

                // Effects are always released, even one that shares an entity with a proxy.
                ContentsManager.instance.Release(effect.effect);
            }

            foreach (PictureLuaInterface picture in _pictureDict.Values)
            {
                picture.picture.DisposeTween();
                picture.picture.PopOffset();

                if (_proxyList.Contains(picture.picture))
                {
                    continue;
                }

                ContentsManager.instance.Release(picture.picture);
            }

            foreach (CameraLuaInterface cla in _cameraDict.Values)
            {
                cla.manipurator.DisposeTween();
                cla.manipurator.SetOffset(Vector3.zero , 0.0f);
                cla.manipurator.ResetClip();

                // 戦闘時に使うカメラは削除対象から外す
                if (cla.manipurator.name != CameraName.Main && _recentCamera.Contains(cla.manipurator.name) == false)
                {
                    CameraResourceFactory.instance.Delete(cla.manipurator.name);
                }
            }

            // Main is reactivated after the cutscene-only cameras are deleted so one active camera
            // always remains.
            CameraResourceFactory.instance.Activate(CameraName.Main);

            _actorDict.Clear();
            _propDict.Clear();
            _effectDict.Clear();
            _pictureDict.Clear();
            _cameraDict.Clear();

            if (_theater != null)
            {
                _theater.theater.Destroy();
            }

            // The list is not cleared, so a later release would destroy these entities again.
            foreach (Entity entity in _nullEntityList)
            {
                entity.Destroy();
            }
        }

        /// <summary>
        /// タイムスケールを設定
        /// </summary>
        public float timeScale
        {
            get
            {
                return _timeScale;
            }

            // Pushes the value to every object registered so far; objects registered later take
            // _timeScale in their Regist method.
            set
            {
                _timeScale = value;
                foreach (ActorLuaInterface actor in _actorDict.Values)
                {
                    actor.actor.timeScale = value;
                }

                foreach (PropLuaInterface prop in _propDict.Values)
                {
                    prop.prop.timeScale = value;
                }

                foreach (EffectLuaInterface effect in _effectDict.Values)
                {
                    effect.effect.timeScale = value;
                }

                foreach (PictureLuaInterface picture in _pictureDict.Values)
                {
                    picture.picture.timeScale = value;
                }

                foreach (CameraLuaInterface cam in _cameraDict.Values)
                {
                    cam.manipurator.timeScale = value;
                }

                if (_bg != null)
                {
                    _bg.bg.timeScale = value;
                }

                if (_theater != null)
                {
                    _theater.theater.timeScale = value;
                }
            }
        }

        /// <summary>
        /// アクターの傾きを元に戻す
        /// </summary>
        public void DefaultTilt(float duration)
        {
            // Needs a Main camera registered through CreateCamera; otherwise the indexer throws
            // KeyNotFoundException.
            _cameraDict[CameraName.Main].manipurator.instance.SetFloorDrawSeparated(false);

            foreach (ActorLuaInterface actor in _actorDict.Values)
            {
                // During a skip every duration below is forced to zero so the change applies at
                // once.
                actor.actor.Tilt(0, _skip == false ? duration : 0.0f);
            }
        }

        /// <summary>
        /// カメラをバトル時の視点へ見下ろしの状態へ移動させる
        /// </summary>
        public void BattleTilt(float x, float y, float z, float duration)
        {
            // Floor drawing is separated for the top-down battle view and joined again in
            // DefaultTilt.
            _cameraDict[CameraName.Main].manipurator.instance.SetFloorDrawSeparated(true);

            _cameraDict[CameraName.Main].manipurator.BattleTilt(new Vector3(x, y, z), _skip == false ? duration : 0.0f);

            foreach (ActorLuaInterface actor in _actorDict.Values)
            {
                actor.actor.Tilt(BattleCharacterController.tiltAngle, _skip == false ? duration : 0.0f);
            }
        }

        /// <summary>
        /// Lineスクリプトを再生する
        /// </summary>
        public void Line(string script)
        {
            if (_skip)
            {
                return;
            }

            // Runs as a player coroutine so the script waits until the lines finish, are disposed,
            // or a skip starts.
            _cinemaPlayer.RegistCoroutineProcess(LineAction(script));
        }
        IEnumerator LineAction(string script)
        {
            bool done = false;

            // The callback only marks completion; the loop below polls the flag each frame.
            _linePlayer = new LinePlayer(() =>
            {
                done = true;
            });

            TextAsset txt = null;
            AssetPool.instance.Load("cutscene", (asset) =>
            {
                if (asset.assets.ContainsKey(script) == false)
                {
                    Debug.LogError("ご指定のLineスクリプトがアセットバンドルに含まれていません : " + script);
                    // A missing script becomes an empty TextAsset, not null, so the wait loop
                    // still ends and an empty script plays.
                    txt = new TextAsset();
                    return;
                }
                txt = asset.assets[script] as TextAsset;
            });

            // AssetPool may call back later, so the loop yields frames until the asset is set.
            while (null == txt)
            {
                yield return null;
            }

            _linePlayer.PlayRaw(txt.text);
            // Auto-advance follows the player's fast mode and is copied back at the end, so a
            // toggle during the lines is kept.
            _linePlayer.auto = _cinemaPlayer.fast;

			while (done == false && _linePlayer != null && _skip == false)
			{
				yield return null;
			}

			// Skip may already have disposed and cleared the player; the auto state is then not
			// copied back.
			if(_linePlayer != null){
            	_cinemaPlayer.fast = _linePlayer.auto;
            }
			_linePlayer = null;
        }

        /// <summary>
        /// デバッグ情報を出力する
        /// </summary>
        public void Dump(string dump)
        {
            Debug.LogWarning(dump);
        }

        /// <summary>
        /// デバッグ情報を出力する
        /// </summary>
        public void Dump(float dump)
        {
            Debug.LogWarning(dump);
        }

        /// <summary>
        /// ImageEffectBlurを発動する。
        /// </summary>
        public void ImageEffectBlur(int enable, int backBuffer, float cx, float cy, float sx, float sy, float rot, float duration, float start, float end)
        {
            var effect = Game.Studio.ImageEffectBlur.instance;
            effect.enable = (enable > 0);
            effect.usePrevScreen = (backBuffer > 0);

            Quaternion dst = Quaternion.Euler(0, 0, rot);

            // Scales and rotates the UV about the centre point: move the centre to the origin,
            // then scale and rotate, then move back. With cx=0.5, sx=2, the UV 0.5 stays at 0.5
            // and 0.75 maps to 1.0.
            effect.uvTransform = Matrix4x4.TRS(new Vector3(cx, cy, 0), dst, new Vector3(sx, sy, 1.0f)) * Matrix4x4.TRS(new Vector3(-cx, -cy, 0), Quaternion.identity, Vector3.one);
            effect.StartAnimation(start, end, _skip == false ? duration : 0.0f);
        }

        /// <summary>
        /// ImageEffectDoFを発動する。
        /// </summary>
        public void ImageEffectDoF(int enable, float startFocalDist, float endFocalDist, float startFocusSize, float endFocusSize, float blurSize, float duration)
        {
            var effect = Game.Studio.ImageEffectDoF.instance;
            effect.enable = (enable > 0);
            effect.blurSize = blurSize;
            effect.StartAnimation(CameraResourceFactory.instance.FetchActiveCamera().camera, startFocalDist, endFocalDist, startFocusSize, endFocusSize, _skip == false ? duration : 0.0f);
        }

        /// <summary>
        /// ImageEffectScreenColorを発動する。
        /// </summary>
        public void ImageEffectScreenColor(int enable, float r, float g, float b, float a, float startIntensity, float endIntensity, float duration)
        {
            var effect = Game.Studio.ImageEffectScreenColor.instance;
            effect.enable = (enable > 0);
            effect.fadeColor = new Color(r, g, b, a);

            // A negative start intensity means start from the current intensity and only animate
            // to the end value.
            if (startIntensity < 0)
            {
                effect.StartAnimation(endIntensity, _skip == false ? duration : 0.0f, null);
            }
            else
            {
                effect.StartAnimation(startIntensity, endIntensity, _skip == false ? duration : 0.0f, null);
            }
        }

        public void Complete()
        {
            // The tap catcher is removed here too, since the cutscene may end without CutEnd.
            if (null != _inputAccepter)
            {
                GameObject.Destroy(_inputAccepter.gameObject);
            }

            _cinemaPlayer.Complete();
        }

        /// <summary>
        /// 指定秒数待つ. スキップ時は即終了する.
        /// </summary>
        public void Wait(float wait)
        {
            if (_skip)
            {
                return;
            }

            _cinemaPlayer.RegistCoroutineProcess(WaitAction(wait));
        }
        IEnumerator WaitAction(float wait)
        {
            // The leftover overshoot is added first. Example: wait 1.0 after a wait that ended at
            // -0.02 runs for 0.98.
            wait += _waitCarryOver;

            // A zero or negative wait still registers a coroutine but ends in the same frame
            // without yielding.
            while(0.0f < wait)
            {
                if (_skip)
                {
                    yield break;
                }
                yield return null;

                // Smoothed delta times the cinema time scale, so a 0.5 scale doubles the real
                // duration of a wait.
                float progress = Time.smoothDeltaTime * _timeScale;

                wait -= progress;
                _waitProgress += progress;
            }

            // Left out on skip, so a skipped wait keeps the earlier carry-over.
            _waitCarryOver = wait;
        }

        /// <summary>
        /// 親子付けを変更する
        /// </summary>
        public void Parent(string p, string c)
        {
            UnityEngine.Transform parent = null;
            // "-" detaches the child and parents it to the scene root.
            if ("-" == p)
            {
                parent = null;
            }
            else if (_actorDict.ContainsKey(p))
            {
                parent = _actorDict[p].actor.transform;
            }
            else if (_propDict.ContainsKey(p))
            {
                parent = _propDict[p].prop.transform;
            }
            else if (_effectDict.ContainsKey(p))
            {
                parent = _effectDict[p].effect.transform;
            }
            else if (_pictureDict.ContainsKey(p))
            {
                parent = _pictureDict[p].picture.transform;
            }
            else
            {
                // A name matching no object is looked up as a camera; an unknown name leaves
                // parent null, which also detaches.
                ICameraResource cr = CameraResourceFactory.instance.Get(p, null);
                if (null != cr)
                {
                    parent = cr.camera.transform;
                }
            }

            UnityEngine.Transform child = null;
            if (_actorDict.ContainsKey(c))
            {
                child = _actorDict[c].actor.transform;
            }
            else if (_propDict.ContainsKey(c))
            {
                child = _propDict[c].prop.transform;
            }
            else if (_effectDict.ContainsKey(c))
            {
                child = _effectDict[c].effect.transform;
            }
            else if (_pictureDict.ContainsKey(c))
            {
                child = _pictureDict[c].picture.transform;
            }
            else
            {
                ICameraResource cr = CameraResourceFactory.instance.Get(c, null);
                if (null != cr)
                {
                    // A camera child moves its root, not the camera transform, while a camera
                    // parent uses the camera transform itself.
                    child = cr.root.transform;
                }
            }

            // An unknown child name leaves child null and throws here.
            child.parent = parent;
        }

        public void WeaponParent(string p, string n, string c, int flag)
        {
            UnityEngine.Transform parent = null;

            // c names the object the weapon is attached to or removed from; pictures are not
            // looked up, and an unknown name does nothing.
            if (_actorDict.ContainsKey(c))
            {
                parent = _actorDict[c].actor.transform;
            }
            else if (_propDict.ContainsKey(c))
            {
                parent = _propDict[c].prop.transform;
            }
            else if (_effectDict.ContainsKey(c))
            {
                parent = _effectDict[c].effect.transform;
            }

            if (null == parent)
            {
                return;
            }

            if (0 < flag)
            {
                // p must be a registered actor, or the indexer throws.
                _actorDict[p].actor.AppendWeapon(parent.transform, n);
            }
            else
            {
                _actorDict[p].actor.RemoveWeapon(parent.transform);
            }
        }

        public void Message(string string_param, float float_param)
        {
            _cinemaPlayer.Message(string_param, float_param);
        }

        /// <summary>
        /// テロップを表示する
        /// </summary>
        public void Telop(string input, float height, int align, float fade_duration, float default_nextline_duration , bool bg)
        {
            _cinemaPlayer.ShowTelop(input, height , align, fade_duration, default_nextline_duration , bg);
        }

        /// <summary>
        /// テロップを閉じる
        /// </summary>
        public void TelopClose()
        {
            _cinemaPlayer.TelopClose();
        }

        /// <summary>
        /// セリフ表示をする
        /// </summary>
        public void Serif(string actor_name, string message, string parent_object_name, float height, bool auto_close, bool all_close, float offset_x, float offset_y, bool is_down, bool separate,int type)
        {
            // Dialogue is not shown during a skip, which keeps SerifWait from waiting on it.
            if (_skip)
            {
                return;
            }

            _cinemaPlayer.ShowSerif(actor_name, message, parent_object_name, height, auto_close, all_close, new Vector2(offset_x , offset_y), is_down, separate ,type);
        }

        /// <summary>
        /// セリフ待ちを開始する. 表示中のセリフがない場合は即座にTRUEを返す
        /// </summary>
        public bool SerifWait()
        {
            if (_skip)
            {
                // スキップ時は、表示中のセリフがあってもSerifWaitを即終了させる。
                return false;
            }

            // True when no dialogue is showing, so the script goes on without registering a wait.
            if (_cinemaPlayer.SolveSerif())
            {
                return true;
            }

            _cinemaPlayer.RegistCoroutineProcess(SerifWaiting());

            return false;
        }

        IEnumerator SerifWaiting()
        {
            // Polled each frame until every line closes or a skip starts.
            while (_cinemaPlayer.hasSerif == true)
            {
                if (_skip)
                {
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// スカイボックスの色を設定する
        /// </summary>
        public void SkyboxColor(float r, float g, float b, float duration)
        {
            // No current skybox material means no tween, so the call does nothing.
            UnityEngine.Material mat = CameraResourceFactory.instance.GetCurrentSkybox();
            if (mat != null)
            {
                // The start colour is read now, not when the tween runs, so an earlier colour
                // tween still running on _Tint can be overridden by a jump.
                UnityEngine.Color src_color = mat.GetColor("_Tint");
                UnityEngine.Color dst_color = new UnityEngine.Color(r, g, b);
                // The tween runs from 0 to 1 and the lambda lerps the colour, since DOTween has no
                // direct setter for a material property here.
                _cinemaPlayer.AddTask(new TweenTask(DOTween.To(
                    (pNewValue) =>
                    {
                        mat.SetColor("_Tint", Color.Lerp(src_color, dst_color, pNewValue));
                    }
                    ,
                    0.0f, 1.0f,
                    (_skip == false) ? duration : 0.0f
                ).SetEase(Ease.Linear)));
            }
        }

        /// <summary>
        /// スカイボックスの明るさを設定する
        /// </summary>
        public void SkyboxExposure(float exp, float duration)
        {
            UnityEngine.Material mat = CameraResourceFactory.instance.GetCurrentSkybox();
            if (mat != null)
            {
                float src_e = mat.GetFloat("_Exposure");
                _cinemaPlayer.AddTask(new TweenTask(DOTween.To(
                    (pNewValue) =>
                    {
                        mat.SetFloat("_Exposure", Mathf.Lerp(src_e, exp, pNewValue));
                    }
                    ,
                    0.0f, 1.0f,
                    (_skip == false) ? duration : 0.0f
                ).SetEase(Ease.Linear)));
            }
        }

        public bool SetupActor(string object_name, string asset_name)
        {
            // Assets that cannot be fetched at once are built by a coroutine; false tells the
            // script the object is not registered until that finishes.
            if (ContentsManager.instance.Reservable(asset_name) == false)
            {
                _cinemaPlayer.RegistCoroutineProcess(CreateActorAction(object_name, asset_name));
                return false;
            }
            Actor actor = ContentsManager.instance.FetchActor(asset_name);
            RegistActor(object_name, actor);
            return true;
        }

        /// <summary>
        /// Shared by the sync and async paths: the object takes the current time scale, offset and
        /// skip state, so late registration matches the others.
        /// </summary>
        ActorLuaInterface RegistActor(string object_name, Actor actor)
        {
            actor.timeScale = _timeScale;
            actor.PushOffset(_cinemaPlayer.offsetPosition, _cinemaPlayer.offsetRotation);

            ActorLuaInterface managedActor = new ActorLuaInterface(actor);
            managedActor.skip = _skip;

            _cinemaPlayer.AddTask(actor);
            _actorDict.Add(object_name, managedActor);

            return managedActor;
        }

        IEnumerator CreateActorAction(string object_name, string asset_name)
        {
            Actor actor = null;
            ContentsManager.instance.BuildActor(asset_name, (obj) =>
            {
                actor = obj;
            });
            while (actor == null)
            {
                yield return null;
            }

            // Newly built actors get scale 1 at once, which fetched actors do not.
            actor.Scale(1.0f, 1.0f, 1.0f, Ease.Linear, 0.0f);

            RegistActor(object_name, actor);
        }

        public ActorLuaInterface GetActor(string object_name)
        {
            if (_actorDict.ContainsKey(object_name) == false)
            {
                return null;
            }
            return _actorDict[object_name];
        }

        public ActorLuaInterface FetchProxyActor(string object_name, int index)
        {
            Actor actor;
            if (_cinemaPlayer.HasProxy(index))
            {
                actor = _cinemaPlayer.ProxyEntity(index) as Actor;
                actor.Show();
            }
            else
            {
                // プロキシがDirector上で指定されていない場合
                actor = new NullActor();
                _nullEntityList.Add(actor);
            }

            ActorLuaInterface managedActor = RegistActor(object_name, actor);

            _proxyList.Add(actor);

            return managedActor;
        }

        public bool SetupProp(string object_name, string asset_name)
        {
            if (ContentsManager.instance.Reservable(asset_name) == false)
            {
                _cinemaPlayer.RegistCoroutineProcess(CreatePropsAction(object_name, asset_name));
                return false;
            }
            Prop prop = ContentsManager.instance.FetchProp(asset_name);
            RegistProp(object_name, prop);
            return true;
        }

        PropLuaInterface RegistProp(string object_name, Prop prop)
        {
            prop.timeScale = _timeScale;
            prop.PushOffset(_cinemaPlayer.offsetPosition, _cinemaPlayer.offsetRotation);

            PropLuaInterface managedProp = new PropLuaInterface(prop, _cinemaPlayer.offsetPosition);
            managedProp.skip = _skip;

            _cinemaPlayer.AddTask(prop);
            _propDict.Add(object_name, managedProp);

            return managedProp;
        }

        IEnumerator CreatePropsAction(string object_name, string asset_name)
        {
            Prop prop = null;
            ContentsManager.instance.BuildProp(asset_name, (obj) =>
            {
                prop = obj;
            });
            while (prop == null)
            {
                yield return null;
            }

            RegistProp(object_name, prop);
        }

        public PropLuaInterface GetProp(string object_name)
        {
            // Unlike GetActor, an unknown name throws KeyNotFoundException, not null.
            return _propDict[object_name];
        }

        public PropLuaInterface FetchProxyProp(string object_name, int index)
        {
            // No HasProxy check as in FetchProxyActor; a missing proxy or one that is not a Prop
            // makes prop null and Show throws.
            Prop prop = _cinemaPlayer.ProxyEntity(index) as Prop;
            prop.Show();

            PropLuaInterface luaInterface = RegistProp(object_name, prop);

            _proxyList.Add(prop);

            return luaInterface;
        }

        public bool SetupEffect(string object_name, string asset_name, string bundle_name)
        {
            if (ContentsManager.instance.Reservable(asset_name) == false)
            {
                _cinemaPlayer.RegistCoroutineProcess(CreateEffectAction(object_name, asset_name, bundle_name));
                return false;
            }
            ParticleEffect effect = ContentsManager.instance.FetchEffect(asset_name, bundle_name);
            RegistEffect(object_name, effect);
            return true;
        }

        EffectLuaInterface RegistEffect(string object_name, ParticleEffect effect)
        {
            effect.timeScale = _timeScale;
            effect.PushOffset(_cinemaPlayer.offsetPosition, _cinemaPlayer.offsetRotation);

            EffectLuaInterface managedEffect = new EffectLuaInterface(effect, _cinemaPlayer.offsetPosition);
            managedEffect.skip = _skip;

            _cinemaPlayer.AddTask(effect);
            _effectDict.Add(object_name, managedEffect);

            return managedEffect;
        }

        IEnumerator CreateEffectAction(string object_name, string asset_name, string bundle_name)
        {
            ParticleEffect effect = null;
            ContentsManager.instance.BuildEffect(asset_name, bundle_name, (resource) => { effect = resource; });
            while (effect == null)
            {
                yield return null;
            }

            RegistEffect(object_name, effect);
        }

        public EffectLuaInterface GetEffect(string object_name)
        {
            return _effectDict[object_name];
        }

        public bool SetupPicture(string object_name, string asset_name)
        {
            if (ContentsManager.instance.Reservable(asset_name) == false)
            {
                _cinemaPlayer.RegistCoroutineProcess(CreatePictureAction(object_name, asset_name));
                return false;
            }
            Picture picture = ContentsManager.instance.FetchPicture(asset_name);
            RegistPicture(object_name, picture);
            return true;
        }

        PictureLuaInterface RegistPicture(string object_name, Picture picture)
        {
            picture.timeScale = _timeScale;
            picture.PushOffset(_cinemaPlayer.offsetPosition, _cinemaPlayer.offsetRotation);

            PictureLuaInterface managedPicture = new PictureLuaInterface(picture, _cinemaPlayer.offsetPosition);
            managedPicture.skip = _skip;

            _cinemaPlayer.AddTask(picture);
            _pictureDict.Add(object_name, managedPicture);

            return managedPicture;
        }

        IEnumerator CreatePictureAction(string object_name, string asset_name)
        {
            Picture picture = null;
            ContentsManager.instance.BuildPicture(asset_name, (obj) =>
            {
                picture = obj;
            });
            while (picture == null)
            {
                yield return null;
            }

            RegistPicture(object_name, picture);
        }

        public PictureLuaInterface GetPicture(string object_name)
        {
            return _pictureDict[object_name];
        }

        public void CreateTheater(string asset_name)
        {
            Theater.Load(asset_name, (obj) =>
            {
                _theater = new TheaterLuaInterface(obj);
                _theater.theater.timeScale = _timeScale;   // タイムスケールを合わせる
                _theater.skip = _skip;
                _cinemaPlayer.AddTask(obj);
            });

            // The coroutine only holds the script until the load callback has set _theater.
            _cinemaPlayer.RegistCoroutineProcess(CreateTheaterAction());
        }
        IEnumerator CreateTheaterAction()
        {
            while (_theater == null)
            {
                yield return null;
            }
        }

        /// <summary>
        /// シアターを返す
        /// </summary>
        public TheaterLuaInterface GetTheater()
        {
            return _theater;
        }

        public CameraLuaInterface CreateCamera(int camera_index)
        {
            // The index is cast straight to CameraName; a value with no named member is accepted
            // as it is.
            CameraName name = (CameraName)Enum.ToObject(typeof(CameraName), camera_index);
            CameraManipulator manipurator = new CameraManipulator(CameraResourceFactory.instance.Get(name, null));
            manipurator.SetOffset(_cinemaPlayer.offsetPosition, _cinemaPlayer.offsetRotation);
            CameraLuaInterface luaInterface = new CameraLuaInterface(manipurator);
            luaInterface.skip = _skip;
            manipurator.timeScale = _timeScale;
            _cinemaPlayer.AddTask(manipurator);
            // Each camera can be created only once until ReleaseContents clears the dictionary.
            _cameraDict.Add(name, luaInterface);
            return luaInterface;
        }

        /// <summary>
        /// 現在アクティブのカメラを返す
        /// </summary>
        public CameraLuaInterface GetActiveCamera()
        {
            foreach (CameraLuaInterface luaInterface in _cameraDict.Values)
            {
                if (luaInterface.manipurator.isActive)
                {
                    return luaInterface;
                }
            }
            // Null when no created camera is active.
            return null;
        }

        public BackgroundLuaInterface FetchBackground()
        {
            Background bg_background = Background.Fetch();
            if (bg_background == null)
            {
                // With no background a wrapper around null is returned and _bg keeps its earlier
                // value.
                return new BackgroundLuaInterface(null);
            }
            _bg = new BackgroundLuaInterface(bg_background);
            _bg.skip = _skip;
            _bg.bg.timeScale = _timeScale;
            bg_background.timeScale = _timeScale;
            return _bg;
        }

        public PropLuaInterface FetchBackgroundProp(string asset_id)
        {
            Background bg_background = Background.Fetch();
            // Background props are looked up under the "proxy_" prefix. These wrappers are not
            // registered, so timeScale changes and ReleaseContents do not reach them.
            asset_id = ("proxy_" + asset_id);
            PropLuaInterface luaInterface = new PropLuaInterface(bg_background.GetProp(asset_id));
            luaInterface.prop.timeScale = _timeScale;
            luaInterface.skip = _skip;
            return luaInterface;
        }

        /// <summary>
        /// BGMを再生する
        /// </summary>
        public void BgmPlay(string cueSheetName, string cueName, float volume, float seek)
        {
            SoundPlayer.instance.PlayBgm(cueSheetName, cueName, volume, seek);
        }

        /// <summary>
        /// BGMの音量更新
        /// </summary>
        public void BgmVolume(float volume, float duration)
        {
            SoundPlayer.instance.VolumeBgm(volume, _skip == false ? duration : 0.0f);
        }

        /// <summary>
        /// BGMの停止
        /// </summary>
        public void BgmStop(float duration)
        {
            SoundPlayer.instance.StopBgm(_skip == false ? duration : 0.0f);
        }

        /// <summary>
        /// SEの再生
        /// </summary>
        public void SePlay(string cueSheetName, string cueName, float volume)
        {
            // Sound effects are not started during a skip; BGM still plays so music stays right
            // after a skip.
            if (_skip)
            {
                return;
            }
            SoundPlayer.instance.PlaySe(cueSheetName, cueName, volume);
        }

        /// <summary>
        /// SEの音量更新
        /// </summary>
        public void SeVolume(string cueSheetName, string cueName, float volume, float duration)
        {
            SoundPlayer.instance.VolumeSe(cueSheetName, cueName, volume, _skip == false ? duration : 0.0f);
        }

        /// <summary>
        /// SEの停止
        /// </summary>
        public void SeStop(string cueSheetName, string cueName, float duration)
        {
            SoundPlayer.instance.StopSe(cueSheetName, cueName, _skip == false ? duration : 0.0f);
        }

        public void SeStop(float duration)
        {
            SoundPlayer.instance.StopSe(_skip == false ? duration : 0.0f);
        }
    }
}
