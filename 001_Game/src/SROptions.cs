/*
 * Backs a debug options panel. Each public property or method is labelled with Category and
 * DisplayName and acts as one entry. Action methods mostly start server-side debug coroutines on
 * the Test.SyokikaManager singleton through DebugInstance.StartTask, and many are gated by
 * IsSignIn. Input properties only store IDs, counts and levels; the matching Add or Apply method
 * reads them later, so a value must be set before its button is pressed. Some setters also look up
 * master data to fill a read-only name field. Other members pass straight through to static flags
 * on game classes or to Prefs keys, and all panel state lives on the one instance exposed by
 * Current.
 */
using System;
using System.ComponentModel;
using Engine.Common;
using Engine.Platforms.Unity;
using Game;

public class SROptions {
	/// <summary>
	/// Raised by OnPropertyChanged with the sender and a member name so a listening panel can
	/// refresh that entry; it is null until something subscribes.
	/// </summary>
	public event SROptionsPropertyChanged PropertyChanged; 
	/// <summary>
	/// Created eagerly and returned by Current, so every caller of Current shares the same input
	/// fields; the constructor stays public, and any other instance would keep its own separate
	/// state.
	/// </summary>
	private static readonly SROptions _current = new SROptions();

	/// <summary>
	/// Checks the event for subscribers first, because invoking a null event would throw when
	/// nothing is listening yet.
	/// </summary>
	public void OnPropertyChanged(string propertyName) {
		if (PropertyChanged != null) {
			PropertyChanged(this, propertyName);
		}
	}

	public SROptions() {
	}

	public static SROptions Current {
		get {
			return _current;
		}
	}

	/// <summary>
	/// Within this class, DisplayName binds to the nested DisplayNameAttribute declared at the
	/// bottom rather than the System.ComponentModel one, because C# finds nested types before
	/// imported namespaces; Category still comes from System.ComponentModel.
	/// </summary>
	[Category("Debug")]
	[DisplayName("デバッグメニュー表示")]
	public void ShowDebugMenu() {
		// The debug panel is hidden before the engine's own debugger is shown, so only one debug
		// overlay is visible at a time.
		SRDebugger.Services.IDebugService debugService =  SRF.Service.SRServiceManager.GetService<SRDebugger.Services.IDebugService>();
		debugService.HideDebugPanel();
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.Show();
	}

	[Category("Game")]
	[DisplayName("エンドポイント選択")]
	public void ServerSelect() {
		SRDebugger.Services.IDebugService debugService =  SRF.Service.SRServiceManager.GetService<SRDebugger.Services.IDebugService>();
		debugService.HideDebugPanel();
		// Additive loading keeps the current scene alive underneath the "Debug" scene instead of
		// replacing it.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Debug", UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}

	[Category("Debug")]
	[DisplayName("ログ送信")]
	public void SendDebugLog() {
		SingletonBehaviour<Test.DebugConfig.LoggerTest>.instance.SendDebugLog();
	}

	[Category("Debug")]
	[DisplayName("アセットURL")]
	public void GetAssetsUrlGetResponse() {
		// Without a signed-in user there is nothing to query, so the button silently does nothing.
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.GetAssetsUrl());
		}
	}

	[Category("Debug")]
	[DisplayName("アプリ名")]
	public string productName {
		get {
			return UnityEngine.Application.productName;
		}
	}

	[Category("Debug")]
	[DisplayName("マスターのバージョン")]
	public string masterVersion {
		get {
			// Returns an empty string both when no user is signed in and when the Prefs key is
			// missing, so the two cases look the same on the panel.
			string ret = string.Empty;
			if (IsSignIn()) {
				ret = Engine.Platforms.Unity.Prefs.Get("master_version", string.Empty);
			}
			return ret;
		}
	}

	[Category("Debug")]
	[DisplayName("アセットのバージョン")]
	public string assetVersion {
		get {
			string ret = string.Empty;
			if (IsSignIn()) {
				ret = Engine.Platforms.Unity.Prefs.Get("asset_version", string.Empty);
			}
			return ret;
		}
	}

	[Category("クエスト")]
	[DisplayName("クエスト全オープン")]
	public void OpenAllQuests() {
		// Unlike most entries, this one has no IsSignIn check, so the task is started whatever the
		// session state.
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugOpenQuestsTask());
	}

	[Category("クエスト")]
	[DisplayName("クエスト選択")]
	public void QuestSelect() {
		if (IsSignIn()) {
			// Sets the static skip flag directly; the TutorialSkip property below reads its own
			// backing field, so it will not show this change.
			Game.Scene.InitialLoadScene.tutorialSkip = true;
			// Header and footer are hidden before the jump because the debug scene is shown
			// without them.
			SingletonBehaviour<Game.Scene.HeaderView>.instance.SetActive(false);
			SingletonBehaviour<Game.Scene.FooterView>.instance.SetActive(false);
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Debug/QuestSelect");
		}
	}

	[Category("ユニット：追加")]
	[DisplayName("ユニット★１全追加")]
	public void AddUnits1() {
		if (IsSignIn()) {
			// Rarity is chosen by position in Master.UnitRarities.List, not by ID: index 0 here,
			// and up to index 4 for the ★5 entries. A list with fewer than five entries therefore
			// makes the higher buttons throw ArgumentOutOfRangeException.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddCharacterTask(Master.UnitRarities.List[0].id, 0));
		}
	}

	[Category("ユニット：追加")]
	[DisplayName("ユニット★２全追加")]
	public void AddUnits2() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddCharacterTask(Master.UnitRarities.List[1].id, 0));
		}
	}

	[Category("ユニット：追加")]
	[DisplayName("ユニット★３全追加")]
	public void AddUnits3() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddCharacterTask(Master.UnitRarities.List[2].id, 0));
		}
	}

	[Category("ユニット：追加")]
	[DisplayName("ユニット★４全追加")]
	public void AddUnits4() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddCharacterTask(Master.UnitRarities.List[3].id, 0));
		}
	}

	[Category("ユニット：追加")]
	[DisplayName("ユニット★５全追加")]
	public void AddUnits5() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddCharacterTask(Master.UnitRarities.List[4].id, 0));
		}
	}

	[Category("ユニット：追加")]
	[DisplayName("ユニット★５【第一覚醒】全追加")]
	public void AddUnits5_sub1() {
		if (IsSignIn()) {
			// Same rarity index as AddUnits5, but passes 1 instead of 0 as the second argument;
			// that argument is the only difference between the two entries.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddCharacterTask(Master.UnitRarities.List[4].id, 1));
		}
	}

	[Category("ユニット：追加")]
	[DisplayName("エネミー全追加")]
	public void AddAllEnemies() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddAllEnemiesTask());
		}
	}

	[Category("ユニット：Lv")]
	[DisplayName("全員LvMax")]
	public void UpdateUnitLvMax() {
		if (IsSignIn()) {
			// Both level buttons share one task; true selects the max-level branch and false the
			// level-1 branch.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitLvTask(true));
		}
	}

	[Category("ユニット：Lv")]
	[DisplayName("全員Lv1")]
	public void UpdateUnitLvMin() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitLvTask(false));
		}
	}

	[Category("ユニット：★")]
	[DisplayName("全員★１")]
	public void UpdateUnitRare1() {
		if (IsSignIn()) {
			// Mirrors the AddUnits buttons: the list position picks the rarity and the second
			// argument is 0, or 1 for the sub1 variant.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitRareTask(Master.UnitRarities.List[0].id, 0));
		}
	}

	[Category("ユニット：★")]
	[DisplayName("全員★２")]
	public void UpdateUnitRare2() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitRareTask(Master.UnitRarities.List[1].id, 0));
		}
	}

	[Category("ユニット：★")]
	[DisplayName("全員★３")]
	public void UpdateUnitRare3() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitRareTask(Master.UnitRarities.List[2].id, 0));
		}
	}

	[Category("ユニット：★")]
	[DisplayName("全員★４")]
	public void UpdateUnitRare4() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitRareTask(Master.UnitRarities.List[3].id, 0));
		}
	}

	[Category("ユニット：★")]
	[DisplayName("全員★５")]
	public void UpdateUnitRare5() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitRareTask(Master.UnitRarities.List[4].id, 0));
		}
	}

	[Category("ユニット：★")]
	[DisplayName("全員★５【第一覚醒】")]
	public void UpdateUnitRare5_sub1() {
		if (IsSignIn()) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateUnitRareTask(Master.UnitRarities.List[4].id, 1));
		}
	}

	/// <summary>
	/// Holds the typed unit ID; it is only acted on when AddUnit runs.
	/// </summary>
	private int _UnitId;
	/// <summary>
	/// Built from master data when a valid UnitId is set and cleared otherwise; AddUnit refuses to
	/// run while it is null.
	/// </summary>
	private Game.Model.Proxy.UserCharacterProxy _proxy;
	[Category("ユニット")]
	[DisplayName("ユニットID")]
	public int UnitId {
		get {
			return this._UnitId;
		}
		set {
			// The reference name and proxy are reset before the lookup, so an ID of zero, a
			// negative ID or an unknown ID leaves RefName at "---" and no proxy.
			this._UnitId = value;
			this._RefName = "---";
			Master.Entity.Unit data = null;
            _proxy = null;
			if ( 0 < _UnitId ) {
				// The change is only announced for positive IDs; setting 0 clears the state
				// without notifying listeners.
				OnValueChanged("UnitId", value);
                Master.Units.Dictionary.TryGetValue(_UnitId, out data);
                if ( data != null )
                {
					// For example, a unit named "Foo" with rarity 3 is shown as "Foo★3".
					this._RefName = string.Format("{0}★{1}", data.name, data.rarity);
                    // The proxy takes the level that is current at this moment; a later UnitLv
                    // change is applied when AddUnit calls Upgrade, not here.
                    _proxy = new Game.Model.Proxy.UserCharacterProxy(data, _UnitLv);
                }
			}
		}
	}

	private int _UnitLv = 1;
	[Category("ユニット")]
	[DisplayName("ユニットレベル")]
	[NumberRange(1, 50)]
	public int UnitLv {
		get {
			return this._UnitLv;
		}
		set {
			// Listeners are notified before the field changes, so a handler that reads UnitLv
			// synchronously still sees the old value.
			OnValueChanged("UnitLv", value);
			this._UnitLv = value;
		}
	}

	private string _RefName = "---";
	[Category("ユニット")]
	[DisplayName("参照名")]
	public string RefName {
		get {
			return _RefName;
		}
	}

	[Category("ユニット")]
	[DisplayName("ユニット追加")]
	public void AddUnit() {
		// The "AddUnit" name is raised as is, although no property carries that name.
		OnValueChanged("AddUnit", _UnitId);
		if ( 0 < _UnitId && this._proxy != null ) {
			// Upgrade is called with the current level before exp is read, so the exp sent matches
			// a level chosen after UnitId was set.
			this._proxy.Upgrade( this._UnitLv, 0 );
			// Sends the ID, the level and the exp taken from the proxy together in one task.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddCharacterTask(_UnitId, _UnitLv, _proxy.exp));
		}
	}

	[Category("ユニット")]
	[DisplayName("ユニットスペック操作")]
	public void UnitUpdate() {
		if (IsSignIn()) {
			Game.Scene.InitialLoadScene.tutorialSkip = true;
			SingletonBehaviour<Game.Scene.HeaderView>.instance.SetActive(false);
			SingletonBehaviour<Game.Scene.FooterView>.instance.SetActive(false);
			// The path of the scene shown when the button is pressed is passed as the only scene
			// argument.
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Debug/CharacterSelect", new object[]{SingletonBehaviour<SceneTree.SceneProcessor>.instance.currentScenePath});
		}
	}

	[Category("アイテム")]
	[DisplayName("アイテム全追加")]
	public void AddAllItems() {
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.AddAllItemsTask());
	}

	private int _ItemId;
	[Category("アイテム")]
	[DisplayName("アイテムID")]
	public int ItemId {
		get {
			return _ItemId;
		}
		set {
			// As with UnitLv, listeners are told before the field is updated.
			OnValueChanged("ItemId", value);
			_ItemId = value;
			this._ItemName = "---";
			if (0 < _ItemId){
				// Only positive IDs are looked up; an unknown ID leaves the name at "---", and
				// AddItem will still send it.
				Master.Items.Dictionary.TryGetValue(_ItemId, out Master.Entity.Item item);
				if (item != null) {
					this._ItemName = item.name;
				}
			}
		}
	}

	private int _Num = 1;
	[Category("アイテム")]
	[DisplayName("個数")]
	[NumberRange(1, 99)]
	public int Num {
		get {
			return _Num;
		}
		set {
			_Num = value;
		}
	}

	string _ItemName = "---";
	[Category("アイテム")]
	[DisplayName("アイテム名")]
	public string ItemName {
		get {
			return _ItemName;
		}
	}

	[Category("アイテム")]
	[DisplayName("アイテム追加")]
	public void AddItem() {
		OnValueChanged("AddItem", _ItemId);
		// Both the ID and the count must be positive. The count defaults to 1, and NumberRange
		// caps nothing at runtime.
		if (0 < _ItemId && 0 < _Num) {
			// The single ID is wrapped in a one-element array, presumably for an API that takes a
			// batch of IDs.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.SetItems(new int[]{_ItemId}, _Num));
		}
	}

	[Category("装備")]
	[DisplayName("装備全追加")]
	public void AddAllEquips() {
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.AddAllEquipsTask());
	}

	private int _EquipId;
	[Category("装備")]
	[DisplayName("装備ID")]
	public int EquipId {
		get {
			return _EquipId;
		}
		set {
			OnValueChanged("EquipId", value);
			_EquipId = value;
			// The proxy is cleared first, so a non-positive ID leaves EquipName showing "--".
			_equip = null;
			if (0 < _EquipId){
				// A valid ID rebuilds the proxy and resets EquipLevel to 1. The IsEquipMaxLevel
				// flag is left unchanged and is not re-applied to the new proxy.
				_equip = Game.Model.Proxy.EquipmentProxy.CreateByEquipment(_EquipId, 1, 0);
                _EquipLevel = 1;
			}
		}
	}

	private int _EquipNum = 1;
	[Category("装備")]
	[DisplayName("個数")]
	[NumberRange(1, 99)]
	public int EquipNum {
		get {
			return _EquipNum;
		}
		set {
			_EquipNum = value;
		}
	}

	/// <summary>
	/// Used only to show a name and supply level bounds; AddEquip sends IDs and numbers, never this
	/// object.
	/// </summary>
	Game.Model.Proxy.EquipmentProxy _equip;
	[Category("装備")]
	[DisplayName("装備名称")]
	public string EquipName {
		get {
			// Uses "--" as the placeholder, while the unit and item fields use "---".
			string ret = "--";
			if (_equip != null) {
				ret = _equip.name;
			}
			return ret;
		}
	}

	private int _EquipLevel = 1;
	[Category("装備")]
	[DisplayName("レベル")]
	public int EquipLevel {
		get {
			return _EquipLevel;
		}
		set {
			_EquipLevel = value;
		}
	}

	bool _IsEquipMaxLevel;
	[Category("装備")]
	[DisplayName("最大レベル")]
	public bool IsEquipMaxLevel {
		get {
			return _IsEquipMaxLevel;
		}
		// With no proxy, only the flag is stored and EquipLevel stays as it is. With a proxy, true
		// copies maxLevel and false copies the proxy's own level. "EquipLevel" is then raised so
		// the panel re-reads that entry.
		set {
			_IsEquipMaxLevel = value;
            if ( _equip != null )
            {
                if (_IsEquipMaxLevel)
                {
                    _EquipLevel = _equip.maxLevel;
                } 
                else
                {
                    _EquipLevel = _equip.level;
                }
                OnValueChanged("EquipLevel", _EquipLevel);
            }
		}
	}

	[Category("装備")]
	[DisplayName("装備追加")]
	public void AddEquip() {
		OnValueChanged("AddEquip", _EquipId);
		if (0 < _EquipId && 0 < _EquipNum) {
			// The chosen level is sent together with the count for a one-element ID array.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.SetEquip(new int[]{_EquipId}, _EquipNum, _EquipLevel));
		}
	}

	/// <summary>
	/// May hold any integer; it is bounds-checked against the loaded presets before use.
	/// </summary>
	int _presetIndex;
	[Category("プリセット")]
	[DisplayName("プリセット番号")]
	public int PresetIndex {
		get {
			return _presetIndex;
		}
		set {
			OnValueChanged("PresetIndex", value);
			_presetIndex = value;
			_presetName = "---";
			// Presets are loaded lazily on the first assignment and then kept, so later edits to
			// the preset source are not seen until a new instance exists.
			if (_presets == null) {
				_presets = new Test.Presetter.PresetsModel ();
				_presets.Load ();
			}
			// Out-of-range indices, negative ones included, keep the name at "---"; with three
			// presets, only 0 to 2 resolve.
			if (0 <= _presetIndex && _presetIndex < _presets.presets.Count) {
				_presetName = _presets.presets [_presetIndex].name;
			}
		}
	}

	string _presetName = "---";
	[Category("プリセット")]
	[DisplayName("プリセット名")]
	public string PresetName {
		get {
			return _presetName;
		}
	}

	Test.Presetter.PresetsModel _presets;
	[Category("プリセット")]
	[DisplayName("プリセット適用")]
	public void PresetApply() {
		OnValueChanged("PresetIndex", _presetIndex);
		// Nothing happens until PresetIndex has been assigned at least once, because _presets
		// stays null before then.
		if (_presets != null && 0 <= _presetIndex && _presetIndex < _presets.presets.Count) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebuqPreset(_presets.presets [_presetIndex]));
		}
	}

	[Category("ガチャ")]
	[DisplayName("ガチャ演出スキップ")]
	public bool GachaPerformanceSkip {
		get {
			// No backing field is kept here; the gacha flags are read from and written to the
			// scene classes' static fields directly.
			return Game.Scene.GachaScene.performanceSkip;
		}
		set {
			Game.Scene.GachaScene.performanceSkip = value;
		}
	}

	[Category("ガチャ")]
	[DisplayName("金扉")]
	public bool GachaGoldDoor {
		get {
			return Game.Scene.Gacha.GachaCorridorView.forceGold;
		}
		set {
			Game.Scene.Gacha.GachaCorridorView.forceGold = value;
		}
	}

	[Category("ガチャ")]
	[DisplayName("虹扉")]
	public bool GachaRainbowDoor {
		get {
			return Game.Scene.Gacha.GachaCorridorView.forceRainbow;
		}
		set {
			Game.Scene.Gacha.GachaCorridorView.forceRainbow = value;
		}
	}

	[Category("自動クリア")]
	[DisplayName("ダンジョン機能アンロックまでクエスト自動クリア")]
	public void AutoClearDungeon() {
		// Each auto-clear entry passes a single target quest ID, read from the current user's
		// unlock data, as a one-element array.
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugSequentialClearQuestTask(new int[]{Game.Model.Proxy.UserDataProxy.instance.userUnlock.dungeonUnlockQuestId}));
	}

	[Category("自動クリア")]
	[DisplayName("アリーナ機能アンロックまでクエスト自動クリア")]
	public void AutoClear() {
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugSequentialClearQuestTask(new int[]{Game.Model.Proxy.UserDataProxy.instance.userUnlock.arenaUnlockQuestId}));
	}

	[Category("自動クリア")]
	[DisplayName("ギルド機能アンロックまでクエスト自動クリア")]
	public void AutoClearGuild() {
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugSequentialClearQuestTask(new int[]{Game.Model.Proxy.UserDataProxy.instance.userUnlock.guildUnlockQuestId}));
	}

	[Category("自動クリア")]
	[DisplayName("１章クリア")]
	public void AutoClearChapter1() {
		// FindLast returns the last matching quest in list order, not the highest ID. If no quest
		// has that chapter with difficulty 0, it returns null and the quest.id access throws
		// NullReferenceException.
		var quest = Master.Quests.List.FindLast(obj => (obj.chapter == 1 && obj.difficulty == 0));
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugSequentialClearQuestTask(new int[] { quest.id }));
	}

	[Category("自動クリア")]
	[DisplayName("２章クリア")]
	public void AutoClearChapter2() {
		var quest = Master.Quests.List.FindLast(obj => (obj.chapter == 2 && obj.difficulty == 0));
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugSequentialClearQuestTask(new int[] { quest.id }));
	}

	[Category("自動クリア")]
	[DisplayName("３章クリア")]
	public void AutoClearChapter3() {
		var quest = Master.Quests.List.FindLast(obj => (obj.chapter == 3 && obj.difficulty == 0));
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugSequentialClearQuestTask(new int[] { quest.id }));
	}

	[Category("自動クリア")]
	[DisplayName("指定のクエストまで自動クリア")]
	public void AutoClearQuest() {
		// Sends the stored ID as is, with no range check, so 0 goes out if QuestId was never set.
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugSequentialClearQuestTask(new int[]{_questId}));
	}

	int _questId;
	[Category("自動クリア")]
	[DisplayName("クエストID")]
	public int QuestId {
		get {
			return _questId;
		}
		set {
			OnValueChanged("QuestId", value);
			_questId = value;
			// The lookup only runs for a positive ID with a non-empty master list; otherwise
			// _quest keeps whatever the previous lookup found.
			if (0 < QuestId && !Master.Quests.List.IsNullOrEmpty ()) {
				_quest = Master.Quests.GetById (QuestId);
			}
		}
	}

	Master.Entity.Quest _quest;
	[Category("自動クリア")]
	[DisplayName("クエスト名")]
	public string QuestName {
		get {
			string ret = "--";
			if (_quest != null) {
				ret = _quest.name;
			}
			return ret;
		}
	}

	[Category("ユーザーデータ")]
	[DisplayName("ユーザID")]
	public string user_id {
		get {
			// Shows "0" when no user data is loaded.
			long ret = 0;
			if(Game.Model.Proxy.UserDataProxy.instance.userData != null){
				ret = Game.Model.Proxy.UserDataProxy.instance.user.user_id;
			}
			return ret.ToString();
		}
	}

	int _Stamina;
	[Category("ユーザーデータ")]
	[DisplayName("スタミナ消費")]
	public int Stamina {
		get {
			return _Stamina;
		}
		set {
			// Every assignment immediately starts a server task with that value, even when it
			// equals the previous one. The getter only echoes the last number entered, not server
			// state.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugUpdateStaminaTask(value));
			_Stamina = value;
		}
	}

	int _FreeGem;
	[Category("ユーザーデータ")]
	[DisplayName("無償Gem追加")]
	public int FreeGem {
		get {
			return _FreeGem;
		}
		set {
			// Like Stamina, assignment itself is the action, and the stored value is only echoed
			// back.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddFreeGemTask(value));
			_FreeGem = value;
		}
	}

	[Category("ユーザーデータ")]
	[DisplayName("有償Gem所持数")]
	public int Gem {
		get {
			int ret = 0;
			// Read live from user data on each get, unlike the input fields around it.
			if ( Game.Model.Proxy.UserDataProxy.instance.userData != null ) {
				ret = Game.Model.Proxy.UserDataProxy.instance.user.gem;
			}
			return ret;
		}
	}

	[Category("ユーザーデータ")]
	[DisplayName("有償Gem追加")]
	public void AddGem() {
		// Takes no amount from the panel; the value comes from inside the task.
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddGemTask());
	}

	int _Gold;
	[Category("ユーザーデータ")]
	[DisplayName("Gold追加")]
	public int Gold {
		get {
			return _Gold;
		}
		set {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddGoldTask(value));
			_Gold = value;
		}
	}

	int _ArenaStamina;
	[Category("ユーザーデータ")]
	[DisplayName("アリーナスタミナ追加")]
	public int arena_stamina {
		get {
			return _ArenaStamina;
		}
		set {
			// Same assign-to-act pattern: the task starts inside the setter before the field is
			// stored.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugAddArenaStaminaTask(value));
			_ArenaStamina = value;
		}
	}

	int _LuckyBoxId;
	[Category("ユーザーデータ")]
	[DisplayName("幸運の壺擬似購入")]
	public int lucky_box_id {
		get {
			return _LuckyBoxId;
		}
		set {
			// Treats the assigned value as a lucky box ID and starts the task at once.
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.DebugBuyLuckyBoxTask(value));
			_LuckyBoxId = value;
		}
	}

	bool _ForceEnableSkip;
	[Category("ユーザーデータ")]
	[DisplayName("カットシーンのスキップボタンを常に表示")]
	public bool ForceEnableSkip {
		get {
			return _ForceEnableSkip;
		}
		set {
			_ForceEnableSkip = value;
			// The local field and the static flag are written together so the panel's getter and
			// the game's behaviour agree.
			Game.Stage.CinemaMenuView.forceEnableSkip = _ForceEnableSkip;
		}
	}

	bool _TutorialSkip;
	[Category("ユーザーデータ")]
	[DisplayName("チュートリアルをスキップする")]
	public bool TutorialSkip {
		get {
			return _TutorialSkip;
		}
		set {
			_TutorialSkip = value;
			Game.Scene.InitialLoadScene.tutorialSkip = _TutorialSkip;
		}
	}

	string _UserName;
	[Category("ユーザーデータ")]
	[DisplayName("ユーザネーム")]
	public string UserName {
        get {
            if ( Game.Model.Proxy.UserDataProxy.instance.userData != null)
            {
                // Each read refreshes the field from loaded user data, so ChangeUserName sends
                // whatever was assigned since the last read.
                _UserName = Game.Model.Proxy.UserDataProxy.instance.user.user_name;
            }
			return _UserName;
		}
		set {
			_UserName = value;
		}
	}

	[Category("ユーザーデータ")]
	[DisplayName("ユーザネーム変更")]
	public void ChangeUserName(){
		// Requires loaded user data but, unlike IsSignIn, does not check display_id.
		if(Game.Model.Proxy.UserDataProxy.instance.userData != null){
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask( Singleton<Test.SyokikaManager>.instance.DebugChangeUserNameTask(_UserName) );
		}
	}

	int _PlayerLevel = 1;
	[Category("ユーザーデータ")]
	[DisplayName("プレイヤーレベル")]
	[NumberRange(1, 50)]
	public int PlayerLevel {
		get {
			return this._PlayerLevel;
		}
		set {
			this._PlayerLevel = value;
		}
	}

	[Category("ユーザーデータ")]
	[DisplayName("プレイヤーレベル変更")]
	public void UpdatePlayerLevel() {
		// Raised under "UpdateLevel", which is not the name of any property here.
		OnValueChanged("UpdateLevel", _PlayerLevel);
		if (0 < _PlayerLevel) {
			Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask(Singleton<Test.SyokikaManager>.instance.PlayerLevelSetTask(_PlayerLevel));
		}
	}

	[Category("Game")]
	[DisplayName("タイトル画面")]
	public void GotoTitle(){
		UnityEngine.Debug.Log("タイトル画面に遷移");
		SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/BackToTitle");
	}

	[Category("Game")]
	[DisplayName("PlayerPrefs初期化")]
	public void ClearPP() {
		// Unity PlayerPrefs are cleared and saved first, and then the engine's Prefs store goes
		// through the same steps.
		UnityEngine.PlayerPrefs.DeleteAll();
		UnityEngine.PlayerPrefs.Save();
		Engine.Platforms.Unity.Prefs.DeleteAll();
		Engine.Platforms.Unity.Prefs.Save();
		// Reloads Prefs from storage after the wipe, so the user_id read below shows what the
		// store holds now.
		Engine.Platforms.Unity.Prefs.Load();

		string user_id = Engine.Platforms.Unity.Prefs.Get("user_id", string.Empty);
		UnityEngine.Debug.Log("##### userId check : " + user_id);
		// Saves once more after the read-back check.
		Engine.Platforms.Unity.Prefs.Save();

		UnityEngine.Debug.Log("けした");
	}

	[Category("Game")]
	[DisplayName("ユーザー切り替え")]
	public void UserSelect() {
		// Same scene jump as QuestSelect, but without a sign-in check, so it can be used before
		// any user is loaded.
		Game.Scene.InitialLoadScene.tutorialSkip = true;
		SingletonBehaviour<Game.Scene.HeaderView>.instance.SetActive(false);
		SingletonBehaviour<Game.Scene.FooterView>.instance.SetActive(false);
		SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Debug/UserSelect");
	}

	[Category("Game")]
	[DisplayName("キャッシュクリア")]
	public void ClearCache() {
		// Clears Unity's downloaded-content cache, so cached bundles are fetched again on next
		// use.
		UnityEngine.Caching.ClearCache();
	}

    private bool IsSignIn()
    {
        // Signed in means user data is loaded and its display_id is non-null. Loaded data with a
        // null display_id still counts as not signed in.
        if (Game.Model.Proxy.UserDataProxy.instance.userData != null && Game.Model.Proxy.UserDataProxy.instance.userData.user.display_id != null ) {
            return true;
        }
        return false;
    }

	private void OnValueChanged(string n, object newValue) {
		// Logs through SRF's Fmt with the name and new value, then raises PropertyChanged under
		// the same name.
		UnityEngine.Debug.Log(SRF.SRFStringExtensions.Fmt("[SRDebug] {0} value changed to {1}", new object[]{ n, newValue }));
		this.OnPropertyChanged(n);
	}
	string _bundleCheckName = string.Empty;
	[Category("AssetCheck")]
	[DisplayName("アセットバンドル内容物列挙")]
	public void BundleCheck()
	{
		// Lists the contents of the bundle named in BundleCheckName, which defaults to an empty
		// string.
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask( Singleton<Test.SyokikaManager>.instance.DebugDumpAssetBundle(_bundleCheckName));
	}
	[Category("AssetCheck")]
	[DisplayName("アセットバンドル名")]
	public string BundleCheckName {
		get { return _bundleCheckName; }
		set { _bundleCheckName = value; }
	}
	string _assetCheckName = string.Empty;
	[Category("AssetCheck")]
	[DisplayName("アセットバンドル現物確認")]
	public void AssetCheck()
	{
		// Uses both names: the bundle comes from BundleCheckName and the asset from
		// AssetCheckName.
		Engine.Platforms.Unity.Debugger.DebugInstance.instance.StartTask( Singleton<Test.SyokikaManager>.instance.DebugDumpAsset(_bundleCheckName, _assetCheckName));
	}
	[Category("AssetCheck")]
	[DisplayName("アセット名")]
	public string AssetCheckName {
		get { return _assetCheckName; }
		set { _assetCheckName = value; }
	}

	[Category("AssetCheck")]
	[DisplayName("残り端末容量上書き")]
	public bool availableSpaceOverwrite {
		// Static switch on DiskUtility; availableSpaceValue below supplies the number it works
		// with.
		get { return Game.Utility.DiskUtility.error_debug; }
		set { Game.Utility.DiskUtility.error_debug = value; }
	}

	[Category("AssetCheck")]
	[DisplayName("残り端末容量")]
	public int availableSpaceValue {
		get { return Game.Utility.DiskUtility.debug_available_space; }
		set { Game.Utility.DiskUtility.debug_available_space = value; }
	}

	[Category("RenderScale")]
	[DisplayName("3D描画解像度:50%")]
	public void SetRenderScale50() {
		// Each render-scale button writes one fixed integer under "render_scale"; nothing here
		// applies it immediately.
		Engine.Platforms.Unity.Prefs.Set ("render_scale", 50);
	}
	[Category("RenderScale")]
	[DisplayName("3D描画解像度:75%")]
	public void SetRenderScale75() {
		Engine.Platforms.Unity.Prefs.Set ("render_scale", 75);
	}
	[Category("RenderScale")]
	[DisplayName("3D描画解像度:100%")]
	public void SetRenderScale100() {
		Engine.Platforms.Unity.Prefs.Set ("render_scale", 100);
	}

	[Category("ReviewSuggest")]
	[DisplayName("無")]
	public void ReviewSuggestNone() {
		// "None" calls Declined on ReviewProxy, while the other review buttons write a string
		// under its prefsKey directly.
		Game.Model.Proxy.ReviewProxy.Declined ();
	}
	[Category("ReviewSuggest")]
	[DisplayName("１")]
	public void ReviewSuggest1() {
		Engine.Platforms.Unity.Prefs.Set (Game.Model.Proxy.ReviewProxy.prefsKey, "1");
	}
	[Category("ReviewSuggest")]
	[DisplayName("２")]
	public void ReviewSuggest2() {
		Engine.Platforms.Unity.Prefs.Set (Game.Model.Proxy.ReviewProxy.prefsKey, "2");
	}
	[Category("ReviewSuggest")]
	[DisplayName("完了")]
	public void ReviewSuggestDone() {
		Engine.Platforms.Unity.Prefs.Set (Game.Model.Proxy.ReviewProxy.prefsKey, "done");
	}

	[Category("Adjust")]
	[DisplayName("送信テスト")]
	public void Test() {
		// Only runs when the Adjust instance is in the Sandbox environment; otherwise the button
		// does nothing.
		if (com.adjust.sdk.Adjust.instance.environment == com.adjust.sdk.AdjustEnvironment.Sandbox) {
			// Fires each wrapper event once, in this order, including three purchases and two box
			// draws with fixed arguments.
			Game.Utility.AdjustWrapper.instance.OnSignUp();
			Game.Utility.AdjustWrapper.instance.OnSignIn();
			Game.Utility.AdjustWrapper.instance.OnEndTutorial();
			Game.Utility.AdjustWrapper.instance.OnPlayArena();
			Game.Utility.AdjustWrapper.instance.OnUnlockGuild();
			Game.Utility.AdjustWrapper.instance.OnUnlockDungeon();
			Game.Utility.AdjustWrapper.instance.OnPurchase(100600);
			Game.Utility.AdjustWrapper.instance.OnPurchase(105400);
			Game.Utility.AdjustWrapper.instance.OnPurchase(900480);
			Game.Utility.AdjustWrapper.instance.OnDrawRootBox(103);
			Game.Utility.AdjustWrapper.instance.OnDrawRootBox(200102);
		}
	}

    /// <summary>
    /// Attaches a numeric minimum and maximum to a property; the constructor takes min first and
    /// max second, and nothing here checks that min is at most max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max) {
            Min = min;
            Max = max;
        }
    }
 
    /// <summary>
    /// Carries a step size for a numeric property; no member shown here uses it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute {
        public readonly double Increment;
 
        public IncrementAttribute(double increment) {
            Increment = increment;
        }
    }
    /// <summary>
    /// Stores an integer ordering priority and may be applied to properties or methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute {
        public readonly int SortPriority;
        public SortAttribute(int priority) {
            SortPriority = priority;
        }
    }
    /// <summary>
    /// Holds the label text. Because it is nested, it shadows
    /// System.ComponentModel.DisplayNameAttribute for every member of this class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute {
        public readonly string Name;
        public DisplayNameAttribute(string name) {
            Name = name;
        }
    }
}
