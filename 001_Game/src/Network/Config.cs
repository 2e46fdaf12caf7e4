/*
 * Process-wide static settings: the endpoint prefix and the default serialization format read by
 * the requests, plus timeout, retry and maintenance settings.
 */
using System;
using Network.Api;
using Network.Util;
namespace Network {
	public static class Config {
		public static string ApiEndPoint;
		public static string MaintenanceJsonURL;

		public static Func<uint> GetTimestampForMaintenanceCheck;

		public static string DevelopmentAuthCode = string.Empty;
		public static float[] RetryWaitSeconds = new float[] {
			0.5f,
			1,
			2
		};
		public static int Timeout = 10;
		public static string DebugErrorReportSlackImcomingWebhookURL = null;
		public static long UserIdForMaintenanceThueCheck = 0;
		public static SerializeType DefaultSerializeType = SerializeType.MsgPackCliArray;
		public static string EncryptKey = string.Empty;
		/// <summary>
		/// Set once at type initialization from GetPlatformType, which returns ANDROID in every
		/// case.
		/// </summary>
		public static PlatformType PlatformType = GetPlatformType ();

		public static PlatformType GetPlatformType () {
			return PlatformType.ANDROID;
		}
	}
}
