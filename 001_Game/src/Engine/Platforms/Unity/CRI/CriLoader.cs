// The game's own CRI cue sheet loader, kept as plain state: which sheets exist (local or installed) and which are loaded.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Engine.Common;
using UnityEngine;

namespace Engine.Platforms.Unity.CRI
{
    public class CriLoader : Singleton<CriLoader>
    {
        private readonly List<string> _localSheets = new List<string>();
        private readonly Dictionary<string, string> _files = new Dictionary<string, string>();
        private readonly Dictionary<string, int> _loaded = new Dictionary<string, int>();
        private readonly Dictionary<string, int> _stash = new Dictionary<string, int>();

        private CriLoader() { }

        private static string SheetName(string file)
        {
            return Path.GetFileNameWithoutExtension(file);
        }

        private static bool IsCriFile(string file)
        {
            return file.EndsWith(".acb") || file.EndsWith(".awb") || file.EndsWith(".acf");
        }

        /// <summary>
        /// Registers the cue sheets (.acb) shipped in StreamingAssets.
        /// </summary>
        public IEnumerator LocalLoad()
        {
            _localSheets.Clear();
            if (Directory.Exists(Application.streamingAssetsPath))
            {
                foreach (var file in Directory.GetFiles(Application.streamingAssetsPath, "*.acb"))
                {
                    _localSheets.Add(SheetName(file));
                    _files[SheetName(file)] = file;
                }
            }
            yield break;
        }

        public List<string> SheetList()
        {
            return new List<string>(_localSheets);
        }

        /// <summary>
        /// Registers the downloaded CRI files found in install_path.
        /// </summary>
        public IEnumerator RegistInstalledRemoteFiles(string install_path, List<string> files)
        {
            foreach (var file in files)
            {
                if (file.EndsWith(".acb"))
                {
                    _files[SheetName(file)] = Path.Combine(install_path, file);
                }
            }
            yield break;
        }

        /// <summary>
        /// Loads are counted; each LoadCueSheet needs one UnloadCueSheet.
        /// </summary>
        public IEnumerator LoadCueSheet(string name)
        {
            int count;
            _loaded.TryGetValue(name, out count);
            if (0 == count && !_files.ContainsKey(name))
            {
                Debug.LogWarning("CriLoader : unknown cue sheet " + name);
            }
            _loaded[name] = count + 1;
            yield break;
        }

        public void UnloadCueSheet(string name, bool force)
        {
            int count;
            if (!_loaded.TryGetValue(name, out count))
            {
                return;
            }
            if (force || count <= 1)
            {
                _loaded.Remove(name);
            }
            else
            {
                _loaded[name] = count - 1;
            }
        }

        /// <summary>
        /// Before a CRI file is downloaded, its loaded sheet is released and kept aside.
        /// </summary>
        public IEnumerator StashPush(string file)
        {
            int count;
            if (IsCriFile(file) && _loaded.TryGetValue(SheetName(file), out count))
            {
                _loaded.Remove(SheetName(file));
                _stash[SheetName(file)] = count;
            }
            yield break;
        }

        /// <summary>
        /// After the download, the sheet kept aside is loaded again.
        /// </summary>
        public IEnumerator StashPop(string file)
        {
            int count;
            if (_stash.TryGetValue(SheetName(file), out count))
            {
                _stash.Remove(SheetName(file));
                _loaded[SheetName(file)] = count;
            }
            yield break;
        }
    }
}
