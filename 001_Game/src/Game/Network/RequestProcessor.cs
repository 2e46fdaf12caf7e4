/*
 * Sends every game-server API request through one singleton, so each call gets the same pipeline.
 * That pipeline stamps the client version, lets an optional error handler and a one-shot request
 * rewriter act on it, runs the call, merges any returned user_data into the shared user model, and
 * then reports success. The constructor sets the global endpoint, keys and maintenance check
 * before the first request. The public Request overloads add a recursive retry for network errors
 * when forceRetry is set and the handler agrees.
 */
using System;
using System.Collections;
using System.Reflection;
using Engine.Common;
using Game.Utility;
using Game.Model.Proxy;
using Network;
using Network.Api;
using Network.Http;
using UnityEngine;

namespace Game.Network
{
	public class RequestProcessor : Singleton<RequestProcessor>
	{
		public event Action<UserDataProxy> onUpdateUserData;
		public IRequestProcessorHandler _handler = new ErrorHandler();
		/// <summary>
		/// When set, it rewrites only the next request; _Request clears it right after use.
		/// </summary>
		public IRequestFrauder _frauder;

		private RequestProcessor()
		{
			Config.ApiEndPoint = Constants.gameServerURL;
			Debug.Log(Config.ApiEndPoint);
			Config.DevelopmentAuthCode = Constants.developmentAuthCode;
			Config.EncryptKey = Constants.EncryptKey;
			Config.MaintenanceJsonURL = Constants.maintServerEndPoint + Constants.maintJsonPath + "maintenance.json";
			Config.GetTimestampForMaintenanceCheck = () => DateUtility.NowUtcUnixTime();
		}

		/// <summary>
		/// The header's updated data types and asset version are copied into the shared request
		/// header, so later requests send them. User data is merged only when the response type has
		/// a public field named user_data of exact type UserData that is not null; other responses
		/// return without any merge.
		/// </summary>
		private void UpdateUserData<RESPONSE>(RESPONSE response, ResponseHeader header)
			where RESPONSE : MessageBase
		{
			if (response == null)
			{
				throw new Exception("response is null");
			}

			if (header == null)
			{
				throw new Exception("header is null");
			}

			RpcHttpClient.RequestHeader.update_user_data_types = header.updated_user_data_types;
			RpcHttpClient.RequestHeader.asset_version = header.asset_version;
			
			Type   type      = response.GetType();
			FieldInfo field     = type.GetField("user_data");
			if (field == null ||
			    field.FieldType != typeof(UserData))
			{
				return;
			}

			var userData = field.GetValue(response) as UserData;
			if (userData != null)
			{
				UserData currentUserData = UserDataProxy.instance.userData;
				currentUserData.UpdateData(userData, header.overwrite_user_data_types);
				if (onUpdateUserData != null)
				{
					onUpdateUserData(UserDataProxy.instance);
				}
			}
		}

		/// <summary>
		/// On success, the returned master version is stored in the request header for later calls
		/// before callback runs; on failure, callback is not invoked.
		/// </summary>
		public IEnumerator GetMaster(MasterGetRequest request, Action callback, Action<float> onProgress = null)
		{
			yield return _Request<MasterGetRequest, MasterGetResponse>(request, success =>
			{
				if (!success)
				{
					return;
				}

				MasterGetResponse response = request.GetResponse();
				RpcHttpClient.RequestHeader.master_version = response.version;

				if (callback != null)
				{
					callback();
				}
			}, (progress) =>
			{
				if (onProgress != null)
				{
					onProgress(progress);
				}
			});
		}

		/// <summary>
		/// On error, the handler may act and set the retry flag through onRetry. onSuccess is then
		/// given the error state as it stands after the handler, and user data is not updated.
		/// onSuccess is called at most once per call.
		/// </summary>
		private IEnumerator _Request<REQUEST, RESPONSE>(RequestBase<REQUEST, RESPONSE> request, Action<bool> onSuccess,
			Action<float> onProgress = null, Action<bool> onRetry = null, bool forceRetry = false)
			where RESPONSE : MessageBase
		{
			if (request == null)
			{
				throw new Exception("request is null");
			}

			RpcHttpClient.RequestHeader.client_version = Application.version;

			if (_handler != null)
			{
				_handler.OnRequestStart<REQUEST, RESPONSE>(request);
			}
			
			if (_frauder != null)
			{
				request = _frauder.OnRequestStart<REQUEST, RESPONSE>(request);
				// 復旧したら実行しないので
				_frauder = null;
			}

			// With no progress listener, the call is yielded directly; otherwise the callback form
			// is used and the coroutine waits on a flag.
			if (onProgress == null)
			{
				yield return request.Call();
			}
			else
			{
				bool complete = false;
				request.Call((obj) =>
				{
					complete = true;
				}, (progress) =>
				{
					onProgress(progress);
				});
				yield return new WaitUntil(() => complete);
			}
			

			if (request.IsError())
			{
				if (_handler != null)
				{
					yield return _handler.OnRequestError(request.GetError(), onRetry, forceRetry);
				}

				if (onSuccess != null)
				{
					onSuccess(!request.IsError());
				}

				yield break;
			}

			ResponseHeader header = request.GetResponseHeader();
			RESPONSE response = request.GetResponse();
			UpdateUserData(response, header);

			if (_handler != null)
			{
				_handler.OnRequestEnd<REQUEST, RESPONSE>(request);
			}

			if (onSuccess != null)
			{
				onSuccess(!request.IsError());
			}
		}

		/// <summary>
		/// callback runs only on success. When the request still has an error, forceRetry is set,
		/// the handler reported retry as true, and the error is a NetworkError, the same request
		/// object is sent again by recursion; with no handler, retry stays false.
		/// </summary>
		public IEnumerator Request<REQUEST, RESPONSE>(RequestBase<REQUEST, RESPONSE> request,
			Action callback = null, bool forceRetry = false)
			where RESPONSE : MessageBase
		{
			Debug.Log("Request : " + request.IsError());
			bool retry = false;
			yield return _Request<REQUEST, RESPONSE>(request, success =>
			{
				Debug.Log("Success : " + success);
				if (!success)
				{
					return;
				}
				if (callback != null)
				{
					callback();
				}
			}, null, (flag) => retry = flag, forceRetry);

			if (request.IsError())
			{
				if (forceRetry)
				{
					if (retry)
					{
						global::Network.ApiError error = request.GetError();
						if (error.HttpErrorType == HttpErrorType.NetworkError)
						{
							yield return Request(request, callback, forceRetry);
						}
					}
				}
			}
		}

		/// <summary>
		/// On success, the response is wrapped in a new PROXY built from a public constructor that
		/// takes the response's runtime type. If PROXY has no such constructor,
		/// NotSupportedException is thrown. The retry rules are the same as in the other overload.
		/// </summary>
		public IEnumerator Request<REQUEST, RESPONSE, PROXY>(RequestBase<REQUEST, RESPONSE> request,
			Action<PROXY> callback = null, bool forceRetry = false)
			where RESPONSE : MessageBase
		{
			Debug.Log("Request : " + request.IsError());
			bool retry = false;
			yield return _Request<REQUEST, RESPONSE>(request, success =>
			{
				Debug.Log("Success : " + success);
				if (!success)
				{
					return;
				}

				RESPONSE response = request.GetResponse();
				if (response != null && callback != null)
				{
					var proxyType = typeof(PROXY);
					ConstructorInfo constructorInfo =
						proxyType.GetConstructor(new Type[]
						{
							response.GetType()
						});
					if (constructorInfo == null)
					{
						throw new NotSupportedException(
							proxyType + "に" + response.GetType() + "を引数とするコンストラクタが定義されていません。");
					}

					var         obj      = (PROXY) constructorInfo.Invoke(new object[] {response});
					callback(obj);
				}
			}, null, (flag) => retry = flag, forceRetry);

			if (request.IsError())
			{
				if (forceRetry)
				{
					if (retry)
					{
						global::Network.ApiError error = request.GetError();
						if (error.HttpErrorType == HttpErrorType.NetworkError)
						{
							yield return Request(request, callback, forceRetry);
						}
					}
				}
			}
		}
	}
}
