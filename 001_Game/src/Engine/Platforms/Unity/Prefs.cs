/*
 * Keeps a process-wide key/value store of typed settings, saved as an encrypted file with a
 * rotating backup. Load must run first: it builds the single instance from the primary file, then
 * falls back to the backup, then to a PlayerPrefs string, and every Get, Set, Subscribe and Delete
 * dereferences that instance. Set stores a boxed value and immediately runs the callbacks
 * registered for that key, but nothing reaches disk until Save, which moves the current file into
 * the backup slot before writing the new one.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Engine.Common;

namespace Engine.Platforms.Unity{
    public class Prefs : SerializableObject
    {
        //key value prefs
        
        static Prefs instance ;

        static string prefs_key = "json_prefs";
        /// <summary>
        /// Passphrase for the Encriptor, used only on the PlayerPrefs fallback path in Load.
        /// </summary>
        static string crypt_pass = "<PREFS_CRYPT_PASS>";

        public Dictionary<string, object> obj;
        /// <summary>
        /// Per-key callback lists; they survive DeleteAll and are dropped only by Delete of that
        /// exact key.
        /// </summary>
        Dictionary<string, List<Action>> notify;

        public Prefs()
        {
            obj = new Dictionary<string, object>();
            notify = new Dictionary<string, List<Action>>();
        }

        static string filePath {
            get
            {
                return Path.Combine(UnityEngine.Application.persistentDataPath,"prefs");
            }
        }

        static string backupFilePath {
            get
            {
                return Path.Combine(UnityEngine.Application.persistentDataPath,"prefs_bk");
            }
        }
        
        public static bool loaded
        {
            get
            {
                return !(null == instance);
            }
        }

        public static void Load()
        {
            // A second call does nothing, so state already in memory is never reloaded from disk.
            if(null != instance )
                return ;

            instance = new Prefs();

            if(File.Exists(filePath)){
                // Uses the same Cytatro key and IV as Save, so both sides must change together.
                try{
                    Selsavio.Cytatro crypt       = new Selsavio.Cytatro(System.Text.Encoding.ASCII.GetBytes("REPLACE_ME_16CHR"),Selsavio.KEY_REQUEST.CYTATRO);
                    crypt.IV                 = Platforms.Unity.Asset.Crypt.AssetBundleConfig.GK_IV;
                    var crypt_odf = new Selsavio.ODF(crypt);
                    var rowbinary = File.ReadAllBytes(filePath);
                    var dece = crypt_odf.Decode(rowbinary);
                    var json = System.Text.Encoding.ASCII.GetString(dece.Data);
                    instance.BuildFromJson(json);  
                    return;
                }catch(Exception e){
                    File.Delete(filePath);
                    Debug.LogException(e);
                }
            }

            if(File.Exists(backupFilePath)){
                // Cleared so the recursive Load is not stopped by its early return; the backup
                // becomes the primary file, and if it also fails the catch above deletes it,
                // leaving only the PlayerPrefs path.
                instance = null;
                File.Move(backupFilePath,filePath);
                Load();
                return;
            }

            Engine.Utility.Encriptor enc = new Engine.Utility.Encriptor();
            // The default is an encrypted "{}", so with no stored key the store starts empty; Save
            // never writes here.
            var json_e = PlayerPrefs.GetString(prefs_key,enc.Encrypt("{}",crypt_pass));
            var json_d =  enc.Decrypt(json_e,crypt_pass);  
            instance.BuildFromJson(json_d);
        }

        public static void Save()
        {
            if(null == instance)
                return ;
            string json = instance.ToJson();

            Selsavio.Cytatro crypt       = new Selsavio.Cytatro(System.Text.Encoding.ASCII.GetBytes("REPLACE_ME_16CHR"),Selsavio.KEY_REQUEST.CYTATRO);
            crypt.IV                 = Platforms.Unity.Asset.Crypt.AssetBundleConfig.GK_IV;
            var crypt_odf = new Selsavio.ODF(crypt);

            var encr = crypt_odf.Encode(System.Text.Encoding.ASCII.GetBytes(json),Selsavio.ENCODE.CYTATRO);

            
            // Encrypted size in MB rounded up, e.g. 300 KB gives 307200 / 1048576 ≈ 0.29, which
            // rounds to 1, so more than 1 MB must be free or the save is skipped without notice.
            float rest = UnityEngine.Mathf.Ceil(encr.Data.Length / 1048576.0f);
            if(Game.Utility.DiskUtility.GetAvailableSpaceMByte() <= rest)
                return ;
            // Order matters: the old backup is dropped, the current file becomes the backup, then
            // the new data is written, so if the write fails or leaves a corrupt file, Load
            // deletes it and restores the backup.
            if(File.Exists(backupFilePath)){
                File.Delete(backupFilePath);
            }
            if(File.Exists(filePath))
                File.Move(filePath,backupFilePath);
            File.WriteAllBytes(filePath,encr.Data);
        }

        /// <summary>
        /// Adds the key with a null value only when it is missing and never overwrites an existing
        /// value.
        /// </summary>
        static void AddKey(string key , object value=null)
        {
            if(!instance.obj.ContainsKey(key))
                instance.obj.Add(key,value);
        }

        public static void Subscribe(string key,Action action)
        {
            // The same action can be added more than once and then runs once per registration;
            // Unsubscribe removes one occurrence.
            if(!instance.notify.ContainsKey(key))
                instance.notify.Add(key,new List<Action>());
            instance.notify[key].Add(action);
        }

        public static void Unsubscribe(string key,Action action)
        {
            if(!instance.notify.ContainsKey(key))
                return ;
            instance.notify[key].Remove(action);
        }

        /// <summary>
        /// Unboxing needs the exact stored type, so a value saved through Set(key, int) must be
        /// read with the int overload; reading it here throws InvalidCastException.
        /// </summary>
        public static long Get(string key,System.Int64 default_value)
        {
            if(!instance.obj.ContainsKey(key))
                return default_value;
            return (System.Int64)instance.obj[key];
        }

        public static uint Get(string key,System.UInt32 default_value)
        {
            if(!instance.obj.ContainsKey(key))
                return default_value;
            return (System.UInt32)instance.obj[key];
        }

        public static int Get(string key,System.Int32 default_value)
        {
            if(!instance.obj.ContainsKey(key))
                return default_value;
            return (System.Int32)instance.obj[key];
        }

        public static double Get(string key,System.Double default_value)
        {
            if(!instance.obj.ContainsKey(key))
                return default_value;
            return (System.Double)instance.obj[key];
        }

        /// <summary>
        /// Accepts any stored type because it uses ToString, e.g. a stored int 5 returns "5".
        /// </summary>
        public static string Get(string key,System.String default_value)
        {
            if(!instance.obj.ContainsKey(key))
                return default_value;
            return instance.obj[key].ToString();
        }

        public static bool Get(string key,System.Boolean default_value)
        {
            if(!instance.obj.ContainsKey(key))
                return default_value;
            return (System.Boolean)(instance.obj[key]);
        }

        public static void Set(string key ,System.Int64 value){
            _Set(key,value);
        }
        public static void Set(string key ,System.UInt32 value){
            _Set(key,value);
        }
        public static void Set(string key ,System.Int32 value){
            _Set(key,value);
        }
        public static void Set(string key ,System.Double value){
            _Set(key,value);
        }
        public static void Set(string key ,System.String value){
            _Set(key,value);
        }
        public static void Set(string key ,System.Boolean value){
            _Set(key,value);
        }

        /// <summary>
        /// Shared by every Set overload: stores the value, then runs that key's callbacks in
        /// subscription order, even if the value did not change.
        /// </summary>
        static void _Set(string key,object value)
        {
            AddKey(key);
            instance.obj[key] = value;
            if(instance.notify.ContainsKey(key))
                foreach(var act in instance.notify[key])
                    act();
        }

        /// <summary>
        /// Clears values only: subscriptions stay, no callbacks run, and the file on disk is
        /// unchanged until Save.
        /// </summary>
        public static void DeleteAll()
        {
            if(null == instance)
                Load();
            instance.obj.Clear();
        }

        public static void Delete(string key)
        {
            // A key ending in "/" acts as a prefix: Delete("quest/") removes "quest/", "quest/1"
            // and "quest/2/a" but not "quest". Keys are collected first because the dictionary
            // cannot change while its Keys are enumerated.
            List<string> remove_keys = new List<string>(new string[]{key});
            if(key.EndsWith("/")){
                foreach(var objKey in instance.obj.Keys){
                    if(objKey.StartsWith(key))
                        remove_keys.Add(objKey);
                }
            }
            foreach(var objKey in remove_keys)
                instance.obj.Remove(objKey);
            // Only the exact key's subscriptions are dropped, and no callbacks run for the removed
            // keys.
            instance.notify.Remove(key);
        }
    }
}
