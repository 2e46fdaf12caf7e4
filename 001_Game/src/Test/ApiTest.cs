/*
 * Debug screen whose buttons sign in, clear the stored user id, write test log lines, and upload
 * everything logged so far. While enabled, it collects each Unity log message into a buffer. The
 * send button wraps that text with the current user id as JSON and posts it through
 * SyokikaManager.
 */
using System;
using System.Collections;
using System.Text;
using Engine.Common;
using Engine.Platforms.Unity;
using Game;
using Game.Model.Proxy;
using Network.Api;
using Test.DebugConfig;
using UnityEngine;
using UnityEngine.UI;

using Game.Studio;
using Master.Entity;
using MsgPack.Serialization;
using Object = UnityEngine.Object;

namespace Test
{
	public class ApiTest : MonoBehaviour
	{
		public bool isDummy = false;
		
		[SerializeField]
		private Button _signInButton;
		[SerializeField]
		private Button _clearButton;
		[SerializeField]
		private Button _debugLogButton;
		[SerializeField]
		private Button _sendLogButton;

		private int _count;
		private StringBuilder _sb = new StringBuilder();
		
		private IEnumerator Start()
		{
			_signInButton.onClick.AddListener(() =>
			{
				StartCoroutine(Singleton<SyokikaManager>.instance.SignIn());
			});

			_clearButton.onClick.AddListener(() =>
			{
				// Blanking user_id between Load and Save clears the stored signed-in identity.
				Engine.Platforms.Unity.Prefs.Load();
				Engine.Platforms.Unity.Prefs.Set("user_id", string.Empty);
				Engine.Platforms.Unity.Prefs.Save();
			});

			_debugLogButton.onClick.AddListener(() =>
			{
				_logger.Log("Hey!");
				_logger.Log("Hi!", "hey");
				Debug.Log("Hi!");
				Debug.Log(_count);
			});

			_sendLogButton.onClick.AddListener(() =>
			{
				var model = new DebugLogJsonModel();
				
				model.userId = Singleton<UserDataProxy>.instance.user.user_id;
				model.log = _sb.ToString();
				
				StartCoroutine(Singleton<SyokikaManager>.instance.DebugSaveLogTask(model.ToJson()));
				
				Debug.Log(model.ToJson());
			});
			
			// LogHandler captures the current handler when it is constructed, so it wraps the
			// previous one and forwards every call to it unchanged.
			Debug.unityLogger.logHandler = new LogHandler();
			yield break;
		}

		private void OnEnable()
		{
			Application.logMessageReceived += OnLogMessageReceived;
		}

		private void OnDisable()
		{
			Application.logMessageReceived -= OnLogMessageReceived;
		}

		private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
		{
			// Counts and appends every message raised while enabled; the buffer only grows, so
			// each upload sends the full history.
			_count++;
			_sb.AppendLine(condition);
		}

		/// <summary>
		/// This is the same logger object Debug uses, so its Log calls also reach
		/// OnLogMessageReceived.
		/// </summary>
		private static ILogger _logger = Debug.unityLogger;
	}

	public class LogHandler : ILogHandler
	{
		private ILogHandler _defaultLogHandler = Debug.unityLogger.logHandler;

		public void LogException(System.Exception exception, Object context)
		{
			_defaultLogHandler.LogException(exception, context);
		}
		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			_defaultLogHandler.LogFormat(logType, context, format, args);
		}
	}
}
