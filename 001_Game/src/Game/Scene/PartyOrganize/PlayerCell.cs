/*
 * A list cell that shows one player's character icon, with name, level and job widgets set in the
 * prefab. Initialize runs its text and job-icon setup steps in order, and LoadIconTask loads the
 * icon as a coroutine that its caller steps frame by frame.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Scene.UI;
using UnityEngine;
using System.Collections;
using Network.Api;

namespace Game.Scene.PartyOrganize
{
    using SystemAction = System.Action;

    public class PlayerCell : InteractionView
    {
        [SerializeField]
        UILabel _labelName;
        [SerializeField]
        UILabel _labelCharaName;
        [SerializeField]
        UILabel _labelLv;
        [SerializeField]
        AssetImage _charaIcon;

        [SerializeField]
        UISprite _jobIcon;

        string[] _jobIcons = new string[] { "ico_job_01", "ico_job_02", "ico_job_03", "ico_job_04", "ico_job_05" };

        /// <summary>
        /// True once the character icon reports that it has finished loading.
        /// </summary>
        public bool loaded
        {
            get { return _charaIcon.loaded; }
        }

        public void Initialize()
        {
            // The empty starting lambda lets the steps be chained with +=; invoking the delegate
            // then runs them in the order added.
            SystemAction action =
                () => { };
            action += InitText;
            action += InitJobIcon;

            action();
        }

        private void InitText()
        {
        }

        public IEnumerator LoadIconTask(System.Action<Texture> onFinish = null)
        {
            string assetName = "chara_icon";
            string name = "pic_chara_1";

            string defaultAssetName = "chara_icon";
            string defaultName = "pic_chara_1";
            // The same fixed asset and name are given as both the requested image and the
            // fallback.
            _charaIcon.Initialize(assetName, name, defaultAssetName, defaultName, onFinish);
            IEnumerator task = _charaIcon.Load();
            // Steps the icon's own loader by hand and yields each step, so whatever drives this
            // coroutine also drives the load, and this coroutine ends when the loader does.
            while (task.MoveNext())
            {
                yield return task.Current;
            }
        }

        private void InitJobIcon()
        {
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}
