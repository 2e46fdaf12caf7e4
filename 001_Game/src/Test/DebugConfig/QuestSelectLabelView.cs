/*
 * A tappable row view whose only addition is a write-only text property that forwards to its
 * label.
 */
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Test.DebugConfig
{
	public class QuestSelectLabelView : InteractionView
	{
		[SerializeField]
		private UILabel _Label;
		public string text { set { this._Label.text = value; } }

		private void Awake()
		{
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void OnDestroy()
		{
		}
	}
}
