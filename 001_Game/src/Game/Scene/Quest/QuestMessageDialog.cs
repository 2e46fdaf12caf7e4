/*
 * Creates a notify dialog from one of two prefabs and wires its button to OnSubmit, optionally
 * setting the title and body text first. Each Init call adds another OnSubmit handler, so call it
 * once per dialog.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.UI;
using Master.Entity;

namespace Game.Scene.Quest
{
    public class QuestMessageDialog : NotifyDialogView
    {
        public static QuestMessageDialog Create()
        {
            return PrefabInstantiate.Create<QuestMessageDialog>("Scene/Quest/QuestMessageDialog");
        }

        public static QuestMessageDialog CreateHunterRankShortDialog()
        {
            return PrefabInstantiate.Create<QuestMessageDialog>("Scene/Quest/QuestHunterRankShortDialog");
        }

        public void Init()
		{
			_button.tappedAction += OnSubmit;
		}

		public void Init(string title, string body)
		{
			_title.text = title;
			_body.text = body;
			_button.tappedAction += OnSubmit;
		}
    }
}
