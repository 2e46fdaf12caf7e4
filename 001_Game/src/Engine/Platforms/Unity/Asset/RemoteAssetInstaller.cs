/*
 * Keeps a local cache of downloadable assets in step with a remote JSON manifest and hands out
 * their bytes. Initialize fetches the remote manifest with retries, saves it, and compares it with
 * the saved manifest of already downloaded files to build update and delete lists. Prepare then
 * fixes the names to download and their byte total, and Download removes stale files, streams each
 * file into the temporary cache path through FileDownloadHandler and rewrites the downloaded
 * manifest as it goes. Fetch reads one asset from streaming assets or the cache, downloads it on
 * demand, decodes it and re-downloads once on a 404 or decode failure. The STATE field orders
 * calls: Download needs PREPARED and returns to IDLE when it ends or fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Engine.Common;
using Engine.Platforms.Unity.Asset.Crypt;

namespace Engine.Platforms.Unity.Asset
{
    public class RemoteAssetInstaller : Singleton<RemoteAssetInstaller>, IAssetInstaller
    {
        /// <summary>
        /// Call-order state: Prepare moves IDLE to PREPARED, and Download moves PREPARED to
        /// DOWNLOADING and back to IDLE on every exit past its first check.
        /// </summary>
        private STATE _state;
        /// <summary>
        /// Request for the file now being fetched, null between files; progress reads it to add the
        /// partial fraction of the current file.
        /// </summary>
        private UnityWebRequest _currentRequest;
        /// <summary>
        /// Files queued by the last Prepare and how many of them Download has finished; progress is
        /// their ratio.
        /// </summary>
        private int _needInstallCount;
        private int _installed;
        private long _needInstallBytes;
        /// <summary>
        /// Names Download walks in order, set by Prepare.
        /// </summary>
        private List<string> _downloadNames;
        private bool _downloadStarted;
        private bool _downloadCompleted;
        private bool _downloadError;
        private Exception _exception;
        /// <summary>
        /// Parsed remote manifest; Fetch, Prepare and the bundle and cri lists all look names up
        /// here.
        /// </summary>
        private AssetBundleInfoList _totalList;
        /// <summary>
        /// Entries already on disk, persisted to downloadedManifestFilePath; Fetch reads from the
        /// cache only for names found here.
        /// </summary>
        private AssetBundleInfoList _downloadedList;
        private List<AssetBundleInfo> _updateList;
        private List<AssetBundleInfo> _deleteList;
        /// <summary>
        /// Names served from the build's streaming assets instead of the cache; Initialize empties
        /// it.
        /// </summary>
        private AssetBundleInfoList _dummyList;
        /// <summary>
        /// Last reported progress, kept so the progress value never goes backwards within one run.
        /// </summary>
        private float _progress;
        private Selsavio.ODF gk;

        public event Func<string, IEnumerator> onBeforeDownload;
        public event Func<string, IEnumerator> onAfterDownload;
        public event Func<Exception, IEnumerator> onDownloadException;
        public event Action onError;

        private RemoteAssetInstaller()
        {
        }

        public string installTargetPath {
            get {
                return Application.temporaryCachePath;
            }
        }

        public string downloadedManifestFilePath {
            get {
                return Path.Combine(installTargetPath, "downloaded_asset_manifest.json");
            }
        }

        public string totalManifestFilePath {
            get {
                return Path.Combine(installTargetPath, "total_asset_manifest.json");
            }
        }

        /// <summary>
        /// Resolves a name to a full path under the cache directory, or null when it resolves
        /// elsewhere, such as "../x"; every caller skips null. The separator appended to the base
        /// stops a sibling folder whose name starts with the cache folder's name from passing the
        /// prefix test.
        /// </summary>
        private string GetInstallPath(string name)
        {
            string base_path = Path.GetFullPath(installTargetPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(base_path, name));
            if (!path.StartsWith(base_path, StringComparison.Ordinal)) {
                Debug.LogWarning("RemoteResourceDownloade : invalid asset name " + name);
                return null;
            }
            return path;
        }

        /// <summary>
        /// Deletes both manifests and every file listed in the downloaded manifest, returning the
        /// sum of their recorded sizes; with no downloaded manifest nothing else is deleted and 0
        /// is returned.
        /// </summary>
        public long ClearDownloadData()
        {
            AssetBundleInfoList list = new AssetBundleInfoList();
            long size = 0L;
            if (File.Exists(totalManifestFilePath)) {
                File.Delete(totalManifestFilePath);
            }
            if (File.Exists(downloadedManifestFilePath)) {
                string json = File.ReadAllText(downloadedManifestFilePath);
                list = JsonUtility.FromJson<AssetBundleInfoList>(json);
                File.Delete(downloadedManifestFilePath);
            }
            foreach (AssetBundleInfo info in list.resources) {
                size += info.size;
                string path = GetInstallPath(info.name);
                if (path != null) {
                    File.Delete(path);
                }
            }
            return size;
        }

        /// <summary>
        /// Turns newline-separated names into dummy entries. Names ending .acf, .acb or .awb stay
        /// plain entries; any other name becomes an encrypted GK asset bundle. Entries also go into
        /// the total list, so this must run after Initialize, which creates _totalList and resets
        /// _dummyList.
        /// </summary>
        public void SetDummyAsset(string dummy_list)
        {
            _dummyList = new AssetBundleInfoList();
            string[] lines = dummy_list.Split(new char[] { '\n' });
            foreach (string line in lines) {
                if (string.IsNullOrEmpty(line)) {
                    continue;
                }
                AssetBundleInfo info = new AssetBundleInfo();
                info.name = line;
                if (!(line.EndsWith(".acf", StringComparison.CurrentCulture) || line.EndsWith(".acb", StringComparison.CurrentCulture) || line.EndsWith(".awb", StringComparison.CurrentCulture))) {
                    info.encrypt = true;
                    info.encrypt_type = "GK";
                    info.assetBundle = true;
                }
                _dummyList.AddOrUpdate(info);
                _totalList.AddOrUpdate(info);
            }
        }

        public void OnError()
        {
            if (onError != null) {
                onError();
            }
        }

        /// <summary>
        /// Before Download starts this is 0, and with nothing queued it is 1. Otherwise it is
        /// (finished + current fraction) / queued, kept at least at its last value; for example 2
        /// of 4 done with the current file at 0.5 gives 2.5 / 4 = 0.625.
        /// </summary>
        public float progress {
            get {
                if (!_downloadStarted) {
                    return 0f;
                }
                if (_needInstallCount == 0) {
                    return 1f;
                }
                if (_currentRequest == null) {
                    _progress = Mathf.Max(_progress, (float)_installed / (float)_needInstallCount);
                    return _progress;
                }
                _progress = Mathf.Max(_progress, (_installed + _currentRequest.downloadProgress) / _needInstallCount);
                return _progress;
            }
        }

        public bool completed {
            get {
                return _downloadCompleted;
            }
        }

        public bool error {
            get {
                return _downloadError;
            }
        }

        public long needInstallBytes {
            get {
                return _needInstallBytes;
            }
        }

        public long needInstallCount {
            get {
                return _needInstallCount;
            }
        }

        /// <summary>
        /// Polls once per frame and calls exactly one of the two callbacks. The stall timer resets
        /// whenever progress rises, so only 10 seconds without any progress fails with "timeout",
        /// not a long but moving transfer.
        /// </summary>
        private IEnumerator FetchJSON(string remote_json_url, Action<string> on_success, Action<string> on_error)
        {
            WWW www = new WWW(remote_json_url);
            float timeout = 0f;
            float recent_progress = 0f;
            while (!www.isDone) {
                yield return null;
                Debug.Log(www.progress);
                if (recent_progress < www.progress) {
                    timeout = 0f;
                    recent_progress = www.progress;
                } else {
                    timeout += Time.deltaTime;
                    if (10f < timeout) {
                        www.Dispose();
                        on_error("timeout");
                        yield break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(www.error)) {
                on_error(www.error);
                www.Dispose();
                yield break;
            }
            string remote_json = www.text;
            www.Dispose();
            on_success(remote_json);
        }

        /// <summary>
        /// Resets the counters, then stops with an error when 5 MB or less is free.
        /// </summary>
        public IEnumerator Initialize(string remote_json_url)
        {
            _currentRequest = null;
            _needInstallCount = 0;
            _needInstallBytes = 0L;
            _installed = 0;
            _downloadCompleted = false;
            _downloadError = false;
            AssetBundleInfoList local_list = new AssetBundleInfoList();
            if (Game.Utility.DiskUtility.GetAvailableSpaceMByte() <= 5) {
                yield return onDownloadException(new Exception("データダウンロードのための容量が不足しています。"));
                _downloadError = true;
                yield break;
            }
            string remote_json = string.Empty;
            string www_error = string.Empty;
            bool success = false;
            // Each failed fetch decrements retry in its error callback, so at most 5 attempts are
            // made and the last error is logged.
            int retry = 5;
            while (!success && 0 < retry) {
                yield return FetchJSON(remote_json_url, result => {
                    remote_json = result;
                    success = true;
                }, error => {
                    retry--;
                    www_error = error;
                });
            }
            if (!success) {
                _downloadError = true;
                Debug.LogError(www_error);
                yield break;
            }
            // The remote JSON is saved as the total manifest before parsing; with no saved
            // downloaded manifest the comparison runs against an empty list.
            File.WriteAllText(totalManifestFilePath, remote_json);
            if (File.Exists(downloadedManifestFilePath)) {
                string local_json = File.ReadAllText(downloadedManifestFilePath);
                local_list = JsonUtility.FromJson<AssetBundleInfoList>(local_json);
            }
            _totalList = JsonUtility.FromJson<AssetBundleInfoList>(remote_json);
            // The update and delete lists come from comparing the remote list with the local one;
            // Download consumes and clears both.
            AssetBundleInfo[] diff_list = _totalList.UpdatedResources(local_list);
            _updateList = new List<AssetBundleInfo>(diff_list);
            AssetBundleInfo[] delete_list = _totalList.DiffDeleteResources(local_list);
            _deleteList = new List<AssetBundleInfo>(delete_list);
            _downloadedList = local_list;
            _dummyList = new AssetBundleInfoList();
        }

        /// <summary>
        /// Full download: the names are every entry of the total manifest, while the count and byte
        /// total come from the update list. A second call while not IDLE only logs and returns.
        /// </summary>
        public void Prepare()
        {
            if (_state != STATE.IDLE) {
                Debug.LogWarning("RemoteResourceDownloade : 重複Prepare");
                return;
            }
            _state = STATE.PREPARED;
            _progress = 0f;
            _installed = 0;
            _downloadStarted = false;
            _downloadCompleted = false;
            _downloadError = false;
            _needInstallBytes = 0L;
            _needInstallCount = _updateList.Count;
            foreach (AssetBundleInfo info in _updateList) {
                _needInstallBytes += info.size;
            }
            _downloadNames = new List<AssetBundleInfo>(_totalList.resources).ConvertAll(input => input.name);
        }

        /// <summary>
        /// Targeted download; unlike the other overload it logs but carries on when not IDLE. Every
        /// update-list entry is queued first, then each requested name that is in the total
        /// manifest, not a dummy, not already queued and not yet downloaded. For example, update
        /// list [a] and request [a, b, c] with c on disk gives [a, b] and a count of 2. The
        /// returned list is the same instance Download will walk.
        /// </summary>
        public List<string> Prepare(List<string> asset_names)
        {
            if (_state != STATE.IDLE) {
                Debug.LogWarning("RemoteResourceDownloade : 重複Prepare");
                Debug.LogWarning("Current -> " + string.Join(",", _downloadNames));
                Debug.LogWarning("Request -> " + string.Join(",", asset_names));
            }
            _state = STATE.PREPARED;
            _progress = 0f;
            _installed = 0;
            _downloadStarted = false;
            _downloadCompleted = false;
            _downloadError = false;
            _needInstallBytes = 0L;
            _needInstallCount = 0;
            _downloadNames = new List<string>();
            foreach (AssetBundleInfo info in _updateList) {
                _needInstallCount++;
                _downloadNames.Add(info.name);
            }
            foreach (string asset_name in asset_names) {
                if (_totalList.Find(asset_name) == null) {
                    continue;
                }
                if (_dummyList.Find(asset_name) != null) {
                    continue;
                }
                if (_downloadNames.Contains(asset_name)) {
                    continue;
                }
                if (_downloadedList.Find(asset_name) == null) {
                    _needInstallCount++;
                    _downloadNames.Add(asset_name);
                }
            }
            // Bytes are summed from the total manifest for every queued name, including
            // update-list entries.
            foreach (string download_name in _downloadNames) {
                _needInstallBytes += _totalList.Find(download_name).size;
            }
            Debug.Log("RemoteResourceDownloade::Prepare " + string.Join(",", _downloadNames));
            return _downloadNames;
        }

        /// <summary>
        /// Deleted entries are removed from disk and from the downloaded manifest, which is
        /// rewritten once if anything was deleted. Both lists are cleared, so later targeted
        /// Prepare calls queue only the names they are given.
        /// </summary>
        public IEnumerator Download(string remote_baseurl)
        {
            if (_state != STATE.PREPARED) {
                Debug.LogWarning("RemoteResourceDownloade : Prepareされていない");
                yield break;
            }
            _state = STATE.DOWNLOADING;
            foreach (AssetBundleInfo info in _deleteList) {
                string delete_path = GetInstallPath(info.name);
                if (delete_path != null) {
                    File.Delete(delete_path);
                }
                _downloadedList.Remove(info.name);
            }
            if (0 < _deleteList.Count) {
                File.WriteAllText(downloadedManifestFilePath, JsonUtility.ToJson(_downloadedList));
            }
            _deleteList.Clear();
            _updateList.Clear();
            // Bytes are converted to MiB and rounded up; for example 1,500,000 / 1,048,576 = 1.43
            // gives 2 MB required.
            int mb = Mathf.CeilToInt(needInstallBytes / 1.048576e+06f);
            if (Game.Utility.DiskUtility.GetAvailableSpaceMByte() < mb) {
                yield return onDownloadException(new Exception("容量が不足しているため、データのダウンロードができません。\n空き容量を作って、データのダウンロードをお願いします。\n必要容量：" + mb + "MB"));
                _downloadError = true;
                _progress = 1f;
                _downloadCompleted = true;
                _state = STATE.IDLE;
                yield break;
            }
            _downloadStarted = true;
            long downloaded = 0L;
            // Bytes added since the last manifest save; once they pass 10 MiB the manifest is
            // rewritten and the count restarts, and any remainder is saved after the loop.
            long save_threashold = 10485760L;
            foreach (string item in _downloadNames) {
                if (onBeforeDownload != null) {
                    yield return onBeforeDownload(item);
                }
                bool success = false;
                int retry_count = 5;
                int retry_interval = 3;
                // Chunk buffer handed to the DownloadHandlerScript base and reused by every
                // attempt for this file.
                byte[] buffer = new byte[262144];
                AssetBundleInfo info = _totalList.Find(item);
                string save_path = GetInstallPath(info.name);
                // A name that resolves outside the cache is skipped and not counted as installed.
                if (save_path == null) {
                    continue;
                }
                while (!success) {
                    _exception = null;
                    // Each attempt builds a new request and handler, and the handler opens
                    // save_path with FileMode.Create, so a retry overwrites any partial file.
                    _currentRequest = UnityWebRequest.Get(Path.Combine(remote_baseurl, info.name));
                    FileDownloadHandler handler = new FileDownloadHandler(save_path, buffer, obj => {
                        _exception = obj;
                    });
                    _currentRequest.downloadHandler = handler;
                    _currentRequest.SendWebRequest();
                    float timeout = 0f;
                    float recent_progress = 0f;
                    // Five seconds without rising progress aborts the request and leaves this loop
                    // with isDone possibly false, which the failure check below then handles.
                    while (!_currentRequest.isDone) {
                        yield return null;
                        if (recent_progress < _currentRequest.downloadProgress) {
                            recent_progress = _currentRequest.downloadProgress;
                            timeout = 0f;
                        } else {
                            timeout += Time.deltaTime;
                            if (5f < timeout) {
                                handler.Abort();
                                _currentRequest.downloadHandler.Dispose();
                                _currentRequest.Abort();
                                break;
                            }
                        }
                    }
                    // Set by the handler when writing to disk fails; the run stops at once with no
                    // retry, reporting the bytes still needed. For example 3,000,000 remaining
                    // gives 3,000,000 / 1024 = 2929 (integer division), then 2929 / 1024 = 2.86,
                    // rounded up to "3 MBytes".
                    if (_exception != null) {
                        long bt = needInstallBytes - downloaded;
                        string size = string.Empty;
                        if (1048576L < bt) {
                            size = Mathf.Ceil(bt / 1024L / 1024f) + " MBytes";
                        } else if (1024L < bt) {
                            size = Mathf.Ceil(bt / 1024f) + " KBytes";
                        } else if (0L < bt) {
                            size = bt + " Bytes";
                        }
                        yield return onDownloadException(new Exception("容量が不足しているため、データのダウンロードができません。\n空き容量を作って、データのダウンロードをお願いします。\n必要容量：" + size));
                        handler.Abort();
                        _currentRequest.downloadHandler.Dispose();
                        _currentRequest.Dispose();
                        _currentRequest = null;
                        _downloadError = true;
                        _progress = 1f;
                        _downloadCompleted = true;
                        _state = STATE.IDLE;
                        yield break;
                    }
                    // Any of these counts as a failed attempt. With retry_count starting at 5,
                    // failed attempts wait 3, 4, 5, 6 and 7 seconds, and the sixth consecutive
                    // failure ends the run with an error.
                    if (!_currentRequest.isDone || Application.internetReachability == NetworkReachability.NotReachable || _currentRequest.isNetworkError || _currentRequest.isHttpError || _currentRequest.responseCode != 200L) {
                        string err = _currentRequest.error;
                        Debug.LogWarning(_currentRequest.isDone + "," + err + "," + Application.internetReachability + "," + _currentRequest.responseCode);
                        handler.Abort();
                        _currentRequest.downloadHandler.Dispose();
                        _currentRequest.Dispose();
                        _currentRequest = null;
                        if (retry_count <= 0) {
                            yield return onDownloadException(new Exception("データをダウンロードできません。通信状況のよい状態で再度お試しください。"));
                            _downloadError = true;
                            _progress = 1f;
                            _downloadCompleted = true;
                            _state = STATE.IDLE;
                            yield break;
                        }
                        retry_count--;
                        yield return new WaitForSeconds(retry_interval++);
                        continue;
                    }
                    success = true;
                }
                buffer = null;
                // A finished file is counted, recorded in the downloaded list and dropped from the
                // update list before the manifest save check.
                _installed++;
                _currentRequest.Dispose();
                _currentRequest = null;
                _downloadedList.AddOrUpdate(info);
                if (_updateList.Contains(info)) {
                    _updateList.Remove(info);
                }
                downloaded += info.size;
                if (save_threashold < downloaded) {
                    File.WriteAllText(downloadedManifestFilePath, JsonUtility.ToJson(_downloadedList));
                    downloaded = 0L;
                }
                if (onAfterDownload != null) {
                    yield return onAfterDownload(item);
                }
            }
            if (0L < downloaded) {
                File.WriteAllText(downloadedManifestFilePath, JsonUtility.ToJson(_downloadedList));
            }
            _progress = 1f;
            _downloadCompleted = true;
            _state = STATE.IDLE;
        }

        /// <summary>
        /// Maps each asset-bundle entry of the total manifest to its crc; Dictionary.Add throws if
        /// two entries share a name.
        /// </summary>
        public Dictionary<string, uint> assetBundleDict {
            get {
                Dictionary<string, uint> dict = new Dictionary<string, uint>();
                foreach (AssetBundleInfo info in _totalList.resources) {
                    if (info.assetBundle) {
                        dict.Add(info.name, info.crc);
                    }
                }
                return dict;
            }
        }

        /// <summary>
        /// Names of the entries in the total manifest that are not asset bundles.
        /// </summary>
        public List<string> criList {
            get {
                List<string> list = new List<string>();
                foreach (AssetBundleInfo info in _totalList.resources) {
                    if (!info.assetBundle) {
                        list.Add(info.name);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// stack counts re-download retries: a call with stack above 1 reports corrupted data,
        /// raises onError and delivers nothing. On success on_load gets the decoded bytes; on the
        /// other failure paths it gets null after on_progress(1).
        /// </summary>
        public IEnumerator Fetch(string name, Action<float> on_progress, Action<byte[]> on_load, int stack = 0)
        {
            if (1 < stack) {
                yield return onDownloadException(new Exception("ダウンロードデータが破損しています"));
                OnError();
                yield break;
            }
            AssetBundleInfo find = _dummyList.Find(name);
            string www_path = string.Empty;
            if (find != null) {
                // Dummy assets come from the build under "ab": on Android through a jar URL into
                // the package, elsewhere through a file URL into streaming assets.
                if (Application.platform == RuntimePlatform.Android) {
                    www_path = "jar:file://" + Application.dataPath + "!/assets/ab/" + name;
                } else {
                    www_path = "file://" + Path.Combine(Application.streamingAssetsPath, "ab", name);
                }
            } else {
                find = _downloadedList.Find(name);
                www_path = "file://" + Path.Combine(installTargetPath, name);
                if (find == null) {
                    // The missing asset is downloaded on demand. If that download fails, find
                    // stays null and null is delivered to on_load.
                    Prepare(new List<string> { name });
                    yield return Download(Game.Constants.assetBundlePath + Game.Constants.platform);
                    Debug.LogWarning("RemoteResourceDownloade : アセットバンドル " + name + " が無いので、こっそりダウンロードしておきました");
                    find = _downloadedList.Find(name);
                    if (find == null) {
                        on_progress(1f);
                        on_load(null);
                        yield break;
                    }
                }
            }
            EncryptType encrypt_type = EncryptType.None;
            if (find.encrypt) {
                encrypt_type = find.EncryptType;
            }
            WWW www = new WWW(www_path);
            while (!www.isDone) {
                yield return null;
                on_progress(www.progress);
            }
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogError(name + " : " + www.error);
                // Only the first attempt recovers from a 404: the entry is dropped from the
                // downloaded list, fetched again and read with stack 1. Other errors, or a 404 on
                // the retry, deliver null.
                if (stack == 0 && www.error.Contains("404 Not Found")) {
                    _downloadedList.Remove(name);
                    Prepare(new List<string> { name });
                    yield return Download(Game.Constants.assetBundlePath + Game.Constants.platform);
                    yield return Fetch(name, on_progress, on_load, ++stack);
                } else {
                    on_progress(1f);
                    on_load(null);
                }
                yield break;
            }
            byte[] bytes = www.bytes;
            bool decode_exception = false;
            if (encrypt_type != EncryptType.None) {
                try {
                    bytes = Decode(find.EncryptType, bytes);
                } catch (Exception e) {
                    Debug.LogException(e);
                    decode_exception = true;
                }
            }
            // A decode failure is handled like a 404: the entry is dropped, re-downloaded and read
            // again with stack increased, so a second failure ends in the corrupted-data report.
            if (decode_exception) {
                Debug.LogError("アセットデコード失敗 " + name);
                _downloadedList.Remove(name);
                Prepare(new List<string> { name });
                yield return Download(Game.Constants.assetBundlePath + Game.Constants.platform);
                yield return Fetch(name, on_progress, on_load, ++stack);
                yield break;
            }
            on_progress(1f);
            on_load(bytes);
        }

        /// <summary>
        /// None returns the input as is, and any value without a case returns null. For GK the
        /// decoder object is built on first use and reused by later calls.
        /// </summary>
        private byte[] Decode(EncryptType encrypt_type, byte[] encryptData)
        {
            byte[] data = null;
            switch (encrypt_type) {
            case EncryptType.None:
                data = encryptData;
                break;
            case EncryptType.GK:
                if (gk == null) {
                    Selsavio.Cytatro cipher = new Selsavio.Cytatro(Encoding.ASCII.GetBytes("YOUR_GK_KEY_HERE"), Selsavio.KEY_REQUEST.CYTATRO);
                    cipher.IV = AssetBundleConfig.GK_IV;
                    gk = new Selsavio.ODF(cipher);
                }
                Selsavio.ODF.Result result = gk.Decode(encryptData);
                data = result.Data;
                break;
            }
            return data;
        }

        /// <summary>
        /// Writes each received chunk straight to a file instead of holding the body in memory.
        /// offset counts bytes written, length comes from the Content-Length header, and progress
        /// is their ratio.
        /// </summary>
        private class FileDownloadHandler : DownloadHandlerScript
        {
            private FileStream fs;
            private int offset;
            private int length;
            private Action<Exception> _onException;

            public FileDownloadHandler(string path, byte[] buffer, Action<Exception> on_exception) : base(buffer)
            {
                fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                _onException = on_exception;
            }

            /// <summary>
            /// Closes the file if it is still open; fs is then null, so a later call does nothing.
            /// </summary>
            public void Abort()
            {
                if (fs != null) {
                    fs.Close();
                }
                fs = null;
            }

            /// <summary>
            /// A failed write closes the file, reports the exception through the callback and
            /// returns false so the request stops receiving data.
            /// </summary>
            protected override bool ReceiveData(byte[] data, int dataLength)
            {
                try {
                    fs.Write(data, 0, dataLength);
                } catch (Exception e) {
                    fs.Close();
                    fs = null;
                    _onException(e);
                    return false;
                }
                offset += dataLength;
                return true;
            }

            protected override void CompleteContent()
            {
                fs.Flush();
                fs.Close();
                fs = null;
            }

            protected override void ReceiveContentLength(int contentLength)
            {
                length = contentLength;
            }

            /// <summary>
            /// Without a known content length progress stays 0, which Download's stall timer counts
            /// as no progress.
            /// </summary>
            protected override float GetProgress()
            {
                if (length == 0) {
                    return 0f;
                }
                return (float)offset / (float)length;
            }
        }

        private enum STATE
        {
            IDLE = 0,
            PREPARED = 1,
            DOWNLOADING = 2,
        }
    }
}
