/*
 * A target marker that is updated from a TargetIconState or switched off.
 */
using UnityEngine;
using Game.Scene.Quest;

namespace Game.Quest
{
	public interface ITargetIcon
	{
		void SetDeactive();

		void Update(TargetIconState state);
	}
}
