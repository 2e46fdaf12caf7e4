/*
 * Sends game API requests as encoded POSTs and turns each reply into an error, a response header
 * and a body, which it passes to one callback. SendMessage builds a per-request header from the
 * static RequestHeader template, packs and encodes the body and the header, then
 * sendMessageWithRetry posts them. Network and HTTP failures are retried using the waits in
 * Config.RetryWaitSeconds. getResultData classifies each reply from its status code and its
 * decoded X-Meta header, and getResponseBody decodes the body and decompresses it when flagged.
 * Maintenance JSON is fetched before a request only after a maintenance error, and after any
 * non-application failure; those failures are also queued as JSON reports for a configured
 * webhook.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using MsgPack;
using MsgPack.Serialization;
using Selsavio;
using LZ4;
using Network.Api;
using Network.Util;
using Debug = UnityEngine.Debug;

namespace Network.Http
{
    /// <summary>
    /// A single persistent component is reached through Instance. The static fields below are
    /// shared by every instance, while headers belongs to one instance.
    /// </summary>
    public class RpcHttpClient : MonoBehaviour
    {
        /// <summary>
        /// Prefix for display codes of errors the server did not report. Network and HTTP errors
        /// append ServerTime, so 12345 gives "999999_12345", and unknown exceptions use the prefix
        /// alone.
        /// </summary>
        private const string UNKNOWN_ERROR_CODE = "999999_";

        /// <summary>
        /// When false, the request body and metadata are sent without _odf encoding. The encoder is
        /// still created, because GetEncryptSessionId and response decoding use it.
        /// </summary>
        public static bool IsEncode = true;

        /// <summary>
        /// When false, the response X-Meta and body are used as received, and a body flagged
        /// compressed is also left compressed.
        /// </summary>
        public static bool IsDecode = true;

        /// <summary>
        /// Template copied into every request by initRequestHeader; changing it affects later
        /// requests only, not ones already packed or retrying.
        /// </summary>
        public static RequestHeader RequestHeader = new RequestHeader();

        /// <summary>
        /// Set from server_time of each successful response and read into error display codes and
        /// reports; it stays 0 until the first success.
        /// </summary>
        public static int ServerTime;

        // 送受信データサイズをheaderのぞいて計上する
        public static ulong TotalSize;

        /// <summary>
        /// Extra headers added to every request this instance sends, set through SetGlobalHeader,
        /// where a repeated key replaces the earlier value.
        /// </summary>
        private Dictionary<string, string> headers = new Dictionary<string, string>();

        // クライアント(アプリ)送信データの暗号関数をインスタンス化しておく
        private static Selsavio.ODF _odf;

        // エラー情報送信用のキュー
        private static List<string> errors = new List<string>();

        // メンテナンスチェックを行うかどうか
        private static bool maintenanceCheckMode = false;

        public RpcHttpClient()
        {
        }

        /// <summary>
        /// Null until Instance is first read.
        /// </summary>
        private static RpcHttpClient instance = null;
        /// <summary>
        /// Creates a GameObject with this component and marks it to survive scene loads, so
        /// coroutines started on it keep running across scene changes. SendMessage also uses it for
        /// maintenance downloads, whatever instance it runs on.
        /// </summary>
        public static RpcHttpClient Instance
        {
            get
            {
                if (instance == null)
                {
                    var gameObject = new GameObject("RpcHttpClient");
                    instance = gameObject.AddComponent<RpcHttpClient>();
                    DontDestroyOnLoad(gameObject);
                }

                return instance;
            }
        }

        public void SetGlobalHeader(string key, string value)
        {
            if (headers.ContainsKey(key))
            {
                headers[key] = value;
            }
            else
            {
                headers.Add(key, value);
            }
        }

        /// <summary>
        /// Runs SendMessage as a coroutine on this component, so destroying this GameObject stops
        /// it and the callback then never fires.
        /// </summary>
        public void SendMessageCoroutine<T>(T request, Action<ApiError, ResponseHeader, byte[]> callback, Action<float> progressCallback = null) where T : IRequest
        {
            StartCoroutine(SendMessage(request, callback, progressCallback));
        }

        /// <summary>
        /// Calls callback once with a setting: the parsed JSON on HTTP 200, or an empty
        /// MaintenanceSetting when parsing fails, the device is offline, the server answers 403 or
        /// 404, or retries are used up. Any other failure waits Config.RetryWaitSeconds[retryCount]
        /// and calls itself with retryCount + 1, so three wait entries allow at most four
        /// downloads.
        /// </summary>
        public IEnumerator GetMaintenanceJsonWithRetry(Action<MaintenanceSetting> callback, int retryCount = 0)
        {
            MaintenanceSetting maintenanceSetting = null;
            using (var www = UnityWebRequest.Get(Config.MaintenanceJsonURL))
            {
                www.timeout = Config.Timeout;
                www.chunkedTransfer = false;
                yield return www.Send();
                if (www.responseCode == 200)
                {
                    try
                    {
                        maintenanceSetting = JsonUtility.FromJson<MaintenanceSetting>(www.downloadHandler.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("DebugLog:getMaintenanceJsonWithRetry Exception:" + e);
                        maintenanceSetting = new MaintenanceSetting();
                    }
                }
                else if (Application.internetReachability == NetworkReachability.NotReachable)
                {// 未接続
                    maintenanceSetting = new MaintenanceSetting(); // とりあえず空にしている
                }
                else if (www.responseCode == 403 || www.responseCode == 404)
                {// メンテナンスjsonが存在しない場合アクセスエラー
                    maintenanceSetting = new MaintenanceSetting();
                }
                else if (Config.RetryWaitSeconds.Length <= retryCount)
                {
                    // リトライ回数を超えた場合
                    maintenanceSetting = new MaintenanceSetting();
                }
            }
            // Null here means a retryable failure. retryCount is below the length of
            // RetryWaitSeconds, because the exhausted case above already set a value, so the index
            // is in range.
            if (maintenanceSetting == null)
            {
                Debug.LogWarning("DebugLog:getMaintenanceJsonWithRetry retryCount:" + retryCount + " wait:" + Config.RetryWaitSeconds[retryCount]);
                yield return new WaitForSeconds(Config.RetryWaitSeconds[retryCount]);
                // Yielding the nested enumerator runs the whole retry chain before this coroutine
                // ends, so the callback fires from the innermost call.
                yield return GetMaintenanceJsonWithRetry(callback, retryCount + 1);
            }
            else
            {
                callback(maintenanceSetting);
            }
        }

        /// <summary>
        /// Runs one request to completion: dummy file shortcut, optional maintenance check, header
        /// and body packing, then the send with retries. The callback receives error, response
        /// header and body at most once.
        /// </summary>
        public IEnumerator SendMessage<T>(T request, Action<ApiError, ResponseHeader, byte[]> callback, Action<float> progressCallback = null) where T : IRequest
        {
            // DEBUG DummyResponseJsonPathをチェック
            var dummyResponseJsonPath = request.GetDummyResponseJsonPath();
            // With a dummy path set, the file text is returned as UTF-8 bytes after a 0.2 s wait,
            // with a null error and a null header. No network, encoding or maintenance check takes
            // place.
            if (dummyResponseJsonPath != null)
            {
                Debug.Log("[API] " + request.GetType().Name + ": DummyResponse path: " + dummyResponseJsonPath);

                var jsonText = new System.IO.StreamReader(new System.IO.FileInfo(dummyResponseJsonPath).OpenRead()).ReadToEnd();
                Debug.Log(jsonText);
                var buf = System.Text.Encoding.UTF8.GetBytes(jsonText);
                yield return new WaitForSeconds(0.2f); // 擬似的なタイミングを作るために、0.2f遅らせる
                callback(null, null, buf);
                yield break;
            }

            // NOTE メンテチェック(リトライありでやる)
            MaintenanceSetting maintenanceSetting = null;
            // maintenanceCheckMode is true only after the previous callback got a maintenance
            // error, so normal requests skip this download. When it is false, maintenanceSetting
            // stays null and isMaintenanceEnable returns false.
            if (maintenanceCheckMode)
            {
                yield return Instance.GetMaintenanceJsonWithRetry((MaintenanceSetting _maintenanceSetting) => {
                        maintenanceSetting = _maintenanceSetting;
                    }, 0);
            }
            if (isMaintenanceEnable(maintenanceSetting))
            {
                // The request is never sent and the flag is left on, so the next request checks
                // maintenance again.
                callback(createMaintenanceApiError(maintenanceSetting), null, null);
                yield break;
            }
            // Clearing the flag before sending means the check is re-armed only if this request
            // ends in a maintenance error again.
            updateMaintenanceCheckMode(null);

            // The per-request header and the encoded bytes are built once and reused by every
            // retry, so retries carry the same request id.
            RequestHeader localRequestHeader = initRequestHeader(request.GetRequestId());
            // Must run before the encoding below and before any response is decoded, since both
            // use _odf.
            initEncoderInstance();

            // NOTE requestのbodyをpack(encodeも初回のみ)
            byte[] requestBody = request.Pack();
            byte[] requestMetaData = SerializationUtil.Pack(localRequestHeader, SerializeType.MsgPackCliArray);
            if (IsEncode)
            {
                requestBody = _odf.Encode(requestBody, ENCODE.IGARASHI).Data;
                requestMetaData = _odf.Encode(requestMetaData, ENCODE.IGARASHI).Data;
            }
            // Counts the body after encoding, as sent; the metadata travels in the X-Meta header
            // and is not counted.
            TotalSize += (ulong)requestBody.Length;

            // NOTE メッセージ送信(リトライ含む)
            yield return sendMessageWithRetry(request.GetUrl(), request.GetSerializeType(), requestBody, requestMetaData, localRequestHeader, callback, progressCallback);
        }

        /// <summary>
        /// Each attempt creates and disposes its own UnityWebRequest and recurses with retryCount +
        /// 1. Only the attempt that stops retrying runs the callback and the report flush, so both
        /// happen once per request.
        /// </summary>
        private IEnumerator sendMessageWithRetry(string url, SerializeType serializeType, byte[] requestBody, byte[] requestMetaData, RequestHeader localRequestHeader, Action<ApiError, ResponseHeader, byte[]> callback, Action<float> progressCallback, int retryCount = 0)
        {
            ApiError apiError;
            ResponseHeader responseMeta;
            byte[] responseBody;
            using (var www = initRequest(url, serializeType, requestBody, requestMetaData, localRequestHeader))
            {
                // Without a progress callback the coroutine waits on the send operation. With one,
                // it polls isDone each frame and reports downloadProgress.
                if (progressCallback == null)
                {
                    yield return www.Send();
                }
                else
                {
                    www.Send(); // progressCallbackが指定されている場合はyield return はしない
                    while (!www.isDone)
                    {
                        progressCallback(www.downloadProgress);
                        yield return null;
                    }
                }
                // Reads the results before the using block disposes the request.
                getResultData(www, out apiError, out responseMeta, out responseBody);
            }

            // NOTE リトライ対象のエラーの場合リトライ
            bool retryTargetError = Application.internetReachability != NetworkReachability.NotReachable
                && apiError != null
                && (apiError.HttpErrorType == HttpErrorType.NetworkError || apiError.HttpErrorType == HttpErrorType.HttpError);
            // Only NetworkError and HttpError are retried, and only while the device reports
            // connectivity; ApplicationError and Unknown go straight on. With three wait entries,
            // retryCount 0, 1 and 2 retry, so a request is sent at most four times.
            if (retryTargetError && retryCount < Config.RetryWaitSeconds.Length)
            {
                Debug.LogWarning("DebugLog:retryCount:" + retryCount + " wait:" + Config.RetryWaitSeconds[retryCount] + " url:" + url);
                yield return new WaitForSeconds(Config.RetryWaitSeconds[retryCount]);
                yield return sendMessageWithRetry(url, serializeType, requestBody, requestMetaData, localRequestHeader, callback, progressCallback, retryCount + 1);
                // Ends this level after the nested attempt, so this attempt's stale error is
                // neither reported nor passed to the callback.
                yield break; // リトライした場合ここで処理を終了する
            }

            // Runs after retries end, so a failed request queues one report rather than one per
            // attempt.
            recordDebugErrorIfEnable(url, apiError);

            // NOTE コールバック
            if (callback != null)
            {
                // A null callback also skips the maintenance check and updateMaintenanceCheckMode,
                // leaving the flag off as SendMessage set it.
                yield return processCallBack(apiError, responseMeta, responseBody, callback);
            }

            // NOTE デバッグ情報送信
            yield return sendDebugErrorsIfEnable();
        }

        /// <summary>
        /// Builds a fresh header from the static template with the given request id and
        /// Config.PlatformType; the fourth constructor argument is passed as null.
        /// </summary>
        private RequestHeader initRequestHeader(string requestId)
        {
            var localRequestHeader = new RequestHeader(
                RequestHeader.master_version,
                RequestHeader.client_version,
                RequestHeader.asset_version,
                null,
                RequestHeader.session_id,
                requestId,
                Config.PlatformType
            );
            // The array is copied so later edits to the template's array do not reach this
            // request's header.
            if (RequestHeader.update_user_data_types != null)
            {
                localRequestHeader.update_user_data_types = new UserDataType[RequestHeader.update_user_data_types.Length];
                RequestHeader.update_user_data_types.CopyTo(localRequestHeader.update_user_data_types, 0);
            }
            return localRequestHeader;
        }

        private void initEncoderInstance()
        {
            // Created once per process from Config.EncryptKey read as ASCII bytes. The same static
            // encoder encodes requests and decodes responses.
            if (_odf == null)
            {
                // NOTE clientの送信データはすべて暗号化して送信する
                _odf = new ODF(new Igarashi(Encoding.ASCII.GetBytes(Config.EncryptKey), KEY_REQUEST.IGARASHI));
            }
        }

        /// <summary>
        /// Builds a POST with a buffered download handler; an empty body gets no upload handler.
        /// The encoded metadata rides in the X-Meta header as Base64.
        /// </summary>
        private UnityWebRequest initRequest(string url, SerializeType serializeType, byte[] requestBody, byte[] requestMetaData, RequestHeader localRequestHeader)
        {
            var requestBodyUploadHandler = (requestBody.Length > 0) ? new UploadHandlerRaw(requestBody) : null;
            var request = new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), requestBodyUploadHandler);
            request.timeout = Config.Timeout;
            request.chunkedTransfer = false;

            // Global headers are set first, then the content-type, accept and X- headers below.
            foreach (KeyValuePair<string, string> entry in headers)
            {
                request.SetRequestHeader(entry.Key, entry.Value);
            }

            // A serialize type not listed here sets no Content-Type or Accept header.
            switch (serializeType)
            {
            case SerializeType.JsonUtility:
                request.SetRequestHeader("Content-Type", "application/json");
                request.SetRequestHeader("Accept", "application/json");
                break;
            case SerializeType.MsgPackCliMap:
                request.SetRequestHeader("Content-Type", "application/x-msgpack-map");
                request.SetRequestHeader("Accept", "application/x-msgpack-map");
                break;
            case SerializeType.MsgPackCliArray:
                request.SetRequestHeader("Content-Type", "application/x-msgpack-array");
                request.SetRequestHeader("Accept", "application/x-msgpack-array");
                break;
            }
            // A null client version is sent as an empty string, and the platform type as its
            // integer value.
            request.SetRequestHeader ("X-ClientVersion", localRequestHeader.client_version != null ? localRequestHeader.client_version : string.Empty);
            request.SetRequestHeader ("X-PlatformType", ((int)localRequestHeader.platform_type).ToString());
            request.SetRequestHeader ("X-DevelopmentAuthCode", Config.DevelopmentAuthCode);
            request.SetRequestHeader ("X-Meta", Convert.ToBase64String(requestMetaData));

            return request;
        }

        /// <summary>
        /// Reverses the X-Meta encoding: Base64, then _odf decoding when IsDecode is on, then
        /// MessagePack array unpacking. A missing header returns null, and a malformed one throws
        /// into the catch in getResultData.
        /// </summary>
        private ResponseHeader getResponseMeta(UnityWebRequest www)
        {
            if (www.GetResponseHeader("X-Meta") != null)
            {
                var responseMetaRaw = Convert.FromBase64String (www.GetResponseHeader("X-Meta"));
                if (IsDecode)
                {
                    responseMetaRaw = _odf.Decode(responseMetaRaw).Data;
                }
                var responseMeta = SerializationUtil.Unpack<ResponseHeader>(responseMetaRaw, SerializeType.MsgPackCliArray);
                return responseMeta;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Counts the raw downloaded length before decoding, then decodes with _odf. Decompression
        /// happens only when both IsDecode and compressed are true.
        /// </summary>
        private byte[] getResponseBody(UnityWebRequest www, bool compressed)
        {
            TotalSize += (ulong)www.downloadHandler.data.Length;

            var responseBodyRaw = www.downloadHandler.data;
            if (IsDecode)
            {
                responseBodyRaw = _odf.Decode(responseBodyRaw).Data;
                
                if (compressed)
                {
                    // The decoded body starts with the uncompressed length as a base-128 varint,
                    // low 7 bits first, where a set high bit means another byte follows; at most
                    // five bytes are read. For bytes 0x96 0x01, 0x16 gives 22, then 1 shifted by 7
                    // adds 128, so originLen is 150 and headerLen is 2.
                    int headerLen = 0;
                    int originLen = 0;
                    for (int i = 0; i < 5; i++) {
                        byte b = responseBodyRaw[i];
                        originLen = originLen | ((b & 0x7f) << (7 * headerLen));
                        headerLen++;
                        if ((b & 0x80) == 0) {
                            break;
                        }
                    }
                    byte[] decemprssed = new byte[originLen];
                    // Decodes the LZ4 data after the varint into a buffer of exactly originLen
                    // bytes; the final true marks originLen as the exact output length.
                    LZ4Codec.Decode(responseBodyRaw, headerLen, responseBodyRaw.Length - headerLen, decemprssed, 0, originLen, true);
                    responseBodyRaw = decemprssed;
                }
            }
            return responseBodyRaw;
        }

        /// <summary>
        /// Sets all three outputs from one finished request. An error leaves responseBody null,
        /// while responseMeta keeps the decoded header whenever X-Meta was present.
        /// </summary>
        private void getResultData(UnityWebRequest www, out ApiError apiError, out ResponseHeader responseMeta, out byte[] responseBody)
        {
            // outで返す引数のデフォルト値をセット
            apiError = null;
            responseMeta = null;
            responseBody = null;

            try
            {
                // The header is parsed before the status checks, so server error details are
                // available even on non-200 replies. A parse failure throws to the catch and
                // becomes an Unknown error.
                responseMeta = getResponseMeta(www);

                // NOTE サーバからのResponseがネットワークレイヤで到達していない場合 (タイムアウト処理でここに来るのがを確認済)
                if (www.isNetworkError)
                {
                    Debug.LogError("DebugLog:SendMessage network error:" + www.responseCode + ", " + www.error);
                    apiError = new ApiError(HttpErrorType.NetworkError, www.responseCode, 10, UNKNOWN_ERROR_CODE + ServerTime.ToString(), www.error);
                // NOTE サーバからのResponseがHTTPレイヤで到達していない場合
                }
                else if (www.responseCode != 200 && (responseMeta == null || responseMeta.error.type == 0))
                {
                    // A non-200 reply without a server error type in its header is treated as an
                    // HTTP-layer failure and is retryable; its raw text becomes the message.
                    Debug.LogError("DebugLog:SendMessage http error:" + www.responseCode + ", " + www.downloadHandler.text);
                    apiError = new ApiError(HttpErrorType.HttpError, www.responseCode, 10, UNKNOWN_ERROR_CODE + ServerTime.ToString(), www.downloadHandler.text);
                // NOTE サーバからのResponseが異常な場合
                }else if (www.responseCode != 200)
                {
                    // A non-200 reply whose header carries a server error becomes an
                    // ApplicationError with the server's type, code, detail and maintenance
                    // setting, and it is not retried.
                    Debug.LogWarning("DebugLog:SendMessage application error:" + www.responseCode + ", " + responseMeta.error.type + ", " + responseMeta.error.detail);
                    apiError = new ApiError(HttpErrorType.ApplicationError, www.responseCode, responseMeta.error.type, responseMeta.error.code, responseMeta.error.detail, responseMeta.error.maintenance_setting);
                }
                else if (responseMeta != null && responseMeta.error != null && responseMeta.error.type != 0)
                {
                    // A 200 reply can still carry a server error, and it is treated like the
                    // non-200 case above.
                    Debug.LogWarning("DebugLog:SendMessage application error:" + www.responseCode + ", " + responseMeta.error.type + ", " + responseMeta.error.detail);
                    apiError = new ApiError(HttpErrorType.ApplicationError, www.responseCode, responseMeta.error.type, responseMeta.error.code, responseMeta.error.detail, responseMeta.error.maintenance_setting);
                }
                else 
                {
                    // NOTE サーバからのResponseが正しく到達した場合
                    ServerTime = (int)responseMeta.server_time; // 全体で共有できるようにする
                    // Only this branch produces a body, so ServerTime and the response part of
                    // TotalSize change only on success.
                    responseBody = getResponseBody(www, responseMeta.compressed);
                }
            }
            catch (Exception exception)
            {
                // Any exception here, including one from decoding or decompression, becomes an
                // Unknown error, which sendMessageWithRetry does not retry.
                Debug.LogError("DebugLog:SendMessage unknown error:" + exception);
                apiError = new ApiError(HttpErrorType.Unknown, www.responseCode, 10, UNKNOWN_ERROR_CODE, exception.ToString());
            }
        }

        // エラー情報(HttpErrorTypeが不明のエラー、HttpErrorTypeがnetwork,httpで内容が不明エラー)を記録する。応急処置的なやつ。
        private void recordDebugErrorIfEnable(string url, ApiError apiError)
        {
            // Queues a report only for non-application errors, only when a webhook URL is
            // configured and the device is online, and never from the editor.
            if (Config.DebugErrorReportSlackImcomingWebhookURL != null
                && apiError != null
                && apiError.HttpErrorType != HttpErrorType.ApplicationError
                && Application.internetReachability != NetworkReachability.NotReachable // ネットワークがつながっている時のみ
                && Application.platform.ToString().Contains("Editor") == false // エディタからは送らない
            ) {
                errors.Add(buildErrorReport(url, apiError));
            }
        }

        private IEnumerator sendDebugErrorsIfEnable()
        {
            // Posts queued reports oldest first, one at a time. A report is removed only after its
            // post succeeds, so a failure stops the loop and leaves that report and later ones
            // queued for the next flush.
            if (Config.DebugErrorReportSlackImcomingWebhookURL != null && Application.internetReachability != NetworkReachability.NotReachable)
            {
                while (0 < errors.Count)
                {
                    string error = errors[0];
                    byte[] postData = Encoding.UTF8.GetBytes(error);
                    UnityWebRequest request = new UnityWebRequest(Config.DebugErrorReportSlackImcomingWebhookURL, "POST");
                    // 5-second timeout, independent of Config.Timeout.
                    request.timeout = 5;
                    request.uploadHandler = new UploadHandlerRaw(postData);
                    request.downloadHandler = new DownloadHandlerBuffer();
                    request.SetRequestHeader("Content-Type", "application/json");
                    yield return request.Send();
                    if (request.isNetworkError || request.isHttpError) // エラー情報が送れなかったら中断（次回アプリ起動時に送信を試みる）
                    {
                        break;
                    }
                    errors.RemoveAt(0);

                }
            }
        }

        /// <summary>
        /// For network, HTTP and unknown errors, the maintenance JSON is fetched with its own
        /// retries. If maintenance is active, it replaces the error and drops the header and body.
        /// The flag is then updated from the final error before the callback runs.
        /// </summary>
        private IEnumerator processCallBack(ApiError apiError, ResponseHeader responseMeta, byte[] responseBody, Action<ApiError, ResponseHeader, byte[]> callback)
        {
            // NOTE httpException発生時以外にメンテチェック(最終段の上記でのリトライが終わっていると認定できる)
            if (apiError != null && apiError.HttpErrorType != HttpErrorType.ApplicationError)
            {
                // NOTE メンテチェック(リトライありでやる)
                MaintenanceSetting maintenanceSetting = null;
                yield return Instance.GetMaintenanceJsonWithRetry((MaintenanceSetting _maintenanceSetting) => {
                        maintenanceSetting = _maintenanceSetting;
                    }, 0);
                if (isMaintenanceEnable(maintenanceSetting))
                {
                    // NOTE 通常であればhttp statusはerrorだが、エラー種別を見たいことがあるので、httpstatusは200にしてエラーを返す
                    apiError = createMaintenanceApiError(maintenanceSetting);
                    responseMeta = null;
                    responseBody = null;
                }
            }
            // The flag turns on only for an ApplicationError whose ApiErrorType is MAINTENANCE, so
            // the next SendMessage checks the maintenance JSON before sending.
            updateMaintenanceCheckMode(apiError);

            callback(apiError, responseMeta, responseBody);
        }

        /// <summary>
        /// Returns true unless a rule below excludes the setting: null, status NONE, a SCHEDULED
        /// window not in effect, or a listed user. When GetTimestampForMaintenanceCheck is null,
        /// the dates of a SCHEDULED setting are not checked.
        /// </summary>
        private bool isMaintenanceEnable(MaintenanceSetting s)
        {
            // 公開状況がなければmaintenanceはfalse
            if (s == null)
            {
                return false;
            }

            // 公開状況が公開nullの場合はfalse
            if (s.status == MaintenanceStatusType.NONE)
            {
                return false;
            }

            // 公開状況が日付指定 かつ まだ日付条件を満たせていない場合はfalse
            if (s.status == MaintenanceStatusType.SCHEDULED && Config.GetTimestampForMaintenanceCheck != null)
            {
                // A zero start_date or end_date leaves that side of the window open; the window
                // includes its start and excludes its end. With start 100 and end 200, times 99
                // and 200 mean no maintenance, while 100 through 199 mean maintenance.
                var timestampForMaintenanceCheck = Config.GetTimestampForMaintenanceCheck();
                if (s.start_date != 0 && timestampForMaintenanceCheck < s.start_date)
                {
                    return false;
                }
                if (s.end_date != 0 && s.end_date <= timestampForMaintenanceCheck)
                {
                    return false;
                }
            }

            // 除外ユーザの場合はメンテナンス中ではない and UserIdForMaintenanceThueCheckがnullの場合はthru_user_idsが指定されていてもmaintenanceと判定する
            if (s.thru_user_ids != null && s.thru_user_ids.Contains(Config.UserIdForMaintenanceThueCheck))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites the flag on each call, so any result other than a maintenance error, success
        /// included, turns it off.
        /// </summary>
        private static void updateMaintenanceCheckMode(ApiError apiError)
        {
            maintenanceCheckMode = apiError != null && apiError.HttpErrorType == HttpErrorType.ApplicationError && apiError.ApiErrorType == Master.Entity.APIErrorType.MAINTENANCE;
        }

        /// <summary>
        /// Represents maintenance as an ApplicationError with status 200, type 1 and an empty code
        /// and detail, carrying the setting.
        /// </summary>
        private static ApiError createMaintenanceApiError(MaintenanceSetting maintenanceSetting)
        {
            return new ApiError(HttpErrorType.ApplicationError, 200, 1, String.Empty, String.Empty, maintenanceSetting);
        }

        /// <summary>
        /// Serializes the report with JsonUtility, which writes the public fields of the
        /// Serializable classes below, using the field names as JSON keys.
        /// </summary>
        private static string buildErrorReport(string url, ApiError apiError)
        {
            var report = new SlackErrorReport();
            report.text = apiError.Message;
            var attachment = new SlackErrorReportAttachment();
            report.attachments.Add(attachment);
            attachment.fields.Add(new SlackErrorReportAttachmentField("url", url));
            attachment.fields.Add(new SlackErrorReportAttachmentField("platform(debug build)", Application.platform.ToString() + "(" + Debug.isDebugBuild.ToString() + ")"));
            attachment.fields.Add(new SlackErrorReportAttachmentField("internetReachability", Application.internetReachability.ToString()));
            attachment.fields.Add(new SlackErrorReportAttachmentField("client_version", RequestHeader.client_version));
            attachment.fields.Add(new SlackErrorReportAttachmentField("master_version", RequestHeader.master_version));
            attachment.fields.Add(new SlackErrorReportAttachmentField("server_time", ServerTime.ToString()));
            attachment.fields.Add(new SlackErrorReportAttachmentField("HttpErrorType", apiError.HttpErrorType.ToString()));
            attachment.fields.Add(new SlackErrorReportAttachmentField("HttpResponseCode", apiError.HttpResponseCode.ToString()));
            attachment.fields.Add(new SlackErrorReportAttachmentField("ApiErrorType", apiError.ApiErrorType.ToString()));
            attachment.fields.Add(new SlackErrorReportAttachmentField("DisplayCode", apiError.DisplayCode.ToString()));
            return JsonUtility.ToJson(report);
        }

        // NOTE 暗号化したセッションIDを返す
        public static string GetEncryptSessionId()
        {
            // A null or empty session id gives an empty string. Before initEncoderInstance has
            // run, the id is returned as is; afterwards it is returned as Base64 of its encoded
            // UTF-8 bytes.
            if (RequestHeader.session_id != null && RequestHeader.session_id != string.Empty)
            {
                if (_odf != null)
                {
                    var encoded = Encoding.UTF8.GetBytes(RequestHeader.session_id);
                    return Convert.ToBase64String(_odf.Encode(encoded, ENCODE.IGARASHI).Data);
                }
                return RequestHeader.session_id;
            }
            return string.Empty;
        }

        /// <summary>
        /// JSON payload sent to the webhook, whose field names are written as keys.
        /// </summary>
        [Serializable]
        private class SlackErrorReport
        {
            public string username = "error report";
            public string text = string.Empty;
            public string icon_emoji = ":ghost:";
            public List<SlackErrorReportAttachment> attachments = new List<SlackErrorReportAttachment>();
        }

        [Serializable]
        private class SlackErrorReportAttachment
        {
            public List<SlackErrorReportAttachmentField> fields = new List<SlackErrorReportAttachmentField>();
        }

        [Serializable]
        private class SlackErrorReportAttachmentField
        {
            public string title;
            public string value;

            public SlackErrorReportAttachmentField(string _title, string _value)
            {
                title = _title;
                value = _value;
            }
        }
    }
}
