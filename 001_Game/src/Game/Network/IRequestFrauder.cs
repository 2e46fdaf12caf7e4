/*
 * A hook that is handed a starting request and returns a request of the same types.
 */
namespace Game.Network
{
	public interface IRequestFrauder
	{
		global::Network.RequestBase<REQUEST,RESPONSE> OnRequestStart<REQUEST,RESPONSE>( global::Network.RequestBase<REQUEST,RESPONSE> request );
	}
}
