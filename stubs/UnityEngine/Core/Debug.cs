// Stand-in for UnityEngine.Debug, ILogger, ILogHandler and LogType: logs go to the console and Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		bool IsLogTypeAllowed(LogType logType);
		void Log(LogType logType, object message);
		void Log(LogType logType, object message, Object context);
		void Log(object message);
		void Log(string tag, object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
		void LogException(Exception exception);
	}

	internal sealed class ConsoleLogHandler : ILogHandler
	{
		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			var msg = args == null || args.Length == 0 ? format : string.Format(format, args);
			Write(logType, msg, logType == LogType.Log || logType == LogType.Warning ? "" : Environment.StackTrace);
		}
		public void LogException(Exception exception, Object context) => Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
		static void Write(LogType type, string msg, string stack)
		{
			var line = type == LogType.Log ? msg : type + ": " + msg;
			lock (Console.Out) { Console.Out.WriteLine(line); if (type == LogType.Exception) Console.Out.WriteLine(stack); }
			Application.RaiseLog(msg, stack, type);
		}
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;
		public bool IsLogTypeAllowed(LogType t) => logEnabled && (t == LogType.Exception || filterLogType == LogType.Exception || t <= filterLogType);
		static string S(object m) => m == null ? "Null" : m is IFormattable f ? f.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : m.ToString();
		public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", S(message)); }
		public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", S(message)); }
		public void Log(object message) => Log(LogType.Log, message);
		public void Log(string tag, object message) => Log(LogType.Log, tag + ": " + S(message));
		public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + S(message));
		public void LogError(string tag, object message) => Log(LogType.Error, tag + ": " + S(message));
		public void LogException(Exception exception) => LogException(exception, null);
		public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
		public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
	}

	public class Debug
	{
		public static ILogger unityLogger { get; } = new Logger(new ConsoleLogHandler());
		/// <summary>
		/// Always true in this stub, unlike Unity, which gives false in a non-development player
		/// build.
		/// </summary>
		public static bool isDebugBuild => true;
		public static void Log(object message) => unityLogger.Log(LogType.Log, message);
		public static void Log(object message, Object context) => unityLogger.Log(LogType.Log, message, context);
		public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, null, format, args);
		public static void LogFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Log, context, format, args);
		public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, message, context);
		public static void LogWarningFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, null, format, args);
		public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
		public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, message, context);
		public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, null, format, args);
		public static void LogException(Exception exception) => unityLogger.LogException(exception, null);
		public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception, context);
		public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) unityLogger.Log(LogType.Assert, message, context); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which pauses the editor.
		/// </summary>
		public static void Break() { }
	}
}
