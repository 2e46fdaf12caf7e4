/*
 * Declares the asset installer contract, with the network steps run as coroutines. Initialize
 * takes a remote JSON URL, and Prepare with a name list returns the paths still to download.
 * Download fetches from a base URL, and Fetch yields one file's bytes with progress callbacks.
 * Properties report the pending byte count, item count, progress and status.
 */
using System;
using System.Collections.Generic;

namespace Engine.Platforms.Unity.Asset
{
    public interface IAssetInstaller
    {
        string installTargetPath{ get;}
            
        string downloadedManifestFilePath{ get;}

        string totalManifestFilePath{ get;}

        Dictionary<string,uint> assetBundleDict{get;}

        List<string>            criList{ get;}

        long ClearDownloadData();
        
        void OnError();

        float progress { get; }

        bool completed { get; }

        bool error { get; }

        long needInstallBytes { get; }

        long needInstallCount { get; }

        System.Collections.IEnumerator Initialize(string remote_json_url);

        void Prepare();

        List<string> Prepare(List<string> asset_names);

        System.Collections.IEnumerator Download(string remote_baseurl);

        System.Collections.IEnumerator Fetch(string name, Action<float> on_progress, Action<byte[]> on_load, int stack = 0);
    }
}
