/*
 * Shows and hides a panel that lists a battle's win and loss conditions. Show fills each label
 * from up to three flavor strings, waits for the given delay, then fades the panel in. Hide fades
 * the panel out and deactivates the object. Both are coroutines that finish only once their tween
 * stops playing.
 */
namespace Game.Scene.Battle
{
	using System.Collections;
	using UnityEngine;
	using DG.Tweening;
	using Engine.Platforms.Unity;
	using Game.Battle;

	public class BattleConditionView : MonoBehaviour
	{
		[SerializeField]
		private UIPanel _panel;
		[SerializeField]
		private UILabel _labelWin;
		[SerializeField]
		private UILabel _labelLose;
		

		public IEnumerator Show(BattleInitializeData battle_data, float delay = 0f, float duration = 0.5f)
		{
			// Alpha is zeroed before activation so the panel never appears at full opacity before
			// the fade starts.
			_panel.alpha = 0;
			this.gameObject.SetActive(true);

			_labelWin.text = string.Empty;

			if (string.IsNullOrEmpty(battle_data.cond.clearCondFlavor1) == false)
			{
				_labelWin.text += battle_data.cond.clearCondFlavor1;
			}
			if (string.IsNullOrEmpty(battle_data.cond.clearCondFlavor2) == false)
			{
				_labelWin.text += "\n" + battle_data.cond.clearCondFlavor2;
			}
			if (string.IsNullOrEmpty(battle_data.cond.clearCondFlavor3) == false)
			{
				_labelWin.text += "\n" + battle_data.cond.clearCondFlavor3;
			}

			_labelLose.text = string.Empty;

			if (string.IsNullOrEmpty(battle_data.cond.defeatCondFlavor1) == false)
			{
				_labelLose.text += battle_data.cond.defeatCondFlavor1;
			}
			if (string.IsNullOrEmpty(battle_data.cond.defeatCondFlavor2) == false)
			{
				_labelLose.text += "\n" + battle_data.cond.defeatCondFlavor2;
			}
			if (string.IsNullOrEmpty(battle_data.cond.defeatCondFlavor3) == false)
			{
				_labelLose.text += "\n" + battle_data.cond.defeatCondFlavor3;
			}

			yield return new SleepCoroutine(delay);

			// The tween drives panel alpha from 0 to 1 over duration seconds.
			var tween = DOTween.To((pNewValue) =>
			{
				_panel.alpha = pNewValue;

			}, 0, 1, duration);

			while (tween.IsPlaying())
			{
				yield return null;
			}
		}

		public IEnumerator Hide(float duration = 0.5f)
		{
			var tween = DOTween.To((pNewValue) =>
			{
				_panel.alpha = pNewValue;

			}, 1, 0, duration);

			while (tween.IsPlaying())
			{
				yield return null;
			}

			// Deactivation waits until the fade has finished.
			this.gameObject.SetActive(false);
		}
	}
}
