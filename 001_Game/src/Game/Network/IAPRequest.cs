/*
 * Runs in-app purchases for shop items against both the device store (through IAP.instance) and
 * the game server (through RequestProcessor.instance), as coroutines the caller must yield.
 * PurchaseSetup must run first: it registers every item with the store and fills the static item
 * list that PurchaseRefresh uses to match leftover store products back to shop items. A purchase
 * opens a server transaction (PurchaseStart), buys through the store, then either cancels the
 * server transaction or closes it with the store receipt (PurchaseEnd). PurchaseRefresh later
 * settles store products still pending, by asking the server their status and finishing or
 * reopening them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using Network.Api;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Game.Network
{
	public class IAPRequest
	{
		public static bool isEmulate = false;
		/// <summary>
		/// Static, so it is shared by every IAPRequest; it stays empty until PurchaseSetup runs,
		/// and then every lookup in PurchaseRefresh logs "item not found".
		/// </summary>
		private static List<UserHcShopItem> _itemList = new List<UserHcShopItem>();
		public IAPRequest()
		{
		}

		/// <summary>
		/// True while the store still holds at least one purchase that was not confirmed.
		/// </summary>
		public bool hasPendingProduct
		{
			get { return IAP.instance.pendingProductList.Count > 0; }
		}

		public IEnumerator PurchaseStatus()
		{
			var request = new PurchaseStatusRequest();

			yield return RequestProcessor.instance.Request(request, () =>
			{
				Debug.Log("PurchaseAvailable = " + request.GetResponse().vaid);
			});
		}

		/// <summary>
		/// Every item is registered as a Consumable keyed by productCode, and the store's
		/// initialization result is forwarded to onComplete.
		/// </summary>
		public void PurchaseSetup(List<UserHcShopItem> itemList, Action<bool> onComplete = null)
		{
			_itemList = itemList;
			var productList = new List<ProductDefinition>();
			foreach (var item in itemList)
			{
				productList.Add(
					new ProductDefinition(
						item.productCode,
						ProductType.Consumable)
				);
			}

			IAP.instance.Initialize(productList.ToArray(), result =>
			{
				if (onComplete != null)
				{
					onComplete(result);
				}
			});
		}

		/// <summary>
		/// Works in two passes. First, the server reports a status for each pending transaction id,
		/// and the matching products are confirmed, skipped or closed with PurchaseEnd. Second, any
		/// product still pending is matched to a shop item by productCode, gets a new server
		/// transaction opened as a restore, and is closed with PurchaseEnd.
		/// </summary>
		public IEnumerator PurchaseRefresh()
		{
			Debug.Log("PurchaseRefresh Start");
			if (!IAP.instance.purchaseAvailable)
			{
				Debug.Log("_purchaseAvailable : " + IAP.instance.purchaseAvailable);
				yield break;
			}

			var pendingList = IAP.instance.pendingProductList;

			// Starts as an empty array, so the status loop is skipped when the status request
			// fails and its callback never runs.
			var       statuses       = new PurchaseTransactionStatus[] { };
			IEnumerable<string> transactionIds = pendingList.Values.Select(arg => arg.transactionID);
			yield return PurchaseTransactionStatusGet(transactionIds.ToArray(),
				response => { statuses = response; });

			Debug.Log("statuses : " + statuses.Length);
			if (!statuses.IsNullOrEmpty())
			{
				foreach (var status in statuses)
				{
					Debug.Log(status.transaction_id + " : " + status.status + " : " + status.purchase_id);

					if (!pendingList.ContainsKey(status.transaction_id))
					{
						Debug.Log("見つからない : " + status.transaction_id + " : " + status.status);
						continue;
					}

					// GIVE_AFTER only confirms the product with the store and sends nothing more
					// to the server.
					if (status.status == global::Network.Api.PurchaseStatus.GIVE_AFTER)
					{
						Product product = pendingList[status.transaction_id];
						IAP.instance.ConfirmPendingPurchase(product);
						Debug.Log("課金処理済み : " + status.transaction_id + " : " + status.status + " : " + product.definition.id);
						continue;
					}

					if (status.status == global::Network.Api.PurchaseStatus.CANCEL || status.status == global::Network.Api.PurchaseStatus.NONE)
					{
						Debug.Log("対象外 : " + status.transaction_id + " : " + status.status);
						continue;
					}

					// Transactions whose is_self is false are left pending in the store untouched.
					if (!status.is_self)
					{
						continue;
					}

					Debug.Log("対象 : " + status.transaction_id + " : " + status.status);
					Product targetProduct = pendingList[status.transaction_id];
					yield return PurchaseEnd(status.purchase_id, targetProduct);
				}
			}

			Debug.Log("pendingProductList : " + IAP.instance.pendingProductList.Count);

			// 決済レポートに失敗した商品
			if (hasPendingProduct)
			{
				// Iterates over a copied list of the values, so changes to pendingProductList
				// during the yielded calls below do not affect this loop.
				List<Product> pList = new List<Product>(IAP.instance.pendingProductList.Values);
				foreach (var product in pList)
				{
					Debug.Log(product.transactionID + " : " + product.definition.id + " : " + product.metadata.localizedTitle);
					UserHcShopItem item = _itemList.Find((UserHcShopItem obj) => obj.productCode.Equals(product.definition.id));
					if (item == null)
					{
						Debug.Log("item not found : " + product.definition.id);
						_itemList.ForEach(obj => Debug.Log(obj.hc_shop_item_id + " : " + obj.productCode));
						continue;
					}
					
					string	 purchaseId = string.Empty;
					global::Network.ApiError apiError   = null;
					yield return PurchaseStart(item, (id, error) =>
					{
						purchaseId = id;
						apiError = error;
					}, true);
					Debug.Log("purchaseId : " + purchaseId);
					if (apiError != null)
					{
						// Only an error with a known HTTP cause other than NetworkError is
						// reported as a failure, with the receipt, and then confirmed; Unknown and
						// network errors leave the product pending for a later refresh.
						if (apiError.HttpErrorType != global::Network.Http.HttpErrorType.Unknown &&
						    apiError.HttpErrorType != global::Network.Http.HttpErrorType.NetworkError)
						{
							PurchaseFailReportRequest fail = new PurchaseFailReportRequest();
							fail.item_id = item.hc_shop_item_id;
							fail.error_code = apiError.DisplayCode;
							fail.google_data = Receipt.CreatePurchaseGoogleData(product.receipt);
							yield return RequestProcessor.instance.Request(fail, () => { }, true);
							IAP.instance.ConfirmPendingPurchase(product);
						}
						continue;
					}

					if (string.IsNullOrEmpty(purchaseId))
					{
						continue;
					}

					yield return PurchaseEnd(purchaseId, product);
				}

				Debug.Log("pendingProductList : " + IAP.instance.pendingProductList.Count);
				Debug.Log("PurchaseRefresh End");
			}
		}

		/// <summary>
		/// ストアから控除されてはいないが、
		/// サーバーで購入を完了できていない取引の状態を
		/// 取得するときに使用します。
		/// </summary>
		public IEnumerator PurchaseTransactionStatusGet(string[] transactionIds, Action<PurchaseTransactionStatus[]> onComplete)
		{
			var request = new PurchaseTransactionStatusGetRequest();
			request.transaction_ids = transactionIds;

			// The status is logged and handed to onComplete only when the request succeeds, and
			// forceRetry is false, so a failure is not retried here.
			yield return RequestProcessor.instance.Request(request, () =>
			{
				for (int i = 0; i < request.GetResponse().status.Length; ++i)
				{
					var status = request.GetResponse().status[i];
					Debug.Log(JsonUtility.ToJson(status));
				}

				if (onComplete != null)
				{
					onComplete(request.GetResponse().status);
				}

				Debug.Log("PurchaseTransactionStatusGetRequest end");
			}, false);

		}

		public IEnumerator PurchaseCancel(string purchaseId)
		{
			Debug.LogError("PurchaseCancel : " + purchaseId);
			var request = new PurchaseCancelRequest();
			request.purchase_id = purchaseId;

			yield return RequestProcessor.instance.Request(request, () =>
			{
				Debug.Log("PurchaseCancelRequest end");
			}, false);
		}

		/// <summary>
		/// onPurchase gets (false, PurchasingUnavailable) when the item is null or purchasing is
		/// unavailable, (false, Unknown) when no server transaction id comes back, and the store's
		/// own reason when the store purchase fails; on success the result comes from PurchaseEnd.
		/// </summary>
		public IEnumerator Purchase(UserHcShopItem item, Action<bool, PurchaseFailureReason> onPurchase = null)
		{
			Debug.Log("Purchase");
			if (item == null ||
			    !IAP.instance.purchaseAvailable)
			{
				if (onPurchase != null)
				{
					onPurchase(false, PurchaseFailureReason.PurchasingUnavailable);
				}
				yield break;
			}

			string purchaseId = string.Empty;
			yield return PurchaseStart(item, (id, error) =>
			{
				purchaseId = id;
			});
			Debug.Log("purchaseId : " + purchaseId);
			if (string.IsNullOrEmpty(purchaseId))
			{
				if (onPurchase != null)
				{
					onPurchase(false, PurchaseFailureReason.Unknown);
				}
				yield break;
			}
			
			string productId = null;
			// The store purchase uses product_id_google, while PurchaseSetup registered products
			// under productCode.
			productId = item.product_id_google;
			Debug.Log("productId : " + productId);
			
			Product product = null;
			PurchaseFailureReason reason = PurchaseFailureReason.Unknown;
			var complete = false;
			var result = false;
			
			IAP.instance.BuyProduct(productId,
			// Success processing
			p =>
			{
				Debug.Log("OS処理完了");
				product = p;
				complete = true;
				result = true;
			},

			// Error processing
			(p, r) =>
			{
				Debug.Log("OS処理失敗");
				product = p;
				reason = r;
				complete = true;
				result = false;
				Debug.Log(reason);
			});

			// Polls every frame until one of the two store callbacks above sets complete.
			yield return new WaitUntil(() => complete);

			if (!result)
			{
				// The server transaction opened by PurchaseStart is cancelled before the failure
				// is reported.
				yield return PurchaseCancel(purchaseId);
				
				if (onPurchase != null)
				{
					onPurchase(false, reason);
				}
				yield break;
			}
			
			yield return PurchaseEnd(purchaseId, product, onPurchase);
		}
		
		/// <summary>
		/// onPurchaseStart is always called once: with (purchase_id, null) on success, ("", error)
		/// on a server error, or ("", null) when the item is null or purchasing is unavailable.
		/// isRestore marks transactions reopened by PurchaseRefresh.
		/// </summary>
		public IEnumerator PurchaseStart(UserHcShopItem item, Action<string, global::Network.ApiError> onPurchaseStart = null, bool isRestore = false)
		{
			Debug.Log("PurchaseStart");
			if (item == null ||
			    !IAP.instance.purchaseAvailable)
			{
				if (onPurchaseStart != null)
				{
					onPurchaseStart(string.Empty, null);
				}
				yield break;
			}

			PurchaseStartTransactionRequest start = new PurchaseStartTransactionRequest();
			start.item_id = item.hc_shop_item_id;
			start.is_restore = isRestore;
			Debug.Log("PurchaseStartTransactionRequest start : " + start.item_id);
			yield return RequestProcessor.instance.Request(start, () =>
			{
				// Do nothing.
			}, false);
			
			if (start.IsError())
			{
				Debug.LogError("PurchaseStartTransactionRequest error");
				Debug.Log(start.GetError());
				if (onPurchaseStart != null)
				{
					onPurchaseStart(string.Empty, start.GetError());
				}

				yield break;
			}

			Debug.Log("PurchaseStartTransactionRequest end");
			PurchaseStartTransactionResponse response = start.GetResponse();
			string purchaseId = response.purchase_id;
			Debug.Log("purchaseId : " + purchaseId);
			
			if (onPurchaseStart != null)
			{
				onPurchaseStart(purchaseId, null);
			}
		}

		/// <summary>
		/// Sends the purchase id and Google receipt with forceRetry set, and confirms the product
		/// with the store only after the server accepts it. While isEmulate is set, the
		/// confirmation is skipped but onPurchase is still called.
		/// </summary>
		public IEnumerator PurchaseEnd(string purchaseId, Product product, Action<bool, PurchaseFailureReason> onPurchase = null)
		{
			Debug.Log("PurchaseEnd");
			PurchaseEndTransactionRequest end = CreatePurchaseEndTransactionRequest(purchaseId, product);

			yield return RequestProcessor.instance.Request(end, () =>
			{
				if (isEmulate)
				{
					Debug.Log("課金処理を強制的に途中終了しました");
					if (onPurchase != null)
					{
						onPurchase(!end.IsError(), PurchaseFailureReason.Unknown);
					}

					return;
				}

				IAP.instance.ConfirmPendingPurchase(product);
				if (onPurchase != null)
				{
					onPurchase(!end.IsError(), PurchaseFailureReason.Unknown);
				}

				Debug.Log(end.GetResponse().user_data);
				Debug.Log(JsonUtility.ToJson(end.GetResponse().user_data, true));
				Debug.Log("PurchaseEndTransactionRequest end");
			}, true);
			
			// The success callback never runs on an error, so this is the only place a failed end
			// request reaches onPurchase.
			if (end.IsError())
			{
				if (onPurchase != null)
				{
					onPurchase(false, PurchaseFailureReason.Unknown);
				}
			}
		}

		private PurchaseEndTransactionRequest CreatePurchaseEndTransactionRequest(string purchaseId, Product product)
		{
			PurchaseEndTransactionRequest end = new PurchaseEndTransactionRequest();
			end.purchase_id = purchaseId;
			// A null product gives a request that carries only purchase_id and no google_data.
			if (product == null)
			{
				return end;
			}

			Debug.Log(JsonUtility.ToJson(product, true));

			end.google_data = Receipt.CreatePurchaseGoogleData(product.receipt);

			Debug.Log(JsonUtility.ToJson(end, true));

			return end;
		}
	}
}
