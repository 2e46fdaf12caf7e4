/*
 * Plans and loads the resources for a cinema by reading the text of each cut script line by line.
 * Each Stack call records one cut's counts of non-proxy actors, props, particle effects and
 * pictures by name, along with its theater, motion assets and SE cue sheets. LoadAsset merges the
 * per-cut counts into the largest count seen for each name, builds that many instances once,
 * releases them to ContentsManager, and loads pictures, theaters, motions and cue sheets.
 * ShowBeforePlay and HideAfterPlay then fetch and return the front cut's entities cut by cut. The
 * expected order is Stack for each cut, LoadAsset once, ShowBeforePlay and HideAfterPlay per cut,
 * then Dispose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.CRI;
using Game.Studio;

namespace Game.Cinema
{
    public class CinemaResourceManifest 
    {
        public CinemaResourceManifest()
        {
            _actor = new List<Dictionary<string, int>>();
            _prop = new List<Dictionary<string, int>>();
            _effect = new List<Dictionary<string, int>>();
            _picture = new List<Dictionary<string, int>>();
            _theater = new List<string>();
            _motion = new List<List<string>>();
            _seCueSheetNames = new List<string>();
            _stashEntity = new List<Entity>();
        }

        // 読み込みリストを積み上げます
        public void Stack (string script_src)
        {
            // One entry is appended to each per-cut list per call, so entry i describes the i-th
            // stacked script. The branches are tested in order, so a line matching several
            // patterns counts only under the first. Only se_play lines must start the line; the
            // other patterns may appear anywhere in it.
            var actor_count_dict = new Dictionary<string, int>();
            var prop_count_dict = new Dictionary<string, int>();
            var effect_count_dict = new Dictionary<string, int>();
            var picture_count_dict = new Dictionary<string, int>();
            var theater_name = string.Empty;
            var motion_list = new List<string>();
        
            // スクリプト文字列から以下の要素をカウント、リスト化
            // 
            // create_actor * プロキシではないもの
            // create_props * プロキシではないもの
            // create_particle * プロキシではないもの
            // create_picture
            // create_theater
        
            string[] srcs = script_src.Split('\n');
        
            // Actors, props and effects are counted only when their proxy argument is exactly
            // "-1"; any other value means a proxy entity that is not loaded here.
            for (int i = 0;i < srcs.Length;++i) {
                if (srcs[i].Contains ("asset_motion(")) {
                    var src = srcs[i];
                    // The motion asset name is taken from the fifth argument of asset_motion(.
                    var motion_name = Parse (src, 4);
                    motion_list.Add (motion_name);
                }
                else if (srcs[i].Contains (" = create_theater")) {
                    var src = srcs[i];
                    // The theater is the first argument; if a script creates several, only the
                    // last one is kept.
                    theater_name = Parse (src, 0);
                }
                else if (srcs[i].Contains (" = create_actor")) {
                    // プロキシならカウントしない
                    if (Parse (srcs[i], 2) != "-1") {
                        continue; // pass
                    }
                    var src = srcs[i];
                    var actor_name = Parse (src, 1);
                
                    if (!actor_count_dict.ContainsKey (actor_name)) {
                        actor_count_dict.Add (actor_name, 0);
                    }
                    actor_count_dict[actor_name] += 1;
                }
                else if (srcs[i].Contains (" = create_props")) {
                    // プロキシならカウントしない
                    if (Parse (srcs[i], 2) != "-1") {
                        continue; // pass
                    }
                    var src = srcs[i];
                    var prop_name = Parse (src, 1);
                
                    if (!prop_count_dict.ContainsKey (prop_name)) {
                        prop_count_dict.Add (prop_name, 0);
                    }
                    prop_count_dict[prop_name] += 1;
                }
                else if (srcs[i].Contains (" = create_particle")) {
                    // プロキシならカウントしない
                    if (Parse (srcs[i], 3) != "-1") {
                        continue; // pass
                    }

                    var src = srcs[i];
                    // The effect key joins two arguments with "/", and LoadAsset and
                    // ShowBeforePlay later split it back into two parts.
                    var package_name = Parse (src, 1) + "/" + Parse (src, 2);
                
                    if (!effect_count_dict.ContainsKey (package_name)) {
                        effect_count_dict.Add (package_name, 0);
                    }
                    effect_count_dict[package_name] += 1;
                }
                else if (srcs[i].Contains (" = create_picture")) {
                    var src = srcs[i];
                    var bundle_name = Parse (src, 1);
                    // The key is the name's prefix up to its last underscore, then "/", then the
                    // full name. For example, "bg_forest_01" becomes "bg_forest/bg_forest_01", and
                    // only the prefix part is loaded.
                    var reverslast_idx = bundle_name.LastIndexOf ("_");
                    var spriteBundle_name = bundle_name.Substring (0, reverslast_idx) + "/" + bundle_name;
                
                    if (!picture_count_dict.ContainsKey (spriteBundle_name)) {
                        picture_count_dict.Add (spriteBundle_name, 0);
                    }
                    picture_count_dict[spriteBundle_name] += 1;
                }
                else if (srcs[i].StartsWith ("se_play(")) {
                    var src = srcs[i];
                    var se_cuesheet_name = Parse (src, 0);
                    _seCueSheetNames.AddUnique (se_cuesheet_name);
                }
            }
        
            // 積み上げ
            _actor.Add (actor_count_dict);
            // Pictures, theaters and motions are appended here too, but ShowBeforePlay only
            // removes the actor, prop and effect entries.
            _prop.Add (prop_count_dict);
            _effect.Add (effect_count_dict);
            _picture.Add (picture_count_dict);
            _theater.Add (theater_name);
            _motion.Add (motion_list);
        }
    
        /// <summary>
        /// Reads only the text between the first and second "(", splits it on commas, and strips
        /// quotes and a closing paren. For `x = create_actor(0,"hero",-1)`, index 1 gives hero and
        /// index 2 gives -1. A space after a comma stays in the value, so " -1" would not equal
        /// "-1".
        /// </summary>
        private string Parse (string src, int var_index)
        {
            src = src.Trim ();
            var tmp = src.Split ('(') [1].Split (',');
            return tmp [var_index].TrimStart ('"').TrimEnd (')').TrimEnd ('"');
        }

        /// <summary>
        /// Records, for each name, the highest count in any one cut, then adds missing names with 0
        /// to every per-cut dictionary. For cuts {hero:2} and {hero:1, dog:1}, the target becomes
        /// {hero:2, dog:1} and the first cut becomes {hero:2, dog:0}. That fill is what lets
        /// ShowBeforePlay index _actor[0] with every name in the max dictionary.
        /// </summary>
        private void Maximize (List<Dictionary<string, int>> src_entity_dict, Dictionary<string, int> target_entity_dict)
        {
            // 剰余エンティティを一つのリストに合体するとき必要とされる数のエンティティを用意する
            foreach (var entity_dict in src_entity_dict) {
                foreach (var key in entity_dict.Keys) {
                    if (!target_entity_dict.ContainsKey (key)) {
                        target_entity_dict.Add (key, 0);
                    }
                    target_entity_dict [key] = Mathf.Max (target_entity_dict [key], entity_dict [key]);
                }
            }
            // 全キーを各辞書に揃える
            foreach (var entity_dict in src_entity_dict) {
                foreach (var key in target_entity_dict.Keys) {
                    if (!entity_dict.ContainsKey (key)) {
                        entity_dict.Add (key, 0);
                    }
                }
            }
        }
    
        /// <summary>
        /// Each build or load is awaited frame by frame until its callback fires. Built entities
        /// are deactivated as soon as they arrive, then released to ContentsManager so later
        /// fetches can reuse them.
        /// </summary>
        public IEnumerator LoadAsset ()
        {
            // アクター、プロップ、パーティクルは本編の前に生成しておき、本編中にはロードがかからないようにしたい
            // 本編ごとにリストが違うのでなんとかして一つのリストにしたいのでMaximizeで水増ししている
            _actorMax = new Dictionary<string, int> ();
            _propMax = new Dictionary<string, int> ();
            _effectMax = new Dictionary<string, int> ();
            _pictureMax = new Dictionary<string, int> ();

            Maximize (_actor, _actorMax);
            Maximize (_prop, _propMax);
            Maximize (_effect, _effectMax);
            Maximize (_picture, _pictureMax);
        
            // 水増しした分のモデルを生成
            List<Entity> all_entity = new List<Entity>();
            // The loops build the largest per-cut count for each name, not the total over all
            // cuts.
            foreach (string actor_name in _actorMax.Keys) {
                for (int i = 0; i < _actorMax[actor_name]; i++) {
                    Actor actor = null;
                    ContentsManager.instance.BuildActor (actor_name, (Actor obj) => {
                        actor = obj;
                        actor.gameObject.SetActive (false);
                    });
                    while (actor == null) {
                        yield return null;
                    }
                    all_entity.Add (actor);
                }
            }
            foreach (string prop_name in _propMax.Keys) {
                for (int i = 0; i < _propMax[prop_name]; i++) {
                    Prop prop = null;
                    ContentsManager.instance.BuildProp (prop_name, (Prop obj) => {
                        prop = obj;
                        prop.gameObject.SetActive (false);
                    });
                    while (prop == null) {
                        yield return null;
                    }
                    all_entity.Add (prop);
                }
            }
            foreach (string effect_name in _effectMax.Keys) {
                for (int i = 0; i < _effectMax[effect_name]; i++) {
                    ParticleEffect effect = null;
                    var spl = effect_name.Split ('/');
                    ContentsManager.instance.BuildEffect (spl[0], spl[1], (ParticleEffect obj) => {
                        effect = obj;
                        effect.gameObject.SetActive (false);
                    });
                    while (effect == null) {
                        yield return null;
                    }
                    all_entity.Add (effect);
                }
            }
            foreach (string picture_name in _pictureMax.Keys) {
                for (int i = 0; i < _pictureMax[picture_name]; i++) {
                    var spl = picture_name.Split ('/');
                    IAsset asset = null;
                    AssetPool.instance.Load (spl [0], (IAsset obj) => {
                        asset = obj;
                    });
                    while (asset == null) {
                        yield return null;
                    }
                }
            }
            foreach (string theater_name in _theater) {
                if (string.IsNullOrEmpty (theater_name)) {
                    continue;
                }
                IAsset theater = null;
                Theater.Prepare (theater_name, (IAsset obj) => {
                    theater = obj;
                });
                while (theater == null) {
                    yield return null;
                }
            }
        
            // おこしたエンティティを片付ける
            foreach (var entity in all_entity) {
                ContentsManager.instance.Release (entity);
            }
        
            //アニメーションをロードする
            foreach (List<string> cut in _motion) {
                // Motions are loaded for every cut, in stack order, with no merging of repeated
                // names.
                foreach (string asset in cut) {
                    var loaded = false;
                    AssetPool.instance.Load (asset, (IAsset obj) => {
                        loaded = true;
                    });
                    while (!loaded) {
                        yield return null;
                    }
                }
            }
        
            // SEをロードする
            foreach (string cuesheet in _seCueSheetNames) {
                yield return CriLoader.instance.LoadCueSheet (cuesheet);
            }

            // 遅延作成したモデルをすぐに使えるようにアクティベートしておく
            foreach(Entity entiryt in all_entity){
                // The entities were already released to ContentsManager above but are still held
                // in this list; they are reactivated and hidden.
                entiryt.Hide();
                entiryt.gameObject.SetActive (true);
            }
            
            yield break;
        }

        public void HideAfterPlay ()
        {
            // プロキシーエンティティをFreeHeapに戻す
            foreach (var entiryt in _stashEntity) {
                // Returns to ContentsManager the entities that ShowBeforePlay fetched for the cut
                // that just ended, and empties the cache for the next cut.
                entiryt.Hide ();
                ContentsManager.instance.Release (entiryt);
            }
            _stashEntity.Clear ();
        }

        public void ShowBeforePlay ()
        {
            // プロキシーエンティティをFreeHeapから借りてくる
            foreach (string actor_name in _actorMax.Keys) {
                // Fetches as many of each name as the front cut needs; for a front entry {hero:2,
                // dog:0}, two hero actors are fetched. This requires LoadAsset to have run,
                // because it creates the max dictionaries.
                for (int i=0; i<_actor[0][actor_name]; i++) {
                    _stashEntity.Add(ContentsManager.instance.FetchActor (actor_name));
                }
            }
            foreach (string prop_name in _propMax.Keys) {
                for (int i=0; i<_prop[0][prop_name]; i++) {
                    _stashEntity.Add(ContentsManager.instance.FetchProp (prop_name));
                }
            }
            foreach (string pkg_name in _effectMax.Keys) {
                for (int i=0; i<_effect[0][pkg_name]; i++) {
                    string[] pkg_names = pkg_name.Split ('/');
                    _stashEntity.Add(ContentsManager.instance.FetchEffect (pkg_names [0],pkg_names [1]));
                }
            }
            foreach(var entiryt in _stashEntity){
                entiryt.Show();
                ContentsManager.instance.Release (entiryt);
            }
            
            // 破棄したので、先頭のものは不要になる
            _actor.RemoveAt (0);
            _prop.RemoveAt (0);
            _effect.RemoveAt (0);
        }

        public void Dispose ()
        {
            // motionの破棄
            foreach (List<string> motion_list in _motion) {
                foreach (string asset in motion_list) {
                    AssetPool.instance.Unload (asset);
                }
            }
            // theaterの破棄
            foreach(var theater in _theater){
                // Every stacked theater entry is passed to Theater.Unload, including the empty
                // names of cuts that had no theater.
                Theater.Unload (theater);
            }
            // 背景のプロップを再表示
            if (Background.Fetch () != null) {
                var propIds = Background.Fetch ().propIds;
                foreach (string entry in propIds) {
                    Background.Fetch ().ShowProp (entry, true);
                }
            }
            // A picture bundle is unloaded once per counted instance, matching the number of times
            // LoadAsset loaded it.
            foreach (string pictre_name in _pictureMax.Keys) {
                for (int i = 0; i < _pictureMax[pictre_name]; i++) {
                    var spl = pictre_name.Split ('/');
                    AssetPool.instance.Unload (spl [0]);
                }
            }
            // se cuesheetの破棄
            foreach (string cuesheetName in _seCueSheetNames) {
                // Every cue sheet collected during Stack is unloaded through CriLoader.
                CriLoader.instance.UnloadCueSheet (cuesheetName, false);
            }
        }

        /// <summary>
        /// Holds one dictionary per stacked cut; ShowBeforePlay removes the front entry of actors,
        /// props and effects once that cut starts.
        /// </summary>
        private List<Dictionary<string,int>> _actor;
        private List<Dictionary<string,int>> _prop;
        private List<Dictionary<string,int>> _effect;
        private List<Dictionary<string,int>> _picture;
        private List<string> _theater;
        private List<List<string>> _motion;

        // 読み込むエンティティの数を積み上げ式で決める
        private Dictionary<string, int> _actorMax;
        /// <summary>
        /// Filled by LoadAsset through Maximize and read by ShowBeforePlay and Dispose.
        /// </summary>
        private Dictionary<string, int> _propMax;
        private Dictionary<string, int> _effectMax;
        private Dictionary<string, int> _pictureMax;
        private List<string> _seCueSheetNames;

        private List<Entity> _stashEntity;// 使われるのを待っているエンティティのキャッシュ
    }
}
