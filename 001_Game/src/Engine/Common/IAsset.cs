/*
 * Defines the contracts for asynchronous asset loading: a pool that loads, fetches, caches and
 * unloads assets by file name, the loaded asset record, and a load-state handle that reports
 * progress. The callback overloads return an IAssetLoadState at once and hand the IAsset to a
 * callback when loading is done. IAssetAsyncLoader joins a load state with ITask, so a task
 * executor can drive it up to Finish.
 */
using System.Collections.Generic;

namespace Engine.Common
{
    public interface IAssetPool
    {
        //すべての場所から探して一番最初に見つかったアセットを読み込む
        //=>リソース共通化系はこちら系列
        IAssetLoadState LoadPermanent(string filename, System.Action<IAsset> onfinish);
        IAssetLoadState Load(string filename, System.Action<IAsset> onfinish);

        IAssetLoadState InterruptLoad(string filename, System.Action<IAsset> onfinish);

        //この場所から読み込むことがわかっている場合はここから
        //アセットに「@path」でアクセスが可能
        IAssetLoadState Fetch(string filename, System.Action<IAsset> onfinish);
        /// <summary>
        /// The overloads without a callback return the IAsset itself instead of a load state.
        /// </summary>
        IAsset          Fetch(string filename);

        IAssetLoadState RawFetch(string filename, System.Action<IAsset> onfinish);
        IAssetLoadState InterruptRawFetch(string filename, System.Action<IAsset> onfinish);
        IAsset          RawFetch(string filename);
        void            RawDelete(string filename);


        void Unload(string filename);
        void Unload(IAsset asset);
        void UnloadAll();


        /// <summary>
        /// Manifest loading reports through two callbacks: a list of names on update and a message
        /// on error.
        /// </summary>
        void LoadManifest(string filename, System.Action<string[]> onupdate, System.Action<string> onerro);

        //読み込み済みかどうか
        bool isCached(string filename);
    }

    public interface IAsset
    {
        string path { get; }
        string assetName { get; }
        string  error { get; }
        object  asset { get; }
        Dictionary<string, object> assets { get; }

        void Unload();
    }

    public interface IAssetLoadState
    {
        event System.Action<float> OnProgress;
        float progress { get; }
    }

    public interface IAssetAsyncLoader : ITask, IAssetLoadState
    {
        event System.Action<IAsset> OnFinish;

        void Finish(IAsset asset_container);

        void Load();

        string path { get; }
    }
}
