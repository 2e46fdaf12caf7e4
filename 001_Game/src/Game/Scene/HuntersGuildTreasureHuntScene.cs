/*
 * A menu of five treasure-hunt quest categories. Each button is tied to one quest type and opens
 * the treasure quest scene with that type as its argument. OnLoad sets each button's badge and
 * enabled state from quest data, so they reflect the data at load time rather than at each
 * arrival. Prepare and arrive only run the container's transitions.
 */
using Master.Entity;
using Game.Model.Proxy;
using System.Collections;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
    public class HuntersGuildTreasureHuntScene : SceneObject
    {
        [SerializeField]
        private UI.ContentsView _container;
        [SerializeField]
        private InteractionView _enhanceButton;
        [SerializeField]
        private InteractionView _evolveButton;
        [SerializeField]
        private InteractionView _spiritButton;
        [SerializeField]
        private InteractionView _goldButton;
        [SerializeField]
        private InteractionView _materialButton;

        private UserQuestsProxy _userQuestsProxy;

        private void Start()
        {

        }

        #region SceneProcess

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            _container.PrepareTransition();

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            _userQuestsProxy = new UserQuestsProxy();
            // Each call captures its own type in the tap handler, so the five buttons stay
            // independent. Note that the gold button is paired with the GODS type.
            InitButton(_enhanceButton, QuestType.ENHANCE);
            InitButton(_evolveButton, QuestType.EVOLVE);
            InitButton(_spiritButton, QuestType.SPIRIT);
            InitButton(_goldButton, QuestType.GODS);
            InitButton(_materialButton, QuestType.MATERIAL);
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            UI.SceneTitleView.Hide();
            UI.SceneBackButtonView.SetBack(OnBack);
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);

            yield return _container.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            yield return _container.HideTransition();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }

        #endregion

        private void InitButton(InteractionView button, QuestType type)
        {
            button.tappedAction += (view) => { ShowQuestList(view, type); };
            
            // Expects a child named "Badge" under each button. The badge shows when the type has
            // an uncleared quest, and the button is disabled when the type has no quest at all.
            button.transform.Find("Badge").SetActive(UserQuestsProxy.HasNotClearQuest(type));
            button.GetComponent<ButtonTweener>().SetEnable(UserQuestsProxy.HasQuest(type));
        }

        private void ShowQuestList(InteractionView view, QuestType questType)
        {
            // The quest type is the target scene's only argument.
            SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("./HuntersGuildTreasureQuest", questType);
        }
    }
}
