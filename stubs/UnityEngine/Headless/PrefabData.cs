// Stand-in for the values the game's scenes and prefabs hold that a blank placeholder lacks: per class and field,
// the cell class a list's prefab holds as its template, its column count, and other values the code reads.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Headless
{
	public static class PrefabData
	{
		// class, its field (a dotted path, or empty for the object itself), the member of the object there, the value: a class
		// name stands for a prefab of that class; the member "child" is a child object of that class that the scene holds; a list of
		// components (transforms, widgets) holds the scene's child objects of the names given (comma-separated), a list of sprites blank sprites of those
		// names; the member "component" is a component of that class that the object there holds; the member "position" is the
		// object's place in its parent (x,y); the member "holds" names the class's fields (comma-separated) whose objects stand under the
		// object there (a view's panel or sliding part holds its buttons: they fade or slide with it); the member "active" is whether the
		// object there starts active; the member "name" is the name that the object there has in the scene (the tap tutorial
		// finds its targets by name); the value "none": the prefab holds no object there (the field stays null); a fifth column,
		// a prefab's Resources path: the row holds for that prefab only (a class that two prefabs hold)
		static readonly string[][] Table =
		{
			new[] { "Game.Scene.Quest.QuestListView", "_scroll", "src", "Game.Scene.Quest.QuestListCell" },
			new[] { "Game.Scene.Quest.QuestListView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.Quest.QuestListView", "_scroll", "_displayMargin", "600" }, // rows as many as its view shows (a blank panel has no size)
			new[] { "Game.Scene.HelperSelectScene", "_scroll", "src", "Game.Scene.PartyOrganize.HelperBannerView" },
			new[] { "Game.Scene.HelperSelectScene", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.PresentBox.PresentBoxView", "_scroll", "src", "Game.Scene.PresentBox.PresentBoxCell" },
			new[] { "Game.Scene.PresentBox.PresentBoxView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.Mission.MissionDialogView", "_list", "src", "Game.Scene.Mission.MissionBannerView" },
			new[] { "Game.Scene.Mission.MissionDialogView", "_list", "_columnCount", "1" },
			new[] { "Game.Scene.Friend.FriendListDialogView", "_list", "src", "Game.Scene.Friend.FriendBannerView" },
			new[] { "Game.Scene.Friend.FriendListDialogView", "_list", "_columnCount", "1" },
			new[] { "Game.Scene.DungeonFloorSelectScene", "_list", "src", "Game.Scene.Dungeon.DungeonFloorBannerView" },
			new[] { "Game.Scene.DungeonFloorSelectScene", "_list", "_columnCount", "1" },
			new[] { "Game.Scene.HuntersGuild.HuntersGuildListView", "_scroll", "src", "Game.Scene.HuntersGuild.HuntersGuildListCell" },
			new[] { "Game.Scene.HuntersGuild.HuntersGuildListView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.HuntersGuild.HunterTaskListView", "_scroll", "src", "Game.Scene.HuntersGuild.HunterTaskListCell" },
			new[] { "Game.Scene.HuntersGuild.HunterTaskListView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.HuntersGuild.HunterTaskHistoryView", "_scroll", "src", "Game.Scene.HuntersGuild.HunterTaskHistoryCell" },
			new[] { "Game.Scene.HuntersGuild.HunterTaskHistoryView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.HuntersGuildEntranceScene", "", "child", "Game.Scene.HuntersGuild.HunterRankView" }, // its own rank view, shown when the area map leads in
			new[] { "Game.Scene.Shop.ShopContentsView", "_itemList", "src", "Game.Scene.Shop.ShopItemRowView" },
			new[] { "Game.Scene.Shop.ShopContentsView", "_itemList", "_columnCount", "1" },
			new[] { "Game.Scene.Shop.ShopItemRowView", "_fullSrc", "active", "false" }, // a row's item templates: only their clones show
			new[] { "Game.Scene.Shop.ShopItemRowView", "_unitSrc", "active", "false" },
			new[] { "Game.Scene.Shop.ShopItemRowView", "_halfSrc", "active", "false" },
			new[] { "Game.Scene.Menu.HcOwnDialogView", "_list", "src", "Game.Scene.Menu.HcHistoryRowView" }, // the gem history's rows
			new[] { "Game.Scene.Menu.HcOwnDialogView", "_list", "_columnCount", "1" },
			new[] { "Game.Scene.Menu.HcOwnDialogView", "_list", "_displayMargin", "600" }, // rows as many as its view shows
			new[] { "Game.Scene.Menu.HcHistoryRowView", "", "_element", "_date,_type,_use,_amount" }, // a row's four columns, as its data's four values
			new[] { "Game.Scene.Equipment.EquipmentRecipeSelectView", "_scroll", "src", "Game.Scene.Equipment.RecipeBannerView" },
			new[] { "Game.Scene.Equipment.EquipmentRecipeSelectView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.Equipment.RecipeBannerView", "_bnr", "mSpriteName", "banner_01" },
			new[] { "Game.Scene.Equipment.EquipmentCraftView", "_bannerBackground", "mSpriteName", "banner_01" },
			new[] { "Game.Scene.Equipment.SourceInventoryView", "_indexSprite", "mSpriteName", "spot1" },
			new[] { "Game.Scene.EquipmentAttachScene", "_equipmentSelect._scroll", "src", "Game.Scene.Equipment.EquipmentAttachIconCell" },
			new[] { "Game.Scene.Equipment.EquipmentEnhancerSelectView", "_select._scroll", "src", "Game.Scene.Equipment.UserEquipmentIconView" },
			new[] { "Game.Scene.Equipment.EquipmentSellView", "_selectView._scroll", "src", "Game.Scene.Equipment.UserEquipmentIconView" },
			new[] { "Game.Menu.Character.EnhancerSelectView", "_scroll", "src", "Game.Scene.Chara.EnhancerIconCell" },
			new[] { "Game.Menu.Character.EnhancerSelectView", "_scroll", "_columnCount", "4" },
			new[] { "Game.Scene.UI.SelectListView", "_scroll", "_columnCount", "4" },
			new[] { "Test.DebugConfig.UserSelectScene", "_list", "src", "Test.DebugConfig.UserSelectLabelView" },
			new[] { "Test.DebugConfig.UserSelectScene", "_list", "_columnCount", "1" },
			new[] { "Test.DebugConfig.ServerListScene", "_scroll", "src", "Test.DebugConfig.ServerListCell" },
			new[] { "Test.DebugConfig.ServerListScene", "_scroll", "_columnCount", "1" },
			new[] { "Test.DebugConfig.QuestSelectScene", "_list", "src", "Test.DebugConfig.QuestSelectLabelView" },
			new[] { "Test.DebugConfig.QuestSelectScene", "_list", "_columnCount", "1" },
			new[] { "Test.DebugConfig.CharacterSelectScene", "_scroll", "src", "Engine.Platforms.Unity.NGUI.InteractionView" },
			new[] { "Test.DebugConfig.CharacterSelectScene", "_scroll.src", "child", "UILabel" },
			new[] { "Test.DebugConfig.CharacterSelectScene", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.PartyOrganizeScene", "", "child", "Game.Scene.PartyOrganize.PartySelectView" },
			new[] { "Game.Scene.CharacterAwakeBaseScene", "_boardRare3", "_nodeList", "1_s,2_s" },
			new[] { "Game.Scene.ArenaRewardScene", "_arenaRewardView", "component", "Game.Scene.UI.UITransitioner" }, // hidden on wake: its transitioner's prepare shows it
			new[] { "Game.Scene.Arena.ArenaTierRewardListView", "_scroll", "src", "Game.Scene.Arena.ArenaTierRewardListCell" }, // a row a tier
			new[] { "Game.Scene.Arena.ArenaTierRewardListView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.QuestResult.DropListView", "_scroll", "src", "Game.Scene.QuestResult.DropListCell" },
			new[] { "Game.Scene.QuestResult.DropListView", "_scroll", "_columnCount", "5" },
			new[] { "Game.Scene.TutorialScene", "_pushDialog", "active", "false" }, // a dialog prefab that the tutorial pushes a copy of
			new[] { "Game.Scene.Battle.BattleView", "invisibleButton", "active", "false" }, // shown only while a tutorial asks for a cell tap
			new[] { "Game.Scene.FooterView", "_buttonHome", "name", "bt_menu_home" },
			new[] { "Game.Scene.FooterView", "_buttonBattle", "name", "bt_menu_battle" },
			new[] { "Game.Scene.FooterView", "_buttonCharaMenu", "name", "bt_menu_chara" },
			new[] { "Game.Scene.FooterView", "_buttonGacha", "name", "bt_menu_gacha" },
			new[] { "Game.Scene.FooterView", "_content", "holds", "_buttonHome,_buttonBattle,_buttonCharaMenu,_buttonEquipment,_buttonGacha,_buttonShop" }, // faded out with its panel
			new[] { "Game.Scene.HeaderView", "_content", "holds", "_buttonMenu,_staminaButton,_hcButton" },
			new[] { "Game.Scene.Tutorial.TapTutorialView", "_panel", "holds", "_transfer" }, // off while the tutorial points at nothing
			new[] { "Game.Scene.CharacterMenuScene", "_transitioner", "holds", "_btnPartyOrganize,_btnEnhance,_btnEvolve,_btnAwake,_btnDressUp,_btnCollection" }, // slid off while a child scene shows
			new[] { "Game.Scene.EquipmentScene", "_menu", "component", "Game.Scene.UI.AlphaTransitioner" }, // a view's show and hide (ContentsView), faded out while a child scene shows
			new[] { "Game.Scene.GachaScene", "_gachaView", "component", "Game.Scene.UI.AlphaTransitioner" },
			new[] { "Game.Scene.Gacha.GachaContentsView", "_grid", "maxPerLine", "2" }, // the course buttons two a row, on the upright screen
			new[] { "Game.Scene.HuntersGuildScene", "_container", "component", "Game.Scene.UI.AlphaTransitioner" },
			new[] { "Game.Scene.HuntersGuildScene", "_container", "holds", "_hunterTaskButton,_rankUpButton,_tresureHuntButton,_eventButton" },
			new[] { "Game.Scene.UI.FirstViewTutorialButtonView", "", "position", "750,0" }, // off the screen until a screen with a first-view tutorial slides it in
			new[] { "Game.Scene.HomeScene", "_buttonTutorialNavigator", "name", "bt_t_navi" },
			new[] { "Game.Scene.World.WorldMapView", "_flagIcon", "name", "FlagIcon" },
			new[] { "Game.Scene.Area.AreaMapView", "_areaSpotIcon", "name", "AreaSpotIcon" },
			new[] { "Game.Scene.Quest.QuestSelectView", "_questListView", "name", "QuestListView" },
			new[] { "Game.Scene.HelperSelectScene", "_buttonQuestStart", "name", "BattleButton" },
			new[] { "Game.Scene.CharacterMenuScene", "_btnPartyOrganize", "name", "ButtonOrganization" },
			new[] { "Game.Scene.Gacha.GachaCheck1DialogView", "_SubmitButton", "name", "btn_02" },
			new[] { "Game.Scene.Gacha.GachaExchangeDialogView", "_scroll", "src", "Game.Scene.Gacha.GachaExchangeItemView" },
			new[] { "Game.Scene.Gacha.GachaExchangeDialogView", "_scroll", "_columnCount", "1" },
			new[] { "Game.Scene.Mission.TutorialNavigatorDialogView", "_list", "src", "Game.Scene.Mission.MissionBannerView" },
			new[] { "Game.Scene.Mission.TutorialNavigatorDialogView", "_list", "_columnCount", "1" },
			new[] { "Game.Scene.Gacha.GachaCorridorView", "", "_doorLeftSrcList", "door_left1,door_left2,door_left3" }, // a door each grade
			new[] { "Game.Scene.Gacha.GachaCorridorView", "", "_doorRightSrcList", "door_right1,door_right2,door_right3" },
			new[] { "Game.Scene.Gacha.GachaAnimationController", "", "component", "UIPanel" }, // the panel whose render queue its particles take
			new[] { "Game.Scene.Gacha.GachaBoardView", "", "_ren10bg", "bg1,bg2,bg3,bg4,bg5,bg6,bg7,bg8,bg9,bg10" }, // the ten draw's ten envelopes
			new[] { "Game.Scene.Gacha.GachaBoardView", "", "_ren10fg", "fg1,fg2,fg3,fg4,fg5,fg6,fg7,fg8,fg9,fg10" },
			new[] { "Game.Scene.Shop.SingleShopItemCheckDialog", "", "_flavor", "none", "Scene/Shop/HcShopItemCheckDialog" }, // a money item has no reward to tell of
			new[] { "Game.Scene.Config.SnapSliderView", "", "_divide", "5" }, // the volume's ticks: 0, .25, .5, .75, 1
			new[] { "Game.Scene.Config.SnapSliderView", "_backgroundGauge", "position", "-50,0" }, // the ticks count from the gauge's x: the slider's left end (both 100 wide)
			new[] { "Game.Scene.Config.OptionView", "_speed", "active", "false" }, // a toggle the code neither sets up nor handles: held hidden
			new[] { "Game.Scene.Menu.PushNotifySettingDialogView", "_arenaToggle", "active", "false" }, // likewise (no arena push key)
		};

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly ILookup<string, string[]> byClass = Table.ToLookup(e => e[0]);

		// The values for a component's fields, where the field (or a dotted path of fields) holds a placeholder and the member is still blank.
		internal static void Apply(Component c)
		{
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var e in byClass[t.FullName])
				{
					if (e.Length > 4 && e[4] != c.gameObject.m_ResourcePath) continue;
					object target = c;
					foreach (var step in e[1].Split('.', StringSplitOptions.RemoveEmptyEntries)) target = target == null ? null : Field(target.GetType(), step)?.GetValue(target);
					if (!(target is Component tc && tc != null && (tc == c || tc.gameObject.m_Placeholder))) continue;
					if (e[2] == "child") { Child(tc, e[3]); continue; }
					if (e[2] == "component") { if (tc.GetComponent(Class(e[3])) == null) tc.gameObject.AddComponent(Class(e[3])); continue; }
					if (e[2] == "name") { tc.gameObject.name = e[3]; continue; }
					if (e[2] == "holds") { foreach (var f in e[3].Split(',')) if (Field(c.GetType(), f)?.GetValue(c) is Component h && h != null && h.gameObject.m_Placeholder) h.transform.SetParent(tc.transform, false); continue; }
					if (e[2] == "position") { var p = e[3].Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); tc.transform.localPosition = new Vector3(p[0], p[1], 0f); continue; }
					if (e[2] == "active") { tc.gameObject.m_ActiveSelf = bool.Parse(e[3]); continue; } // as loaded, before anything wakes
					var m = Field(target.GetType(), e[2]);
					if (m == null) { Debug.LogWarning("prefab data: no " + e[1] + "." + e[2] + " in " + e[0]); continue; }
					var old = m.GetValue(target);
					if (!Blank(old, m.FieldType)) continue;
					m.SetValue(target, Value(m.FieldType, e[3], tc));
					foreach (var b in old is System.Collections.IList ol ? ol.Cast<object>() : new[] { old }) if (b is Component oc && oc != null) Object.DestroyImmediate(oc.gameObject); // the blanks that stood in its place
				}
		}

		static void Child(Component host, string className)
		{
			var type = Class(className);
			if (host.GetComponentInChildren(type, true) != null) return;
			host.gameObject.BlankChild(type.Name).gameObject.AddComponent(type);
		}

		static FieldInfo Field(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.GetField(name, Any | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
			return null;
		}

		// still what a blank placeholder holds: nothing, a blank object of another class, a default number, an empty string
		static bool Blank(object v, Type ft) =>
			v == null || v is Object o && (o == null || o is Component bc && bc.gameObject.m_Placeholder && bc.GetType() == ft)
			|| v is string s && s.Length == 0 || v is System.Collections.IList l && l.Cast<object>().All(x => Blank(x, x?.GetType())) || ft.IsValueType && v.Equals(Activator.CreateInstance(ft));

		static Type Class(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null) ?? throw new ArgumentException("prefab data: no class " + name);

		static object Value(Type ft, string text, Component host)
		{
			if (ft == typeof(string)) return text;
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && typeof(Component).IsAssignableFrom(ft.GetGenericArguments()[0]))
			{
				var list = (System.Collections.IList)Activator.CreateInstance(ft);
				foreach (var n in text.Split(',')) list.Add(host.gameObject.BlankChild(n).GetComponent(ft.GetGenericArguments()[0]));
				return list;
			}
			if (ft == typeof(System.Collections.Generic.List<Sprite>))
				return text.Split(',').Select(n => new Sprite { name = n }).ToList();
			if (ft.IsPrimitive) return Convert.ChangeType(text, ft, System.Globalization.CultureInfo.InvariantCulture);
			if (text == "none") return null;
			var type = Class(text);
			var prefab = Placeholders.Prefab(type.Name);
			return ft == typeof(GameObject) ? prefab : (object)prefab.AddComponent(type);
		}
	}
}
