/*
 * An icon view bound to one model, with an optional task executor passed at Initialize.
 */
using Engine.Common;

namespace Game.Scene.UI
{
	public interface IInventoryIconView<MODEL>
	{
		MODEL model { get; }
		void Initialize( MODEL model, TaskExecutor te = null );
	}
}
