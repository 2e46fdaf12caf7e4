using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity.CRI;
using Engine.Sound;

namespace Game.Studio.Voice
{
  /// <summary>
  /// ボイスプレイヤー.
  /// </summary>
  public class VoicePlayer
  {
    // 識別ID
    private string _bundleId;
    // バリエーション指定識別子
    private string _variationKey    = null;
    // ボイスバンドル
    private VoiceBundle _bundle;

    /// <summary>
    /// Initializes a new instance of the <see cref="Game.Studio.Voice.VoicePlayer"/> class.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public VoicePlayer(string id)
    {
      // A null or empty id fetches the bundle under the empty key and leaves _bundleId null, so
      // the cue sheet name becomes just "v_".
      if (string.IsNullOrEmpty(id))
      {
        // The empty-id path leaves _variationKey null, so every Fetch call below receives null as
        // its key.
        _bundle = VoiceManifestHolder.manifest.Fetch(string.Empty);
      }
      else
      {
        // バリエーションの取得
        _variationKey = id.Substring(7, 1);

        // The eighth character of the id is the variation key, so any non-empty id shorter than 8
        // characters throws in Substring.
        int variation = -1;
        // A numeric eighth character keeps the id as the bundle id, while any other character maps
        // to the same first seven characters plus "0". For "abcdefgX" the bundle id is "abcdefg0"
        // and the key stays "X".
        if (int.TryParse(_variationKey, out variation))
        {
          _bundleId = id;
          _bundle   = VoiceManifestHolder.manifest.Fetch(id);
        }
        else
        {
          _bundleId = id.Substring(0, 7) + "0";
          _bundle   = VoiceManifestHolder.manifest.Fetch(_bundleId);
        }
      }
    }

    /// <summary>
    /// ボイスCueSheetの名前
    /// </summary>
    /// <value>The name of the voice cue sheet.</value>
    private string voiceCueSheetName
    {
      get
      {
        // Load, Unload and every playback use this same name, so a voice can only play after Load
        // has finished for this bundle id.
        return $"v_{_bundleId}";
      }
    }

    /// <summary>
    /// Load this instance.
    /// </summary>
    public IEnumerator Load()
    {
      yield return CriLoader.instance.LoadCueSheet(voiceCueSheetName);
    }

    /// <summary>
    /// Unload this instance.
    /// </summary>
    public void Unload()
    {
      // This always unloads by name, even when Load was never run for this instance.
      CriLoader.instance.UnloadCueSheet(voiceCueSheetName, false);
    }

    /// <summary>
    /// バトル開始時
    /// </summary>
    public void OnBattleStart()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.BATTLE_START].FetchDivide(_variationKey));
    }

    /// <summary>
    /// 攻撃開始時
    /// </summary>
    public void OnActionStart()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ACTION_START].FetchLess(_variationKey));
    }

    /// <summary>
    /// 攻撃開始時（HP低下時）
    /// </summary>
    public void OnActionStartLowHp()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ACTION_START_LOW_HP].FetchLess(_variationKey));
    }

    /// <summary>
    /// 攻撃開始時（HP高時）
    /// </summary>
    public void OnActionStartHighHp()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ACTION_START_HIGH_HP].FetchLess(_variationKey));
    }

    /// <summary>
    /// 通常攻撃ヒット時
    /// </summary>
    public void OnAttack()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ATTACK].FetchOne(_variationKey));
    }
    /// <summary>
    /// 通常攻撃最終ヒット時
    /// </summary>
    public void OnAttackFinish()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ATTACK_FINISH].FetchOne(_variationKey));
    }

    /// <summary>
    /// 反撃ヒット時
    /// </summary>
    public void OnCounterAttack()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.COUNTER_ATTACK].FetchOne(_variationKey));
    }

    /// <summary>
    /// ガード時
    /// </summary>
    public void OnBlock()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.BLOCK].FetchOne(_variationKey));
    }

    /// <summary>
    /// 回避発動時
    /// </summary>
    public void OnAvoid()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.AVOID].FetchOne(_variationKey));
    }

    /// <summary>
    /// アクティブスキル発動（その１）時
    /// </summary>
    public void OnActiveSkill1()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ACTIVE_SKILL1].FetchOne(_variationKey));
    }

    /// <summary>
    /// アクティブスキル発動（その２）時
    /// </summary>
    public void OnActiveSkill2()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ACTIVE_SKILL2].FetchOne(_variationKey));
    }

    /// <summary>
    /// アクティブスキル発動（その１）名前払時
    /// </summary>
    public void OnActiveSkill1Name()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ACTIVE_SKILL1_NAME].FetchOne(_variationKey));
    }

    /// <summary>
    /// アクティブスキル発動（その２）名前払時
    /// </summary>
    public void OnActiveSkill2Name()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ACTIVE_SKILL2_NAME].FetchOne(_variationKey));
    }

    /// <summary>
    /// ダメージ時
    /// </summary>
    public void OnDamage()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.DAMAGE].FetchOne(_variationKey));
    }

    /// <summary>
    /// 瀕死時
    /// </summary>
    public void OnDamageCritical()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.DAMAGE_CRITICAL].FetchOne(_variationKey));
    }

    /// <summary>
    /// 死亡時
    /// </summary>
    public void OnDied()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.DIED].FetchOne(_variationKey));
    }

    /// <summary>
    /// 勝利時
    /// </summary>
    public void OnWin()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.WIN].FetchOne(_variationKey));
    }

    /// <summary>
    /// 敗北時
    /// </summary>
    public void OnLose()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.LOSE].FetchOne(_variationKey));
    }

    /// <summary>
    /// タイトル画面（ガチャ券を使用してシーンロード）時
    /// </summary>
    public void OnTitleScene()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.TITLE_SCENE].FetchOne(_variationKey));
    }

    /// <summary>
    /// タイトル画面（ガチャ券を使用した直後のタップの時）
    /// </summary>
    public void OnTitleCall()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.TITLE_CALL].FetchOne(_variationKey));
    }

    /// <summary>
    /// クエスト挑戦時
    /// </summary>
    /// <param name="on_complete">On complete.</param>
    public void OnQuestStart(System.Action on_complete = null)
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.QUEST_START].FetchOne(_variationKey), 1f, on_complete);
    }

    /// <summary>
    /// ホーム画面パーティ設定時
    /// </summary>
    public void OnHomeTap()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.HOME_TAP].FetchOne(_variationKey));
    }

    /// <summary>
    /// ガチャ演出時
    /// </summary>
    public void OnGacha()
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.GACHA].FetchOne(_variationKey));
    }

    /// <summary>
    /// 強化時
    /// </summary>
    /// <param name="on_complete">On complete.</param>
    public void OnEnhanceLevelUp(System.Action on_complete = null)
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.ENHANCE_LEVELUP].FetchOne(_variationKey), 1f, on_complete);
    }

    /// <summary>
    /// 進化時
    /// </summary>
    /// <param name="on_complete">On complete.</param>
    public void OnEvolve(System.Action on_complete = null)
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.EVOLVE].FetchOne(_variationKey), 1f, on_complete);
    }

    /// <summary>
    /// 解放時
    /// </summary>
    /// <param name="on_complete">On complete.</param>
    public void OnAwake(System.Action on_complete = null)
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.AWAKE].FetchOne(_variationKey), 1f, on_complete);
    }

    /// <summary>
    /// アピールボタン時
    /// </summary>
    /// <param name="on_complete">On complete.</param>
    public void OnAppeal(System.Action on_complete = null)
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.APPEAL].FetchOne(_variationKey), 1f, on_complete);
    }

    /// <summary>
    /// ガチャレア演出時
    /// </summary>
    /// <param name="on_complete">On complete.</param>
    public void OnGachaRare(System.Action on_complete = null)
    {
      // 再生
      SoundPlayer.instance.PlayVoice(voiceCueSheetName, _bundle.typeSet[VoiceType.GACHARARE].FetchOne(_variationKey), 1f, on_complete);
    }
  }
}
