/*
 * Debug screen that lists the user's units in a scroll and lets one be picked. The picked unit's
 * level can be edited and its rarity switched among master units of the same variation; the change
 * is then sent through SyokikaManager and the list is rebuilt. Selection state lives in
 * _selectUnit, _afterLevel and _afterUnitId. ClearField resets these fields, a row tap seeds them,
 * and the level box and rarity popup edit them before OnSubmit sends them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Debugger;
using Engine.Platforms.Unity.NGUI;
using Game;
using Game.Model.Proxy;
using Game.Scene;
using Master;
using Master.Entity;
using Network.Api;
using SceneTree;
using UnityEngine;

namespace Test.DebugConfig
{
	public class CharacterSelectScene : SceneObject
	{
		[SerializeField]
		private GameObject _content;

		[SerializeField]
		private InteractionView _buttonExit;

		[SerializeField]
		private InteractionView _buttonSubmit;

		[SerializeField]
		private CachedListScroll _scroll;

		[SerializeField]
		private Transform _ancorLevel;
		[SerializeField]
		private Transform _ancorRarity;

		[SerializeField]
		UILabel _name;

		private ICachedListHandler<UserUnit> _handler;

		private TextBox textBoxLevel;

		[SerializeField]
		UIPopupList popupList;

		UserUnit _selectUnit;
		int _afterLevel;
		int _afterUnitId;

		private TaskExecutor _executor;

		/// <summary>
		/// Scene path taken from the first request argument. The exit button returns there, or to
		/// /Title when the path is null or empty.
		/// </summary>
		private string _prevPath = string.Empty;

		public CharacterSelectScene() : base()
		{
		}

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			this._prevPath = scene_request.args[0] as string;
			yield return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			this._content.gameObject.SetActive(true);
			this._buttonExit.tappedAction += (InteractionView obj) =>
			{

				if (string.IsNullOrEmpty(this._prevPath) == true)
				{
					SingletonBehaviour<SceneProcessor>.instance.Goto("/Title");
				}
				else {
					SingletonBehaviour<SceneProcessor>.instance.Goto(this._prevPath);
				}
			};

			this._buttonSubmit.tappedAction += (InteractionView obj) =>
			{
				OnSubmit();
			};

			// Created once and reused; ClearField below depends on it existing.
			if (null == this.textBoxLevel)
			{
				this.textBoxLevel = TextBox.Create("Level", this._ancorLevel);
			}

			EventDelegate.Add(this.popupList.onChange , OnChangeRarity);

			ClearField();

			yield return base.OnLoad(scene_request);
		}

		private void ClearField()
		{
			this._selectUnit = null;
			this._afterLevel = 0;
			this._afterUnitId = 0;
			this._name.text = "---";
			// Binds a no-op callback, so level edits made with no unit selected are discarded.
			this.textBoxLevel.Set<int>("レベル", this._afterLevel, val => { }, false);
			this.popupList.Clear();
			this.popupList.value = string.Empty;
		}

		private void OnChangeRarity()
		{
			Debug.Log("OnChangeRarity:" + this.popupList.value);
			// Skipped when the popup holds no items, as after ClearField. Otherwise a value such
			// as ★3 becomes 3, and the first variation with that rarity supplies the new unit id.
			// With no match, the unit id stays unchanged.
			if (this.popupList.items.Count > 0)
			{
				int afterRarity = System.Convert.ToInt32(this.popupList.value.Replace("★", string.Empty));

				Unit _unit = variations.Find((obj) => obj.rarity == afterRarity);
				if (_unit != null)
				{
					this._afterUnitId = _unit.id;
				}
			}
		}

		private void OnSubmit()
		{
			Debug.Log("submit");

			if (this._selectUnit != null)
			{
				this.textBoxLevel.OnTapAction();
				// Sends the unit's user_unit_id with the edited level and unit id. When the task
				// completes, UpdateView clears the form and rebuilds the list.
				StartCoroutine(SyokikaManager.instance.DebugUpdateUserUnitTask(this._selectUnit.user_unit_id, this._afterLevel, this._afterUnitId,
					() => {
						UpdateView();
					}));
			}

		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			yield return ScreenFade.instance.StartFade(false, 0.1f, null, Constants.depthGlobalMenu - 1);

			UpdateView();

			yield return base.OnArrive(scene_request);
		}

		private void UpdateView() {
			ClearField();

			// Copies the proxy's units into a fresh list for the scroll. Each row shows name, star
			// and rarity, for example Name★3.
			var source = new List<UserUnit>();
			foreach (var obj in UserDataProxy.instance.userUnits)
			{
				source.Add(obj);
			}
			this._handler = this._scroll.Initialize(source,
				(arg1, arg2) =>
				{
					arg1.GetComponentInChildren<UILabel>().text = arg2.unitMaster.name + "★" + arg2.unitMaster.rarity;
				},
				string.Empty
				).OnTapAction((arg1, arg2) =>
				{
					this._selectUnit = arg2;
					// Seeded with the unit's current values, so submitting without edits sends
					// those values unchanged.
					this._afterLevel = this._selectUnit.level;
					this._afterUnitId = this._selectUnit.unit_id;
					this._name.text = arg2.unitMaster.name + "★" + arg2.unitMaster.rarity;
					this.textBoxLevel.Set<int>("レベル", this._afterLevel, val => this._afterLevel = val, false);
					this.popupList.Clear();
					// Filled with every master unit sharing the selected unit's variation. The
					// popup then shows one ★ item per variation and selects the current rarity.
					variations = GetVariations(this._selectUnit);
					foreach(Unit variation in variations) {
						this.popupList.AddItem("★" + variation.rarity, variation.rarity);
					}
					this.popupList.value = "★" + this._selectUnit.unitMaster.rarity.ToString();
				});
		}

		/// <summary>
		/// Null until a row is tapped; OnChangeRarity searches it.
		/// </summary>
		private List<Unit> variations;

		List<Unit> GetVariations(UserUnit unit) {
			var ret = Master.Units.List.FindAll((obj) => obj.variation == unit.unitMaster.variation);
			return ret;
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			this._content.gameObject.SetActive(false);
			yield return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			yield return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			yield return base.OnAbort(e);
		}

		public override IEnumerator ShowTask(bool enable, float duration = 0)
		{
			yield return base.ShowTask(enable, duration);
		}

		public override void OnBack()
		{
			base.OnBack();
		}

		private void Start()
		{
		}

		private void Update()
		{
			if (this._executor != null)
			{
				this._executor.Execute();
			}
		}
	}
}
