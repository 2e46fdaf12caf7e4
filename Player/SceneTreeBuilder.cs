using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Headless;

namespace Player
{
    // Builds what the first Unity scene would hold: the scene tree, one GameObject per path
    // segment under the SceneProcessor's object, each with its SceneObject class.
    public static class SceneTreeBuilder
    {
        // path = class; the root "/" is the SceneProcessor's own object.
        static readonly string[] Tree = {
            "/=RootScene", "/Boot=BootScene", "/Title=TitleScene", "/Title/Support=SupportScene",
            "/InitialLoad=InitialLoadScene", "/Tutorial=TutorialScene", "/BackToTitle=BackToTitleScene",
            "/Home=HomeScene", "/Home/PresentBox=PresentBoxScene",
            "/Home/PresentBox/GachaPerformance=GachaPerformanceScene", "/Home/PresentBox/GachaResult=GachaResultScene", "/Home/Mission=MissionScene",
            "/Home/News=NewsScene", "/Home/Friend=FriendScene", "/Home/LuckyBox=LuckyBoxScene",
            "/Home/TutorialNavigator=TutorialNavigatorScene", "/Home/LoginBonus=LoginBonusScene",
            "/Home/CharacterQuest=CharacterQuestScene", "/Home/CharacterQuest/CharacterQuestList=CharacterQuestListScene",
            "/Home/CharacterQuest/CharacterQuestList/QuestSelect=Game.Scene.QuestSelectScene",
            "/Home/CharacterQuest/CharacterQuestList/QuestSelect/HelperSelect=HelperSelectScene",
            "/Home/CharacterQuest/CharacterQuestList/QuestSelect/PartyOrganize=PartyOrganizeScene",
            "/Menu=MenuScene", "/Menu/Collection=CollectionScene", "/Menu/Collection/CharacterQuestList=CharacterQuestListScene",
            "/Menu/Collection/CharacterQuestList/QuestSelect=Game.Scene.QuestSelectScene",
            "/Menu/Collection/CharacterQuestList/QuestSelect/HelperSelect=HelperSelectScene",
            "/Menu/Collection/CharacterQuestList/QuestSelect/PartyOrganize=PartyOrganizeScene",
            "/Menu/Config=ConfigScene", "/Menu/DataTranslate=DataTranslateScene", "/Menu/ItemList=ItemListScene",
            "/Menu/PlayerNameChange=PlayerNameChangeScene", "/Menu/PushNotifySetting=PushNotifySettingScene",
            "/WorldMap=WorldMapScene", "/WorldMap/AreaMap=AreaMapScene",
            "/WorldMap/AreaMap/QuestSelect=Game.Scene.QuestSelectScene",
            "/WorldMap/AreaMap/QuestSelect/HelperSelect=HelperSelectScene",
            "/WorldMap/AreaMap/QuestSelect/PartyOrganize=PartyOrganizeScene",
            "/WorldMap/AreaMap/HuntersGuildEntrance=HuntersGuildEntranceScene",
            "/Gacha=GachaScene", "/Gacha/GachaPerformance=GachaPerformanceScene", "/Gacha/GachaResult=GachaResultScene",
            "/Shop=ShopScene",
            "/CharacterMenu=CharacterMenuScene", "/CharacterMenu/CharacterList=CharacterListScene",
            "/CharacterMenu/PartyOrganize=PartyOrganizeScene",
            "/CharacterMenu/Enhance=CharacterEnhanceScene", "/CharacterMenu/Enhance/EnhanceBase=CharacterEnhanceBaseScene",
            "/CharacterMenu/Enhance/EnhanceBase/EnhancerSelect=CharacterEnhancerSelectScene",
            "/CharacterMenu/Evolve=CharacterEvolveScene", "/CharacterMenu/Evolve/EvolveBase=CharacterEvolveBaseScene",
            "/CharacterMenu/Awake=CharacterAwakeScene", "/CharacterMenu/Awake/AwakeBase=CharacterAwakeBaseScene",
            "/Equipment=EquipmentScene", "/Equipment/EquipmentList=EquipmentListScene",
            "/Equipment/EquipmentAttach=EquipmentAttachScene", "/Equipment/EquipmentCraft=EquipmentCraftScene",
            "/Equipment/EquipmentEnhance=EquipmentEnhanceScene", "/Equipment/EquipmentItemList=EquipmentItemListScene",
            "/Equipment/EquipmentSell=EquipmentSellScene",
            "/Arena=ArenaScene", "/Arena/ArenaLoad=ArenaLoadScene", "/Arena/ArenaPartyOrganize=ArenaPartyOrganizeScene",
            "/Arena/ArenaReward=ArenaRewardScene", "/Arena/ArenaResult=ArenaResultScene",
            "/HuntersGuild=HuntersGuildScene", "/HuntersGuild/HuntersGuildEvent=HuntersGuildEventScene",
            "/HuntersGuild/HuntersGuildEvent/HuntersGuildEventQuest=HuntersGuildEventQuestScene",
            "/HuntersGuild/HuntersGuildRankUp=HuntersGuildRankUpScene", "/HuntersGuild/HuntersGuildSelect=HuntersGuildSelectScene",
            "/HuntersGuild/HuntersGuildSelect/HuntersGuildEntrance=HuntersGuildEntranceScene",
            "/HuntersGuild/HuntersGuildTreasureHunt=HuntersGuildTreasureHuntScene",
            "/HuntersGuild/HuntersGuildTreasureHunt/HuntersGuildTreasureQuest=HuntersGuildTreasureQuestScene",
            "/Dungeon=DungeonScene", "/Dungeon/DungeonFloorSelect=DungeonFloorSelectScene",
            "/Dungeon/DungeonPartyOrganize=PartyOrganizeScene",
            "/Battle=BattleScene", "/Battle/StageLoad=StageLoadScene", "/Battle/Stage=StageScene",
            "/Battle/QuestResult=QuestResultScene", "/Battle/QuestSelect=Test.DebugConfig.QuestSelectScene",
            "/Battle/DungeonFloorSelect=DungeonFloorSelectScene", "/Battle/DungeonFloorResult=DungeonFloorResultScene",
            "/Battle/DungeonFloorResult/DungeonClearResult=DungeonClearResultScene",
            "/Debug=", "/Debug/CharacterSelect=CharacterSelectScene", "/Debug/QuestSelect=Test.DebugConfig.QuestSelectScene",
            "/Debug/UserSelect=UserSelectScene", "/Test2=Test2Scene",
        };

        // The views the first scene holds with their serialized references: every
        // SingletonBehaviour that has such fields (code-created ones have none).
        public static Type[] SceneSingletons() =>
            typeof(SceneTree.SceneObject).Assembly.GetTypes().Where(t => !t.IsAbstract && !t.ContainsGenericParameters
                && IsSingletonBehaviour(t.BaseType) && !typeof(SceneTree.SceneObject).IsAssignableFrom(t)
                && t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f =>
                    (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    && IsReference(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType))).ToArray();

        /// <summary>
        /// A field counts as a reference when its type is a Component subclass or GameObject.
        /// </summary>
        static bool IsReference(Type t) => typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject);

        /// <summary>
        /// Walks the base types upward until it finds a closed SingletonBehaviour&lt;&gt;. A null
        /// base type, above object, ends the walk with false.
        /// </summary>
        static bool IsSingletonBehaviour(Type t) =>
            t != null && (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Engine.Platforms.Unity.SingletonBehaviour<>) || IsSingletonBehaviour(t.BaseType));

        public static UICamera UiCamera; // the last UI Root's: it draws the dialogs at the scene's root too

        // The NGUI root that the scene's views stand under, with its camera: "UI", the name the game fetches it by (CameraSet.Fetch("UI")).
        public static GameObject UIRoot()
        {
            var root = new GameObject("UI Root");
            var ui = root.AddComponent<global::UIRoot>();
            ui.manualWidth = Game.Constants.uiWidth; ui.manualHeight = Game.Constants.uiHeight; // the game's UI size
            var camera = new GameObject("UI");
            camera.transform.SetParent(root.transform, false);
            // orthographic, as NGUI's camera: the screen's height shows the root's height in its units (the root keeps scale 1)
            var lens = camera.AddComponent<Camera>();
            lens.orthographic = true;
            // The orthographic size is half the visible height. For example, an active height of
            // 640 gives 320.
            lens.orthographicSize = ui.activeHeight / 2f;
            UiCamera = camera.AddComponent<UICamera>();
            return root;
        }

        // A scene left is unloaded as Unity unloads a scene's objects: its next visit finds it built anew, its references
        // filled and none of the handlers that its last visit added (the scenes add theirs as they load).
        public static Action Unloader(SceneTree.SceneProcessor processor)
        {
            // Each Unloader keeps its own record of the previous path's segments in its closure.
            var last = new string[0];
            return () =>
            {
                var now = processor.currentScenePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                // Walks the old path from its deepest node upward and rebuilds each node the new
                // path no longer shares. For example, going from [Home, Mission] to [Home, News]
                // rebuilds Home/Mission and keeps Home. The root is never rebuilt.
                for (int d = last.Length; d > 0; d--)
                    if (d > now.Length || !now.Take(d).SequenceEqual(last.Take(d))) Rebuild(processor.transform.Find(string.Join("/", last.Take(d))));
                last = now;
            };
        }

        static void Rebuild(Transform node)
        {
            var old = node == null ? null : node.GetComponent<SceneTree.SceneObject>();
            // Only inactive nodes are rebuilt. A scene the processor has not deactivated keeps its
            // state, and a missing node or one without a SceneObject is left alone.
            if (old == null || node.gameObject.activeSelf) return;
            var type = old.GetType();
            // Iterates in reverse so that destroying a child does not shift the children not yet
            // visited. Children that hold a SceneObject are scene nodes of their own and stay.
            for (int i = node.childCount - 1; i >= 0; i--)
                if (node.GetChild(i).GetComponents<SceneTree.SceneObject>().Length == 0) UnityEngine.Object.DestroyImmediate(node.GetChild(i).gameObject); // (a blank child answers GetComponent with a new one)
            // DestroyImmediate removes the old SceneObject before a new one of the same type is
            // added. Transform cannot be removed, so it is skipped.
            foreach (var c in node.GetComponents<Component>()) if (!(c is Transform)) UnityEngine.Object.DestroyImmediate(c);
            Placeholders.Fill(node.gameObject.AddComponent(type));
        }

        // root: the class at "/" (a test scene's own SceneObject), else the game's root scene.
        public static GameObject Build(string rootClass = null)
        {
            var types = typeof(SceneTree.SceneObject).Assembly.GetTypes()
                .Where(t => typeof(SceneTree.SceneObject).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            var root = new GameObject("SceneTree");
            // The root stays inactive while it is built, so no added component runs Awake during
            // construction.
            root.SetActive(false);
            foreach (var row in Tree)
            {
                var parts = row.Split('=');
                // rootClass replaces only the "/" row.
                if (rootClass != null && parts[0] == "/") parts[1] = rootClass;
                // A match on the full name is tried before the short name, so QuestSelectScene
                // resolves to different classes under Game.Scene and Test.DebugConfig. An empty
                // class name gives the base SceneObject.
                var type = parts[1] == "" ? typeof(SceneTree.SceneObject)
                    : types.FirstOrDefault(t => t.FullName == parts[1]) ?? types.FirstOrDefault(t => t.Name == parts[1]);
                // An unknown class skips only its own row. Rows for deeper paths still create its
                // node, as a bare GameObject.
                if (type == null) { Console.WriteLine("player: no scene class " + parts[1]); continue; }
                var node = root.transform;
                // Missing parent segments are created on the way, so rows need not list parents
                // first. "/" has no segments, so its component goes on the root.
                foreach (var segment in parts[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    var child = node.Find(segment);
                    if (child == null)
                    {
                        child = new GameObject(segment).transform;
                        child.SetParent(node, false);
                        // New nodes start inactive. SceneProcessor activates a scene when it
                        // enters it.
                        child.gameObject.SetActive(false);
                    }
                    node = child;
                }
                Placeholders.Fill(node.gameObject.AddComponent(type));
            }
            return root;
        }
    }
}
