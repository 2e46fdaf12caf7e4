/*
 * Plays the battle overlays: the start, win and lose banners, the skill name popup, and the
 * transition in and out for the dungeon title or battle condition. Each banner runs _PlayBefore
 * and then _PlayAfter on the same Animator. _PlayBefore fades the shared dark overlay to half
 * alpha and plays the state until it reaches a pause point. _PlayAfter optionally plays the state
 * to its end, then hides the banner and fades the overlay away. Awake hides every element, so
 * nothing shows until a coroutine is run.
 */
using System.Collections;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Battle;
using Game.Battle.Sound;
using UnityEngine;

namespace Game.Scene.Battle
{
	public class OnScreenNotify : MonoBehaviour
	{
		[SerializeField]
		private UITexture _fade;

		[SerializeField]
		private Animator _start;

		[SerializeField]
		private Animator _win;

		[SerializeField]
		private Animator _lose;

		[SerializeField]
		private UISprite _skillFrame;

		[SerializeField]
		private UILabel _skillName;

		[SerializeField]
		private BattleConditionView _condition;

		[SerializeField]
		private DungeonTitleView _dungeonTitle;

		private void HideAll()
		{
			_start.gameObject.SetActive(value: false);
			_win.gameObject.SetActive(value: false);
			_lose.gameObject.SetActive(value: false);
			_fade.enabled = false;
			_skillName.enabled = false;
			_skillFrame.enabled = false;
		}

		private void Awake()
		{
			HideAll();
		}

		/// <summary>
		/// The overlay reaches 0.5 alpha in 0.1s before the banner appears. The Animator is then
		/// frozen by setting its speed to 0 once the normalized time reaches pauseTime, which
		/// leaves the banner held on screen.
		/// </summary>
		private IEnumerator _PlayBefore(Animator anim, string stateName, float speed = 1f, float pauseTime = 1f)
		{
			Tweener tween = DOTween.To(delegate(float pNewValue)
			{
				_fade.enabled = true;
				_fade.alpha = pNewValue;
			}, 0f, 0.5f, 0.1f);
			while (tween.IsPlaying())
			{
				yield return null;
			}
			anim.gameObject.SetActive(value: true);
			anim.speed = speed;
			anim.Play(stateName, 0, 0f);
			while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < pauseTime)
			{
				yield return null;
			}
			anim.speed = 0f;
		}

		/// <summary>
		/// A null stateName skips replay and only hides the banner and the overlay. Otherwise the
		/// state restarts at resumeTime and runs until its normalized time reaches 1.
		/// </summary>
		private IEnumerator _PlayAfter(Animator anim, string stateName = null, float speed = 1f, float resumeTime = 1f)
		{
			if (stateName != null)
			{
				anim.Play(stateName, 0, resumeTime);
				anim.speed = speed;
				while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
				{
					// The speed is written again every frame while the state finishes, so the
					// value passed in stays in force.
					anim.speed = speed;
					yield return null;
				}
			}
			anim.gameObject.SetActive(value: false);
			Tweener tween = DOTween.To(delegate(float pNewValue)
			{
				_fade.alpha = pNewValue;
			}, 0.5f, 0f, 0.1f);
			while (tween.IsPlaying())
			{
				yield return null;
			}
			_fade.enabled = false;
		}

		/// <summary>
		/// Waits for the delay and plays the start sound effect. A dungeon battle shows the dungeon
		/// title and any other battle shows the condition view. The parallel task is stepped once
		/// per frame until its status leaves Execute.
		/// </summary>
		public IEnumerator ShowBattleTransitIn(float delay, BattleInitializeData battle_data)
		{
			yield return new SleepCoroutine(delay);
			Singleton<BattleSoundPlayer>.instance.PlaySE_BattleStart();
			ParallelExecutableTask tasks = new ParallelExecutableTask();
			if (battle_data.dungeonBattle != null)
			{
				tasks.AddTask(new CoroutineTask(_dungeonTitle.Show(battle_data)));
			}
			else
			{
				tasks.AddTask(new CoroutineTask(_condition.Show(battle_data)));
			}
			while (tasks.status == TaskStatus.Execute)
			{
				tasks.Execute();
				yield return null;
			}
		}

		public IEnumerator ShowBattleTransitOut(BattleInitializeData battle_data)
		{
			ParallelExecutableTask tasks = new ParallelExecutableTask();
			if (battle_data.dungeonBattle != null)
			{
				tasks.AddTask(new CoroutineTask(_dungeonTitle.Hide()));
			}
			else
			{
				tasks.AddTask(new CoroutineTask(_condition.Hide()));
			}
			while (tasks.status == TaskStatus.Execute)
			{
				tasks.Execute();
				yield return null;
			}
		}

		public IEnumerator ShowBattleStart()
		{
			// The banner runs at 4x speed until 75% of the state, then resumes from 75% at normal
			// speed.
			yield return _PlayBefore(_start, "tx_battle_start", 4f, 0.75f);
			yield return _PlayAfter(_start, "tx_battle_start", 1f, 0.75f);
		}

		public IEnumerator ShowWin()
		{
			Singleton<BattleSoundPlayer>.instance.PlaySE_Win();
			// The pause point of 1 holds the banner on its last frame. _PlayAfter without a state
			// only removes the banner.
			yield return _PlayBefore(_win, "tx_battle_win");
			yield return _PlayAfter(_win);
		}

		public IEnumerator ShowLose()
		{
			Singleton<BattleSoundPlayer>.instance.PlaySE_Lose();
			yield return _PlayBefore(_lose, "tx_battle_lose");
			yield return _PlayAfter(_lose);
		}

		/// <summary>
		/// The frame fades in over 0.25s and holds for 1s; the tween at 271 only counts time. It
		/// then fades out over 0.25s. The name label is switched on and off without fading. green
		/// picks the green frame sprite, and otherwise the red one is used.
		/// </summary>
		public IEnumerator ShowSkillName(string name, bool green)
		{
			_skillName.enabled = true;
			_skillName.text = name;
			_skillFrame.spriteName = ((!green) ? "frm_active_skill_red" : "frm_active_skill_green");
			_skillFrame.enabled = true;
			Tweener tween = DOTween.To(delegate(float pNewValue)
			{
				_skillFrame.alpha = pNewValue;
			}, 0f, 1f, 0.25f);
			while (tween.IsPlaying())
			{
				yield return null;
			}
			tween = DOTween.To(delegate
			{
			}, 1f, 0f, 1f);
			while (tween.IsPlaying())
			{
				yield return null;
			}
			tween = DOTween.To(delegate(float pNewValue)
			{
				_skillFrame.alpha = pNewValue;
			}, 1f, 0f, 0.25f);
			while (tween.IsPlaying())
			{
				yield return null;
			}
			_skillName.enabled = false;
			_skillFrame.enabled = false;
		}
	}
}
