/*
 * Loads a JSON list of server environments from Resources into a static table keyed by
 * EnvironmentType. It then uses the server type saved in PlayerPrefs to overwrite the game server
 * URL, asset path and maintenance JSON path in Constants. Initialize must run first, because the
 * lookups, the environment list and the EnvDataDescription constructors all read the table it
 * fills. SetServerType stores a choice that the next Initialize applies. When no valid choice is
 * stored, the entry for Constants.defaultEnv is used instead.
 */
namespace Test.DebugConfig
{
    using System.Collections.Generic;
    using Engine.HTTP;

    using UnityEngine;
    using Game;
    using EnvironmentType = Game.Constants.EnvironmentType;
    using Engine.Platforms.Unity.Asset;

    /// <summary>
    /// Static access point for the environment table; each lookup getter returns string.Empty for a
    /// type missing from the table.
    /// </summary>
    [System.Serializable]
    public class ApplicationSettings
    {
        /// <summary>
        /// PlayerPrefs key holding the chosen environment as an EnvironmentType member name.
        /// </summary>
        public static string serverTypeKey = "ServerSettings/Game/ServerType";
        /// <summary>
        /// Resources path, without extension, of the TextAsset that holds the environment JSON.
        /// </summary>
        private static string envJsonPath = "Test/Debugger/config/envData";
        /// <summary>
        /// 環境リスト
        /// </summary>
        private static Dictionary<EnvironmentType, EnvDataDescription> _env;

        public static void Initialize()
        {
            var textAsset = Resources.Load(envJsonPath) as TextAsset;
            EnvDataModel envData = new EnvDataModel();
            // Parses the TextAsset text into EnvDataModel with JsonUtility, then logs the parsed
            // result.
            envData = JsonUtility.FromJson<EnvDataModel>(textAsset.text);
            Debug.Log("envData:" + envData.ToJson());

            if (_env != null)
            {
                _env.Clear();
            }

            // The table is rebuilt from scratch on every call, so entries from an earlier
            // Initialize don't survive.
            _env = new Dictionary<EnvironmentType, EnvDataDescription>();
            foreach (var env in envData.envList)
            {
                // For a type listed twice, only the first entry is kept; later duplicates are
                // skipped without error.
                if (!_env.ContainsKey(env.environmentType))
                {
                    _env.Add(env.environmentType, env);
                }
            }

            {
                // This must come after the table is filled, because the override getters index
                // into it. An empty URL leaves Constants.gameServerURL as it was.
                string path = GetOverrideApiEndPoint();
                if (string.Empty != path)
                {
                    Constants.gameServerURL = path;
                }
            }
            {
                string path = GetOverrideAssetBundlePath();
                if (string.Empty != path)
                {
                    Constants.assetPath = path;
                }

                // Runs whether or not the asset path was overridden, handing the bundle pool the
                // current Constants.assetURL.
                AssetPool.instance.SetBundleUrl(Constants.assetURL);
            }
            {
                // Same rule for the maintenance JSON path: an empty value keeps the existing
                // Constants value.
                string path = GetOverrideMaintJsonPath();
                if (string.Empty != path)
                {
                    Constants.maintJsonPath = path;
                }
            }
        }

        /// <summary>
        /// 環境一覧の取得
        /// 実機稼働用環境以外を返す
        /// </summary>
        /// <returns></returns>
        public static List<EnvDataDescription> GetEnvList()
        {
            var ret = new List<EnvDataDescription>();

            foreach (var env in _env)
            {
                bool bProduction = false;
                // An environment is left out when its enum name equals any string in
                // Constants.productionDefines. For example, a key whose ToString matches an entry
                // there never reaches the returned list.
                for (int i = 0; i < Constants.productionDefines.Length; i++)
                {
                    if (Constants.productionDefines[i] == env.Key.ToString())
                    {
                        bProduction = true;
                        break;
                    }
                }

                if (bProduction == false)
                {
                    ret.Add(env.Value);
                }
            }

            return ret;
        }

        /// <summary>
        /// 開発用URL取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetDevelopmentURL(EnvironmentType type)
        {
            EnvDataDescription desc;
            if (_env.TryGetValue(type, out desc))
            {
                return desc.developmentURL;
            }

            return string.Empty;
        }

        /// <summary>
        /// アセットバンドル用URL取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetAssetBundleServerURL(EnvironmentType type)
        {
            EnvDataDescription desc;
            if (_env.TryGetValue(type, out desc))
            {
                return desc.rawAssetPath;
            }

            return string.Empty;
        }

        /// <summary>
        /// 環境の説明文取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetDescription(EnvironmentType type)
        {
            EnvDataDescription desc;
            if (_env.TryGetValue(type, out desc))
            {
                return desc.description;
            }

            return string.Empty;
        }

        /// <summary>
        /// メンテJSONのパス
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetMaintJsonPath(EnvironmentType type)
        {
            EnvDataDescription desc;
            if (_env.TryGetValue(type, out desc))
            {
                return desc.maintJsonPath;
            }

            return string.Empty;
        }

        public static EnvironmentType GetEnvironmentTypeFromDevelopmentURL(string url)
        {
            // Falls back to ENV_DEVELOP when no entry's developmentURL equals url. The comparison
            // is exact string equality, and the first match found while enumerating the dictionary
            // wins.
            EnvironmentType retType = EnvironmentType.ENV_DEVELOP;
            foreach (var env in _env)
            {
                if (env.Value.developmentURL == url)
                {
                    retType = env.Key;
                    break;
                }
            }
            return retType;
        }

        /// <summary>
        /// サーバータイプの取得
        /// </summary>
        /// <returns></returns>
        private static string GetOverrideApiEndPoint()
        {
            // When the stored server type parses as an EnvironmentType, that entry's URL is used;
            // otherwise the default environment's URL is. For example, a stored name of a listed
            // type picks its entry, while an empty or unknown string falls back to
            // Constants.defaultEnv.
            if (IsValidEnvironment())
            {
                string serverType = PlayerPrefs.GetString(serverTypeKey, string.Empty);
                // Reads the key again and parses it with Enum.Parse; IsValidEnvironment has just
                // confirmed that it parses.
                var envType = (EnvironmentType)System.Enum.Parse(typeof(EnvironmentType), serverType);

                return _env[envType].developmentURL;
            }

            return _env[Constants.defaultEnv].developmentURL;
        }

        /// <summary>
		/// 開発時の個人用アセットパスの取得
		/// </summary>
		/// <returns></returns>
		private static string GetOverrideAssetBundlePath()
        {
            // Same selection rule as GetOverrideApiEndPoint, returning rawAssetPath.
            if (IsValidEnvironment())
            {
                string serverType = PlayerPrefs.GetString(serverTypeKey, string.Empty);
                var envType = (EnvironmentType)System.Enum.Parse(typeof(EnvironmentType), serverType);

                return _env[envType].rawAssetPath;
            }

            return _env[Constants.defaultEnv].rawAssetPath;
        }

        /// <summary>
        /// メンテ対象のjsonパスを取得する
        /// </summary>
        /// <returns></returns>
        private static string GetOverrideMaintJsonPath()
        {

            // Same selection rule as GetOverrideApiEndPoint, returning maintJsonPath.
            if (IsValidEnvironment())
            {
                string serverType = PlayerPrefs.GetString(serverTypeKey, string.Empty);
                var envType = (EnvironmentType)System.Enum.Parse(typeof(EnvironmentType), serverType);

                return _env[envType].maintJsonPath;
            }

            return _env[Constants.defaultEnv].maintJsonPath;
        }

        public static void SetServerType(EnvironmentType type)
        {
            // Stores the member name. Initialize reads it through the override getters, so
            // Constants change only on the next Initialize.
            PlayerPrefs.SetString(serverTypeKey, type.ToString());
        }

        private static bool IsValidEnvironment()
        {
            string serverType = PlayerPrefs.GetString(serverTypeKey, string.Empty);
            EnvironmentType envType;

            // True only when the stored string parses as an EnvironmentType. With nothing stored
            // the default is string.Empty, which fails to parse.
            if (System.Enum.TryParse(serverType, out envType))
            {
                return true;
            }

            return false;
        }

    }


    /// <summary>
    /// 環境設定データ全体のモデル
    /// </summary>
    public class EnvDataModel : BaseDataObject
    {
        /// <summary>
        /// 環境リスト
        /// </summary>
        public List<EnvDataDescription> envList;
    }

    /// <summary>
    /// 環境設定データ内の一つの要素
    /// </summary>
    [System.Serializable]
    public class EnvDataDescription
    {
        /// <summary>
        /// 環境の種類(本番、検証、ローカル環境など利用環境)
        /// </summary>
        public string type;
        /// <summary>
        /// 環境の開発用URL
        /// </summary>
        public string developmentURL;
        /// <summary>
        /// 環境のアセットバンドル用URL
        /// </summary>
        public string rawAssetPath;
        /// <summary>
        /// 説明
        /// </summary>
        public string description;

        /// <summary>
        /// メンテ対象のJSON読み込み発生URL
        /// </summary>
        public string maintJsonPath;

        /// <summary>
        /// Copies the table entry for type. The type field is assigned first because the lookups
        /// below read it back through environmentType. This needs Initialize to have filled the
        /// table.
        /// </summary>
        public EnvDataDescription(EnvironmentType type) {
            this.type = type.ToString();
            this.developmentURL = ApplicationSettings.GetDevelopmentURL(this.environmentType);
            this.rawAssetPath = ApplicationSettings.GetAssetBundleServerURL(this.environmentType);
            this.description = ApplicationSettings.GetDescription(this.environmentType);
            this.maintJsonPath = ApplicationSettings.GetMaintJsonPath(this.environmentType);
        }

        public EnvDataDescription(string url)
        {
            // The type comes from a reverse lookup on url, defaulting to ENV_DEVELOP. For a url
            // absent from the table, developmentURL keeps the given url, while the asset path,
            // description and maintenance path come from the ENV_DEVELOP entry.
            this.type = ApplicationSettings.GetEnvironmentTypeFromDevelopmentURL(url).ToString();
            this.developmentURL = url;
            this.rawAssetPath = ApplicationSettings.GetAssetBundleServerURL(this.environmentType);
            this.description = ApplicationSettings.GetDescription(this.environmentType);
            this.maintJsonPath = ApplicationSettings.GetMaintJsonPath(this.environmentType);
        }

        /// <summary>
        /// Parsed from type on each read, so type must hold an EnvironmentType member name.
        /// </summary>
        public EnvironmentType environmentType {
            get
            {
                return (EnvironmentType)System.Enum.Parse(typeof(EnvironmentType), this.type);
            }
        }
    }
}
