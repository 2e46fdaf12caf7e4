/*
 * Loads content by id, builds an IEntity from it through a callback, and unloads it.
 */
using Game.Studio;
using Engine.Common;

namespace Game.Studio.Internal
{
	public interface IContentBuilder
	{
		IAssetLoadState Load( string id, System.Action<string> on_load );
		void Build( string id, System.Action<IEntity> on_load );
		void Unload( string id );
	}
}
