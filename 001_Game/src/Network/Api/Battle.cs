/*
 * Declares a Battle class in the API namespace with no members.
 */
namespace Network.Api
{
	public class Battle
	{
	}
}
