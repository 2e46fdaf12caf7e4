// Stands in for Unity's AssetBundle, its requests, Caching and Hash128: a bundle here is a zip archive whose entries load as assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
        public override bool isDone => true;
        public override float progress => 1f;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset => allAssets.FirstOrDefault();
        public Object[] allAssets { get; internal set; }
        public override bool isDone => true;
        public override float progress => 1f;
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The crc argument is ignored, where Unity refuses a bundle whose checksum does not match;
        /// data that is not a zip gives an empty bundle, not null as in Unity.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0)
        {
            var b = new AssetBundle();
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open()) { var m = new MemoryStream(); s.CopyTo(m); b.entries[e.FullName.ToLowerInvariant()] = m.ToArray(); }
                    }
            }
            catch (InvalidDataException) { }
            return b;
        }
        /// <summary>
        /// The offset argument is ignored; Unity starts reading the file at it.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc = 0, ulong offset = 0) => File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path), crc) : null;
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc = 0) => new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary, crc) };
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc = 0, ulong offset = 0) => new AssetBundleCreateRequest { assetBundle = LoadFromFile(path, crc, offset) };

        public string[] GetAllAssetNames() => entries.Keys.ToArray();
        public bool Contains(string name) => Find(name) != null;
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            var key = Find(name);
            return key == null ? null : Load(key, type);
        }
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var a = LoadAsset(name, type); return new AssetBundleRequest { allAssets = a == null ? new Object[0] : new[] { a } }; }
        public Object[] LoadAllAssets() => entries.Keys.Select(k => Load(k, typeof(Object))).ToArray();
        public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest { allAssets = LoadAllAssets() };
        /// <summary>
        /// The argument is ignored: loaded objects stay alive, where Unity destroys them when it is
        /// true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Clear();
            entries.Clear();
        }

        string Find(string name)
        {
            var n = name.ToLowerInvariant();
            return entries.ContainsKey(n) ? n : entries.Keys.FirstOrDefault(k => Path.GetFileName(k) == n || Path.GetFileNameWithoutExtension(k) == n || Path.ChangeExtension(k, null).EndsWith("/" + n));
        }

        Object Load(string key, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(key);
            var ext = Path.GetExtension(key);
            if (type == typeof(Object)) type = ext == ".prefab" ? typeof(GameObject) : ext == ".png" || ext == ".jpg" ? typeof(Texture2D) : ext == ".controller" ? typeof(RuntimeAnimatorController) : ext == ".anim" ? typeof(AnimationClip) : typeof(TextAsset);
            if (loaded.TryGetValue(key + "|" + type.FullName, out var o) && o != null) return o;
            if (type == typeof(GameObject)) o = Headless.Placeholders.Prefab(name);
            else if (type == typeof(TextAsset)) o = new TextAsset(Encoding.UTF8.GetString(entries[key]));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = Texture2D.FromBytes(entries[key], name);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = name;
            return loaded[key + "|" + type.FullName] = o;
        }
    }

    public static class Caching
    {
        internal static readonly HashSet<string> cached = new HashSet<string>();
        public static bool ready => true;
        public static bool ClearCache() { cached.Clear(); return true; }
        public static bool IsVersionCached(string url, int version) => cached.Contains(url + "#" + version);
        public static bool IsVersionCached(string url, Hash128 hash) => cached.Contains(url + "#" + hash);
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong u0, u1;
        Hash128(ulong a, ulong b) { u0 = a; u1 = b; }
        public static Hash128 Parse(string hashString)
        {
            var s = (hashString ?? "").Trim().PadRight(32, '0');
            return ulong.TryParse(s.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out var a) && ulong.TryParse(s.Substring(16, 16), System.Globalization.NumberStyles.HexNumber, null, out var b) ? new Hash128(a, b) : default;
        }
        public override string ToString() => u0.ToString("x16") + u1.ToString("x16");
        public bool Equals(Hash128 other) => u0 == other.u0 && u1 == other.u1;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => (u0 ^ u1).GetHashCode();
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }
}
