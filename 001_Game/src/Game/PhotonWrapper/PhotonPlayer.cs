/*
 * PhotonPlayer always reports an ID of 1 and a null name; its connection handlers are empty.
 */
#pragma warning disable 0169

namespace Game.PhotonWrapper
{
	public class PhotonPlayer
	{
		public int ID
		{
			get { return 1; }
		}

		public string name
		{
			get { return null; }
		}

		private void OnPhotonPlayerDisconnected(PhotonPlayer other)
		{
		}

		private void OnPhotonPlayerConnected(PhotonPlayer other)
		{
		}
	}
}
