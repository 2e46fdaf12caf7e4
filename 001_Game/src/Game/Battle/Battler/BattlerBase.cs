/*
 * Builds and drives one battle unit. The constructor turns the unit's proxy data into three active
 * skills and four auto-skill slots, where each slot holds the initial skill at index 0 followed by
 * hidden skills, and sets up Lua handles for an AI script and an optional behaviour script. Each
 * frame, Execute updates the controller, the skills and the unit's own task executor. UpdateAction
 * steps a coroutine that rebuilds buff and debuff lines whenever UpdateInfluenceIcon has flagged a
 * change. The turn hooks are coroutines that run auto skills and continuous states in a fixed
 * order, and DoActionByAI either fires a reserved charged skill or picks a gambit.
 * CreateCharacterController must run before anything that reads controller, pointer or
 * luaInterface, and Destroy releases the actor and marks the task ended.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Battle.Controller;
using Game.Battle.Controller.Gambit;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Game.Model.Proxy;
using Game.Quest;
using Game.Scene.Battle;
using Game.Script;
using Game.Studio;
using Game.Studio.Voice;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle.Battler
{
	/// <summary>
	/// Subclasses supply the capability flags and the property object. Implementing ITask lets a
	/// TaskExecutor call Execute each frame and read status.
	/// </summary>
	public abstract class BattlerBase : IBattler, ITask
	{
		public abstract bool hasAction { get; }
		public abstract bool canShowHPBar { get; }
		public abstract bool canUseActiveSkill { get; }
		public abstract bool canRecieveActiveSkill { get; }
		public abstract bool canRecieveAutoSkill { get; }
		public abstract bool isRelatedToDamageChallenge { get; }
		public abstract bool isRelatedToUnitRetireChallenge { get; }
		public abstract BattlerType type { get; }

		private bool _occupyCell = true;
		public virtual bool occupyCell
		{
			get
			{
				return _occupyCell;
			}
			set
			{
				_occupyCell = false;
			}
		}

		public bool canShowFooterAndTimeline { get; set; }

		public virtual bool canFindFromAI
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 影響バッファの現在影響のある者
		/// </summary>
		protected List<BattleInstance.CastedAutoSkillDescription> _recievedInstantStateAutoSkills;
		/// <summary>
		/// Holds the list that UpdateInfluenceIcon last got from GetInstantStateAutoSkillCasters.
		/// It is null until that method first runs, and the buff-line coroutine waits on that.
		/// </summary>
		public List<BattleInstance.CastedAutoSkillDescription> recievedInstantStateAutoSkills { get { return _recievedInstantStateAutoSkills; } }

		public virtual int priority
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Stays at its default value until Destroy sets it to End.
		/// </summary>
		private TaskStatus _status;
		public virtual TaskStatus status
		{
			get
			{
				return _status;
			}
		}

		/// <summary>
		/// Per-frame update: the controller first, then every non-null active and initial auto
		/// skill with the active camera, then the buff lines and revive tasks queued in _tasks.
		/// </summary>
		public virtual void Execute()
		{
			if (controller != null)
			{
				controller.Update();
			}

			var cam = CameraResourceFactory.instance.FetchActiveCamera().camera;
			foreach (var skill in activeSkills)
			{
				if (skill == null)
					continue;
				skill.OnUpdate(cam);
			}
			foreach (var skill in initialAutoSkills)
			{
				if (skill == null)
					continue;
				skill.OnUpdate(cam);
			}
			// Buff lines and revive animations are added to _tasks elsewhere in this class, so
			// they advance only while Execute keeps being called.
			_tasks.Execute();
		}

		/// <summary>
		/// Set by UpdateInfluenceIcon and cleared by the coroutine after one rebuild pass, so each
		/// change costs a single rebuild.
		/// </summary>
		private bool _needUpdateBuffLine;
		protected CoroutineTask _updateCastedSkillEffect;
		/// <summary>
		/// Keeps buflines in step with the received instant-state skills. It reuses lines that
		/// already exist, spawns lines for new descriptions and releases lines that no longer
		/// apply.
		/// </summary>
		private IEnumerator _UpdateCastedSkillEffect()
		{
			while (_recievedInstantStateAutoSkills == null)
			{
				yield return null;
			}
			var newList = new List<int>();
			var hasList = new List<int>();
			// Vertical offset for each newly spawned line. It starts at 1 and grows by one for
			// every line created over the coroutine's life.
			int count = 1;
			while (true)
			{
				if (!_needUpdateBuffLine)
				{
					yield return null;
					continue;
				}
				newList.Clear();
				hasList.Clear();
				for (int i = 0; i < _recievedInstantStateAutoSkills.Count; i++)
				{
					BattleInstance.CastedAutoSkillDescription desc = _recievedInstantStateAutoSkills[i];
					var skill = desc.battler.autoSkills[desc.autoSkillSlotIndex][desc.autoSkillIndex];

					// A non-negative result means a line for this caster, slot and index already
					// exists, so it is kept rather than spawned again.
					var index = buflines.At(desc);
					if (index >= 0)
					{
						hasList.Add(index);
					}
					else
					{
						BuffLine line = null;
						// Slot 1 spawns a buff line and slot 2 a debuff line. Descriptions from
						// other slots get no line and are not recorded, so they are neither kept
						// nor released.
						if (desc.autoSkillSlotIndex == 1)
						{
							line = BattleEffectController.instance.GenerateBuffLine(desc.battler, this, Vector3.up * count);
						}
						else if (desc.autoSkillSlotIndex == 2)
						{
							line = BattleEffectController.instance.GenerateDeBuffLine(desc.battler, this, Vector3.up * count);
						}
						if (line == null)
						{
							continue;
						}
						var data = new BuffLineData();
						data.desc = desc;
						data.skill = skill;
						data.line = line;
						// Registering the line with _tasks is what makes Execute drive it.
						_tasks.AddTask(line);
						buflines.Add(data);
						// The index is taken after Add, so it points at the element just appended.
						newList.Add(buflines.Count - 1);
						count += 1;
					}
				}
				// Builds the new list with kept lines first, then new ones. Example: buflines
				// [A,B,C], and B plus a new D are received. D is appended at index 3, so hasList
				// is [1] and newList is [3]. tmp becomes [B,D], and A and C are released.
				var tmp = new BuffLineDataContainer();
				foreach (var hasItem in hasList)
				{
					tmp.Add(buflines[hasItem]);
				}
				foreach (var newItem in newList)
				{
					tmp.Add(buflines[newItem]);
				}
				// Any index in neither list belongs to a description that is no longer received,
				// so its line is released before the container is swapped.
				for (int i = 0; i < buflines.Count; i++)
				{
					if (hasList.Contains(i))
						continue;
					if (newList.Contains(i))
						continue;
					buflines[i].line.Release();
				}
				buflines = tmp;
				_needUpdateBuffLine = false;
				yield return null;
			}
		}

		protected IBattler _parentBattler;
		protected Battle.Script.BattleLuaCore.LuaHandle _aiScriptHandle;
		protected Battle.Script.BattleLuaCore.LuaHandle _behaviourHandle;

		protected Battle.Controller.BattleCharacterController _controller;
		protected Battle.Script.BattlerLuaInterface _luaInterface;

		protected BattleUnitProxy _battleUnit;

		protected BattleActiveSkill[] _activeSkills;
		protected BattleAutoSkill[] _initialAutoSkills;
		protected List<BattleAutoSkill>[] _autoSkills;

		protected List<IBattler> _children = new List<IBattler>();

		protected TaskExecutor _tasks = new TaskExecutor();

		private UnitStatusCellData statusCache;
		/// <summary>
		/// Reads the unit proxy once. Skill objects and script handles are created here, but the
		/// controller and Lua interface wait for CreateCharacterController.
		/// </summary>
		public BattlerBase(BattleInstance bi, BattleUnitProxy bu, int placementIndex)
		{
			this.owner = bi;
			this.canShowFooterAndTimeline = true;
			this.placementIndex = placementIndex;
			this._battleUnit = bu;
			this.hpBarScale = 1.0f;
			// Fixed order: normal skill, then active skill 1, then active skill 2. Indices 0 to 2
			// are used by reservation and by ToStatusData.
			_activeSkills = new BattleActiveSkill[]{
				CreateActiveSkill(bi, _battleUnit.normalSkill),
				CreateActiveSkill(bi, _battleUnit.activeSkill1),
				CreateActiveSkill(bi, _battleUnit.activeSkill2),
			};

			// Entries are null when the master lookup fails, which is why loops over auto skills
			// skip nulls.
			_initialAutoSkills = new BattleAutoSkill[4];
			_initialAutoSkills[0] = CreateAutoSkill(bi, _battleUnit.autoSkillId1, 0);
			_initialAutoSkills[1] = CreateAutoSkill(bi, _battleUnit.autoSkillId2, 1);
			_initialAutoSkills[2] = CreateAutoSkill(bi, _battleUnit.autoSkillId3, 2);
			_initialAutoSkills[3] = CreateAutoSkill(bi, _battleUnit.autoSkillId4, 3);

			// Each slot list starts with its initial skill, which may be null, so index 0 always
			// means the initial skill and hidden skills start at index 1.
			_autoSkills = new List<BattleAutoSkill>[4];
			for (int i = 0; i < _autoSkills.Length; ++i)
			{
				_autoSkills[i] = new List<BattleAutoSkill>();
			}
			_autoSkills[0].Add(_initialAutoSkills[0]);
			_autoSkills[1].Add(_initialAutoSkills[1]);
			_autoSkills[2].Add(_initialAutoSkills[2]);
			_autoSkills[3].Add(_initialAutoSkills[3]);

			foreach (var hiddenSkillId in _battleUnit.hiddenAutoSkillIds1)
			{
				_autoSkills[0].Add(CreateAutoSkill(bi, hiddenSkillId, 0));
			}
			foreach (var hiddenSkillId in _battleUnit.hiddenAutoSkillIds2)
			{
				_autoSkills[1].Add(CreateAutoSkill(bi, hiddenSkillId, 1));
			}
			foreach (var hiddenSkillId in _battleUnit.hiddenAutoSkillIds3)
			{
				_autoSkills[2].Add(CreateAutoSkill(bi, hiddenSkillId, 2));
			}
			foreach (var hiddenSkillId in _battleUnit.hiddenAutoSkillIds4)
			{
				_autoSkills[3].Add(CreateAutoSkill(bi, hiddenSkillId, 3));
			}

			// SetupOnce AI LuaScript.

			if (!string.IsNullOrEmpty(_battleUnit.ai_script))
			{
				// An empty ai_script falls back to the script named "default", so this handle is
				// always set. The behaviour handle instead becomes LuaHandle.Null, which OnAppear
				// and DoActionByAI check with isNull before calling it.
				_aiScriptHandle = new Battle.Script.BattleLuaCore.LuaHandle("battle", _battleUnit.ai_script);
			}
			else
			{
				_aiScriptHandle = new Battle.Script.BattleLuaCore.LuaHandle("battle", "default");
			}

			// SetupOnce Behaviour LuaScript.

			if (!string.IsNullOrEmpty(_battleUnit.behaviour_script))
			{
				_behaviourHandle = new Battle.Script.BattleLuaCore.LuaHandle("ai_behaviour", _battleUnit.behaviour_script);
			}
			else
			{
				_behaviourHandle = Battle.Script.BattleLuaCore.LuaHandle.Null;
			}
		}

		/// <summary>
		/// Never returns null. A missing master skill gives an empty BattleActiveSkill, so code
		/// that walks activeSkills without a null check still works.
		/// </summary>
		private BattleActiveSkill CreateActiveSkill(BattleInstance bi, global::Master.Entity.UnitActiveSkill skill)
		{
			if (skill != null)
			{
				return new BattleActiveSkill(bi.lua, this, skill);
			}
			return new BattleActiveSkill(null, null, null);
		}

		/// <summary>
		/// Returns null when the id has no master auto skill.
		/// </summary>
		private BattleAutoSkill CreateAutoSkill(BattleInstance bi, int skillId, int index)
		{
			var autoSkill = UnitAutoSkillsMasterProxy.instance.GetAutoSkill(skillId);
			if (autoSkill != null)
			{
				return new BattleAutoSkill(bi.lua, this, autoSkill, index);
			}
			return null;
		}

		// ---------------------------------------
		// バトラーポインタ
		public BattlerPointer pointer { get; protected set; }


		// ---------------------------------------
		// 親関係

		/// <summary>
		/// 親がいるかどうか
		/// </summary>
		public bool hasParent { get { return parent != null; } }

		/// <summary>
		/// ドロップアイテムが何か
		/// </summary>
		public virtual BattlerDropItemType dropItemType
		{
			get
			{
				if (!_battleUnit.hasDropItem)
				{
					return BattlerDropItemType.NONE;
				}
				return	(owner.player.history.IsDropItemRare(_battleUnit.enemy_index)) ?
				       BattlerDropItemType.RARE : // いつかの敵のためにレアドロップアイテムが存在するので、レア
				       BattlerDropItemType.NORMAL;// まだ一度も倒していないためレア判定なし
			}
		}

		private bool _isTargeted;
		private GameObject _targetEffect;
		/// <summary>
		/// An effect is created or destroyed only when the value actually changes.
		/// </summary>
		public bool isTargeted
		{
			get
			{
				return _isTargeted;
			}
			set
			{
				if (_isTargeted != value)
				{
					_isTargeted = value;
					if (!_isTargeted && _targetEffect != null)
					{
						GameObject.Destroy(_targetEffect);
						_targetEffect = null;
					}
					else if (_isTargeted && _targetEffect == null)
					{
						// The footprint is an odd width centred on the cell: unitSize 1 gives 1, 2
						// gives 3, 3 gives 5.
						_targetEffect = BattleEffectController.instance.CreateTargetEffect(owner.mapInstance.CalculateMapIndexToPosition(controller.cellPos), (unitSize - 1) * 2 + 1);
					}
				}
			}
		}

		public void SetTargetEffectVisible(bool visible)
		{
			if (_targetEffect != null)
			{
				_targetEffect.SetActive(visible);
			}
		}

		/// <summary>
		/// Attaches this battler's actor under the parent's actor. It then swaps in a
		/// ChildBattlerController that has the same event handlers, hides the HP bar and stops
		/// occupying a cell.
		/// </summary>
		public void SetParent(IBattler battler, string nodeName)
		{
			_parentBattler = battler;
			_parentBattler.children.Add(this);

			Transform parentNode = null;
			if (!string.IsNullOrEmpty(nodeName))
			{
				// Searches the parent's actor hierarchy for a named node. If nodeName is empty or
				// the search finds nothing, the parent's root transform is used.
				parentNode = _parentBattler.controller.actor.gameObject.transform.FindChildRecursive(nodeName);
			}

			if (parentNode == null)
			{
				parentNode = _parentBattler.controller.actor.gameObject.transform;
			}

			controller.actor.gameObject.transform.ResetTo(parentNode);
			// The old controller is kept so that its cell position and direction can be copied
			// onto the new one.
			var oldController = _controller;
			_controller = new ChildBattlerController(owner, _parentBattler, this, _controller.actor);
			_controller.onChangeCellPos += OnChangeCell;
			_controller.onChangeCellPos += owner.OnChangeUnitCellPos;
			_controller.onChangeDirection += owner.OnChangeDirection;

			if (hpBar != null)
			{
				hpBar.SetActive(false);
				hpBar.targetIcon.SetDeactive();
			}

			occupyCell = false;

			// 最後にセルオブジェクトを更新
			controller.cellPos = oldController.cellPos;
			controller.SetActorDirection(oldController.currentDir);
			controller.SetVisible(false);
			owner.RefleshCellObject();
			// Destroyed only after its cell position and direction have been copied across.
			oldController.Destroy();
		}

		public BattleUnitProxy battleUnit { get { return _battleUnit; } }
		public BattleInstance owner { get; protected set; }
		public IBattler parent { get { return _parentBattler; } }
		public List<IBattler> children { get { return _children; } }
		public int placementIndex { get; protected set; }

		/// <summary>
		/// Reassigns the pointer on every call. The controller and Lua interface are created only
		/// if they are missing, so repeated calls don't add duplicate event handlers.
		/// </summary>
		public void CreateCharacterController(BattleInstance bi)
		{
			pointer = bi.BattlerToPointer(this);

			if (_controller == null)
			{
				_controller = new Battle.Controller.BattleCharacterController(bi, this);
				_controller.onChangeCellPos += OnChangeCell;
				_controller.onChangeCellPos += bi.OnChangeUnitCellPos;
				_controller.onChangeDirection += bi.OnChangeDirection;
			}
			if (_luaInterface == null)
			{
				_luaInterface = new Battle.Script.BattlerLuaInterface(this);
			}
		}

		public void ClearGambit()
		{
			property.gambitContainer.Clear();
		}
		public void AddGambit(string script, int point, int args)
		{
			property.gambitContainer.Add(this.owner, this, script, point, args);
		}
		/// <summary>
		/// Stores the index and grows the container array so that it is valid. Example: with 2
		/// containers and index 4, count is 2, the loop adds 3, the length becomes 5, and index 4
		/// exists.
		/// </summary>
		public void SwitchGambit(int index)
		{
			property.gmbtIdx = index;
			// The array is copied into a list, extended, and then replaced as a whole.
			var list = new List<Controller.Gambit.GambitContainer>(property.gambitContainers);
			if (list.Count <= index)
			{
				var count = index - list.Count;
				for (int i = 0; i <= count; ++i)
				{
					list.Add(new Controller.Gambit.GambitContainer());
				}
			}
			property.gambitContainers = list.ToArray();
		}

		public virtual Battle.Controller.BattleCharacterController controller { get { return _controller; } }
		public virtual Battle.Script.BattlerLuaInterface luaInterface { get { return _luaInterface; } }

		/// <summary>
		/// Battler Property
		/// </summary>
		public virtual BattlerProperty property
		{
			// The base returns null and ignores assignment. Every method here that reads property
			// depends on a subclass override.
			get
			{
				return null;
			}
			set
			{
			}
		}

		public void SetHPBar(IHPBar bar)
		{
			this.hpBar = bar;
		}

		/// <summary>
		/// Child battlers keep their HP bar hidden, so this setter does nothing for them.
		/// </summary>
		public bool hpBarVisible
		{
			set
			{
				if (this.parent != null)
					return;
				if (hpBar != null)
				{
					hpBar.SetActive(value);
				}
			}
		}

		public float hpBarScale { get; set; }

		/// <summary>
		/// Children return early, because their status comes from the parent.
		/// </summary>
		public void UpdateHPBar(bool immediate)
		{
			if (this.parent != null)
				return;
			var data = this.ToStatusData();
			if (this.hpBar != null)
			{
				this.hpBar.UpdateStatus(data, immediate);
			}
			// The footer status view is refreshed only while this battler is the scheduler's
			// current battler.
			if (owner.scheduler != null && owner.scheduler.currentBattler == this)
			{
				owner.player.battleMenu.footerView.unitStatusView.UpdateStatus(data, immediate);
			}
		}


		public virtual BattleActiveSkill[] activeSkills { get { return _activeSkills; } }
		public virtual Battle.Skill.BattleAutoSkill[] initialAutoSkills { get { return _initialAutoSkills; } }
		public virtual List<BattleAutoSkill>[] autoSkills { get { return _autoSkills; } }

		/// <summary>
		/// オブジェクトのカメラとの距離に応じたサイズ変化のために
		/// 最後に描画したレンジ情報を保持しておく
		/// </summary>
		public MapRangeRenderer autoSkillRangeRenderer { get; set; }

		public IBattler opponent { get; set; }

		public virtual string name { get { return _battleUnit.name; } }
		public virtual string modelName { get { return _battleUnit.modelName; } }
		public virtual string portraitAssetName { get { return _battleUnit.portraitAssetName; } }
		/// <summary>
		/// Size is taken from the unit's x footprint alone.
		/// </summary>
		public virtual int unitSize { get { return _battleUnit.unit.occupied_square_x; } }
		public virtual global::Master.Entity.Unit unit { get { return _battleUnit.unit; } }
		public virtual global::Master.UnitMoveTypes.MoveType moveType { get { return (global::Master.UnitMoveTypes.MoveType)_battleUnit.moveType.id; } }
		public virtual int selectedActiveSkillIndex { get; set; }

		public IRangeSource searchRange { get; set; }

		public IHPBar hpBar { get; set; }

		// AIで参照する必要があるかもしれないので保持
		public Texture smallIcon { get; set; }

		public Vector3 effectOffset { get; set; }

		// -------------------------
		// 声

		public VoicePlayer voicePlayer { get; set; }

		protected LuaFiber currentFiber { get; private set; }

		/// <summary>
		/// Assigning a name replaces the behaviour handle, so isNull becomes false even if the name
		/// is empty.
		/// </summary>
		public string behaviourName { get { return _behaviourHandle.scriptName; } set { _behaviourHandle = new Battle.Script.BattleLuaCore.LuaHandle("ai_behaviour", value); } }
		/// <summary>
		/// Runs the AI script's on_appear and, if a behaviour script exists, its init. It then runs
		/// auto skills for the OnAppear timing and refreshes the influence icons.
		/// </summary>
		public virtual IEnumerator OnAppear(BattleInstance bi)
		{
			bi.lua.Call(_aiScriptHandle, "on_appear", luaInterface);
			if (!_behaviourHandle.isNull)
			{
				bi.lua.Call(_behaviourHandle, "init", luaInterface);
			}

			yield return DoAutoSkills(bi, global::Master.UnitAutoSkillTimings.MethodId.OnAppear);

			OnChangeCell(this);
		}

		public virtual IEnumerator OnActionStart(BattleInstance bi)
		{
			// Picks the voice by HP ratio. At 0.75 or more the high-HP line plays, below 0.25 the
			// low-HP line, and otherwise the normal one: a ratio of 0.5 plays OnActionStart.
			if (luaInterface.hp_ratio >= 0.75f)
			{
				voicePlayer.OnActionStartHighHp();
			}
			else if (luaInterface.hp_ratio < 0.25f)
			{
				voicePlayer.OnActionStartLowHp();
			}
			else
			{
				voicePlayer.OnActionStart();
			}

			// 行動開始時のオートスキル
			yield return DoAutoSkills(bi, global::Master.UnitAutoSkillTimings.MethodId.OnActionStart);

			// 行動開始時の状態異常の効果
			yield return DoContinuousState(bi, BattlerState.MethodId.OnActionStart);

			OnChangeCell(this);

			// Auto skills and continuous states run before the property, controller and skill
			// start-of-action hooks, so their effects are in place first.
			property.OnActionStart();
			controller.OnActionStart();
			foreach (var skill in activeSkills)
			{
				skill.OnActionStart();
			}
		}

		/// <summary>
		/// Clears buff lines before a skill is used. They come back on the next flagged rebuild.
		/// </summary>
		public virtual IEnumerator OnBeforeUseSkill(BattleInstance bi)
		{
			ClearBuffLines();
			yield return null;
		}

		/// <summary>
		/// Order: end-of-action auto skills, continuous states, the debuff MP bonus, an icon
		/// refresh, clearing buff lines and temporary combat data, then the death animation if HP
		/// ran out during the action or from damage over time.
		/// </summary>
		public virtual IEnumerator OnActionEnd(BattleInstance bi)
		{
			yield return DoAutoSkills(bi, global::Master.UnitAutoSkillTimings.MethodId.OnActionEnd);
			yield return DoContinuousState(bi, BattlerState.MethodId.OnActionEnd);

			if (initialAutoSkills[2] != null)
			{
				// If the initial slot-2 auto skill currently has any target, the debuff-enemy MP
				// bonus is checked.
				var targets = initialAutoSkills[2].GetTargets(owner, this);
				if (targets.Count > 0)
				{
					property.CheckMPBonus(BattlerProperty.MPBonusTiming.DebuffEnemy);
				}
			}


			OnChangeCell(this);

			ClearBuffLines();

			// ターンを跨いで見る必要のない一時情報をクリア
			property.combatParameters.temp.Clear();

			// 行動or DOTで死亡したキャラクターをDEADにする
			if (property.isDead)
			{
				yield return bi.DeadAnim(new List<IBattler>() { this });
			}
		}

		/// <summary>
		/// Notifies the controller and each active skill, runs OnChangeUnit continuous states, then
		/// refreshes the HP bar because live-unit counts may have changed.
		/// </summary>
		public virtual IEnumerator OnChangeUnit(BattleInstance bi)
		{
			controller.OnChangeUnit();
			if (activeSkills != null)
			{
				foreach (var skill in activeSkills)
				{
					skill.OnChangeUnit();
				}
			}
			yield return DoContinuousState(bi, BattlerState.MethodId.OnChangeUnit);
			property.OnUnitChange();

			// 生存数が減ったりするので発想、再表示
			UpdateHPBar(false);

			yield break;
		}

		/// <summary>
		/// Subscribed to the controller's onChangeCellPos, so every cell change re-checks which
		/// auto skills affect this battler.
		/// </summary>
		private void OnChangeCell(IBattler source)
		{
			UpdateInfluenceIcon();
		}

		/// <summary>
		/// Walks every slot and every skill in it, hidden skills included. For each response it
		/// runs the command reflections, waits for the player's command task, then plays the
		/// auto-skill animation.
		/// </summary>
		public virtual IEnumerator DoAutoSkills(BattleInstance bi, global::Master.UnitAutoSkillTimings.MethodId methodId)
		{
			if (autoSkills != null)
			{
				foreach (var skills in autoSkills)
				{
					for (int i = 0; i < skills.Count; ++i)
					{
						var skill = skills[i];
						if (skill == null)
							continue;
						ActivityLogger.instance.Log(false, (IBattler)null, "オートスキル > " + skill.master.name);
						var response = skill.DoSkill(bi, this, methodId);
						if (response != null)
						{
							foreach (var exe in response.commandExecutables)
							{
								yield return exe.Reflection(bi);
							}
							yield return owner.player.WaitCommandTask();
							yield return owner.AutoSkillAnimationTask(response, skill);
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies each caster's instant-state auto skill to this battler. When actual is false,
		/// the caster's MP bonus check and the animation are skipped, but the command reflections
		/// and the wait still run.
		/// </summary>
		public virtual IEnumerator RecieveInstantStates(BattleInstance bi, bool actual)
		{
			if (!canRecieveAutoSkill)
				yield break;

			var casted = bi.GetInstantStateAutoSkillCasters(this);

			if (casted.Count > 0)
			{
				ActivityLogger.instance.Log(false, (IBattler)null, "オートスキル発動数 > " + casted.Count);
			}

			foreach (var desc in casted)
			{
				var casterBattler = desc.battler;

				var skill = casterBattler.autoSkills[desc.autoSkillSlotIndex][desc.autoSkillIndex];

				// Only the caster's initial slot-1 skill (index 0) triggers the buff-friend MP
				// bonus.
				if (actual && desc.autoSkillSlotIndex == 1 && desc.autoSkillIndex == 0)
				{
					casterBattler.property.CheckMPBonus(BattlerProperty.MPBonusTiming.BuffFriend);
				}
				var res = skill.DoSkillToTarget(bi, casterBattler, this, global::Master.UnitAutoSkillTimings.MethodId.OnInstant);
				if (res != null)
				{
					foreach (var exe in res.commandExecutables)
					{
						yield return exe.Reflection(bi);
					}
					yield return owner.player.WaitCommandTask();
					if (actual)
						yield return owner.AutoSkillAnimationTask(res, skill);
				}
			}
		}

		/// <summary>
		/// Runs one state and sleeps for the wait it returns. A result of 0 or less continues at
		/// once.
		/// </summary>
		IEnumerator _DoState(BattlerState state, BattlerState.MethodId method)
		{
			var wait = state.DoState(this, method);
			if (wait > 0)
			{
				yield return new SleepCoroutine(wait);
			}
		}
		/// <summary>
		/// States run one after another, then the player's command task is awaited, then the
		/// container's display coroutine runs.
		/// </summary>
		public virtual IEnumerator DoContinuousState(BattleInstance bi, BattlerState.MethodId method)
		{
			foreach (var state in property.continuousStateContainer.states)
			{
				yield return _DoState(state.state, method);
			}
			yield return bi.player.WaitCommandTask();
			yield return property.continuousStateContainer.Show();
		}

		/// <summary>
		/// Each pass first counts down a reserved skill, then runs the behaviour script's update
		/// functions, then either stays put when the sleep-gambit status is on or runs the gambit
		/// chosen by evaluate, extract and decide.
		/// </summary>
		public virtual IEnumerator DoActionByAI(BattleInstance bi, IBattleRpcFunction rpc)
		{
			while (true)
			{
				if (hasReservedActiveSkill)
				{
					// 予約されたスキルが発動する
					reservedSkillRemainingWaitTurn--;
					// Example: ReserveActiveSkill sets a wait of 2. The first pass drops it to 1
					// and carries on to the gambit. A later pass drops it to 0, clears the warning
					// area and sends the reserved skill.
					if (reservedSkillRemainingWaitTurn == 0)
					{
						owner.ClearWarningArea(bi.BattlerToPointer(this).battlerIndex);
						owner.visualizer.ShowWarning();
						var targets = bi.GetActiveSkillTargets(bi.scheduler.currentBattler, reservedSkillIndex);
						UnityEngine.Debug.Log("do reserved action => " + targets.Count + "");
						rpc.RpcSendRequest(BattlePlayer.RpcMethod.Skill, this, reservedSkillIndex);
						// The remaining wait is already 0 here, so clearing the index fully ends
						// the reservation.
						reservedSkillIndex = 0;
						yield break;
					}
				}

				if (!_behaviourHandle.isNull)
				{
					owner.lua.Call(_behaviourHandle, "update", luaInterface);
					yield return owner.CallBattleScriptFunction(_behaviourHandle, "update_c", luaInterface);
				}

				if (property.isStatusOn(BattlerProperty.BattlerStatus.Battler_SleepGambit))
				{
					// 特性の行動なしではなく、強制待機を選んだ
					rpc.RpcSendRequest(BattlePlayer.RpcMethod.Stay, this);

					yield break;
				}

				// Unlike the reserved-skill and sleep branches, this path does not end the
				// coroutine. It yields a frame and evaluates again on the next pass.
				var container = property.gambitContainer;
				var evaluated = GambitDecider.Evaluate(container);
				var extracted = GambitDecider.Extract(evaluated);
				var gambit = GambitDecider.Decide(extracted);
				ActivityLogger.instance.Log(false, this, gambit.ToString());

				// 決定されたギャンビットで行動する
				gambit.Execute(rpc);
				yield return null;
			}
		}

		/// <summary>
		/// These three hooks forward to the behaviour script's coroutine-style functions through
		/// CallBattleScriptFunction, with no isNull check.
		/// </summary>
		public IEnumerator OnUseSkill(int skill)
		{
			yield return owner.CallBattleScriptFunction(_behaviourHandle, "on_use_skill_c", luaInterface, skill);
		}

		public IEnumerator OnDamage()
		{
			yield return owner.CallBattleScriptFunction(_behaviourHandle, "on_damage_c", luaInterface);
		}

		public IEnumerator OnTurnChange()
		{
			yield return owner.CallBattleScriptFunction(_behaviourHandle, "on_turn_change_c", luaInterface);
		}

		/// <summary>
		/// Two descriptions match when they have the same caster reference, slot and skill index.
		/// </summary>
		private bool isContainSkillDesc(List<BattleInstance.CastedAutoSkillDescription> container, BattleInstance.CastedAutoSkillDescription desc)
		{
			for (int i = 0; i < container.Count; ++i)
			{
				var item = container[i];
				if (item.battler == desc.battler && item.autoSkillSlotIndex == desc.autoSkillSlotIndex && item.autoSkillIndex == desc.autoSkillIndex)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Normalises the difference between this battler's facing and the target's. isBack is true
		/// when it normalises to Up, isFront when it normalises to Down, and both are false in
		/// every other case.
		/// </summary>
		public void GetDirectionOfBattler(IBattler target, out bool isFront, out bool isBack)
		{
			var tgtDir = controller.currentDir;
			var refDir = BattleCharacterController.NormalizedDirection((int)tgtDir - (int)target.controller.currentDir);
			isBack = refDir == BattlerProperty.Direction.Up;
			isFront = refDir == BattlerProperty.Direction.Down;
		}

		/// <summary>
		/// 自分が現在影響を受けている補助オートスキルを調査する
		/// </summary>
		public virtual void UpdateInfluenceIcon()
		{
			// Returns before flagging a rebuild when there is no HP bar or the battler cannot
			// receive auto skills, so the buff lines stay as they are.
			if (hpBar == null)
			{
				return;
			}

			if (!canRecieveAutoSkill)
				return;

			_needUpdateBuffLine = true;

			// Compares the new casters with the previous list. newList gets entries that just
			// started to apply, and oldList gets entries that stopped. On the first call every
			// current entry counts as new.
			var instant = owner.GetInstantStateAutoSkillCasters(this);
			var newList = new List<BattleInstance.CastedAutoSkillDescription>();
			var oldList = new List<BattleInstance.CastedAutoSkillDescription>();
			if (_recievedInstantStateAutoSkills == null)
			{
				newList = instant;
			}
			else
			{
				for (int i = 0; i < instant.Count; ++i)
				{
					if (!isContainSkillDesc(_recievedInstantStateAutoSkills, instant[i]))
					{
						newList.Add(instant[i]);
					}
				}
				for (int i = 0; i < _recievedInstantStateAutoSkills.Count; ++i)
				{
					if (!isContainSkillDesc(instant, _recievedInstantStateAutoSkills[i]))
					{
						oldList.Add(_recievedInstantStateAutoSkills[i]);
					}
				}
			}
			// The stored list is replaced before the animations, so the coroutine and ToStatusData
			// see the new state.
			_recievedInstantStateAutoSkills = instant;

			// 1ターンスキップのやつは見た目を出さないので item1 判定は不要
			const float t = 0.0f;
			// Every animation gets the same zero delay.
			var delay = t;
			for (int i = 0; i < oldList.Count; i++)
			{
				var desc = oldList[i];
				var skill = desc.battler.autoSkills[desc.autoSkillSlotIndex][desc.autoSkillIndex];
				var masterSkill = skill.master;
				if (masterSkill.Icon == null)
				{
					continue;
				}
				// Only slots 1 and 2 animate, and the second argument is true for slot 2. Skills
				// without an icon are skipped.
				if (desc.autoSkillSlotIndex == 1 || desc.autoSkillSlotIndex == 2)
				{
					hpBar.ShowBuffAnim(false, desc.autoSkillSlotIndex == 2, delay, masterSkill.Icon.icon_name);
				}
			}

			for (int i = 0; i < newList.Count; i++)
			{
				var desc = newList[i];
				var skill = desc.battler.autoSkills[desc.autoSkillSlotIndex][desc.autoSkillIndex];
				var masterSkill = skill.master;
				if (masterSkill.Icon == null)
				{
					continue;
				}
				if (desc.autoSkillSlotIndex == 1 || desc.autoSkillSlotIndex == 2)
				{
					hpBar.ShowBuffAnim(true, desc.autoSkillSlotIndex == 2, delay, masterSkill.Icon.icon_name);
				}
			}
		}

		// 影響バッファラインのデータ
		class BuffLineData
		{
			/// <summary>
			/// Pairs a received description with its skill and spawned line, so the coroutine can
			/// match it again on the next pass and release it once it is gone.
			/// </summary>
			public BattleInstance.CastedAutoSkillDescription desc;
			public BattleAutoSkill skill;
			public BuffLine line;
		}
		class BuffLineDataContainer : List<BuffLineData>
		{
			/// <summary>
			/// Linear search on caster, slot and index. Returns the position of the first match, or
			/// -1.
			/// </summary>
			public int At(BattleInstance.CastedAutoSkillDescription desc)
			{
				var count = 0;
				foreach (var item in this)
				{
					if (item.desc.battler == desc.battler && item.desc.autoSkillSlotIndex == desc.autoSkillSlotIndex && item.desc.autoSkillIndex == desc.autoSkillIndex)
					{
						return count;
					}
					++count;
				}
				return -1;
			}
		}
		/// <summary>
		/// Owned by this battler. It is rebuilt by the coroutine and emptied by ClearBuffLines.
		/// </summary>
		BuffLineDataContainer buflines = new BuffLineDataContainer();

		/// <summary>
		/// Tears down the target effect, the skills, the actor and the buff lines, then reports End
		/// so the task can be dropped.
		/// </summary>
		public void Destroy(TaskExecutor executor)
		{
			if (_targetEffect != null)
			{
				GameObject.Destroy(_targetEffect);
				_targetEffect = null;
			}

			foreach (var skill in activeSkills)
			{
				skill.Destroy();
			}
			foreach (var skill in initialAutoSkills)
			{
				if (skill != null)
					skill.Destroy();
			}

			// The tilt is reset and applied with Execute before the actor is removed from the
			// executor and released.
			controller.actor.Tilt(0, 0);
			controller.actor.Execute();

			executor.RemoveTask(controller.actor);
			controller.SetVisible(false);
			controller.actor.gameObject.SetActive(true);
			controller.actor.Reset();
			// After release the controller's actor reference is cleared, so controller must not be
			// used to reach the actor again.
			ContentsManager.instance.Release(controller.actor);
			controller.actor = null;
			controller.Destroy();

			ClearBuffLines();

			_status = TaskStatus.End;
		}

		/// <summary>
		/// Destroys every line and empties the container. The next flagged rebuild in the coroutine
		/// starts from empty and spawns fresh lines.
		/// </summary>
		void ClearBuffLines()
		{
			foreach (var line in buflines)
			{
				line.line.Destroy();
			}
			buflines.Clear();
		}

		/// <summary>
		/// Children return the parent's data. Otherwise one cached UnitStatusCellData is filled and
		/// returned each time, so a caller holding it will see later updates.
		/// </summary>
		public virtual UnitStatusCellData ToStatusData()
		{
			if (hasParent)
			{
				return parent.ToStatusData();
			}
			if (statusCache == null)
			{
				statusCache = new UnitStatusCellData();
			}
			statusCache.battler = this;
			statusCache.hp = property.hp;
			statusCache.hpMax = property.maxHP;
			statusCache.mp = property.mp;
			statusCache.mpMax = property.maxMP;
			statusCache.isDead = property.isDead;
			statusCache.lv = property.level;
			// Live count and timeline position both come from the scheduler, so owner.scheduler
			// must exist here.
			statusCache.liveBattleUnitMax = owner.scheduler.timelineBattlerList.Count;
			statusCache.liveBattleUnitIndexOnSchedule = owner.scheduler.GetSchedulerTimelineBattlerIndex(owner.BattlerToPointer(this));
			statusCache.name = this.name;
			statusCache.rarity = unit.rarity;
			statusCache.mpCostRatio = property.combatParameters.magicPointUseRatio;

			statusCache.activeSkills[0] = activeSkills[0].master;
			statusCache.activeSkills[1] = activeSkills[1].master;
			statusCache.activeSkills[2] = activeSkills[2].master;
			statusCache.isSelected = (owner.player.selector.selectedBattler == this);

			statusCache.reservedActiveSkillIndex = this.selectedActiveSkillIndex;
			statusCache.roleIconName = _battleUnit.role_icon_name;
			statusCache.isPlayer = owner.player.isMyTeam(pointer);
			statusCache.smallIcon = smallIcon;

			statusCache.autoSkills[0] = _battleUnit.autoSkill1;
			statusCache.autoSkills[1] = _battleUnit.autoSkill2;
			statusCache.autoSkills[2] = _battleUnit.autoSkill3;
			statusCache.autoSkills[3] = _battleUnit.autoSkill4;

			statusCache.charaImageName = _battleUnit.portraitAssetName;

			var tmp = new List<UnitStatusCellData.RecievedAutoSkill>[4];
			tmp[0] = new List<UnitStatusCellData.RecievedAutoSkill>();
			tmp[1] = new List<UnitStatusCellData.RecievedAutoSkill>();
			tmp[2] = new List<UnitStatusCellData.RecievedAutoSkill>();
			tmp[3] = new List<UnitStatusCellData.RecievedAutoSkill>();
			if (_recievedInstantStateAutoSkills != null)
			{
				for (int i = 0; i < _recievedInstantStateAutoSkills.Count; i++)
				{
					var desc = _recievedInstantStateAutoSkills[i];
					// Only initial skills (index 0) are listed. Hidden skills from the same
					// casters are left out.
					if (desc.autoSkillIndex > 0)
						continue;
					var skill = desc.battler.autoSkills[desc.autoSkillSlotIndex][desc.autoSkillIndex];
					var masterSkill = skill.master;
					tmp[desc.autoSkillSlotIndex].Add(new global::Game.Scene.Battle.UnitStatusCellData.RecievedAutoSkill(desc.battler, masterSkill));
				}
			}
			statusCache.recievedAutoSkill1 = tmp[0].ToArray();
			statusCache.recievedAutoSkill2 = tmp[1].ToArray();
			statusCache.recievedAutoSkill3 = tmp[2].ToArray();
			statusCache.recievedAutoSkill4 = tmp[3].ToArray();

			var tmpCont = new List<BattlerStateContainer.State>();
			for (int i = 0; i < property.continuousStateContainer.states.Count; i++)
			{
				var state = property.continuousStateContainer.states[i];
				// Only states whose master has an icon are passed to the status display.
				if (state.state.master != null && state.state.master.Icon != null)
				{
					tmpCont.Add(state);
				}
			}
			statusCache.continuousStateList = tmpCont.ToArray();



			return statusCache;
		}

		/// <summary>
		/// Creates the buff-line coroutine on first use, then advances it one step per call.
		/// </summary>
		public void UpdateAction()
		{
			if (_updateCastedSkillEffect == null)
			{
				_updateCastedSkillEffect = new CoroutineTask(_UpdateCastedSkillEffect());
			}
			_updateCastedSkillEffect.Execute();
		}

		/// <summary>
		/// Resets the property and places the actor at cell (x,y), made visible. It queues the
		/// revive animation, refreshes the HP bar, re-applies every battler's cell position so
		/// placement stays consistent, and notifies the owner.
		/// </summary>
		public void Revive(int x, int y)
		{
			property.Reset();
			controller.UpdateCellPos(new IntVector2(x, y));
			controller.SetActorPosition(owner.mapInstance.CalculateMapIndexToPosition(controller.cellPos));
			controller.SetVisible(true);

			_tasks.AddTask(new CoroutineTask(controller.ReviveTask()));

			if (this.hpBar != null)
			{
				this.hpBar.UpdateStatus(this.ToStatusData(), false);
			}
			// 配置を更新
			owner.ForEachBattlers((battler, type, placement, battlerIndex) => {
				battler.controller.UpdateCellPos(battler.controller.cellPos);
			}, false);

			owner.onUnitRevive(pointer);
		}

		public  int reservedSkillIndex { get; protected set; }
		public  int reservedSkillRemainingWaitTurn { get; protected set; }
		/// <summary>
		/// Index 0 is the normal skill and means no reservation, so only active skills 1 and 2 can
		/// be reserved.
		/// </summary>
		public  bool hasReservedActiveSkill { get { return (reservedSkillIndex > 0); } }
		/// <summary>
		/// Returns true when the skill is reserved or a reservation is already charging. Returns
		/// false for a skill without a wait turn or one whose cost, scaled by magicPointUseRatio,
		/// exceeds current MP.
		/// </summary>
		public  bool ReserveActiveSkill(int skillIndex)
		{
			// While a reservation is charging, a new request is accepted but ignored.
			if (reservedSkillRemainingWaitTurn > 0)
			{
				// チャージ中だった
				UnityEngine.Debug.Log(name + " スキル発動待ち : " + reservedSkillRemainingWaitTurn);
				return true;
			}

			if (activeSkills[skillIndex].master.num_wait_turn <= 0)
			{
				// 予約対応外のスキルを予約しようとした
				return false;
			}

			if (activeSkills[skillIndex].GetMPCost(property.combatParameters.magicPointUseRatio) > property.mp)
			{
				// MP足りなかった
				return false;
			}

			UnityEngine.Debug.Log(name + " スキル予約:" + skillIndex);
			reservedSkillIndex = skillIndex;
			reservedSkillRemainingWaitTurn = activeSkills[skillIndex].master.num_wait_turn;

			// Marks the skill's range around the current cell as a warning area, keyed by battler
			// index, and shows it.
			owner.FillWarningArea(activeSkills[skillIndex].range, controller.cellPos, this.owner.BattlerToPointer(this).battlerIndex);
			owner.visualizer.ShowWarning();
			return true;
		}

		/// <summary>
		/// Clears both reservation values and removes this battler's warning area. It does nothing
		/// when there is no reservation.
		/// </summary>
		public void CancelReservedActiveSkill(BattleInstance bi)
		{
			if (hasReservedActiveSkill)
			{
				reservedSkillIndex = 0;
				reservedSkillRemainingWaitTurn = 0;

				owner.ClearWarningArea(bi.BattlerToPointer(this).battlerIndex);
				owner.visualizer.ShowWarning();
			}
		}
	}
}
