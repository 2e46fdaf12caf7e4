/*
 * Immutable description of a failed API call that combines the HTTP-level failure, the server's
 * error type and display code, a message and optional maintenance settings; ToString formats these
 * for logging.
 */
using Master.Entity;
using Network.Api;
using Network.Http;

namespace Network
{
	public class ApiError
	{
		public readonly HttpErrorType HttpErrorType;
		public readonly long HttpResponseCode;
		public readonly APIErrorType ApiErrorType;
		public readonly string DisplayCode;
		public readonly string Message;
		public readonly MaintenanceSetting MaintenanceSetting;

		public ApiError (HttpErrorType errorType, long httpResponseCode, int type, string code, string message, MaintenanceSetting maintenanceSetting = null)
		{
			HttpErrorType = errorType;
			HttpResponseCode = httpResponseCode;
			// The raw int is cast without a range check, so an unknown server type becomes an
			// unnamed enum value.
			ApiErrorType = (APIErrorType)type;
			Message = message;
			DisplayCode = code;
			if ( Message == null )
			{
				Message = string.Empty;
			}
			MaintenanceSetting = maintenanceSetting;
		}

		public override string ToString ()
		{
			return string.Format ("API Error: httpErrorType: '{0}', httpResponseCode: {1}, apiErrorType:({2}){3}, displayCode:{4}, message:{5}",
				HttpErrorType, HttpResponseCode, (int)ApiErrorType, ApiErrorType, DisplayCode, Message);
		}
	}
}
