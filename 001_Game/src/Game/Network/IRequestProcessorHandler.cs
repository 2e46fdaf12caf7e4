/*
 * Callbacks for the start and end of a network request, plus an error coroutine that receives the
 * ApiError and can report a retry choice through onRetry.
 */
using System.Collections;

namespace Game.Network
{
	public interface IRequestProcessorHandler
	{
		void OnRequestStart< REQUEST, RESPONSE >( global::Network.RequestBase< REQUEST, RESPONSE > request );
		void OnRequestEnd< REQUEST, RESPONSE >( global::Network.RequestBase< REQUEST, RESPONSE > request );

		IEnumerator OnRequestError( global::Network.ApiError error, System.Action< bool > onRetry = null, bool forceRetry = false );
	}
}
