// Stands in for the failure classes RpcHttpClient sorts a response into.
namespace Network.Http
{
	public enum HttpErrorType { NetworkError = 1, HttpError, ApplicationError, Unknown }
}
