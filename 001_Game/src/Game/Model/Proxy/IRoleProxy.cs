/*
 * Exposes a role's icon name, the only member declared here.
 */
namespace Game.Model.Proxy
{
	public interface IRoleProxy
	{
		string icon_name { get; }
	}
}
