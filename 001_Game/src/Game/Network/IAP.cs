/*
 * Wraps Unity IAP as a singleton that is itself the store listener. Initialize registers the
 * products and starts the store connection. OnInitialized or OnInitializeFailed then records
 * whether buying is possible and reports it through the callback given to Initialize. BuyProduct
 * stores per-purchase callbacks and starts a purchase. ProcessPurchase records each purchased
 * product in a pending list keyed by transaction ID and returns Pending, so the purchase stays
 * open until ConfirmPendingPurchase completes it with the store and drops it from the list. The
 * Log methods only write diagnostics.
 */
namespace Game.Network
{
    using Engine.Common;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Purchasing;
    using UnityEngine.Purchasing.Extension;
    using ProductDefinition = UnityEngine.Purchasing.ProductDefinition;

    /// <summary>
    /// IAPを制御する
    /// </summary>
    public class IAP : Singleton<IAP>, IStoreListener
    {
        /// <summary>
        /// IAPを制御するコントローラ
        /// </summary>
        private IStoreController _storeController;

        /// <summary>
        /// Initialize時に使用するエクステンション
        /// </summary>
        private IExtensionProvider _extensionProvider;

        /// <summary>
        /// 初期化した際に呼ばれる
        /// </summary>
        private System.Action<bool> _onInitialize;

        /// <summary>
        /// 購入を処理する際に呼ばれる
        /// </summary>
        private System.Action<Product> _onProcessPurchase;

        /// <summary>
        /// 購入に失敗した際に呼ばれる
        /// </summary>
        private System.Action<Product, PurchaseFailureReason> _onPurchaseFailed;

        /// <summary>
        /// 購入再リクエスト時に呼ばれる
        /// </summary>
        private System.Action<bool> _onPurchaseRefresh;

        /// <summary>
        /// アイテムが購入可能かどうか
        /// </summary>
        private bool _purchaseAvailable = false;

        /// <summary>
        /// プライベートコンストラクタ。外部から生成を禁止
        /// </summary>
        private IAP()
        {
            // Nothing is set up here beyond the field initialisers; store state is filled in later
            // by Initialize and OnInitialized.
            return;
        }

        /// <summary>
        /// 未消費な商品一覧
        /// </summary>
        private Dictionary<string, Product> _pendingProductList = new Dictionary<string, Product>();

        /// <summary>
        /// 保留しているプロダクト一覧
        /// </summary>
        public Dictionary<string, Product> pendingProductList
        {
            // Returns the live dictionary, so callers see entries as ProcessPurchase adds them and
            // ConfirmPendingPurchase removes them.
            get { return _pendingProductList; }
        }

        /// <summary>
        /// 購入が使用可否
        /// </summary>
        public bool purchaseAvailable
        {
            // Set to true only in OnInitialized and to false in OnInitializeFailed; before either
            // is called it stays false.
            get { return _purchaseAvailable; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(ProductDefinition[] products, System.Action<bool> onInitialize = null)
        {
            Debug.Log("Initialize");
            // Purchase callbacks from an earlier BuyProduct are cleared, so results arriving after
            // re-initialisation reach no stale handler.
            this._onInitialize = onInitialize;
            this._onPurchaseRefresh = null;
            this._onProcessPurchase = null;
            this._onPurchaseFailed = null;

            StandardPurchasingModule module = StandardPurchasingModule.Instance();

            // Keeps the platform store; the fake-store UI mode matters only when the fake store is
            // in use.
            module.useFakeStoreAlways = false;

            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

            var googleConfiguration = builder.Configure<IGooglePlayConfiguration>();
            // Google Play gets its public key through its own configuration extension before the
            // products are added.
            googleConfiguration.SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");

            builder.AddProducts(products);

            //処理が通信を開始する
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// 初期化成功
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized");
            // These are stored first because BuyProduct and ConfirmPendingPurchase return early
            // while _storeController is null.
            this._storeController = controller;
            this._extensionProvider = extensions;

            //延期時のリスナーを登録
            IAppleExtensions extension = _extensionProvider.GetExtension<IAppleExtensions>();
            // The null check lets this run where the Apple extension is unavailable; the deferred
            // listener is registered only when it exists.
            if (extension != null)
            {
                extension.RegisterPurchaseDeferredListener(OnDeferred);
            }

            // Buying is marked available before the pending list is logged and before the caller's
            // callback runs, so the callback can already start a purchase.
            this._purchaseAvailable = true;

            //初期化時に保留の一覧を表示
            LogPendingProductList();

            //コールバック呼び出し
            _onInitialize?.Invoke(true);
        }

        /// <summary>
        /// 初期化失敗
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed : " + error);

            // The controller is left as it was; purchaseAvailable tells callers not to buy.
            this._purchaseAvailable = false;

            //コールバック呼び出し
            _onInitialize?.Invoke(false);
        }

        /// <summary>
        /// 購入の処理
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("ProcessPurchase");
            Debug.Log(e.ToString());

            Log(e.purchasedProduct);

            Product product = e.purchasedProduct;

            //サーバー側で処理する前に毎回登録する
            //サーバー側でConfirmPendingPurchaseを成功した時に削除する
            if (_pendingProductList.ContainsKey(product.transactionID))
            {
                // A repeated transaction ID, for example from a purchase delivered again because
                // it was never confirmed, replaces the stored product instead of making Add throw.
                Debug.Log("上書き : transactionID : " + product.transactionID);
                _pendingProductList[product.transactionID] = product;
            }
            else
            {
                Debug.Log("追加 : transactionID : " + product.transactionID);
                _pendingProductList.Add(product.transactionID, product);
            }

            // The callback runs after the product is recorded, so its handler can already find the
            // product in pendingProductList. A purchase arriving while no callback is set, such as
            // after Initialize cleared them, is only stored.
            Debug.Log("pendingProductList : " + _pendingProductList.Count);

            //コールバックを実行
            _onProcessPurchase?.Invoke(product);

            //サーバー処理が正しく受け取られたか判定するためコールバックの戻り値を"保留"とする
            //スクリプトで明示的にConfirmPendingPurchaseを実行する必要がある
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// 購入失敗
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("OnPurchaseFailed");

            Log(product);
            Debug.Log(reason);

            // Goes to the onFailed of the most recent BuyProduct, or to nothing if none was given
            // or Initialize cleared it.
            _onPurchaseFailed?.Invoke(product, reason);
        }

        /// <summary>
        /// 購入が延期された際に呼ばれる
        /// </summary>
        private void OnDeferred(Product product)
        {
            // Deferred purchases are only logged here; nothing is added to the pending list until
            // ProcessPurchase.
            Debug.Log("Purchase deferred : " + product.definition.id);
        }

        /// <summary>
        /// IAP処理
        /// </summary>
        public void  BuyProduct(string productId, System.Action<Product> onPurchase = null, System.Action<Product, PurchaseFailureReason> onFailed = null)
        {
            Debug.Log("BuyProduct : " + productId);

            // Before OnInitialized there is no controller, so the call returns without invoking
            // either callback.
            if (_storeController == null)
            {
                Debug.Log("initialized : false");
                return;
            }

            // Callbacks are replaced on every call, so only the latest BuyProduct's callbacks
            // receive later results.
            this._onProcessPurchase = onPurchase;
            this._onPurchaseFailed = onFailed;

            Product product = _storeController.products.WithID(productId);

            // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not as a
            // return value here.
            _storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// 購入確定
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
            Debug.Log("ConfirmPendingPurchase");

            Log(product);

            if (_storeController == null)
            {
                Debug.Log("initialized : false");
                return;
            }

            // The store completes the transaction first. The list entry is then removed if
            // present, so confirming a product that was never recorded only logs.
            _storeController.ConfirmPendingPurchase(product);

            if (_pendingProductList.ContainsKey(product.transactionID))
            {
                //配列から削除
                _pendingProductList.Remove(product.transactionID);
            }

            Debug.Log("購入完了 : " + product.transactionID + " : " + product.definition.id);
            Debug.Log("pendingProductList : " + _pendingProductList.Count);
        }

        /// <summary>
        /// _pendingProductListをログに出す
        /// </summary>
        public void LogPendingProductList()
        {
            Debug.Log("pendingProductList : " + _pendingProductList.Count);
            // Logs each pending product still awaiting confirmation, for example after a restart
            // when the store delivers unfinished purchases again.
            foreach (var pair in _pendingProductList.Values)
            {
                Log(pair);
            }
        }

        /// <summary>
        /// controllerに登録したプロダクト一覧をログに出す
        /// </summary>
        public void LogStoreController()
        {
            Debug.Log("LogStoreController");

            // Before initialisation there are no registered products to log.
            if (_storeController == null)
            {
                Debug.Log("IStoreController is null");
                return;
            }
            //登録している全てのプロダクト
            foreach (var pair in _storeController.products.all)
            {
                Log(pair);
            }
        }

        /// <summary>
        /// Extensionをログに出す
        /// </summary>
        public void LogAppleExtensions()
        {
            Debug.Log("LogAppleExtensions");

            if (_extensionProvider == null)
            {
                Debug.LogError("IExtensionProvider is null");
                return;
            }

            IAppleExtensions extension = _extensionProvider.GetExtension<IAppleExtensions>();
            if (extension == null)
            {
                Debug.LogError("IAppleExtensions is null");
                return;
            }

            foreach (KeyValuePair<string, string> pair in extension.GetIntroductoryPriceDictionary())
            {
                Debug.Log(pair.Key + " : " + pair.Value);
            }

            // Besides logging introductory prices, this registers a deferred listener that logs
            // the product, then asks for an App Receipt refresh and logs either the result or an
            // error.
            extension.RegisterPurchaseDeferredListener(product =>
            {
                Debug.Log("Purchase deferred :");
                Log(product);
            });

            extension.RefreshAppReceipt(result =>
            {
                Debug.Log("RefreshAppReceipt() " + result);
            }, () =>
            {
                Debug.LogError("RefreshAppReceipt() error");
            });
        }

        /// <summary>
        /// Productをログに出す
        /// </summary>
        public void Log(Product product)
        {
            // A null product is reported and its fields are skipped, which avoids reading
            // definition or metadata from null.
            if (product == null)
            {
                Debug.LogError("Product is null");
                return;
            }
            Debug.Log(JsonUtility.ToJson(product, true));

            // The main definition and purchase fields are also written one per line, after the
            // JSON dump.
            Debug.Log(string.Join("\n", new string[]{
                product.definition.id,
                product.definition.storeSpecificId,
                product.definition.type.ToString(),
                product.definition.enabled.ToString(),
                product.availableToPurchase.ToString(),
                product.hasReceipt.ToString(),
                product.receipt,
                product.transactionID
            }));

            // Metadata is logged through the overload below, which does its own null check.
            Log(product.metadata);
        }

        /// <summary>
        /// GetProductMetadataをログに出す
        /// </summary>
        public void Log(ProductMetadata metadata)
        {
            // A null metadata is reported instead of being serialized.
            if (metadata == null)
            {
                Debug.LogError("ProductMetadata is null");
                return;
            }
            Debug.Log(JsonUtility.ToJson(metadata, true));

            Debug.Log(string.Join("\n", new string[]{
                metadata.localizedTitle,
                metadata.localizedDescription,
                metadata.localizedPrice.ToString(),
                metadata.localizedPriceString,
                metadata.isoCurrencyCode
            }));
        }
    }
}
