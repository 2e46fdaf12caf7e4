/*
 * Test driver for the purchase API. Start configures the client, optionally signs up to obtain an
 * auth code, and signs in. It stores the session id in the request header and keeps the user's
 * shop items. Each public method sends one request and logs the result. PurchaseEnd and
 * PurchaseCancel read the purchase id from the response that PurchaseStart stored, so
 * PurchaseStart's request must complete first.
 */
using System.Collections;
using System.Security.Cryptography;
using Network;
using Network.Api;
using Network.Http;
using UnityEngine;

public class TestPurchseController : MonoBehaviour
{
    /// <summary>
    /// When true, Start signs up a new user and replaces authCode with the code that comes back.
    /// </summary>
    public bool makeUser = false;
    public string authCode = "YOUR_AUTH_CODE";
    public bool isApple = true;
    public bool isDev5 = true;
    public UserHcShopItem[] itemList;


    /// <summary>
    /// Kept so that later calls can read the purchase id from its response.
    /// </summary>
    PurchaseStartTransactionRequest start;

    private IEnumerator Start()
    {
        Setup();

        if (this.makeUser == true)
        {
            var signup = new SignupRequest();
            yield return signup.Call();
            this.authCode = signup.GetResponse().auth_code;
            Debug.Log("SignupRequest end");
        }

        var signin = new SigninRequest();
        signin.auth_code = this.authCode;
        yield return signin.Call();
        // The session id goes into RpcHttpClient's static request header rather than onto any one
        // request object.
        RpcHttpClient.RequestHeader.session_id = signin.GetResponse().session_id;
        this.itemList = signin.GetResponse().user_data.user_hc_shop_items;
        yield return null;
    }

    /// <summary>
    /// Logs each shop item loaded at sign-in as JSON.
    /// </summary>
    public void PurchaseList()
    {
        foreach (var item in this.itemList)
        {
            Debug.Log(JsonUtility.ToJson(item));
        }
    }

    public void PurchaseStart()
    {
        this.start = new PurchaseStartTransactionRequest();
        // Buys the first shop item, so itemList must already be filled by a finished sign-in.
        this.start.item_id = this.itemList[0].hc_shop_item_id;
        Debug.Log("PurchaseStartTransactionRequest start");
        this.start.Call(_ =>
        {
            Debug.Log("PurchaseStartTransactionRequest end");
            Debug.Log(this.start.GetError());
            Debug.Log(this.start.GetResponse().purchase_id);
        });
    }

    /// <summary>
    /// Sent without reference to any started purchase; each status entry in the response is logged
    /// as JSON.
    /// </summary>
    public void PurchaseTransactionStatusGet()
    {
        var status =  new PurchaseTransactionStatusGetRequest();
        status.transaction_ids =  new string[]{ "hoge","huge"};
        status.Call(_ =>
        {
            Debug.Log("PurchaseTransactionStatusGetRequest end");
            foreach(var item in status.GetResponse().status)
            {
                Debug.Log(JsonUtility.ToJson(item));
            }
        });
    }

    public void PurchaseEnd()
    {
        var request = new PurchaseEndTransactionRequest();
        request.purchase_id = this.start.GetResponse().purchase_id;
        // isApple decides which store payload is attached: apple_data or google_data, never both.
        if (this.isApple == true)
        {
            request.apple_data = new PurchaseAppleData();
            // The tick count of the current time is used as the transaction id, so each call sends
            // a different value.
            request.apple_data.transaction_id = System.DateTimeOffset.Now.Ticks.ToString();
            request.apple_data.receipt = "ewoJInNpZ25hdHVyZSIgPSAiQXBNVUJDODZBbHpOa...";
        }
        else
        {
            request.google_data = new PurchaseGoogleData();
            request.google_data.response_code = 0;
            request.google_data.data_signature = "daf8iik3D9q20kjkasdfaAIdkfdsAODK....";
            request.google_data.purchase_data_json = @"{
            ""orderId"": ""123456"",
            ""packageName"": ""com.example.samplegame"",
            ""productId"": ""com.example.samplegame.gem6"",
            ""purchaseTime"": 1424588354666,
            ""purchaseState"": 0,
            ""developerPayload"": ""23md8DAXei3s9kdDDxbE...."",
            ""purchaseToken"": ""thisissampletoken...""
            }";
        }
        request.Call(_ =>
        {
            Debug.Log("PurchaseEndTransactionRequest end");
        });
    }


    public void PurchaseCancel()
    {
        var req = new PurchaseCancelRequest();
        req.purchase_id = this.start.GetResponse().purchase_id;
        req.Call(_ =>
        {
            Debug.Log("PurchaseCancelRequest end");
        });
    }
    
    public void PurchaseStatus()
    {
        var statusReq = new PurchaseStatusRequest();
        statusReq.Call(_ =>
        {
            Debug.Log(statusReq.GetResponse().vaid);
        });
    }


    private void Setup()
    {
        // Start calls Setup first, so these static Config values are in place before the signup or
        // signin request is sent.
        Config.DevelopmentAuthCode = "YOUR_DEVELOPMENT_AUTH_CODE";
        Config.EncryptKey = "YOUR_ENCRYPT_KEY";
        if (this.isDev5 == true)
        {
            // Both choices use the gameServerURL setting, which points at the server stand-in on
            // this machine.
            Config.ApiEndPoint = Game.Constants.gameServerURL;
        }
        else
        {
            Config.ApiEndPoint = Game.Constants.gameServerURL;
        }

        Config.DefaultSerializeType = Network.Util.SerializeType.MsgPackCliArray;
    }
}
