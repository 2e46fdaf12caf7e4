// The game's own asset manifest entries, as the asset server lists them in its JSON manifest.
using System;
using System.Collections.Generic;
using Engine.Platforms.Unity.Asset.Crypt;

namespace Engine.Platforms.Unity.Asset
{
    [Serializable]
    public class AssetBundleInfo
    {
        public string name;
        public long size;
        public uint crc;
        public bool assetBundle;
        public bool encrypt;
        public string encrypt_type;

        public EncryptType EncryptType
        {
            get { return "GK" == encrypt_type ? EncryptType.GK : EncryptType.None; }
        }
    }

    [Serializable]
    public class AssetBundleInfoList
    {
        public List<AssetBundleInfo> resources = new List<AssetBundleInfo>();

        public AssetBundleInfo Find(string name)
        {
            return resources.Find(info => info.name == name);
        }

        public void AddOrUpdate(AssetBundleInfo info)
        {
            Remove(info.name);
            resources.Add(info);
        }

        public void Remove(string name)
        {
            resources.RemoveAll(info => info.name == name);
        }

        /// <summary>
        /// Entries of this list that the local list lacks or holds with another crc or size.
        /// </summary>
        public AssetBundleInfo[] UpdatedResources(AssetBundleInfoList local)
        {
            return resources.FindAll(info =>
            {
                var had = local.Find(info.name);
                return null == had || had.crc != info.crc || had.size != info.size;
            }).ToArray();
        }

        /// <summary>
        /// Entries of the local list that this list no longer has.
        /// </summary>
        public AssetBundleInfo[] DiffDeleteResources(AssetBundleInfoList local)
        {
            return local.resources.FindAll(info => null == Find(info.name)).ToArray();
        }
    }
}
