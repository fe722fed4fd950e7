/*
 * Runs an Android in-app purchase as a state machine that IabUpdate polls once per call. It talks
 * to a Java billing service that Init obtains from the Unity activity. All state is static: the
 * current IAB_STATE, the product ID, the flow-check and inventory flags, a retry counter, and the
 * order ID and data to send. Outside code sets the product and the state through SetProductId and
 * SetState. From SETUPSTART the machine runs setup, an optional inventory query, the purchase
 * flow, server verification, consumption and a final server send, with touch disabled throughout.
 * VERIFY and UPDATE only wait, so they leave through SetState.
 */
using UnityEngine;
using System;
using WelteNix;
using User.SQLiteModule.MstDB;
using User.SQLiteModule.LocalDB;

namespace User.Iab
{
/// <summary> IABサービスクラス</summary>
	public class IabService
    {
        private const		int		RC_REQUEST					= 10001;
        public const		string	SKU_GAS						= "gas";
		/// <summary>
		/// PAYLOAD_WWW_NO and RESULT_POPNO_NO share one value. VERIFY_WWW_NO and CONSUME_WWW_NO are
		/// the request numbers that IabUpdate passes to WWWStart for verification and for the
		/// consume send.
		/// </summary>
		public	 const		int		PAYLOAD_WWW_NO				= 16777216;
		public   const		int		VERIFY_WWW_NO				= 16777217;
		public	 const		int		CONSUME_WWW_NO				= 16777218;

		/// <summary> POPUP結果通知ナンバー(PAYLOAD)</summary>
		public const int RESULT_POPNO_NO = 16777216;
		/// <summary> リトライ最大回数</summary>
		private const int IAB_RETRY_MAX = 5;
		/// <summary> IabService状態</summary>
		public enum IAB_STATE
		{
			/// <summary>
			/// Each state ending in START issues a request or check once and moves on. The plain
			/// state after it polls for completion or waits. IabUpdate never assigns PAYLOAD.
			/// </summary>
			NONE = 0,
			SETUPSTART,						//!<セットアップ開始
			SETUP,							//!<セットアップ
			INVENTORYSTART,					//!<在庫の開始
			INVENTORY,						//!<在庫の確認
			PAYLOADSTART,					//!<購入前状態の開始
			PAYLOAD,						//!<購入前状態
			FLOWSTART,						//!<購入の開始
			FLOW,							//!<購入
			VERIFYSTART,					//!<課金確認ページ確認の開始
			VERIFY,							//!<課金確認ページ確認
			CONSUMESTART,					//!<消費開始
			CONSUME,						//!<消費
			UPDATESTART,					//!<購入情報の送信準備
			UPDATE,							//!<購入情報の送信
			ERROR,							//!<エラー
			CANCEL,							//!<キャンセル
			END,							//!<完了
		}
		/// <summary> IAP結果</summary>
		public enum IAP_RESULT
		{
			IAP_RESULT_NONE	= 0,			//!<なし
			IAP_RESULT_OK,					//!<成功
			IAP_RESULT_CANCEL,				//!<キャンセル
			IAP_RESULT_ERROR,				//!<エラー
		}
		/// <summary> IAB結果</summary>
		public enum BILLING_RESPONSE_RESULT	//!<BillingClient.BillingResponseTypeに対応
        {
            /// <summary>
            /// These are compared with the ints returned by getPurchaseResult and getConsumeResult.
            /// </summary>
            RESULT_OK						= 0,
            USER_CANCELED					= 1,
            BILLING_UNAVAILABLE				= 3,
            ITEM_UNAVAILABLE				= 4,
            DEVELOPER_ERROR					= 5,
            ERROR							= 6,
            ITEM_ALREADY_OWNED				= 7,
            ITEM_NOT_OWNED					= 8
        }	
		/// <summary> IABヘルパー結果</summary>
		public enum IABHELPER_ERROR_CODE	//!<BillingHelper.IabHelper.IABHELPER_ERROR_CODEに対応
        {
            ERROR_BASE						= -1000,
            REMOTE_EXCEPTION				= -1001,
            BAD_RESPONSE					= -1002,
            VERIFICATION_FAILED				= -1003,
            SEND_INTENT_FAILED				= -1004,
            USER_CANCELLED					= -1005,
            UNKNOWN_PURCHASE_RESPONSE		= -1006,
            MISSING_TOKEN					= -1007,
            UNKNOWN_ERROR					= -1008,
            SUBSCRIPTIONS_NOT_AVAILABLE		= -1009,
            INVALID_CONSUMPTION				= -1010
        }	
        private static AndroidJavaObject					mSvObj;				//!<サービス
        private static AndroidJavaObject					mUnityPlayerActivity = null;
        private static IAB_STATE							mIabState;			//!<IAB状態
        private static int									mRetryCnt;			//!<リトライカウンタ
		/// <summary>
		/// Set when the flow reports the item as already owned but the cached inventory lacks it.
		/// INVENTORY then requires the product to be found, instead of going on to PAYLOADSTART.
		/// </summary>
		private static bool									mIsFrowCheck;		//!<フラッチェック
		/// <summary>
		/// Requests an inventory query before the next purchase. SETUPSTART acts on it, INVENTORY
		/// clears it once the query ends, and SetInvUpdate sets it again after an owned item is
		/// found.
		/// </summary>
		private static bool									mIsInvUpdate;		//!<在庫アップデート

		private static string								mProductId;			//!<購入ID
		private static string								mSendOrderId;
		private static string								mSendData;
		private static GmObjSprite							mIndicatorSpr;
		private static bool									mPopupFlag;

		/// <summary>
		/// Stores the purchase locally with consume 0 and the current time. CONSUME later looks for
		/// this row by order ID.
		/// </summary>
		private static void SaveToLocal_IABData(string data, string orderId)
		{
			// ローカルにデータを保存
			local_iab_data lData = new local_iab_data();
			Debug.LogWarning("購入情報をローカルに保存 :: [Data " + data + "],[OrderID " + orderId + "]");
			lData.order_id		= orderId;
			lData.iab_data		= data;
			lData.consume		= 0;
			lData.consume_time  = System.DateTime.Now.ToString(GmDefine.DATE_FORMAT);
			local_iab_table.Instance().TableDataInsert(lData);
		}
		/// <summary>
		/// 在庫アップデートスタート
		/// </summary>
		public static void SetInvUpdate()
		{
			mIsInvUpdate = true;
		}
		/// <summary> 状態変更</summary>
		/// <param name="state">状態</param>
		public static void SetState(IAB_STATE state)
		{
			mIabState = state;
		}
		/// <summary> サーバへ送信するデータ</summary>
		/// <param name="str">注文ID</param>
		/// <param name="data">データ</param>
		public static void SetSendData(string str, string data)
		{
			mSendOrderId = str;
			mSendData	 = data;
		}
		/// <summary> IAB有効判定</summary>
		/// <returns>有効判定</returns>
		public static bool GetIabSupported()
		{
            // The checks run in this order: setup must have finished and succeeded and inventory
            // must be loaded before the in-app support flag is asked. Each check is a separate
            // Java call.
            if( !GetSetupFinished() )
			{
                return false;
            }
            else if( !GetSetupResult() )
			{
                return false;
            }
            else if( !GetInventoryFinished() )
			{
                return false;
            }
            else if( !GetInAppSupported() )
			{
                return false;
            }
			return true;
		}
		/// <summary> 購入するプロダクトIDを設定</summary>
		/// <param name="id">プロダクトID</param>
		public static void SetProductId(string id)
		{
			mProductId = id;
		}

		/// <summary> 購入中判定</summary>
		/// <returns>購入中判定</returns>
		public static bool isInPurchasing()
		{
			// Any state other than NONE counts as purchasing. That includes ERROR and CANCEL until
			// the next update returns them to NONE.
			if (mIabState == IAB_STATE.NONE)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// タッチ制御
		/// </summary>
		/// <param name="scene"></param>
		/// <param name="touch"></param>
		protected static void SetTouchEnable(GmScene scene, bool touch)
		{
			// The lower, upper and main layouts always change together.
			Main.getLytLower().touchEnable = touch;
			Main.getLytUpper().touchEnable = touch;
			Main.GetLytMain().touchEnable  = touch;
		}

		/// <summary> 更新</summary>
		public static void IabUpdate()
		{
			// The scene is looked up only while a purchase runs; both lookups read the same
			// currentScene. VERIFYSTART, UPDATESTART, ERROR and CANCEL call into it.
			GmScene scene = null;
			if (mIabState != IAB_STATE.NONE)
			{
				scene = GmMain.GetSceneManager().currentScene as Scene;
				if (scene == null)
				{
					scene = GmMain.GetSceneManager().currentScene;
				}
			}
			switch (mIabState)
			{
                case IAB_STATE.NONE:
                    break;
                case IAB_STATE.SETUPSTART:
                    SetTouchEnable(scene, false);
                    // If setup already finished in an earlier purchase, the machine goes straight
                    // to PAYLOADSTART. It goes to INVENTORYSTART instead when an inventory refresh
                    // was requested.
                    if (GetSetupFinished())
					{
                        mIabState = IAB_STATE.PAYLOADSTART;
						if (mIsInvUpdate)
						{
							mIsFrowCheck = false;
							mIabState = IAB_STATE.INVENTORYSTART;
						}
					}
					else
					{
						// SETUP then polls until setup ends. It moves to INVENTORY with the
						// flow-check flag cleared, or to ERROR if setup failed.
						StartSetup();
						mIabState = IAB_STATE.SETUP;
					}
                    break;
                case IAB_STATE.SETUP:
                    if (GetSetupFinished())
					{
                        mIabState = IAB_STATE.INVENTORY;
						mIsFrowCheck = false;
                        if (!GetSetupResult())
						{
							mIabState = IAB_STATE.ERROR;
                        }
                    }
                    break;
                case IAB_STATE.INVENTORYSTART:
					// isErr stays true while everything is fine; any failed check sets it false,
					// which sends the machine to ERROR.
					bool isErr = true;
                    if( !GetSetupFinished() )
					{
						isErr = false;
                    }
                    if( !GetSetupResult() )
					{
						isErr = false;
                    }
					if (!GetInventoryFinished())
					{
						isErr = false;
					}
					if (!isErr)
					{
						mIabState = IAB_STATE.ERROR;
						break;
					}
					StartInventorySetup();
                    mIabState = IAB_STATE.INVENTORY;
                    break;
                case IAB_STATE.INVENTORY:
                    // After a normal query, the machine continues to PAYLOADSTART. After an
                    // already-owned report, the product must now be in inventory to reach
                    // VERIFYSTART; otherwise the purchase ends in ERROR.
                    if (GetInventoryFinished())
					{
                        mIabState = IAB_STATE.PAYLOADSTART;
						mIsInvUpdate = false;
						if (mIsFrowCheck)
						{
                            mIabState = IAB_STATE.ERROR;
                            if( CheckInventoryPurchase( mProductId ) )
							{
                                mIabState = IAB_STATE.VERIFYSTART;
                                SetInvUpdate();
                            }
						}
                    }
                    break;
                case IAB_STATE.PAYLOADSTART:
                    SetTouchEnable(scene, false);
                    // Clears the retry count and the pending server data for a new purchase.
                    mRetryCnt = 0;
                    mSendOrderId = null;
                    mSendData = null;
                    if( !GetIabSupported() )
					{
                        mIabState = IAB_STATE.ERROR;
                    }
					else if( CheckPurchase() )
					{
                        mIabState = IAB_STATE.VERIFYSTART;
                    }
					else
					{
                        mIabState = IAB_STATE.FLOWSTART;
                    }
                    break;
                case IAB_STATE.PAYLOAD:
                    break;
                case IAB_STATE.FLOWSTART:
                    // The payload handed to the Java flow is always empty.
                    StartPurchaseFlow( mProductId, string.Empty );
                    mIabState = IAB_STATE.FLOW;
                    break;
                case IAB_STATE.FLOW:
                    if (GetPurchaseFinished())
					{
						// ERROR is the default outcome. Only RESULT_OK, or ITEM_ALREADY_OWNED with
						// the product found in inventory, reaches VERIFYSTART; any other result,
						// USER_CANCELED included, stays ERROR.
						mIabState = IAB_STATE.ERROR;
                        int result = GetPurchaseResult();
						if (result == (int)BILLING_RESPONSE_RESULT.RESULT_OK)
						{
							mIabState = IAB_STATE.VERIFYSTART;
						}
						else if(result == (int)BILLING_RESPONSE_RESULT.ITEM_ALREADY_OWNED)
						{
                            if( CheckInventoryPurchase( mProductId ) )
							{
                                mIabState = IAB_STATE.VERIFYSTART;
                                SetInvUpdate();
                            }
							else
							{
								// The product is not in the cached inventory, so the machine
								// queries again and INVENTORY rechecks it with mIsFrowCheck set.
								mIabState = IAB_STATE.INVENTORYSTART;
								mIsFrowCheck = true;
							}
						}
                    }
                    break;
                case IAB_STATE.VERIFYSTART:
                    SetTouchEnable(scene, false);
                    if( !CheckPurchase() )
					{
                        mIabState = IAB_STATE.ERROR;
                        break;
                    }
                    // The purchase string goes first and the signature second. VERIFY has no exit
                    // in this switch, so the state advances only when SetState is called.
                    scene.wwwParamList.Add( GetPurchaseString() );
                    scene.wwwParamList.Add( GetPurchaseSignature() );
                    scene.WWWStart( "WWW/Shop/WWW_VerifyPayload", VERIFY_WWW_NO );
					Debug.LogWarning("VERIFY START!! :: [GetPurchaseString " + GetPurchaseString() + "],[GetPurchaseSignature " + GetPurchaseSignature() + "][GetPurchaseOrderId " + GetPurchaseOrderId() + "]");

                    mIabState = IAB_STATE.VERIFY;
                    break;
                case IAB_STATE.VERIFY:
                    break;
                case IAB_STATE.CONSUMESTART:
                    SetTouchEnable(scene, false);
                    // Reads the single verification result row. A missing row or a verifai of 0
                    // aborts with ERROR before anything is consumed.
                    User.SQLiteModule.UserDB.user_android_purchase_verifai_result_data verifyResult = User.SQLiteModule.UserDB.user_android_purchase_verifai_result_table.Instance().FindFromPrimaryKey();
					if (verifyResult != null)
					{
						if (verifyResult.verifai == 0)
						{
                            mIabState = IAB_STATE.ERROR;
                            break;
                        }
					}
					else
					{
                        mIabState = IAB_STATE.ERROR;
                        break;
                    }
					// Saving before StartConsume leaves a local row for the order even if the
					// process stops between consuming and the server send.
					SaveToLocal_IABData(GetPurchaseString(), GetPurchaseOrderId());

					StartConsume();
                    mIabState = IAB_STATE.CONSUME;
                    break;
				case IAB_STATE.CONSUME:
					if (GetConsumeFinished())
					{
						// On success, the consumed order's ID and string become the data for
						// UPDATESTART. On failure, the machine returns to CONSUMESTART, which runs
						// its verification check and local save again.
						if (GetConsumeResult() == (int)BILLING_RESPONSE_RESULT.RESULT_OK)
						{
							mIabState = IAB_STATE.UPDATESTART;

							// 購入情報リスト作成
							string id	= GetConsumePurchaseOrderId();
							string data = GetConsumePurchaseString();
							Debug.LogWarning("CONSUME!! :: [id " + id + "],[data " + data + "]");
							// IDでローカルデータ検索
							local_iab_data lData = local_iab_table.Instance().FindFromPrimaryKey(id);
							// A row missing under the consumed order ID is inserted here, so the
							// later send and END have a row to work with.
							if (lData == null)
							{
								lData				= new local_iab_data();
								lData.order_id		= id;
								lData.iab_data		= data;
								lData.consume		= 0;
								lData.consume_time  = System.DateTime.Now.ToString(GmDefine.DATE_FORMAT);
								local_iab_table.Instance().TableDataInsert(lData);
								Debug.LogError("id " + id + "がローカルに保存されていなかった");
							}
							else
							{
								Debug.LogError("id " + id + "はローカルに保存されていました");
							}

							SetSendData(id, data);
						}
						else
						{
							mIabState = IAB_STATE.CONSUMESTART;
							mRetryCnt++;
							// mRetryCnt is reset in PAYLOADSTART. With IAB_RETRY_MAX at 5, the
							// sixth failed consume (count 6) ends in ERROR.
							if( mRetryCnt > IAB_RETRY_MAX )
							{
								mIabState = IAB_STATE.ERROR;
							}
						}
					}
					break;
                case IAB_STATE.UPDATESTART:
                    // Only the purchase data is sent; the order ID stays in mSendOrderId for END.
                    scene.wwwParamList.Add( mSendData );
                    scene.WWWStart( "WWW/Shop/WWW_SendConsume", CONSUME_WWW_NO );
                    mIabState = IAB_STATE.UPDATE;
                    break;
                case IAB_STATE.UPDATE:
                    break;
                case IAB_STATE.ERROR:
                    SetTouchEnable(scene, true);
                    // ERROR and CANCEL both re-enable touch, open an OK popup under
                    // RESULT_POPNO_NO and return to NONE in the same update.
                    scene.PopUpOpen( GmScene.POPUP_TYPE.OK, RESULT_POPNO_NO, 0300, string.Empty, "購入できません", string.Empty );
                    mIabState = IAB_STATE.NONE;
                    break;
                case IAB_STATE.CANCEL:
                    SetTouchEnable(scene, true);
                    scene.PopUpOpen( GmScene.POPUP_TYPE.OK, RESULT_POPNO_NO, 0300, string.Empty, "購入をキャンセルしました", string.Empty );
                    mIabState = IAB_STATE.NONE;
                    break;
				case IAB_STATE.END:
					// Uses the order ID kept since CONSUME, then re-enables touch and returns to
					// idle.
					local_iab_table.Instance().UpdateOldFlag(mSendOrderId);
					SetTouchEnable(scene, true);
					mIabState = IAB_STATE.NONE;
                    break;
			}
		}
		/// <summary> 初期化</summary>
        public static void Init()
        {
            // This must run before any other billing call here, because every Java wrapper below
            // calls mSvObj without a null check.
            mUnityPlayerActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            mUnityPlayerActivity.Call( "init" );
            mSvObj = mUnityPlayerActivity.Call<AndroidJavaObject>( "getService" );
            mSvObj.Call( "inAppBillingInit", mUnityPlayerActivity, string.Empty );
        }
		/// <summary> 解放</summary>
        public static void Release()
        {
            // Releases billing first, then the activity-side helper. Each Java reference is
            // disposed and nulled, so a second Release does nothing.
            if( mSvObj != null )
			{
                mSvObj.Call( "inAppBillingRelease" );
                mSvObj.Dispose();
                mSvObj = null;
            }
            if( mUnityPlayerActivity != null )
			{
                mUnityPlayerActivity.Call( "release" );
                mUnityPlayerActivity.Dispose();
                mUnityPlayerActivity = null;
            }
        }
		/// <summary> 購入フローを開始</summary>
		/// <param name="sku">SKU</param>
		/// <param name="payload">ペイロード</param>
        protected static void StartPurchaseFlow( string sku, string payload )
        {
            mSvObj.Call( "startPurchaseFlow", mUnityPlayerActivity, sku, RC_REQUEST, payload );
        }
		/// <summary> 購入状態をチェック</summary>
		/// <returns>購入状態</returns>
        public static bool CheckPurchase()
        {
            bool ret = false;
            ret = mSvObj.Call<bool>( "checkPurchase" );
            return ret;
        }
		/// <summary> 消費開始</summary>
        protected static void StartConsume()
        {
            mSvObj.Call( "startConsume" );
        }
		/// <summary> 在庫内購入状態ﾁｪｯｸ</summary>
		/// <param name="sku">SKU</param>
		/// <returns>在庫状態</returns>
        public static bool CheckInventoryPurchase(string sku)
        {
            bool ret = false;
            ret = mSvObj.Call<bool>( "checkInventoryPurchase", sku );
            return ret;
        }
		/// <summary> 購入情報の文字列を取得</summary>
		////<returns>購入情報の文字列</returns>
        protected static string GetPurchaseString()
        {
            string str = null;
            str = (string)mSvObj.Call<string>( "getPurchaseString" );
            return str;
        }
		/// <summary> 購入情報の注文IDを取得する</summary>
		/// <returns>購入情報の注文ID</returns>
        protected static string GetPurchaseOrderId()
        {
            string str = null;
            str = (string)mSvObj.Call<string>( "getPurchaseOrderId" );
            return str;
        }
		/// <summary> 購入情報の署名を取得する</summary>
		/// <returns>購入情報の署名</returns>
        protected static string GetPurchaseSignature()
        {
            string str = null;
            str = (string)mSvObj.Call<string>( "getPurchaseSignature" );
            return str;
        }
		/// <summary> 消費する購入情報の文字列を取得する</summary>
		/// <returns>消費する購入情報の文字列</returns>
        protected static string GetConsumePurchaseString()
        {
            string str = null;
            str = (string)mSvObj.Call<string>( "getConsumePurchaseString" );
            return str;
        }
		/// <summary> 消費する購入情報の注文IDを取得する</summary>
		/// <returns>購入情報の注文ID</returns>
        protected static string GetConsumePurchaseOrderId()
        {
            string str = null;
            str = (string)mSvObj.Call<string>( "getConsumePurchaseOrderId" );
            return str;
        }
		/// <summary> アプリ内購入取得済みかの判定</summary>
		/// <returns>アプリ内購入取得済み判定</returns>
		protected static bool GetInAppSupported()
		{
			bool ret = false;
			ret = (bool)mSvObj.Call<bool>( "getInAppSupported" );
			
			return ret;
		}
		/// <summary> サブスクリプション取得済みかの判定</summary>
		/// <returns>サブスクリプション取得済み判定</returns>
        protected static bool GetSubscriptionsSupported()
        {
            bool ret = false;
            ret = (bool)mSvObj.Call<bool>( "getSubscriptionsSupported" );
            return ret;
        }
		/// <summary> 在庫の確認</summary>
		/// <returns>確認判定</returns>
        protected static bool GetInventoryFinished()
        {
            bool ret = false;
            ret = (bool)mSvObj.Call<bool>( "getInventoryFinished" );
            return ret;
        }
		/// <summary> 購入完了判定</summary>
		/// <returns>完了判定</returns>
        protected static bool GetPurchaseFinished()
        {
            bool ret = false;
            ret = (bool)mSvObj.Call<bool>( "getPurchaseFinished" );
            return ret;
        }
		/// <summary> 購入した結果</summary>
		/// <returns>購入結果</returns>
        protected static int GetPurchaseResult()
        {
            int ret = -1;
            ret = (int)mSvObj.Call<int>( "getPurchaseResult" );
            return ret;
        }
		/// <summary> 消費完了判定</summary>
		/// <returns>完了判定</returns>
        protected static bool GetConsumeFinished()
        {
            bool ret = false;
            ret = (bool)mSvObj.Call<bool>( "getConsumeFinished" );
            return ret;
        }
		/// <summary> 消費結果</summary>
		/// <returns>結果</returns>
        protected static int GetConsumeResult()
        {
            int ret = -1;
            ret = (int)mSvObj.Call<int>( "getConsumeResult" );
            return ret;
        }
		/// <summary> セットアップ完了判定</summary>
		/// <returns>セットアップ完了判定</returns>
        protected static bool GetSetupFinished()
        {
            bool ret = false;
            // SETUP polls this every update, so a debug line is written each time until setup
            // finishes.
            Debug.Log( "Debug:" + (bool)mSvObj.Call<bool>( "getSetupFinished" ) );
			ret = (bool)mSvObj.Call<bool>( "getSetupFinished" );
            return ret;
        }
		/// <summary> セットアップの結果</summary>
		/// <returns>セットアップの結果</returns>
        protected static bool GetSetupResult()
        {
			bool ret = false;
			ret = (bool)mSvObj.Call<bool>( "getSetupResult" );
            return ret;
        }
		/// <summary> セットアップ開始</summary>
        protected static void StartSetup()
        {
            mSvObj.Call( "startSetup" );
        }
		/// <summary> 在庫の確認を開始</summary>
        protected static void StartInventorySetup()
        {
            mSvObj.Call( "startInventorySetup" );
        }	
	}
}
