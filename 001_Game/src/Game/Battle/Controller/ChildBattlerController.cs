/*
 * Controls a battler that rides on a parent battler and has no body of its own on the field. Reads
 * of cell, area and position are forwarded to the parent's controller, and writes to them are
 * dropped. The actor is hidden at construction and kept hidden, and every motion, movement,
 * rotation, death and shake request finishes at once without changing anything.
 */
using System;
using System.Collections;
using UnityEngine;
using Game.Studio;
using Game.Scene.Battle;
using Game.Battle.Battler;
using Master;
using Engine.Common;
using Game.Battle.Utility;

namespace Game.Battle.Controller
{
    public class ChildBattlerController : BattleCharacterController
    {
		IBattler _parent;
		public ChildBattlerController (BattleInstance owner, IBattler parent, IBattler battler, Game.Studio.Actor actor) : base(owner, battler) 
		{
			_parent = parent;
			this.actor = actor;
			// Hidden from the start; SetVisible below keeps it that way.
			this.actor.gameObject.SetActive (false);
		}

		public override IntVector2 cellPos 
		{
			get { return _parent.controller.cellPos; }
			// Ignored, so the child's cell always follows the parent.
			set {}
		}
		public override IRangeSource ownArea {
			get { return _parent.controller.ownArea; }
			set {}
		}
		public override Vector3 pos {
			get { return _parent.controller.pos; }
			set {}
		}

		public override void SetVisible (bool visible) {
			// Whatever is requested, the actor stays hidden.
			base.SetVisible (false);
		}

		public override void SetActorPosition (Vector3 p) {}
		public override void ResetTransform () {}

		public override void AddActorPosition (Vector3 vec) {}

		/// <summary>
		/// Plays nothing and reports a duration of 0.
		/// </summary>
		public override float SetMotion (ActorMotion motion, Action onComplete = null, bool force = false) { return 0; }


		public override IEnumerator RotatePlayerTask (BattlerProperty.Direction dir, Action onRotate) {
			yield break;
		}

		public override IEnumerator RotatePlayerTask (Vector3 dir, Action onRotate) {
			yield break;
		}

		public override IEnumerator MovePlayerTask (Vector3 to, Action onRotate) {
			yield break;
		}

		public override IEnumerator JumpPlayerTask (Vector3 to, Action onRotate) {
			yield break;
		}

		public override IEnumerator FitToCellTask (int x, int y, Action onRotate) {
			yield break;
		}

		public override IEnumerator DeadTask (Game.Scene.Battle.BattleView view) {
			yield break;
		}

		public override IEnumerator ShakeTask (float duration) {
			yield break;
		}

		public override void Destroy () {
			base.Destroy ();
		}
    }
}
