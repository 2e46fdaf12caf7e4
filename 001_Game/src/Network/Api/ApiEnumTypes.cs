/*
 * Gives each API enum a static extension class that pairs the enum with a table of display strings
 * and prepares the enum with MsgPackManager. Each class follows one pattern: a private Names
 * dictionary filled when the type initializes, a static constructor that calls
 * MsgPackManager.PrepareType for the enum, and a DisplayName extension that indexes the
 * dictionary. C# runs a class's static initializers and static constructor once, before the first
 * call to any of its methods, so the first DisplayName or GetLabel call is enough to trigger the
 * preparation. Eight of the thirteen tables map every listed member to string.Empty; only the
 * MaintenanceStatusType, AgeType, HcType, HcAddType and HcSpentType tables carry text.
 */
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Api;
using Network.Util;

#pragma warning disable 0660,0661

namespace Network.Api
{
    public static class UserDataTypeExt
    {
        /// <summary>
        /// The keys must cover every value DisplayName may receive, because a missing key makes the
        /// indexer throw KeyNotFoundException rather than return a default. Every entry here is
        /// string.Empty.
        /// </summary>
        private static readonly Dictionary<UserDataType, string> Names = new Dictionary<UserDataType, string>()
        {
            { UserDataType.User, string.Empty },
            { UserDataType.UserWorld, string.Empty },
            { UserDataType.UserArea, string.Empty },
            { UserDataType.UserAreaSpot, string.Empty },
            { UserDataType.UserQuest, string.Empty },
            { UserDataType.UserUnit, string.Empty },
            { UserDataType.UserDeck, string.Empty },
            { UserDataType.UserUnitCollection, string.Empty },
            { UserDataType.UserItem, string.Empty },
            { UserDataType.UserEquipment, string.Empty },
            { UserDataType.UserUnitEquipment, string.Empty },
            { UserDataType.UserUnitAwakingBoard, string.Empty },
            { UserDataType.UserShopItem, string.Empty },
            { UserDataType.UserPresent, string.Empty },
            { UserDataType.UserPresentHistory, string.Empty },
            { UserDataType.UserArena, string.Empty },
            { UserDataType.UserArenaDeck, string.Empty },
            { UserDataType.UserDungeon, string.Empty },
            { UserDataType.UserHunterTask, string.Empty },
            { UserDataType.UserFollow, string.Empty },
            { UserDataType.UserHelper, string.Empty },
            { UserDataType.UserScore, string.Empty },
            { UserDataType.UserGacha, string.Empty },
            { UserDataType.UserMission, string.Empty },
            { UserDataType.UserLoginBonus, string.Empty },
            { UserDataType.UserLock, string.Empty },
            { UserDataType.UserBattle, string.Empty },
            { UserDataType.UserArenaBattle, string.Empty },
            { UserDataType.UserBanner, string.Empty },
            { UserDataType.UserLuckyBox, string.Empty },
            { UserDataType.UserHcShopItem, string.Empty },
        };

        // Prepare
        static UserDataTypeExt() { MsgPackManager.PrepareType<UserDataType>(); }

        /// <summary>
        /// Uses the dictionary indexer, so DisplayName(UserDataType.UserItem) returns string.Empty,
        /// while an integer cast to UserDataType with no entry throws.
        /// </summary>
        public static string DisplayName(this UserDataType t) { return Names[t]; }
    }

    public static class CollectionStatusTypeExt
    {
        /// <summary>
        /// Both collection statuses map to string.Empty.
        /// </summary>
        private static readonly Dictionary<CollectionStatusType, string> Names = new Dictionary<CollectionStatusType, string>()
        {
            { CollectionStatusType.Encounted, string.Empty },
            { CollectionStatusType.Owned, string.Empty },
        };

        // Prepare
        static CollectionStatusTypeExt() { MsgPackManager.PrepareType<CollectionStatusType>(); }

        /// <summary>
        /// Throws KeyNotFoundException for any value other than Encounted or Owned.
        /// </summary>
        public static string DisplayName(this CollectionStatusType t) { return Names[t]; }
    }

    /// <summary>
    /// Holds both the DisplayName table and GetLabel, which builds its labels from a switch instead
    /// of the dictionary.
    /// </summary>
    public static class EquipmentSlotTypeExt
    {
        /// <summary>
        /// Six slots, two of each kind, all with empty names, so readable slot text comes from
        /// GetLabel rather than DisplayName.
        /// </summary>
        private static readonly Dictionary<EquipmentSlotType, string> Names = new Dictionary<EquipmentSlotType, string>()
        {
            { EquipmentSlotType.Weapon1, string.Empty },
            { EquipmentSlotType.Weapon2, string.Empty },
            { EquipmentSlotType.Protector1, string.Empty },
            { EquipmentSlotType.Protector2, string.Empty },
            { EquipmentSlotType.Accessory1, string.Empty },
            { EquipmentSlotType.Accessory2, string.Empty },
        };

        // Prepare
        static EquipmentSlotTypeExt() { MsgPackManager.PrepareType<EquipmentSlotType>(); }

        /// <summary>
        /// Throws for any value outside the six slots, unlike GetLabel.
        /// </summary>
        public static string DisplayName(this EquipmentSlotType t) { return Names[t]; }

        /// <summary>
        /// Returns a fixed Japanese label per slot without reading Names, so it never throws; its
        /// first call still runs the static constructor.
        /// </summary>
        public static string GetLabel(this EquipmentSlotType type)
        {
            switch (type)
            {
                case EquipmentSlotType.Weapon1:
                    return "武器スロット１";
                case EquipmentSlotType.Weapon2:
                    return "武器スロット２";
                case EquipmentSlotType.Protector1:
                    return "防具スロット１";
                case EquipmentSlotType.Protector2:
                    return "防具スロット２";
                case EquipmentSlotType.Accessory1:
                    return "アクセサリスロット１";
                case EquipmentSlotType.Accessory2:
                    return "アクセサリスロット２";
                // Any value not matched above, such as an integer cast to EquipmentSlotType, falls
                // through to this fallback label.
                default:
                    return "不正なスロット";
            }
        }
    }

    public static class ArenaStatusTypeExt
    {
        /// <summary>
        /// Four arena statuses, each mapped to string.Empty.
        /// </summary>
        private static readonly Dictionary<ArenaStatusType, string> Names = new Dictionary<ArenaStatusType, string>()
        {
            { ArenaStatusType.NONE, string.Empty },
            { ArenaStatusType.OPENED, string.Empty },
            { ArenaStatusType.STARTED, string.Empty },
            { ArenaStatusType.ENDED, string.Empty },
        };

        // Prepare
        static ArenaStatusTypeExt() { MsgPackManager.PrepareType<ArenaStatusType>(); }

        /// <summary>
        /// Throws for any value other than NONE, OPENED, STARTED or ENDED.
        /// </summary>
        public static string DisplayName(this ArenaStatusType t) { return Names[t]; }
    }

    public static class UserMissionStatusTypeExt
    {
        /// <summary>
        /// Six mission statuses, each mapped to string.Empty.
        /// </summary>
        private static readonly Dictionary<UserMissionStatusType, string> Names = new Dictionary<UserMissionStatusType, string>()
        {
            { UserMissionStatusType.DISABLE, string.Empty },
            { UserMissionStatusType.ENABLE, string.Empty },
            { UserMissionStatusType.CLEAR, string.Empty },
            { UserMissionStatusType.RECEIVED, string.Empty },
            { UserMissionStatusType.ENDED, string.Empty },
            { UserMissionStatusType.EXPIRED, string.Empty },
        };

        // Prepare
        static UserMissionStatusTypeExt() { MsgPackManager.PrepareType<UserMissionStatusType>(); }

        public static string DisplayName(this UserMissionStatusType t) { return Names[t]; }
    }

    public static class UserHunterTaskStatusTypeExt
    {
        /// <summary>
        /// Four hunter task statuses, each mapped to string.Empty.
        /// </summary>
        private static readonly Dictionary<UserHunterTaskStatusType, string> Names = new Dictionary<UserHunterTaskStatusType, string>()
        {
            { UserHunterTaskStatusType.DISABLE, string.Empty },
            { UserHunterTaskStatusType.ENABLE, string.Empty },
            { UserHunterTaskStatusType.ACTIVE, string.Empty },
            { UserHunterTaskStatusType.COMPLETED, string.Empty },
        };

        // Prepare
        static UserHunterTaskStatusTypeExt() { MsgPackManager.PrepareType<UserHunterTaskStatusType>(); }

        public static string DisplayName(this UserHunterTaskStatusType t) { return Names[t]; }
    }

    public static class PlatformTypeExt
    {
        /// <summary>
        /// The PlatformType values that RequestHeader.platform_type carries all resolve here to
        /// string.Empty.
        /// </summary>
        private static readonly Dictionary<PlatformType, string> Names = new Dictionary<PlatformType, string>()
        {
            { PlatformType.DEBUG, string.Empty },
            { PlatformType.ANDROID, string.Empty },
            { PlatformType.IOS, string.Empty },
            { PlatformType.WEB, string.Empty },
        };

        // Prepare
        static PlatformTypeExt() { MsgPackManager.PrepareType<PlatformType>(); }

        public static string DisplayName(this PlatformType t) { return Names[t]; }
    }

    public static class MaintenanceStatusTypeExt
    {
        /// <summary>
        /// The first table with visible text: each maintenance status maps to a Japanese
        /// description.
        /// </summary>
        private static readonly Dictionary<MaintenanceStatusType, string> Names = new Dictionary<MaintenanceStatusType, string>()
        {
            { MaintenanceStatusType.NO_MENTENANCE, "通常(メンテナンスではない)" },
            { MaintenanceStatusType.IMMEDIATELY, "即時メンテナンス" },
            { MaintenanceStatusType.SCHEDULED, "予約メンテナンス" },
        };

        // Prepare
        static MaintenanceStatusTypeExt() { MsgPackManager.PrepareType<MaintenanceStatusType>(); }

        /// <summary>
        /// For example, DisplayName(MaintenanceStatusType.SCHEDULED) returns "予約メンテナンス".
        /// </summary>
        public static string DisplayName(this MaintenanceStatusType t) { return Names[t]; }
    }

    public static class AgeTypeExt
    {
        /// <summary>
        /// UNKNOWN has its own entry, so DisplayName returns a label for it instead of throwing.
        /// </summary>
        private static readonly Dictionary<AgeType, string> Names = new Dictionary<AgeType, string>()
        {
            { AgeType.UNKNOWN, "未選択" },
            { AgeType.UNDER_16, "16歳未満" },
            { AgeType.UNDER_20, "16-19際歳" },
            { AgeType.OVER_20, "20歳以上" },
        };

        // Prepare
        static AgeTypeExt() { MsgPackManager.PrepareType<AgeType>(); }

        public static string DisplayName(this AgeType t) { return Names[t]; }
    }

    public static class PurchaseStatusExt
    {
        /// <summary>
        /// Eight purchase statuses, including the error and cancel states, all mapped to
        /// string.Empty.
        /// </summary>
        private static readonly Dictionary<PurchaseStatus, string> Names = new Dictionary<PurchaseStatus, string>()
        {
            { PurchaseStatus.NONE, string.Empty },
            { PurchaseStatus.INTERNAL_BEGIN, string.Empty },
            { PurchaseStatus.INTERNAL_AFTER, string.Empty },
            { PurchaseStatus.GIVE_BEGIN, string.Empty },
            { PurchaseStatus.GIVE_AFTER, string.Empty },
            { PurchaseStatus.ERROR_INTERNAL, string.Empty },
            { PurchaseStatus.ERROR_GIVE, string.Empty },
            { PurchaseStatus.CANCEL, string.Empty },
        };

        // Prepare
        static PurchaseStatusExt() { MsgPackManager.PrepareType<PurchaseStatus>(); }

        public static string DisplayName(this PurchaseStatus t) { return Names[t]; }
    }

    public static class HcTypeExt
    {
        /// <summary>
        /// Two entries, so DisplayName(HcType.PAID) returns "有償" and any other value throws.
        /// </summary>
        private static readonly Dictionary<HcType, string> Names = new Dictionary<HcType, string>()
        {
            { HcType.FREE, "無償" },
            { HcType.PAID, "有償" },
        };

        // Prepare
        static HcTypeExt() { MsgPackManager.PrepareType<HcType>(); }

        public static string DisplayName(this HcType t) { return Names[t]; }
    }

    public static class HcAddTypeExt
    {
        /// <summary>
        /// Two entries; a value other than PURCHASE or APPEND makes DisplayName throw.
        /// </summary>
        private static readonly Dictionary<HcAddType, string> Names = new Dictionary<HcAddType, string>()
        {
            { HcAddType.PURCHASE, "購入" },
            { HcAddType.APPEND, "付与" },
        };

        // Prepare
        static HcAddTypeExt() { MsgPackManager.PrepareType<HcAddType>(); }

        public static string DisplayName(this HcAddType t) { return Names[t]; }
    }

    public static class HcSpentTypeExt
    {
        /// <summary>
        /// Five entries, each with a Japanese label.
        /// </summary>
        private static readonly Dictionary<HcSpentType, string> Names = new Dictionary<HcSpentType, string>()
        {
            { HcSpentType.GACHA_DRAW, "ガチャ" },
            { HcSpentType.BATTLE_CONTINUE, "コンティニュー" },
            { HcSpentType.SHOP_ITEM_PURCHASE, "ショップ" },
            { HcSpentType.STAMINA_RECOVER, "スタミナ回復" },
            { HcSpentType.RECOVERY, "回収" },
        };

        // Prepare
        static HcSpentTypeExt() { MsgPackManager.PrepareType<HcSpentType>(); }

        /// <summary>
        /// For example, DisplayName(HcSpentType.GACHA_DRAW) returns "ガチャ".
        /// </summary>
        public static string DisplayName(this HcSpentType t) { return Names[t]; }
    }
}
