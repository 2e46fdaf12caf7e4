/*
 * Displays one area spot on the area map. UpdateData binds a UserAreaSpotProxy, starts loading its
 * icon, and sets the next, hunter-task and badge markers and the name label from it. SetFilter and
 * SetHunterTaskBadge later adjust the icon for the active quest filter, and SetFilter relies on
 * the proxy that UpdateData stored. ShowTransition and Open wait for the icon load that UpdateData
 * started before popping the icon in. Open also plays two counter-rotating light flashes on the
 * light widgets, which Start keeps hidden otherwise.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;

namespace Game.Scene.Area
{
	public class AreaSpotIcon : ContentsView
	{
		[SerializeField]
		private AssetImage _icon = null;
		[SerializeField]
		private UISprite _wanted = null;
		[SerializeField]
		private UISprite _badge = null;
		[SerializeField]
		private UISprite _new = null;
		[SerializeField]
		private UISprite _next = null;
		[SerializeField]
		private UISprite _hunterTask = null;
		[SerializeField]
		private UIWidget _light = null;
		[SerializeField]
		private UIWidget _light2 = null;
		[SerializeField]
		private UILabel _count = null;
		[SerializeField]
		private UILabel _name = null;
		[SerializeField]
		private Texture2D _dummyIcon = null;

		/// <summary>
		/// Set by UpdateData; SetFilter dereferences it, so UpdateData must run first.
		/// </summary>
		private UserAreaSpotProxy _areaSpotProxy = null;

		public UserAreaSpotProxy areaSpotProxy { get { return _areaSpotProxy; } }

		private void Start()
		{
			_light.SetActive(false);
			_light2.SetActive(false);
		}

		public void UpdateData(UserAreaSpotProxy areaSpotProxy)
		{
			_areaSpotProxy = areaSpotProxy;
			// On a successful load the texture is resized to the image's native size. The failure
			// callback substitutes _dummyIcon and re-enables the texture before resizing it.
			_icon.Initialize(areaSpotProxy.areaSpot.iconAssetBundleName, areaSpotProxy.areaSpot.iconAssetName, string.Empty, string.Empty, (texture) =>
			{
				_icon.texture.MakePixelPerfect();
			}, () =>
			{
				_icon.texture.enabled = true;
				_icon.texture.mainTexture = _dummyIcon;
				_icon.texture.MakePixelPerfect();
			});
			StartCoroutine(_icon.Load());
			_next.SetActive(areaSpotProxy.isNext);
			_hunterTask.SetActive(areaSpotProxy.hasHunterTaskQuest);
			_badge.SetActive(_areaSpotProxy.HasNotClearQuest());
			_name.text = areaSpotProxy.areaSpot.flavor;
		}

		/// <summary>
		/// Enables the icon's ButtonTweener when the spot has any quest of the given types, or when
		/// the predicate accepts the spot on its own, for example a guild spot under the hunter
		/// task filter whatever its quest list. The result drives the tweener, not the _badge
		/// sprite.
		/// </summary>
		public void SetFilter(Master.Entity.QuestType[] filters, Predicate<UserAreaSpotProxy> areaspot_show_predicate)
		{
			var userQuestProxyList = _areaSpotProxy.GetUserQuestProxyList(filters);
			var badgeActive = false;
			if (!userQuestProxyList.IsNullOrEmpty()) badgeActive = true;
			if (areaspot_show_predicate(_areaSpotProxy)) badgeActive = true;
			GetComponent<ButtonTweener>().SetEnable(badgeActive);
		}

		public void SetHunterTaskBadge(bool active)
		{
			_hunterTask.SetActive(active);
		}
		
		public override void Show()
		{
			alpha = 1f;
		}

		public override IEnumerator ShowTransition(Action onfinish = null)
		{
			// Blocks until the load started by UpdateData finishes, so the pop-in never shows an
			// empty texture. The icon then scales from half size to full over 0.2 s with an
			// overshooting ease.
			yield return new WaitUntil(() => _icon.loaded);
			alpha = 1f;
			transform.localScale = Vector3.one * 0.5f;
			transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(() => {
			});
		}

		public IEnumerator Open()
		{
			yield return new WaitUntil(() => _icon.loaded);
			alpha = 1f;
			transform.localScale = Vector3.one * 0.5f;
			transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(() => {
			});
			// A repeated Open restarts cleanly: running tweens on each light are killed and its
			// alpha, scale and rotation are reset, because the previous fade left each light at
			// alpha 0.
			_light.DOKill();
			_light.alpha = 1f;
			_light.SetActive(true);
			_light.transform.localScale = Vector3.zero;
			_light.transform.localEulerAngles = Vector3.zero;
			_light2.DOKill();
			_light2.alpha = 1f;
			_light2.SetActive(true);
			_light2.transform.localScale = Vector3.zero;
			_light2.transform.localEulerAngles = Vector3.zero;
			// Light 1 timeline: it grows to 1.1 in 0.25 s, shrinks to 0.8 by 2.25 s, spins one
			// full turn over 5 s, and fades out between 1.5 s and 1.75 s. Completing the fade
			// hides the light and kills the sequence, which cuts the remaining scale and spin
			// short.
			var s1 = DOTween.Sequence();
			s1.Join(_light.transform.DOScale(Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutQuad));
			s1.Append(_light.transform.DOScale(Vector3.one * 0.8f, 2f).SetEase(Ease.Linear));
			s1.Insert(0f, _light.transform.DOLocalRotate(new Vector3(0, 0, 360f), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
			s1.Insert(1.5f, DOTween.ToAlpha(() => _light.color, color => { _light.color = color; }, 0f, 0.25f).OnComplete(() =>
			{
				_light.SetActive(false);
				s1.Kill();
			}));
			// Light 2 mirrors light 1 with the scale targets swapped (0.8 then 1.1) and the spin
			// reversed, so the two overlays counter-rotate.
			var s2 = DOTween.Sequence();
			s2.Join(_light2.transform.DOScale(Vector3.one * 0.8f, 0.25f).SetEase(Ease.OutQuad));
			s2.Append(_light2.transform.DOScale(Vector3.one * 1.1f, 2f).SetEase(Ease.Linear));
			s2.Insert(0f, _light2.transform.DOLocalRotate(new Vector3(0, 0, -360f), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
			s2.Insert(1.5f, DOTween.ToAlpha(() => _light2.color, color => { _light2.color = color; }, 0f, 0.25f).OnComplete(() =>
			{
				_light2.SetActive(false);
				s2.Kill();
			}));
		}
	}
}
