/*
 * Wraps native in-app purchase functions compiled into the app and exposes them as static methods
 * with capitalized names. Its guard differs from the iOS-only check in BindAddTool: every call
 * goes native unless the app is running in the macOS editor. In the macOS editor the void wrappers
 * do nothing and the value wrappers return false, 0 or null. No callbacks are declared, so through
 * this class outcomes can be learned only from the paired finish and result getters. Stored
 * purchase records are read by an int index, and GetIapDataNum is the only count exposed.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace IOS.Plugin
{
	public class InAppPurchase
	{
		[DllImport ("__Internal", EntryPoint="init_IAP")]
		private static extern void init_IAP();

		[DllImport ("__Internal", EntryPoint="release_IAP")]
		private static extern void release_IAP();

		[DllImport ("__Internal", EntryPoint="startPayment")]
		private static extern void startPayment(string identifier);

		[DllImport ("__Internal", EntryPoint="canMakePayments")]
		private static extern bool canMakePayments();


		[DllImport ("__Internal", EntryPoint="reachabilityStatus")]
		private static extern bool reachabilityStatus();

		[DllImport ("__Internal", EntryPoint="buyUpdate")]
		private static extern void buyUpdate();

		[DllImport ("__Internal", EntryPoint="getFinishedPayment")]
		private static extern bool getFinishedPayment();


		[DllImport ("__Internal", EntryPoint="getRequestResult")]
		private static extern bool getRequestResult();

		[DllImport ("__Internal", EntryPoint="getRequestFinish")]
		private static extern bool getRequestFinish();

		[DllImport ("__Internal", EntryPoint="getPaymentResult")]
		private static extern int getPaymentResult();

		[DllImport ("__Internal", EntryPoint="getPaymentFinish")]
		private static extern bool getPaymentFinish();

		[DllImport ("__Internal", EntryPoint="getIapDataNum")]
		private static extern int getIapDataNum();

		[DllImport ("__Internal", EntryPoint="getIapDataRecipt")]
		private static extern string getIapDataRecipt(
			int index
		);

		[DllImport ("__Internal", EntryPoint="getIapDataIdentifier")]
		private static extern string getIapDataIdentifier(
			int index
		);

		[DllImport ("__Internal", EntryPoint="getIapDataTransactionIdentifier")]
		private static extern string getIapDataTransactionIdentifier(
			int index
		);

		[DllImport ("__Internal", EntryPoint="getIapDataSaveFlag")]
		private static extern bool getIapDataSaveFlag(
			int index
		);

		[DllImport ("__Internal", EntryPoint="setIapDataSaveFlag")]
		private static extern void setIapDataSaveFlag(
			int index
		);

		[DllImport ("__Internal", EntryPoint="removeIapData")]
		private static extern void removeIapData();

		/// <summary>
		/// Init_IAP and Release_IAP are the only setup and teardown calls. Nothing here stops other
		/// wrappers from running before Init_IAP or after Release_IAP.
		/// </summary>
		public static void Init_IAP()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				init_IAP();
			}
		}

		public static void Release_IAP()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				release_IAP();
			}
		}

		public static void StartPayment( string identifier )
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			startPayment( identifier );
			}
		}

		/// <summary>
		/// In the macOS editor this returns false, so a caller that gates StartPayment on it never
		/// starts a payment there.
		/// </summary>
		public static bool CanMakePayments()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return canMakePayments();
			}
			else
			{
				return false;
			}
		}



		public static bool ReachabilityStatus()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return reachabilityStatus();
			}
			else
			{
				return false;
			}
		}

		public static void BuyUpdate()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			buyUpdate();
			}
		}

		public static bool GetFinishedPayment()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getFinishedPayment();
			}
			else
			{
				return false;
			}
		}


		public static bool GetRequestResult()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getRequestResult();
			}
			else
			{
				return false;
			}
		}

		public static bool GetRequestFinish()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getRequestFinish();
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns an int rather than a bool. The editor value 0 is a fixed result, not one
		/// reported by a payment.
		/// </summary>
		public static int GetPaymentResult()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getPaymentResult();
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// Pairs with GetPaymentResult the way GetRequestFinish pairs with GetRequestResult. In the
		/// macOS editor the finish flag is always false.
		/// </summary>
		public static  bool GetPaymentFinish()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getPaymentFinish();
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// For example, in the macOS editor this returns 0, so a loop for i from 0 while i &lt;
		/// GetIapDataNum() runs no times and the indexed getters are never reached.
		/// </summary>
		public static int GetIapDataNum()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getIapDataNum();
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// index goes to the native function unchecked. In the macOS editor the result is null, so
		/// callers that use the string must handle null.
		/// </summary>
		public static string GetIapDataRecipt(int index)
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getIapDataRecipt(index);
			}
			else
			{
				return null;
			}
		}

		public static string GetIapDataIdentifier(int index)
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getIapDataIdentifier(index);
			}
			else
			{
				return null;
			}
		}

		public static string GetIapDataTransactionIdentifier(int index)
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getIapDataTransactionIdentifier(index);
			}
			else
			{
				return null;
			}
		}

		public static bool GetIapDataSaveFlag(int index)
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			return getIapDataSaveFlag(index);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Takes only the index and no flag value.
		/// </summary>
		public static void SetIapDataSaveFlag(int index)
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			setIapDataSaveFlag(index);
			}
		}

		/// <summary>
		/// Unlike the per-record calls, this takes no index.
		/// </summary>
		public static void RemoveIapData()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
			removeIapData();
			}
		}
	}
}
