namespace Game.Studio.Voice
{
	public enum VoiceType
	{
		/// <summary>
		/// NULL is 0, for no voice. The other values are fixed ids and must not be renumbered.
		/// </summary>
		NULL							= 0,

		BATTLE_START					= 1,	//戦闘開始時（モーション「戦闘開始」時に鳴る）
		ACTION_START					= 2,	//行動開始
		/// <summary>
		/// The LOW_HP and HIGH_HP choice depends on HP at the start of the action.
		/// </summary>
		ACTION_START_LOW_HP				= 3,	//行動開始（HP25%以下の時）
		ACTION_START_HIGH_HP			= 4,	//行動開始（HP25%以上の時）

		ATTACK							= 5,	//攻撃
		ATTACK_FINISH					= 6,	//攻撃終了時（味方・敵プレイヤーが最後に攻撃した敵が絶命した時）
		COUNTER_ATTACK					= 7,	//カウンター攻撃
		BLOCK							= 8,	//ブロック
		AVOID							= 9,	//回避

		ACTIVE_SKILL1					= 10,	//スキル発動（モーション「スキル発動（直接）」時に鳴る）【味方】
		ACTIVE_SKILL2					= 11,	//スキル発動（モーション「スキル発動（前方全体）」時に鳴る）【敵】

		ACTIVE_SKILL1_NAME				= 12,	//スキル名発声（モーション「スキル発動（直接）」時の最初に鳴る）【味方】
		ACTIVE_SKILL2_NAME				= 13,	//スキル名発声（モーション「スキル発動（前方全体）」時の最初に鳴る）【敵】

		DAMAGE							= 14,	//被ダメージ
		DAMAGE_CRITICAL					= 15,	//被クリティカルダメージ
		DIED							= 16,	//死亡

		WIN								= 17,	//ウィン（戦闘時）
		LOSE							= 18,	//ルーズ（戦闘時）

		TITLE_SCENE						= 19,	//タイトルシーン時
		TITLE_CALL						= 20,	//タイトルで「最終目標に向かおう」SDキャラをタッチ

		QUEST_START						= 21,	//クエスト受注
		HOME_TAP						= 22,	//ホーム画面で「最終目標に向かおう」SDキャラをタッチ
		GACHA							= 23,	//召喚画面で「最終目標に向かおう」SDキャラをタッチ
		ENHANCE_LEVELUP					= 24,	//強化画面でレベルアップ実行
		EVOLVE							= 25,	//進化実行
		AWAKE							= 26,	//覚醒実行
		APPEAL							= 27,	//アピール
		GACHARARE						= 28,	//召喚で★3～5が出た時
	}
}
