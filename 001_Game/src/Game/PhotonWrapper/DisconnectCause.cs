/*
 * Disconnect reason passed to connection failure callbacks; NA is the only value.
 */
namespace Game.PhotonWrapper
{
	public enum DisconnectCause
	{
		NA = 0
	}
}
