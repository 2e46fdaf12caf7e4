/*
 * Wraps what was loaded from Unity's Resources together with its path, keeping one primary object
 * and a name-keyed dictionary of objects. Both constructors fill the dictionary, either from a
 * dictionary they are given (kept by reference) or as a single entry under the path. Unload
 * releases every non-GameObject entry through Resources.UnloadAsset.
 */
using Engine.Common;
using System.Collections.Generic;

using UnityEngine;
using Object = UnityEngine.Object;

namespace Engine.Platforms.Unity.Asset
{
    public class ResourceAsset : IAsset
    {
        private readonly string _path;
        private object _loadedObject;
        private Dictionary<string, object> _loadedObjectDict;

        public ResourceAsset(string str, object obj)
        {
            _path = str;
            // A plain object argument may be a dictionary at run time, so this constructor handles
            // one too; the primary object is the entry keyed by the path and stays null if there
            // is none.
            if(obj is Dictionary<string, object>)
            {
                Dictionary<string, object> dict = obj as Dictionary<string, object>;
                if(dict.ContainsKey(str))
                {
                    _loadedObject = dict[str];
                }

                // The dictionary is kept by reference, so the Remove in Unload changes the
                // caller's dictionary too.
                _loadedObjectDict = dict;
            }
            else
            {
                _loadedObject = obj;
                _loadedObjectDict = new Dictionary<string, object>();
                _loadedObjectDict.Add(str, obj);
            }
        }

        public ResourceAsset(string str, Dictionary<string, object> objs)
        {
            _path = str;
            if(objs.ContainsKey(str))
            {
                _loadedObject = objs[str];
            }

            _loadedObjectDict = objs;
        }

        public void Unload()
        {
            // GameObjects are skipped because Resources.UnloadAsset works only on non-GameObject
            // assets.
            if (null != _loadedObject && !(_loadedObject is GameObject))
            {
                Resources.UnloadAsset(_loadedObject as Object);
                // The primary object is always stored under the path, so removing that key keeps
                // the loop below from unloading it a second time.
                if(null!=_loadedObjectDict && _loadedObjectDict.ContainsKey(_path))
                {
                    _loadedObjectDict.Remove(_path);
                }
            }

            if (null != _loadedObjectDict)
            {
                foreach (var item in _loadedObjectDict.Values)
                {
                    if (null == item || item is GameObject)
                    {
                        continue;
                    }

                    Resources.UnloadAsset(item as Object);
                }
            }
        }

        public object asset
        {
            get { return _loadedObject; }
        }

        public string path
        {
            get { return this._path; }
        }

        public string assetName
        {
            get
            {
                // Takes the last path segment: "ui/icons/star" gives "star", a path without '/' is
                // returned whole, and a trailing '/' gives an empty string.
                string[] list = _path.Split('/');
                if(0<list.Length)
                {
                    return list[list.Length - 1];
                }

                return string.Empty;
            }
        }

        public Dictionary<string, object> assets { get { return this._loadedObjectDict; } }

        /// <summary>
        /// Resource loads carry no error text, so this is always null.
        /// </summary>
        public string error { get { return null; } }

        public override string ToString()
        {
            // Lists each key with its object on its own line, or "- null" when there is no
            // dictionary.
            string str = this.GetType() + " contains \n";
            if (null == assets)
            {
                str += "  - null\n";
            }
            else
            {
                foreach (var item in assets.Keys)
                {
                    str += "  - " + item + " = " + assets[item] + "\n";
                }
            }

            return str;
        }
    }
}
