/*
 * Base for typed API requests. Each instance gets a unique id, subclasses fill in the error and
 * the response header when the reply arrives, and the getters expose them.
 */
using System;
using System.Collections;
using Network.Api;
using Network.Util;
namespace Network {
	public abstract class RequestBase<REQUEST, RESPONSE> : MessageBase, IRequest {
		protected ApiError _apiError;
		string _request_id;
		protected ResponseHeader _responseHeader;
		protected SerializeType _serializeType;
		protected string _dummyResponseJsonPath;

		protected RequestBase () {
			_request_id = Guid.NewGuid ().ToString ();
		}

		public abstract string GetUrl ();

		public abstract byte[] Pack ();

		public abstract IEnumerator Call ();

		public abstract void Call (Action<REQUEST> callback);

		public abstract void Call (Action<REQUEST> callback, Action<float> progressCallback);

		public abstract RESPONSE GetResponse ();

		public string GetRequestId () {
			return _request_id;
		}

		public ApiError GetError () {
			return _apiError;
		}

		/// <summary>
		/// A request counts as failed exactly when the reply callback stored an ApiError.
		/// </summary>
		public bool IsError () {
			return (_apiError != null);
		}

		public ResponseHeader GetResponseHeader () {
			return _responseHeader;
		}

		/// <summary>
		/// A per-request type other than Undefined wins; otherwise Config.DefaultSerializeType is
		/// read at call time, so later changes to it still apply.
		/// </summary>
		public SerializeType GetSerializeType () {
			if (_serializeType != SerializeType.Undefined) {
				return _serializeType;
			}
			return Config.DefaultSerializeType;
		}

		public void SetSerializeType (SerializeType t) {
			_serializeType = t;
		}

		public string GetDummyResponseJsonPath () {
			return _dummyResponseJsonPath;
		}

		public void SetDummyResponseJsonPath (string path) {
			_dummyResponseJsonPath = path;
			// A dummy path switches decoding to JsonUtility.
			SetSerializeType (SerializeType.JsonUtility);
		}

	}
}
