/*
 * Request hook that returns every request unchanged except QuestStartRequest, whose deck_id it
 * sets to 2.
 */
using Game.Network;
using Network.Api;

namespace Game.Scene.Tutorial
{
	public class QuestDeckFrauder : IRequestFrauder
	{
		public global::Network.RequestBase<REQUEST, RESPONSE> OnRequestStart<REQUEST, RESPONSE>(global::Network.RequestBase<REQUEST, RESPONSE> request)
		{
			if (request is QuestStartRequest)
			{
				(request as QuestStartRequest).deck_id = 2;
			}
			return request;
		}
	}
}
