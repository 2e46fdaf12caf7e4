using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.Asset;
using Engine.Utility;
using Master.Util;
using Engine.Common;
using Engine.Platforms.Unity;
using UnityEngine.SceneManagement;

using torrezo.Master;

using Master;
using Master.Entity;

/// <summary>
/// Development check placed on a scene. It walks every unit's skills and logs each effect file that
/// the loaded effect bundle lacks.
/// </summary>
public class AssetValidation : MonoBehaviour {

	private Engine.Common.TaskExecutor _taskExecutor;

	private List<string> _naiyo;

	/// <summary>
	/// The executor exists only after Start registers it with AssetPool, so frames before that skip
	/// it. Pumping it here drives the tasks queued on it.
	/// </summary>
	void Update() {
		if (_taskExecutor != null) {
			_taskExecutor.Execute();
		}
	}

	// Use this for initialization
	IEnumerator Start () {

		// マスターの読み込み
		var loader = new CSVToMasterLoader();
		loader.Load("default");

		// TaskExecutorの作成
		_taskExecutor = new Engine.Common.TaskExecutor();
		// AssetPool.instanceにタスクを登録
		AssetPool.instance.RegistExecutor(_taskExecutor);

		// The manifest callback sets this flag, and the loop below waits one frame at a time until
		// it does. If the callback never fires, the check never starts.
		bool asset_loaded = false;
		//アセットのマニフェストファイルをロードする
		AssetPool.instance.LoadManifest(string.Empty, (string[] obj) => { asset_loaded = true; });
		while (!asset_loaded) {
			yield return null;
		}

		// エフェクトユニットのファイル読み込み
		yield return AssetPool.instance.Load("effect_unit");

		// Holds each missing file name once, however many units or skills refer to it.
		_naiyo = new List<string>();

		Debug.Log("EffectUnit チェック開始");

		// Each unit gets its normal effect plus eight skill slots checked. Problems are logged per
		// unit and slot, so one bad file can be reported many times.
		foreach (Master.Entity.Unit current in Master.Units.List)
		{
			ValidateEffectUnit(current, current.normal_skill_vfx, "ノーマルスキルVFX");
			ValidateUnitSkill(current, current.normal_skill_id, "ノーマルスキル");
			ValidateUnitSkill(current, current.active_skill_1_id, "アクティブスキル１");
			ValidateUnitSkill(current, current.active_skill_2_id, "アクティブスキル２");
			ValidateAutoSkill(current, current.auto_skill_1_id, "オートスキル１");
			ValidateAutoSkill(current, current.auto_skill_2_id, "オートスキル２");
			ValidateAutoSkill(current, current.auto_skill_3_id, "オートスキル３");
			ValidateAutoSkill(current, current.auto_skill_4_id, "オートスキル４");
		}

		Debug.Log("EffectUnit チェック完了");
		Debug.Log("naiyo -> " + string.Join("\n", _naiyo));
	}

	/// <summary>
	/// Zero marks an unused slot. An ID with no master row is logged as a definition error and its
	/// effects are not checked. Only positive effect IDs are checked, and the receiver effect gets
	/// a suffix on its label.
	/// </summary>
	private void ValidateUnitSkill(Master.Entity.Unit unit, int skill_id, string cat) {
		// 無効なのでスルー
		if (skill_id == 0) {
			return;
		}

		// マスターが無い
		if (Master.UnitActiveSkills.Dictionary.ContainsKey(skill_id) == false) {
			Debug.Log("定義エラー : " + unit.name + "(" + unit.id + ") の " +
				cat + " : ID(" + skill_id + ") が無いんぬ");
			return;
		}

		var skill = Master.UnitActiveSkills.Dictionary[skill_id];
		if (0 < skill.vfx) {
			ValidateEffectUnit(unit, skill.vfx, cat);
		}
		if (0 < skill.reciever_vfx) {
			ValidateEffectUnit(unit, skill.reciever_vfx, cat + "受け側");
		}
	}

	private void ValidateAutoSkill(Master.Entity.Unit unit, int skill_id, string cat) {
		// 無効なのでスルー
		if (skill_id == 0) {
			return;
		}

		// マスターが無い
		if (Master.UnitAutoSkills.Dictionary.ContainsKey(skill_id) == false) {
			Debug.Log("定義エラー : " + unit.name + "(" + unit.id + ") の " +
				cat + " : ID(" + skill_id + ") が無いんぬ");
			return;
		}

		var skill = Master.UnitAutoSkills.Dictionary[skill_id];
		if (0 < skill.vfx) {
			ValidateEffectUnit(unit, skill.vfx, cat);
		}
		if (0 < skill.reciever_vfx) {
			ValidateEffectUnit(unit, skill.reciever_vfx, cat + "受け側");
		}
	}

	/// <summary>
	/// An empty file name means the effect has no visual asset, which is not an error. Only missing
	/// files go into _naiyo; definition errors are just logged.
	/// </summary>
	private void ValidateEffectUnit(Master.Entity.Unit unit, int vfx_id, string cat) {
		// 無効なのでスルー
		if (vfx_id == 0) {
			return;
		}

		// マスターが無い
		if (0 < vfx_id && Master.UnitSkillVfxes.Dictionary.ContainsKey(vfx_id) == false) {
			Debug.Log("定義エラー : " + unit.name + "(" + unit.id + ") の " +
				cat + " : ID(" + vfx_id + ") が無いんぬ");
			return;
		}

		var skill_vfx = Master.UnitSkillVfxes.Dictionary[vfx_id];

		// vfxなし
		if (string.IsNullOrEmpty(skill_vfx.file)) {
			return;
		}

		// ファイルが無い
		if (AssetPool.instance.Fetch("effect_unit").assets.ContainsKey(skill_vfx.file) == false) {
			Debug.Log("ファイルエラー : " + unit.name + "(" + unit.id + ") の " +
				cat + " : " + skill_vfx.file + " が無いんぬ");

			if (_naiyo.Contains(skill_vfx.file) == false) {
				_naiyo.Add(skill_vfx.file);
			}
		}
	}
}
