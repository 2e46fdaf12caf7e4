/*
 * Copies every Unity log message, with a timestamp and log type, into a text file in the temporary
 * cache folder. On request it uploads that file's contents with the user's id, name and platform,
 * then starts a fresh file. Initialize must be called to open the file. Until then, and while an
 * upload is pending, messages are dropped because the writer is null. The log callback is hooked
 * only while the component is enabled, and the file is closed when the component is destroyed.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Network.Api;
using System.Collections;
using System.Text;
using UnityEngine;

namespace Test.DebugConfig
{
    /// <summary>
    /// Upload payload; its public fields become the JSON keys through JsonUtility.
    /// </summary>
    public class DebugLogJsonModel
    {
        public long userId;
        public string userName;
        public string platform;
        public string log;

        public string ToJson()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
    public class LoggerTest : SingletonBehaviour<LoggerTest>
    {
        private System.IO.FileInfo _fi;
        private System.IO.StreamWriter _sw;
        private StringBuilder _sb = new StringBuilder();

        IEnumerator Start()
        {
            yield break;
        }

        void OnDestroy()
        {
            CloseStream();
        }

        /// <summary>
        /// ロガーの初期化
        /// </summary>
        public void Initialize()
        {
            CreateStreamWriter();
            LogSystemInformation();
        }

        private void CreateStreamWriter()
        {
            CloseStream();
            string folderPath = Application.temporaryCachePath;
            string fileName = "client_log.txt";
            string path = System.IO.Path.Combine(folderPath, fileName);
            Debug.Log("ログファイル : " + path);

            this._fi = new System.IO.FileInfo(path);
            // FileInfo.CreateText overwrites any existing file at the path, so each call starts
            // the log empty. AutoFlush writes every line straight to disk.
            this._sw = this._fi.CreateText();
            this._sw.AutoFlush = true;
        }

        private void CloseStream()
        {
            if (this._sw != null)
            {
                this._sw.Flush();
                this._sw.Close();
                this._sw = null;
            }

        }

        /// <summary>
        /// ログ送信
        /// </summary>
        public void SendDebugLog()
        {
            // Does nothing until Initialize has opened the file.
            if (this._sw == null || this._fi == null)
            {
                return;
            }

            // The writer is closed before reading so that all lines are flushed and the file can
            // be opened for reading. From here until the completion callback, new messages are
            // dropped.
            CloseStream();

            System.IO.StreamReader sr = this._fi.OpenText();

            DebugLogJsonModel model = new DebugLogJsonModel();

			model.userId = UserDataProxy.instance.user.user_id;
            model.userName = UserDataProxy.instance.user.user_name;
            model.platform = Application.platform.ToString();
            model.log = sr.ReadToEnd();

            // ファイルを閉じる
            sr.Close();

            // In the completion callback, the confirmation is logged before CreateStreamWriter
            // runs, so it is not in the new file. The recreated file also drops the lines that
            // were just sent.
            StartCoroutine(SyokikaManager.instance.DebugSaveLogTask(model.ToJson(), () => {
                Debug.Log("ログを送信しました : " + model.ToJson());
                CreateStreamWriter();
            }));

        }
        private void OnEnable()
        {
            // Paired with OnDisable, so the handler is registered only while the component is
            // enabled.
            Application.logMessageReceived += this.OnLogMessageReceived;
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= this.OnLogMessageReceived;
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (this._sw == null)
            {
                return;
            }

            // One builder is reused for every line. Each line reads as [yyyy/MM/dd HH:mm:ss.fff],
            // then the log type, then the message; the stack trace is not written.
            this._sb.Clear();
            this._sb.AppendFormat("{0} {1} {2}", System.DateTime.Now.ToString("[yyyy/MM/dd HH:mm:ss.fff]"), type, condition);
            this._sw.WriteLine(this._sb);
        }

        /// <summary>
        /// システム情報(端末)
        /// </summary>
        public void LogSystemInformation()
        {
            // Initialize calls this right after the writer opens, so these device and Unity
            // details are written into the new file.
            Debug.Log(" << Application >> ");
            Debug.Log("[VersionCode] " + AndroidVersion.GetVersionCode());
            Debug.Log("[Target FrameRate]" + Application.targetFrameRate);

            Debug.Log(" << System >> ");
            Debug.Log("[Operating System] " + SystemInfo.operatingSystem);
            Debug.Log("[Device Name] " + SystemInfo.deviceName);
            Debug.Log("[Device Type] " + SystemInfo.deviceType);
            Debug.Log("[Device Model] " + SystemInfo.deviceModel);
            Debug.Log("[CPU Type] " + SystemInfo.processorType);
            Debug.Log("[CPU Count] " + SystemInfo.processorCount);
            Debug.Log("[CPU Frequency] " + SystemInfo.processorFrequency);
            Debug.Log("[Memory Size] " + SystemInfo.systemMemorySize);

            Debug.Log(" << Unity >> ");
            Debug.Log("[Version] " + Application.unityVersion);
            Debug.Log("[Debug] " + Debug.isDebugBuild);
            Debug.Log("[Platform] " + Application.platform);

            Debug.Log(" << Display >> ");
            Debug.Log("[Resolution] " + Screen.width + "x" + Screen.height);
            Debug.Log("[DPI] " + Screen.dpi);
            Debug.Log("[Fullscreen] " + Screen.fullScreen);
            Debug.Log("[Orientation] " + Screen.orientation);

            Debug.Log(" << Runtime >> ");
            // Shows the current quality level's name, looked up by its index, followed by the
            // index itself.
            Debug.Log("[Quality Level] " + QualitySettings.names[QualitySettings.GetQualityLevel()] + " (" + QualitySettings.GetQualityLevel() + ")");

            Debug.Log(" << Graphics >> ");
            Debug.Log("[Graphics Device Name] " + SystemInfo.graphicsDeviceName);
            Debug.Log("[Graphics Device Vendor] " + SystemInfo.graphicsDeviceVendor);
            Debug.Log("[Graphics Device Version] " + SystemInfo.graphicsDeviceVersion);
            Debug.Log("[Graphics Device Type] " + SystemInfo.graphicsDeviceType);
            Debug.Log("[Graphics Memory Size] " + SystemInfo.graphicsMemorySize);
            Debug.Log("[Max Texture Size] " + SystemInfo.maxTextureSize);
            Debug.Log("[NPOT Support] " + SystemInfo.npotSupport);
            Debug.Log("[Supported Render Target Count] " + SystemInfo.supportedRenderTargetCount);
            Debug.Log("[Supported 3D Textures] " + SystemInfo.supports3DTextures);
            Debug.Log("[Compute Shaders] " + SystemInfo.supportsComputeShaders);
            Debug.Log("[Image Effects] " + SystemInfo.supportsImageEffects);
            Debug.Log("[Cubemaps] " + SystemInfo.supportsRenderToCubemap);
            Debug.Log("[Shadows] " + SystemInfo.supportsShadows);
            Debug.Log("[Supported Sparse Textures] " + SystemInfo.supportsSparseTextures);
        }
    }
}
