/*
 * Holds the game's global settings as statics: server endpoints, asset and CRI paths, UI depths
 * and sizes, currency display names, and gameplay limits. Most of these are writable fields or
 * properties with setters, so values written at startup by other code are what later readers see.
 * Composite URLs are rebuilt on every read: assetURL joins the asset endpoint, the asset path and
 * the platform name, so changing any of them changes later results.
 */
using Engine.Utility;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// ゲーム定数定義クラス.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 実行環境.
        /// </summary>
        public enum EnvironmentType
        {
            /// <summary>
            /// Runtime environments; the first two are also listed by name as strings in
            /// productionDefines.
            /// </summary>
            ENV_PRODUCTION, //本番環境.
            ENV_PRODUCTION_INHOUSE, //本番環境(インハウス用)
            ENV_PRE_REQUEST, //事前申請用.
            ENV_MEDIA, //メディア用.
            ENV_FWQA_IAP, //FWQA環境(内購入専用).
            ENV_SHARE_2_IAP, //検証環境-2 (内購入専用).
            ENV_FWQA, //社内検証環境.
            ENV_DEVELOP, //開発.
            ENV_DEVELOP_2, //開発app.
            ENV_DEVELOP_3, //開発api.
            ENV_DEVELOP_4, //開発.
            ENV_DEVELOP_5, //開発.
            ENV_DATA_DEVELOP,	//開発データ.
            ENV_PF, // PF環境
            ENV_PF_INHOUSE, // PF環境
            ENV_SHARE_2, // 共有2
            ENV_PROMOTION,	// promotion
        }

        /// <summary>
        /// Both versions start at "0"; GameMain passes assetVersion to AssetPool as its version key
        /// during Start.
        /// </summary>
        public static string assetVersion = "0";		//アセットバージョン.
        public static string masterVersion = "0";		//マスターバージョン.

        public static string applicationId = string.Empty;

        /// <summary>
        /// 本番環境?
        /// </summary>
        public static string[] productionDefines = new string[] { "ENV_PRODUCTION", "ENV_PRODUCTION_INHOUSE" };


        public static string gameServerURL
        {
            // Reads and writes _developmentURL, which stays empty until something assigns it.
            get { return _developmentURL; }
            set { _developmentURL = value; }
        }

        /// <summary>
        /// アセットバンドルのエンドポイント.
        /// </summary>
        public static string assetServerEndPoint = "https://asset.sample-game.example/";

        /// <summary>
        /// contents用webサーバーのエンドポイント.
        /// </summary>
        public static string contentsServerEndPoint = "https://html.sample-game.example";

        /// <summary>
        /// メンテナンス用webサーバーのエンドポイント.
        /// </summary>
        public static string maintServerEndPoint = "https://json.sample-game.example";

        /// <summary>
        /// アセットバンドルのパス.
        /// </summary>
        public static string assetPath
        {
            // _assetPath starts empty, so until it is set assetBundlePath is the endpoint alone.
            get { return _assetPath; }
            set { _assetPath = value; }
        }

        /// <summary>
        /// アセットバンドルのURL.
        /// </summary>
        public static string assetBundlePath { get { return assetServerEndPoint + _assetPath; } }

        /// <summary>
        /// アセットバンドルのURL.
        /// </summary>
        public static string assetURL { get { return assetBundlePath + platform + "/"; } }

        /// <summary>
        /// マニフェストファイル名.
        /// </summary>
        public static string bundleManifestFileName
        {
            // The getter returns the current platform name, for example "android", so the manifest
            // name follows platform.
            get { return platform; }
            set { _bundleManifestFileName = value; }
        }

        public static string developmentAuthCode = string.Empty;

        /// <summary>
        /// JSONのパス.
        /// </summary>
        public static string maintJsonPath
        {
            get { return _maintJsonPath; }
            set { _maintJsonPath = value; }
        }

        /// <summary>
        /// クライアント通信暗号化キー.
        /// </summary>
        public static string EncryptKey = "YOUR_ENCRYPT_KEY";

        /// <summary>
        /// A file URL to an AssetBundles folder one level above Application.dataPath.
        /// </summary>
        private static string localAssetBandlePath = "file://" + Application.dataPath + "/../AssetBundles/";

        public static EnvironmentType defaultEnv = EnvironmentType.ENV_PRODUCTION;

        private static string _developmentURL = string.Empty;
        private static string _assetPath = string.Empty;
        private static string _bundleManifestFileName = platform;
        private static string _maintJsonPath = string.Empty;

        /// <summary>
        /// Criファイルのフォルダを返す.
        /// </summary>
        public static string criURL
        {
            get
            {
                // iOS and Android use per-platform folders under the cached streaming assets path.
                // Every other platform, the editor included, uses a cri/pc folder one level above
                // Application.dataPath.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return streamingAssetsPath + "/cri/iphone/";
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    return streamingAssetsPath + "/cri/android/";
                }

                return (string.Empty +
					Application.dataPath +
					"/../cri/pc/");
            }
        }

        /// <summary>
        /// ダミーアセットを使うかどうか。
        /// </summary>
        public static bool isDummyAssets
        {
            get
            {
                // True only in the iPhone player.
                return (Application.platform == RuntimePlatform.IPhonePlayer);
            }
        }

        /// <summary>
        /// Used by assetURL and bundleManifestFileName. With the default value, assetURL ends in
        /// assetPath + "android/".
        /// </summary>
        public static string platform = "android";

        /// <summary>
        /// Captured once, when the class is initialized, and then reused by criURL.
        /// </summary>
        public static string streamingAssetsPath = Application.streamingAssetsPath;

        public static string adjustAppToken = "YOUR_ADJUST_APP_TOKEN";

        public static string adjustTestEvent = "YOUR_ADJUST_EVENT_TOKEN";

        public static int targetFrameRate = 60;

        /// <summary>
        /// Width over height for portrait, 9 / 16 = 0.5625. This is close to uiWidth / uiHeight =
        /// 750 / 1334, about 0.562.
        /// </summary>
        public static float screenAspect = 9.0f / 16.0f;

        /// <summary>
        /// Dialog depth 4000 sits above the global menu depth of 2000.
        /// </summary>
        public static int depthGlobalMenu = 2000;

        public static int depthDialog = 4000;

        public static int depthFaderUIOffset = 100;

        public static float uiOffsetZ = -1000;

        /// <summary>
        /// Each Rect is (x, y, width, height) in texture UV space.
        /// </summary>
        public static Rect portraitCollectionUV = new Rect(0.0f, 0.0f, 0.9199219f, 1.0f);
        
        public static Rect portraitBattleUV = new Rect(0.25976562f, 0.28800988f, 0.7402344f, 0.7119901f);
        
        public static Rect portraitAwakeUV = new Rect(0.0f, 0.4932015f, 0.6933594f, 0.3275649f);
        
        public static Rect portraitEquipmentUV = new Rect(-0.078125f, 0.28059334f, 0.68652344f, 0.71940666f);

        public static int partyMemberMax = 5;

        public static string scName = "ゴッズ";

        public static string gemName = "精霊石";

        public static string payedGemName = "有償精霊石";

        public static string freeGemName = "無償精霊石";

        public static readonly int unitMagicPointMax = 99;

        public static readonly int unitMagicPointIncreasePerTurn = 10;

        public static readonly int stamina_recover_amount_per_interval = 1;

        /// <summary>
        /// Index 0 is empty, so sprite names start at index 1 and run through 5.
        /// </summary>
        public static string[ ] treasureBoxSpriteNames = new string[ ] { string.Empty, "treasure_box_wood", "treasure_box_iron", "treasure_box_bronze", "treasure_box_silver", "treasure_box_gold" };

        public static readonly float screenTransitDuration = 0.5f;

        public static readonly float viewTransitDuration = 0.2f;

        /// <summary>
        /// uiWidth is a compile-time const, while uiHeight and the other limits are readonly
        /// statics set at class initialization.
        /// </summary>
        public const int uiWidth = 750;

        public static readonly int uiHeight = 1334;

        public static readonly float uiUnsafeAreaUpOffset = 0.054187194f;

        public static readonly float uiUnsafeAreaBottomOffset = 0.04187192f;

        /// <summary>
        /// Read-only value fixed at class initialization, like the other readonly settings below.
        /// </summary>
        public static readonly int renderScale = 50;

        /// <summary>
        /// 売却素材選択画面で選択できる最大数
        /// </summary>
        public static readonly int equipmentSellSelectionMax = 20;

        /// <summary>
        /// 強化素材選択画面で選択できる最大数
        /// </summary>
        public static readonly int equipmentEnhancerSelectionMax = 10;

        /// <summary>
        /// The two alert thresholds are plain integers; how they are compared is decided by the
        /// code that reads them.
        /// </summary>
        public static readonly int equipmentConsumeLevelAlertThreashold = 1;

        public static readonly int equipmentConsumeRarityAlertThreashold = 2;

        public static readonly int mpMax = 100;

        public static readonly float applicationResumeDuration = 10.0f;

        /// <summary>
        /// The string values are the same as the field names.
        /// </summary>
        public static readonly string pushNotifyKeyInformation = "PushNotifyInformation";

        public static readonly string pushNotifyKeyStamina = "PushNotifyStamina";

        public static readonly string lastUpdatedInformation = "LastUpdatedInformation";
    }
}
