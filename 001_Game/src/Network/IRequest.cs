// Stands in for what RpcHttpClient needs of a request, whatever its request and response types.
using Network.Util;

namespace Network {
	public interface IRequest {
		string GetUrl ();
		byte[] Pack ();
		string GetRequestId ();
		ApiError GetError ();
		bool IsError ();
		SerializeType GetSerializeType ();
		string GetDummyResponseJsonPath ();
	}
}
