/*
 * Runs a pooled request queue: pop hands out one of 256 preallocated RequestParam objects, the
 * caller fills up to eight parameter slots and calls enqueueRequest, and update passes each queued
 * request to every registered ReceiveListener before returning it to the pool. setup must run
 * before anything else; until then pop gives the shared NullRequest, whose pushValue and
 * enqueueRequest do nothing. A request counts as in use from pop until update has delivered it, so
 * one popped and never enqueued stays out of the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using User;
using WelteNix;
using BattleSystem;

namespace BattleSystem
{
	public class RequestParam
	{
		/// <summary>
		/// Each request carries exactly this many parameter slots, indexed 0 to 7.
		/// </summary>
		public  const int MaxParam  = 8;
		private const int StackSize = 256;
		
		/// <summary>
		/// The pool is created once by setup and reused; the objects in it are handed out again
		/// after update delivers them.
		/// </summary>
		private static RequestParam[] gReqParamStack;
		private static List<ReceiveListener> gReceiveListener;
		private static Queue<RequestParam> gRequestQueue;
		/// <summary>
		/// Returned by pop whenever no pooled request is free, so callers always get an object they
		/// can call pushValue and enqueueRequest on.
		/// </summary>
		private static NullRequest gNullReq;
		
		public ReqID reqid { get; set; }

		private object[] m_param;
		public  object[] param{ get{ return m_param; } }
		private bool m_using;
		
		// [アサインリクエスト処理]
		public virtual void pushValue( int index, object value )
		{
			// Indexes outside 0 to 7 are dropped without any message.
			if( index < 0 ) return;
			if( index >= m_param.Length ) return;
			m_param[index] = value;
		}
		
		// [リクエスト送信]
		public virtual void enqueueRequest()
		{
			// Only a request obtained from pop and not yet delivered may be queued; anything else
			// is logged as an error and not queued.
			if( m_using )
			{
				_enqueue(this);
			}
			else
			{
				Debug.LogError("useフラグが立っていないのにenqueueが呼ばれている");
			}
		}

		// [取り出し]
		public static RequestParam pop()
		{
			// Takes the first free entry in pool order, clearing it before handing it out; with
			// all 256 in use it falls back to the shared NullRequest.
			if( gReqParamStack == null ) return gNullReq;

			for( int n = 0; n < gReqParamStack.Length; n++ )
			{
				if( gReqParamStack[n].m_using == false )
				{
					gReqParamStack[n]._using();
					return gReqParamStack[n];
				}
			}
			return gNullReq;
		}

		//--------------------------------------------------
		// コンストラクタ
		//--------------------------------------------------
		private RequestParam()
		{
			// A fresh request starts with no id, eight empty slots and marked free.
			reqid = ReqID.Nonce;
			m_param = new object[ MaxParam ];
			m_using = false;
		}

		//--------------------------------------------------
		// キューイング
		//--------------------------------------------------
		private static void _enqueue( RequestParam param )
		{
			// With no queue the request is dropped and, as it stays marked in use, is not returned
			// to the pool.
			if( gRequestQueue == null ) return;
			gRequestQueue.Enqueue( param );
		}

		//--------------------------------------------------
		// リスナー登録
		//--------------------------------------------------
		private static void _addReceiveListener( ReceiveListener listener )
		{
			// The same listener object cannot be registered twice; a second attempt only logs a
			// message.
			if( gReceiveListener == null ) return;
			
			// 既に登録済みの場合は追加しない
			for( int n = 0; n < gReceiveListener.Count; n++ )
			{
				if( gReceiveListener[n] == listener )
				{
					Debug.Log( "---[_addReceiveListener 失敗  既にリストに含まれています]---");
					return;
				}
			}
			gReceiveListener.Add( listener );
		}
		
		//--------------------------------------------------
		// リスナー解除
		//--------------------------------------------------
		private static void _releaseReceiveListener( ReceiveListener listener )
		{
			if( gReceiveListener == null ) return;
			// Removing a listener that was never added has no effect.
			gReceiveListener.Remove( listener );
		}

		//--------------------------------------------------
		// セットアップ / ファイナライズ
		//--------------------------------------------------
		public static void setup()
		{
			// リストを初期化
			gReceiveListener = new List<ReceiveListener>();
			gRequestQueue    = new Queue<RequestParam>();
			
			// スタックを作成
			gReqParamStack = new RequestParam[ StackSize ];
			// Every slot is filled up front, so pop never sees a null entry.
			for( int n = 0; n < gReqParamStack.Length; n++ )
			{
				gReqParamStack[n] = new RequestParam();
			}
			gNullReq = new NullRequest();
		}
		
		public static void finalize()
		{
			// Only the listener list and the queue are released; until setup runs again update
			// returns at once and queued requests are dropped.
			if( gReceiveListener != null )
			{
				gReceiveListener.Clear();
				gReceiveListener = null;
			}
			if( gRequestQueue != null )
			{
				gRequestQueue.Clear();
				gRequestQueue = null;
			}
		}

		//--------------------------------------------------
		// 利用の開始 / 終了
		//--------------------------------------------------
		private void _using()
		{
			// 初期化
			reqid = ReqID.Nonce;
			// Clearing on reuse keeps values from an earlier request out of the next one.
			for( int n = 0; n < m_param.Length; n++ )
			{
				m_param[n] = null;
			}
			m_using = true;
		}

		private bool _isUsing()
		{
			return m_using;
		}
		
		private void _useEnd()
		{
			// 初期化
			m_using = false;
		}

		//--------------------------------------------------
		// 実行　【メインから呼ばれます】
		//--------------------------------------------------
		public static void update()
		{
			// リストが作成されていなかったら抜ける
			if( gReceiveListener == null ) return;
			// Requests queued by a listener while this loop runs are picked up in the same call,
			// since the loop runs until the queue is empty.
			if( gRequestQueue == null ) return;

			// キューを空にするまで繰り返す
			while(true)
			{
				// キューが無くなったらループ終了
				if( gRequestQueue.Count <= 0 ) break;
				
				RequestParam req = gRequestQueue.Dequeue();
				// NullRequest items are discarded without reaching any listener.
				if( req is NullRequest ) continue;	// ぬるの破棄
				
				// リスナー作用処理
				if( req._isUsing() )
				{
					// Listeners receive the request in registration order and must not keep it
					// after returning, because it goes back to the pool right after.
					for( int n = 0; n < gReceiveListener.Count; n++ )
					{
						gReceiveListener[n].receiveRequest( req );
					}
					req._useEnd();
				}
			}
		}

		//--------------------------------------------------
		// [ プロモート ]
		//--------------------------------------------------
		public static void addReceiveListener( ReceiveListener listener )
		{
			_addReceiveListener( listener );
		}
		
		//--------------------------------------------------
		public static void releaseReceiveListener( ReceiveListener listener )
		{
			_releaseReceiveListener( listener );
		}

		//--------------------------------------------------
		public interface ReceiveListener
		{
			/// <summary>
			/// Called from update once for each delivered request; the object passed in is reused
			/// once this call and the calls to other listeners have returned.
			/// </summary>
			void receiveRequest( RequestParam req );
		}

		//--------------------------------------------------
		public class NullRequest : RequestParam
		{
			/// <summary>
			/// Overrides both sending methods with empty bodies, so filling or queuing it never has
			/// any effect.
			/// </summary>
			public NullRequest(){}
			public override void pushValue( int index, object value )
			{
			}
			public override void enqueueRequest()
			{
			}
		}
	}
}
