/*
 * Downloads a server-provided list of asset bundles one at a time and shows their progress.
 * GmAssetBundleUpdate is a state machine driven by per-frame Update calls. After load() it fetches
 * a newline-separated file list, builds the progress layout, requests each name through
 * GmAssetBundleManager as download-only, and waits for isDownload or isError before moving to the
 * next. It ends by removing the layout and setting the flag that isSync reports.
 * LayoutDownloadProgress draws a gauge and a "count/max" text from the counts it is given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WelteNix
{
	/// <summary>
	/// Progress overlay; buildLyt must run before update has any effect.
	/// </summary>
	public class LayoutDownloadProgress 
	{
		private int m_downloadFileCount;
		private int m_downloadFileMax;
		private GmObjLayout m_lyt;
		private GmObjSprite sys_download_gauge;
		private GmObjText   sys_download_filenum;

		public LayoutDownloadProgress()
		{
			m_downloadFileCount = 0;
			m_downloadFileMax = 0;

			sys_download_gauge = null;
			sys_download_filenum = null;
		}

		public void buildLyt()
		{
            GmXMLLayout lytMgr = new GmXMLLayout ();
			// Loads the layout and attaches it to the base layout, which fits it to that layout.
			m_lyt = lytMgr.LoadFile ("SystemGraphic/download/layout" , this , 0) as GmObjLayout;
			GmMain.GetBaseLayout().AddObjectAndFit(m_lyt);

			m_lyt.visible = true;

			sys_download_gauge = m_lyt.FindObject("SYS_DOWNLOAD_GAUGE" , 0) as GmObjSprite;
			sys_download_gauge.posX =40;
			sys_download_gauge.posY +=2;
			sys_download_gauge.sizeWidth  = 1;
			sys_download_gauge.sizeHeight+=5;

			sys_download_filenum = m_lyt.FindObject("SYS_DOWNLOAD_FILENUM" , 0) as GmObjText;
			sys_download_filenum.SetText( string.Format("{0}/{1}",0,m_downloadFileMax));
		}
		public void update()
		{
			// Update is called every frame even before buildLyt, so missing objects just skip
			// drawing.
			if(m_lyt == null){
				return;
			}
			if(sys_download_gauge == null){
				return;
			}
			if(sys_download_filenum == null){
				return;
			}
				
			sys_download_gauge.posX =180;
			// Integer arithmetic; with count 5 and max 10 the width is 548 * 5 / 20 = 137.
			sys_download_gauge.sizeWidth = 548 * m_downloadFileCount / (m_downloadFileMax*2);

			sys_download_filenum.SetText( string.Format("{0}/{1}",m_downloadFileCount,m_downloadFileMax));
		}
		public void finalize()
		{
			if(m_lyt != null){
				// Detaches and releases the layout; a second call does nothing.
				m_lyt.RemoveParentRelease();
				m_lyt = null;
			}
		}
		public void setMax(int max)
		{
			m_downloadFileMax = max;
		}
		public void setCount(int count)
		{
			m_downloadFileCount = count;
		}
	}

	// AssetBundleをリストで、一気にダウンロードするのだ
	public class GmAssetBundleUpdate 
	{
		private bool m_isError;
		private string m_responseText;
		private bool m_isSyncListDownload;
		
		/// <summary>
		/// LOAD fetches the list, STATE_01 parses it, STATE_02 starts one bundle, STATE_03 waits on
		/// it, STATE_FINISH tears down.
		/// </summary>
		enum STATE 
		{
			UNKNOWN = 0,
			INIT = 1,
			LOAD,
			STATE_01,
			STATE_02,
			STATE_03,
			STATE_FINISH,
		};
		STATE m_state ;
		STATE m_stateNext;
		bool  m_isfirst;

       	public GmAssetBundleUpdate() 
		{
			m_isError = false;
			m_responseText = null;
			m_isSyncListDownload = false;
			m_state = STATE.UNKNOWN;
			m_stateNext = STATE.INIT;
			m_isfirst = false;

			m_assetBundleFileList = new List<string>();
			m_prog = new LayoutDownloadProgress();

			m_maxDownload = 0;
			m_downloadCount=0;
			m_downloadAssetBundleList 	= new List<GmAssetBundleManager.AssetBundleData>();
			m_currentDownloadAssetBundle = null;

			m_isSync = false;
		}
		// アップデート用の一覧ファイルのダウンロード
		IEnumerator ListDownload(string url) 
		{
			// The list URL uses the same platform folders as GmAssetBundleManager.Download.
			string _url = null;

			switch (GmDefine.TARGET_PRATFORM){
			case GmDefine.PRATFORM.IOS:
				_url = GmDefine.HTTP_ENTRYPOINT+"asset2/ios/"+url;
			break;
			case GmDefine.PRATFORM.ANDROID:
				_url = GmDefine.HTTP_ENTRYPOINT+"asset2/android/"+url;
			break;
			case GmDefine.PRATFORM.WINDOWS:
				_url = GmDefine.HTTP_ENTRYPOINT+"asset2/standalone/"+url;
				_url = GmDefine.HTTP_ENTRYPOINT+"asset2/android/"+url; // [検証用]windowsでAndroid用のアセットが使えるようにする。
			break;
			}
			Debug.LogWarning ("url=" + _url);
			WWW assetBundleWWW = new WWW(_url);

			yield return assetBundleWWW;
			
            m_isError = false;

			if (assetBundleWWW.progress < 1 || assetBundleWWW.error != null) 
			{
				Debug.LogWarning ("Error=" + assetBundleWWW.error);
				m_isError = true;
			}
			// The text is kept only when there is no error text; on failure m_responseText keeps
			// its earlier value.
			if (assetBundleWWW.error == null) {
				m_responseText = assetBundleWWW.text;
			}
			// Set whether or not the request failed; _state_load reads m_isError to choose the
			// next state.
			m_isSyncListDownload = true;
			Debug.LogWarning ("Download End");
			Debug.LogWarning ("Response="+m_responseText);
			Debug.LogWarning ("isError="+m_isError);
		}

		void _changeState(STATE nextState)
		{
			m_stateNext = nextState;
		}

		
		/// <summary>
		/// A state change requested by _changeState takes effect on the next call. m_isfirst is
		/// true only on the first frame in a state, which is when most states do their work.
		/// </summary>
		public void Update()
		{
			m_isfirst =false;
			if(m_state != m_stateNext ){
				m_state	= m_stateNext;
				m_isfirst = true;
			}
			switch(m_state){
			case STATE.INIT: 
				_state_init();
				break;
			case STATE.LOAD: 
				_state_load();
			break;
			case STATE.STATE_01: 
				_state_01();	
			break;
			case STATE.STATE_02: 
				_state_02();
			break;
			case STATE.STATE_03: 
				_state_03();
			break;
			case STATE.STATE_FINISH:
				_state_finish();
			break;
			}			
			// The progress display is refreshed every frame with the number of finished items,
			// failed ones included.
			m_prog.setCount(m_downloadCount);
			m_prog.update();
		}
		public bool isSync()
		{
			return m_isSync;
		}
		void _state_init()
		{
			if(m_isfirst){
				m_isError = false;
				m_responseText = null;
				m_isSyncListDownload = false;
				
			}
		}
		/// <summary>
		/// Until this is called the machine stays in INIT and does nothing.
		/// </summary>
		public void load()
		{
			_changeState(STATE.LOAD);
		}
		void _state_load()
		{
			if(m_isfirst){
				m_isSyncListDownload = false;
				// アップデート用のファイルをリクエストする
				GmMain.gGmMain.StartCoroutine(ListDownload("version.php?v=" + GmDefine.ASSET_VERSION)); 
			}

			// Waits frame by frame for ListDownload. An error goes straight to STATE_FINISH,
			// otherwise to parsing.
			if(m_isSyncListDownload){
				// アップデートファイルのダウンロード終了している場合
                
				if(m_isError){
					// 問題がある場合は終了処理に行く
					_changeState(STATE.STATE_FINISH);
					return;
				}

				_changeState(STATE.STATE_01);
				return;
			}
		}
		void _state_01()
		{
			if(m_isfirst){
				// データ構造を作成する
				string[] fileNameArray = m_responseText.Split('\n');

				// Every line becomes a name, including an empty one after a trailing newline.
				m_assetBundleFileList = new List<string>(fileNameArray);

				// ダウンロード数の設定
				m_downloadCount=0;
				m_maxDownload=m_assetBundleFileList.Count;

				// プログレス表示の設定
				m_prog.buildLyt();
				m_prog.setMax(m_maxDownload);

				m_currentDownloadAssetBundle = null;
				_changeState(STATE.STATE_02);
				return;
			}
		}
		void _state_02()
		{
			if(m_isfirst){

				m_currentDownloadAssetBundle = null;

				// リストのアセットロードをスタートさせる
				if(0 <= m_downloadCount && m_downloadCount < m_assetBundleFileList.Count){
					string filename = m_assetBundleFileList[m_downloadCount];
					// Each name is loaded as download-only, so it is saved to disk without opening
					// a bundle.
					m_currentDownloadAssetBundle = GmAssetBundleManager.LoadAssetBundle(filename,true);
				}
				// Past the end of the list, or on an empty name, LoadAssetBundle gives null and
				// the sequence finishes.
				if(m_currentDownloadAssetBundle == null){
					// リストがなくなったので、終了させる。
					_changeState(STATE.STATE_FINISH);
					return;
				}
				_changeState(STATE.STATE_03);
			}
		}
		void _state_03()
		{
			if(m_currentDownloadAssetBundle == null){
				// リストがなくなったので、終了させる。
				_changeState(STATE.STATE_FINISH);
				return;
			}
			// A finished item is kept in m_downloadAssetBundleList. A failed one only advances the
			// index, and both return to STATE_02 for the next name.
			if (m_currentDownloadAssetBundle.isDownload){
				_changeState(STATE.STATE_02 );
				m_downloadCount++;
				m_downloadAssetBundleList.Add(m_currentDownloadAssetBundle);
			}else if(m_currentDownloadAssetBundle.isError){
				_changeState(STATE.STATE_02 );
				m_downloadCount++;
				return;
			}
		}
		void _state_finish()
		{
			if(m_isfirst){
				// Runs once: the overlay is removed and isSync starts returning true.
				m_prog.finalize();
				m_isSync = true;
			}
		}

		private List<string>  m_assetBundleFileList;
		private LayoutDownloadProgress m_prog;

        // アセットの更新状況を管理する
		private int m_maxDownload;		//ロードするアセットの個数
        private int m_downloadCount;	//ロードが完了したアセットの個数
        private List<GmAssetBundleManager.AssetBundleData> m_downloadAssetBundleList;	//ロードしたアセットの一覧	

        private GmAssetBundleManager.AssetBundleData m_currentDownloadAssetBundle; // 現在ロード中のアセット

		private bool m_isSync;
	}
}
