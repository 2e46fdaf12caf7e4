using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.Asset.Crypt;
using System.Text;

/// <summary>
/// Sample that loads character bundles from disk or a server. Encrypted bundles are decoded
/// according to their manifest entry before loading.
/// </summary>
public class ABSampleScript : MonoBehaviour
{
    Selsavio.ODF gk = null;

    public string server = Game.Constants.assetBundlePath;

    void Start () {
        StartCoroutine(ShowAssetBundleEncryptFromServer());
    }

    void ShowAssetBundle () {
        var platform = "osx";

        var root = System.IO.Path.Combine(Application.dataPath, "..", "AssetBundles", platform);
        Debug.Log(root);

        // The shader bundle is loaded first and stays loaded even though its handle is dropped, so
        // the character bundle can resolve shaders stored in it.
        var shader = AssetBundle.LoadFromFile(root + "/shader");
        var chara = AssetBundle.LoadFromFile(root + "/c000_00b");
        var obj = chara.LoadAsset<GameObject>("c000_00b");
        Instantiate(obj, Vector3.zero, Quaternion.identity);
    }

    void ShowAssetBundleEncrypt () {
        var platform = "osx";

        var root = System.IO.Path.Combine(Application.dataPath, "..", "AssetBundlesEncrypt", platform);
        Debug.Log(root);

        var manifestJson = System.IO.File.ReadAllText(root + ".json");
        var manifest = JsonUtility.FromJson<AssetBundleInfoList>(manifestJson);

        var shader_data = System.IO.File.ReadAllBytes(root + "/shader");
        var shader_info = manifest.Find("shader");
        // The manifest CRC is passed so Unity checks the decoded bytes rather than the stored
        // ones.
        AssetBundle.LoadFromMemory(Decode(shader_info, shader_data), shader_info.crc);

        var chara_data = System.IO.File.ReadAllBytes(root + "/c000_00b");
        var chara_info = manifest.Find("c000_00b");
        var bundle = AssetBundle.LoadFromMemory(Decode(chara_info, chara_data), chara_info.crc);
        var obj = bundle.LoadAsset<GameObject>("c000_00b");
        Instantiate(obj, Vector3.zero, Quaternion.identity);
    }

    IEnumerator ShowAssetBundleEncryptFromServer () {
        var platform = "osx";

        // The platform manifest at server + platform + ".json" gives each bundle's name,
        // encryption type and CRC.
        var request = UnityWebRequest.Get(server + platform + ".json");
        yield return request.SendWebRequest();
        // Any HTTP or network error ends the coroutine before anything is loaded.
        if (request.isHttpError || request.isNetworkError) {
            Debug.LogError(request.error);
            yield break;
        }

        var manifestJson = request.downloadHandler.text;
        var manifest = JsonUtility.FromJson<AssetBundleInfoList>(manifestJson);

        // ---- シェーダーだよ

        var shaderInfo = manifest.Find("shader");
        if (shaderInfo == null) {
            Debug.LogError("NotFound shader info.");
            yield break;
        }

        var shaderReq = UnityWebRequest.Get(server + platform + "/" + shaderInfo.name);
        yield return shaderReq.SendWebRequest();
        if (shaderReq.isHttpError || shaderReq.isNetworkError) {
            Debug.LogError(shaderReq.error);
            yield break;
        }

        var shaderData = shaderReq.downloadHandler.data;
        // The shader bundle is loaded before the character for the same dependency reason as the
        // local sample.
        AssetBundle.LoadFromMemory(Decode(shaderInfo, shaderData), shaderInfo.crc);

        var charaInfo = manifest.Find("c017_00b");
        if (charaInfo == null) {
            Debug.LogError("NotFound c017_00b info.");
            yield break;
        }

        var charaReq = UnityWebRequest.Get(server + platform + "/" + charaInfo.name);
        yield return charaReq.SendWebRequest();
        if (charaReq.isHttpError || charaReq.isNetworkError) {
            Debug.LogError(charaReq.error);
            yield break;
        }

        var charaData = charaReq.downloadHandler.data;
        var assetBundle = AssetBundle.LoadFromMemory(Decode(charaInfo, charaData), charaInfo.crc);
        var obj = assetBundle.LoadAsset<GameObject>("c017_00b");
        Instantiate(obj, Vector3.zero, Quaternion.identity);
    }

    /// <summary>
    /// Bytes with type None pass through unchanged. GK bytes go through a decoder that is built on
    /// first use and then reused. Any other type yields null, and that null is what LoadFromMemory
    /// receives.
    /// </summary>
    public byte[] Decode(AssetBundleInfo info, byte[] encryptData) {
        byte[] data = null;
        switch (info.EncryptType) {
            case EncryptType.None:
                data = encryptData;
                break;
            case EncryptType.GK:
                if (gk == null) {
                    var req = new Selsavio.Igarashi(Encoding.ASCII.GetBytes("YOUR_GK_KEY_HERE"), Selsavio.KEY_REQUEST.IGARASHI);
                    req.IV = AssetBundleConfig.GK_IV;
                    gk = new Selsavio.ODF(req);
                }
                
                var result = gk.Decode(encryptData);
                data = result.Data;
                break;
        }
        return data;
    }

    /// <summary>
    /// Compares a new manifest with an old one. It first logs bundles that were added or changed,
    /// then bundles that were deleted.
    /// </summary>
    void DiffInfoSample () {
        var rootNew = System.IO.Path.Combine(Application.dataPath, "_Sample", "osx");
        var rootOld = System.IO.Path.Combine(Application.dataPath, "_Sample", "osx_before");

        var manifestNewJson = System.IO.File.ReadAllText(rootNew + ".json");
        var manifestNew = JsonUtility.FromJson<AssetBundleInfoList>(manifestNewJson);

        var manifestOldJson = System.IO.File.ReadAllText(rootOld + ".json");
        var manifestOld = JsonUtility.FromJson<AssetBundleInfoList>(manifestOldJson);

        var diffAdd = manifestNew.UpdatedResources(manifestOld);
        foreach (var item in diffAdd) {
            Debug.Log(item.name);
        }
        Debug.Log("----");

        var diffDelete = manifestNew.DiffDeleteResources(manifestOld);
        foreach (var item in diffDelete) {
            Debug.Log(item.name);
        }
    }
}
