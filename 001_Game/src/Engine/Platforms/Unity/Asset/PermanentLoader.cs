/*
 * Two polling loaders fetch a file and report one result through OnFinish. PermanentLoader gets an
 * asset bundle through Unity's hash-keyed cache, then loads all of its assets asynchronously and
 * delivers them as a PermanentAsset. RawCacheLoader downloads raw bytes, writes them under the
 * temporary cache path and delivers a ResourceAsset for that file; if the file already exists, it
 * skips the download. Load registers the loader with the TaskExecutor, and each Execute call polls
 * the work and raises OnProgress. A failure or a stalled download is delivered as a NullAsset with
 * a message. OnFinish needs a subscriber before Load, because _onFinish is invoked without a null
 * check.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;


namespace Engine.Platforms.Unity.Asset {
    /// <summary>永続アセットローダー</summary>
    public class PermanentLoader : IAssetAsyncLoader
    {
        // 継承タスク管理

        /// <summary>実行タスクリスト</summary>
        TaskExecutor _executor;
        /// <summary>ベースパス名</summary>
        string _basepath;
        /// <summary>ファイル名</summary>
        string _path;
        /// <summary>バージョンキー</summary>
        string _version;
        /// <summary>アセットハッシュ</summary>
        Hash128 _hash;
        /// <summary>読み込み中　WWW</summary>
        WWW _www;
        /// <summary>Asset読み込み中</summary>
        AssetBundleRequest _req;
        /// <summary>完了後ステータスに変更する</summary>
        bool _finished;
        /// <summary>最後の通信状態。通信タイムアウトに使う</summary>
        float _recentProgress;
        /// <summary>タイムアウトカウント</summary>
        float _timeout = 5.0f;

        /// <summary>読み込み完了時</summary>
        event System.Action<IAsset> _onFinish;
        /// <summary>読み込み完了時のイベント</summary>
        public event System.Action<IAsset> OnFinish {
            add { _onFinish += value; }
            remove { _onFinish -= value; }
        }

        /// <summary>コンストラクタ</summary>
        public PermanentLoader( TaskExecutor executor, string basepath, string filename, string version_key, Hash128 hash ) {
            _executor = executor;
            _basepath = basepath;
            _path = filename;
            _version = version_key;
            _hash = hash;
        }

        /// <summary>開始処理</summary>
        public void Load() {
            // 読み込み中・・・・
            string version = "?version=" + _version;
            // bundleはバージョン番号付けない
            if(_basepath.Contains("file://"))
                version = string.Empty;

            _www = WWW.LoadFromCacheOrDownload( _basepath + _path + version, _hash );
            // タスクに登録してあるのでUpdateで変化を見てくれる
            _executor.AddTask(this);

            // タイムアウト設定
            _timeout = Time.realtimeSinceStartup + 5.0f;
            
            // 影響を減らすため直ぐにオブジェクトを取得できるか確認して変化をみる
            Execute();
        }

        /// <summary>タスク実行関数 :　通信状態を見て終了を調べる</summary>  
        public void Execute() {
            // Unityの処理はメインスレッドでないとだめ UpdateLoop(PlayerLoop)で処理する

            // 既に終了
            if(_finished)
                return;

            // _req is set only after the bundle download has succeeded, so it is checked first:
            // once asset loading has started, the WWW stage is no longer polled. Before Load,
            // neither is set and nothing happens.
            if(null != _req)
                LoadBundleExecute();
            else if(null != _www)
                LoadWWWExecute();
        }

        /// <summary>
        /// Never assigned in this class, so it stays 0.
        /// </summary>
        public int priority { get; private set; }

        /// <summary>
        /// Becomes End once any result, success or failure, has been delivered by the loader
        /// itself.
        /// </summary>
        public TaskStatus status {
            get { return _finished? TaskStatus.End : TaskStatus.Execute; }
        }

        /// <summary>外部からアセットデータを突っ込んでファイナライズするための関数</summary>
        public void Finish( IAsset asset_container ) {
            // Forwards the given asset to the OnFinish subscribers without setting _finished, so
            // status and progress are left as they were.
            _onFinish(asset_container);
        }

        // コルーチンをタスクに移植するのは面倒なので enumerator書いてないけど
        // タスク処理で適切なタイミングで読み込み状態を見て次にいったりアセットをロードする

        void LoadWWWExecute() {
            // 通信状態を伝えてコールバック
            if( null != _onProgress )
                _onProgress.Invoke( progress );

            // 通信終了
            if( _www.isDone ) {
                // レスポンスにエラーがある　つまり問題あり
                if( null != _www.error ) {
                    _onFinish( new NullAsset(_path, _www.url + " : "+_www.error) );   // 異常終了時は中身無しのファイル
                    _finished = true;
                    _www.Dispose();
                }
                // 中身がからっぽ 争いは何も生まない
                else if( null == _www.assetBundle ) {
                    _onFinish( new NullAsset(_path, "null AssetBundle : "+_path) );   // 異常終了時は中身無しのファイル
                    _finished = true;
                    _www.Dispose();
                }
                // アセットがない
                else if( 0 == _www.assetBundle.GetAllAssetNames().Length ) {
                    // A bundle that loaded but lists no asset names is also a failure, caught
                    // before any asynchronous asset load is started.
                    _onFinish( new NullAsset(_path, "null AssetBundle included : "+_path) );   // 異常終了時は中身無しのファイル
                    _finished = true;
                    _www.Dispose();
                }
                else {
                    // 中身はひとまず忘れて
                    _req = _www.assetBundle.LoadAllAssetsAsync();
                    // 一回更新しておき登録処理スキップ
                    LoadBundleExecute();
                }
            }
            else {
                // 通信タイムアウト
                if( Mathf.Epsilon < _www.progress - _recentProgress)
                    _timeout = Time.realtimeSinceStartup + 5.0f;

                // Progress counts as advancing only when it rose by more than Mathf.Epsilon since
                // the last poll, and each advance moves the deadline to 5 seconds after now.
                // Example: if progress sticks at 0.4 from time 10.0, the deadline is 15.0, and the
                // first poll at or after 15.0 times out.
                _recentProgress = _www.progress;

                // Here _timeout is an absolute realtimeSinceStartup deadline, whereas
                // RawCacheLoader counts a remaining duration down.
                if(_timeout <= Time.realtimeSinceStartup) {
                    _www.Dispose();
                    _finished = true;
                    _onFinish( new NullAsset(_path, "timed out : "+_path) );   // 異常終了時は中身無しのファイル
                }
            }
        }
        
        // データの走査をアセットよみこみ
        void LoadBundleExecute() {
            // A guard for direct calls; Execute only reaches this method when _req is already set.
            if(null == _req)
                return;

            // 通信状態を伝えてコールバック
            if( null != _onProgress )
                _onProgress.Invoke( progress );

            // 内部アセット取得状態
            if(1 <= _req.progress) {
                // Keys are asset names; an asset whose name is already present is kept under a
                // fresh GUID key, as the other loaders do.
                Dictionary<string, object> data = new Dictionary<string, object>();
                // Reached once _req.progress is 1, when allAssets holds every loaded object.
                foreach(var it in _req.allAssets) {
                    data.Add(data.ContainsKey(it.name) ? System.Guid.NewGuid().ToString() : it.name, it);
                }
                _finished = true;
                // On success the WWW is passed into the asset instead of being disposed, unlike
                // every failure branch.
                _onFinish( new PermanentAsset(_path, data, _www) );
            }
        }

        public string path { get { return _path; } }

        public string error { get{ return _www.error; } }

        /// <summary>進捗通知 ロードが複数ステージに渡るのでステージ数で除算して</summary>
        public event System.Action<float> OnProgress {
            add { _onProgress += value; }
            remove { _onProgress -= value; }
        }

        /// <summary>タスク進捗状態</summary>
        public float progress {
            // The download and the asset load each fill half of the range. WWW progress 0.6
            // reports 0.3, and asset-load progress 0.6 reports 0.5 + 0.3 = 0.8.
            get {
                if(_finished)
                    return 1.0f;
                if(null != _req)
                    return 0.5f + _req.progress/2;
                if(null != _www)
                    return _www.progress / 2;
                return 0.0f;
            }
        }

        /// <summary>進捗通知</summary>
        event System.Action<float> _onProgress;
    }



    /// <summary>一時アセットローダー</summary>
    public class RawCacheLoader : IAssetAsyncLoader
    {
        // 継承タスク管理

        /// <summary>実行タスクリスト</summary>
        TaskExecutor _executor;
        /// <summary>キャッシュパス名</summary>
        string _cachePath;
        /// <summary>ベースパス名</summary>
        string _baseUrl;
        /// <summary>ファイル名</summary>
        string _path;
        /// <summary>バージョンキー</summary>
        string _version;
        /// <summary>読み込み中　WWW</summary>
        WWW _www;
        /// <summary>完了後ステータスに変更する</summary>
        bool _finished;
        /// <summary>最後の通信状態。通信タイムアウトに使う</summary>
        float _recentProgress;
        /// <summary>タイムアウトカウント</summary>
        float _timeout = 5.0f;

        /// <summary>読み込み完了時</summary>
        event System.Action<IAsset> _onFinish;
        /// <summary>読み込み完了時のイベント</summary>
        public event System.Action<IAsset> OnFinish {
            add { _onFinish += value; }
            remove { _onFinish -= value; }
        }

        /// <summary>コンストラクタ</summary>
        public RawCacheLoader( TaskExecutor executor, string basepath, string filename, string version_key ) {
            _executor = executor;
            // The cache file is the temporary cache directory plus the filename. The version key
            // is not part of this path, so a cached file is reused whatever version is asked for.
            _cachePath = Application.temporaryCachePath + System.IO.Path.DirectorySeparatorChar + filename;
            _baseUrl = basepath;
            _path = filename;
            _version = version_key;
        }

        /// <summary>タスク実行関数 :　通信状態を見て終了を調べる</summary>  
        public void Execute() {
            // Unityの処理はメインスレッドでないとだめ UpdateLoop(PlayerLoop)で処理する

            // 既に終了
            if(_finished)
                return;

            // 通信状態を伝えてコールバック
            if( null != _onProgress )
                _onProgress.Invoke( progress );

            // 通信終了
            if( _www.isDone ) {
                // レスポンスにエラーがある　つまり問題あり
                if( null != _www.error ) {
                    // Failures are handled as in PermanentLoader: a NullAsset with a message, the
                    // finished flag set, and the WWW disposed.
                    _onFinish( new NullAsset(_path, _www.url + " : "+_www.error) );   // 異常終了時は中身無しのファイル
                    _finished = true;
                    _www.Dispose();
                }
                // 中身がからっぽ 争いは何も生まない
                else if( null == _www.bytes ) {
                    _onFinish( new NullAsset(_path, "null bytes : "+_path) );   // 異常終了時は中身無しのファイル
                    _finished = true;
                    _www.Dispose();
                }
                else {
                    // キャッシュ書き出し
                    System.IO.File.WriteAllBytes( _cachePath, _www.bytes );

                    // コールバック
                    _onFinish(new ResourceAsset(_cachePath, null));
                    // 終了
                    _finished = true;
                    // By now the bytes are on disk at _cachePath, so a later Load with the same
                    // filename finds the file and skips the download.
                    _www.Dispose();
                }
            }
            else {
                // 相手からの返信が5sなければタイムアウト
                if(_www.progress - _recentProgress < Mathf.Epsilon) {
                    // Here _timeout is a remaining duration. Each poll without progress subtracts
                    // the unscaled frame time, so Time.timeScale does not affect it, and any
                    // advance resets it to 5 seconds. Example: stalled at 60 polls per second, it
                    // drops below zero after just over 300 polls.
                    _timeout -= Time.unscaledDeltaTime;
                } else {
                    _timeout = 5.0f;
                }

                _recentProgress = _www.progress;
                
                // タイムアウト
                if(_timeout < 0.0f) {
                    _www.Dispose();
                    _finished = true;
                    _onFinish( new NullAsset(_path, "timed out : "+_path) );   // 異常終了時は中身無しのファイル
                }
            }
        }

        /// <summary>
        /// Never assigned in this class, so it stays 0.
        /// </summary>
        public int priority { get; private set; }

        public TaskStatus status {
            get { return _finished? TaskStatus.End : TaskStatus.Execute; }
        }

        /// <summary>外部からアセットデータを突っ込んでファイナライズするための関数</summary>
        public void Finish( IAsset asset_container ) {
            // As in PermanentLoader, the asset is delivered without setting _finished.
            _onFinish(asset_container);
        }


        /// <summary>開始処理</summary>
        public void Load() {
            // キャッシュ参照
            if(System.IO.File.Exists(_cachePath)) {
                // 既にキャッシュにある！
                _onFinish(new ResourceAsset(_cachePath, null));
            }
            else{
                // キャッシュに無い場合はネットから
                // 読み込み中・・・・
                string version = "?version=" + _version;
                // bundleはバージョン番号付けない
                if(_baseUrl.Contains("file://"))
                    version = string.Empty;

                // The cache-hit branch above calls OnFinish synchronously and never registers with
                // the executor or sets _finished, so for that loader status stays Execute and
                // progress stays 0. This branch uses a plain WWW, with the file cache taking the
                // place of Unity's bundle cache.
                _www = new WWW(_baseUrl + _path + version);
                // タスクに登録してあるのでUpdateで変化を見てくれる
                _executor.AddTask(this);

                // 影響を減らすため直ぐにオブジェクトを取得できるか確認して変化をみる
                Execute();
            }
        }

        public string path { get { return _path; } }

        /// <summary>
        /// Meaningful only when Load took the download path, since a cache hit never creates _www.
        /// </summary>
        public string error { get{ return _www.error; } }

        /// <summary>進捗通知 ロードが複数ステージに渡るのでステージ数で除算して</summary>
        public event System.Action<float> OnProgress {
            add { _onProgress += value; }
            remove { _onProgress -= value; }
        }

        /// <summary>タスク進捗状態</summary>
        public float progress {
            get {
                if(_finished)
                    return 1.0f;
                // There is a single download stage, so WWW progress is reported unscaled. After a
                // cache hit _www is null and 0 is returned.
                if(null != _www)
                    return _www.progress;
                return 0.0f;
            }
        }

        /// <summary>進捗通知</summary>
        event System.Action<float> _onProgress;
    }
}
