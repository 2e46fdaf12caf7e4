/*
 * Fills one row of the environment list from an EnvDataDescription: its type name, server URL,
 * asset path and description, each but the first prefixed with a Japanese caption.
 */
namespace Test.DebugConfig
{
    using Engine.Platforms.Unity.NGUI;
    using UnityEngine;

    public class ServerListCell : InteractionView
    {
        [SerializeField]
        UILabel _environment;

        [SerializeField]
        UILabel _server;

		[SerializeField]
		UILabel _assetBundleServer;

        [SerializeField]
        UILabel _description;

        public void Init(EnvDataDescription desc)
        {
            this._environment.text = desc.environmentType.ToString();
            // Removes a fixed host suffix from the URL, keeping the rest of the text.
            this._server.text = "サーバー : " + desc.developmentURL.Replace(".ap-northeast-1.elb.amazonaws.com", string.Empty);
            this._assetBundleServer.text = "アセット : " + desc.rawAssetPath;
            this._description.text = "概要 : " + desc.description;
        }
    }
}
