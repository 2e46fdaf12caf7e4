/*
 * A studio object with a transform that runs as an ITask.
 */
using UnityEngine;
using Engine.Common;

namespace Game.Studio
{
	public interface IEntity : global::Engine.Common.ITask
	{
		Transform transform { get;}

		void Destroy();
		void OnRelease();
	}
}
