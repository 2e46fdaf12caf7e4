/*
 * XORs every byte of the buffer in place with a fixed key repeated by index, so a second Encode
 * restores the data.
 */
using System.Security.Cryptography;

namespace Network.Util
{
	public class Xor
	{
		private static byte[] cryptKey = new byte[]{ 1, 2, 3, 4, 5, 6, 7, 8, 9, 10};
		private static int keyLen = cryptKey.Length;

		public static void Encode(byte[] data)
		{
			for(int i = 0; i < data.Length ; ++i)
			{
				data[i] = (byte)(data[i] ^ cryptKey[i % keyLen]);
			}
		}
	}
}
