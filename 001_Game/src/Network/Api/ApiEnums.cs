// Stands in for the enums of the API messages (user data kinds, statuses, platform, currency logs).
namespace Network.Api
{
	/// <summary>
	/// Members after User count up from 1 in declaration order. Inserting or reordering a member
	/// changes every later value.
	/// </summary>
	public enum UserDataType { User = 1, UserWorld, UserArea, UserAreaSpot, UserQuest, UserUnit, UserDeck, UserUnitCollection, UserItem, UserEquipment, UserUnitEquipment, UserUnitAwakingBoard, UserShopItem, UserPresent, UserPresentHistory, UserArena, UserArenaDeck, UserDungeon, UserHunterTask, UserFollow, UserHelper, UserScore, UserGacha, UserMission, UserLoginBonus, UserLock, UserBattle, UserArenaBattle, UserBanner, UserLuckyBox, UserHcShopItem }
	public enum CollectionStatusType { Encounted = 1, Owned }
	public enum EquipmentSlotType { Weapon1 = 1, Weapon2, Protector1, Protector2, Accessory1, Accessory2 }
	public enum ArenaStatusType { NONE, OPENED, STARTED, ENDED }
	public enum UserMissionStatusType { DISABLE, ENABLE, CLEAR, RECEIVED, ENDED, EXPIRED }
	public enum UserHunterTaskStatusType { DISABLE, ENABLE, ACTIVE, COMPLETED }
	public enum LoginBonusStatusType { ENABLE, CLEAR, RECEIVED }
	public enum PlatformType { ANDROID = 1, IOS, DEBUG, WEB }
	/// <summary>
	/// NO_MENTENANCE is the same value, 0, as NONE, so a switch cannot have a case for both.
	/// </summary>
	public enum MaintenanceStatusType { NONE, NO_MENTENANCE = NONE, IMMEDIATELY, SCHEDULED }
	/// <summary>
	/// NONE and UNKNOWN are both 0, and a default AgeType reads as either.
	/// </summary>
	public enum AgeType { UNKNOWN, NONE = UNKNOWN, UNDER_16, UNDER_20, OVER_20 }
	public enum PurchaseStatus { NONE, INTERNAL_BEGIN, INTERNAL_AFTER, GIVE_BEGIN, GIVE_AFTER, ERROR_INTERNAL, ERROR_GIVE, CANCEL }
	public enum HcType { FREE = 1, PAID }
	public enum HcAddType { PURCHASE = 1, APPEND }
	public enum HcSpentType { GACHA_DRAW = 1, BATTLE_CONTINUE, SHOP_ITEM_PURCHASE, STAMINA_RECOVER, RECOVERY }
	public enum Difficulty { NONE, EASY, NORMAL, HARD }
	/// <summary>
	/// This enum has no named members. Its only default value is 0.
	/// </summary>
	public enum RoleIconType { }
}
