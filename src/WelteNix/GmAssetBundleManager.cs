/*
 * Loads asset bundles by relative name through a shared, reference-counted registry.
 * LoadAssetBundle returns one AssetBundleData per registered name, raises its counter on every
 * call and starts its Download coroutine on GmMain when the name is new; callers then poll
 * isDownload or isError on the returned object. Download fetches the platform URL over HTTP when
 * no copy exists under persistentDataPath and saves the bytes there; otherwise it reads the saved
 * copy. Unless the entry is download-only, it opens a bundle from those bytes. Static fields cap
 * parallel downloads at DOWNLOAD_NUM and total the loaded bytes, and CheckAssetBundle unloads
 * loaded bundles whose counter has fallen to zero.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace WelteNix 
{
	public class GmAssetBundleManager 
	{
    	/// <summary>
    	/// One load request, shared by every caller that asked for the same url. The object stays
    	/// valid after the entry leaves the registry, so callers may keep polling it.
    	/// </summary>
    	public class AssetBundleData
    	{
            public AssetBundleData(bool isDownloadOnly)
            {
                counter = 0;
                assetBundle = null;
                version = GmDefine.ASSET_VERSION;
                url = null;
                isDownload = false;
                isError = false;
                errorMessage = string.Empty;
                isUnload = false;
                this.isDownloadOnly = isDownloadOnly;
            }

            /// <summary>
            /// Number of callers currently holding this entry. LoadAssetBundle adds one per call
            /// and UnloadAssetBundle takes one away. Zero at the end of Download or in
            /// CheckAssetBundle means nobody wants the bundle.
            /// </summary>
            public int counter { get; set; }
    		public AssetBundle assetBundle { get; set; }
            public int version { get; set; }
    		public string url { get; set; }
            public bool isDownload { get; set; }
            public bool isError { get; set; }
            public bool isUnload { get; set; }
            public string errorMessage { get; set; }
            /// <summary>
            /// When true the bytes are only saved to disk, no AssetBundle is created, and the URL
            /// gets no ".unity3d" suffix.
            /// </summary>
            protected bool isDownloadOnly { get; set; }

    		// **********************************
    		// AssetBundle のDownload
    		// **********************************
    		public IEnumerator Download() 
    		{
                bool isCacheOrDownload = false;

                // assetBunbleの同時読みは、規定数を超えないようにする。
                if (GmAssetBundleManager.gIsDownloadCount >= GmAssetBundleManager.DOWNLOAD_NUM)
                {
                    while (true)
                    {
                        // Waits one frame at a time until fewer than DOWNLOAD_NUM (8) downloads
                        // are counted in gIsDownloadCount.
                        yield return 0;
                        if (GmAssetBundleManager.gIsDownloadCount < GmAssetBundleManager.DOWNLOAD_NUM)
                        {
                            break;
                        }
                    }
                }

                // For this literal url nothing is fetched. The coroutine waits on the shared timer
                // until it reaches 0.1 s, marks the entry done with no bundle, and resets the
                // timer.
                if (url.Equals("TODO"))
                {
                    // 演出の関係上、インジケータを0.1秒位表示させる。
                    while (true)
                    {
                        GmAssetBundleManager.gIsDownloadTimer += Time.deltaTime;

                        if (GmAssetBundleManager.gIsDownloadTimer >= 0.1f)
                        {
                            break;
                        }

                        yield return 0;
                    }
                    isDownload = true;

                    GmAssetBundleManager.gIsDownloadCount--;
                    GmAssetBundleManager.gIsDownloadTimer = 0.0f;
                    yield break;
                }

    			string _url = null;

                // The url is appended to a platform folder, for example "chara01" on Android
                // becomes HTTP_ENTRYPOINT + "asset2/android/chara01" and then
                // ".../chara01.unity3d" for a full load.
                if (GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS)
                {
                    _url = GmDefine.HTTP_ENTRYPOINT+"asset2/ios/"+url;
                }
                else if (GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.ANDROID)
                {
                    _url = GmDefine.HTTP_ENTRYPOINT+"asset2/android/"+url;
                }
                else if (GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.WINDOWS)
                {
                    _url = GmDefine.HTTP_ENTRYPOINT+"asset2/standalone/"+url;

                    _url = GmDefine.HTTP_ENTRYPOINT+"asset2/android/"+url; // [検証用]windowsでAndroid用のアセットが使えるようにする。
                }
                if (!isDownloadOnly)
                {
                    _url += ".unity3d";
                }

                // The local copy is named by the last path segment only, so
                // ".../asset2/android/chara01.unity3d" is stored as persistentDataPath +
                // "/chara01.unity3d".
                string filname = System.IO.Path.GetFileName(_url);

                string path = Application.persistentDataPath + "/" + filname;

                // With no saved file the data comes from the network. Otherwise the branches below
                // either skip work for download-only entries or read the saved copy.
                if (isCacheOrDownload || !System.IO.File.Exists(path))
                {
                    // Counted before the first yield, so coroutines waiting at the throttle see
                    // this download as running.
                    GmAssetBundleManager.gIsDownloadCount++;

                    WWW assetBundleWWW = null;
                    if (isCacheOrDownload) 
                    {
                        // ダウンロード処理
                        assetBundleWWW = WWW.LoadFromCacheOrDownload(_url, version); // AssetBundleの格納・キャッシュ
                    } 
                    else 
                    {
                        assetBundleWWW = new WWW(_url);
                    }

                    // Suspends until the request has finished or failed.
                    yield return assetBundleWWW;

                    // エラーチェック
                    if (assetBundleWWW.progress < 1 || assetBundleWWW.error != null) 
                    {
                        // Progress below 1 or any error text counts as failure. isDownload stays
                        // false and isError becomes true, so pollers stop waiting, and the
                        // download slot is released.
                        isError = true;
                        errorMessage = assetBundleWWW.error;
                        Debug.Log("WWW[" + _url + "] error="+assetBundleWWW.error);
                        this.assetBundle = null;
                        this.isDownload = false;
                        GmAssetBundleManager.gIsDownloadCount--;
                        yield break;
                    }
                    Debug.Log("Assetbundle WWW Download End=" + _url);

                    AssetBundle _assetBundle = null;

                    // 通常ファイルとしても保存する。
                    if (!isCacheOrDownload) 
                    {
                        if (!isDownloadOnly)
                        {
                            // メモリにAssetBundle内容を展開する
                            {
                                // The bundle is built asynchronously from the downloaded bytes and
                                // polled once per frame; download-only entries skip this.
                                AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(assetBundleWWW.bytes);
                                while (true) 
                                {
                                    if (request.isDone) 
                                    {
                                        _assetBundle = request.assetBundle;
                                        break;
                                    }
                                    yield return 0;
                                }
                            }
                        }

                        int length = assetBundleWWW.bytes.Length;
                        if (length > 0)
                        {
                            // CreateNew is reached only after File.Exists found no file at path.
                            // The buffer size equals the data length, and the last argument
                            // requests asynchronous I/O.
                            FileStream fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite, length, true);

                            // Cleared before BeginWrite, because the callback may set it on
                            // another thread before the polling loop starts.
                            mIsAsyncFileStream = false;
                            IAsyncResult writeResult = fs.BeginWrite(assetBundleWWW.bytes, 0, length, new AsyncCallback(FileStreamAsyncCallback), fs);

                            // Polls the flag that FileStreamAsyncCallback sets once per frame,
                            // then EndWrite completes the write and rethrows any I/O error.
                            while (true) 
                            {
                                if (this.mIsAsyncFileStream)
                                {
                                    break;
                                }
                                yield return 0;
                            }
                            try
                            {
                                fs.EndWrite(writeResult);
                            }
                            catch (IOException e)
                            {
                                // A failed save ends as a failed download does, and the partial file
                                // is deleted so that it is not read as the bundle next time.
                                fs.Close();
                                System.IO.File.Delete(path);
                                if (_assetBundle != null) _assetBundle.Unload(false);
                                isError = true;
                                errorMessage = e.Message;
                                this.assetBundle = null;
                                this.isDownload = false;
                                GmAssetBundleManager.gIsDownloadCount--;
                                yield break;
                            }
                            Debug.Log("Assetbundle FileStream Save End=" + _url);

                            fs.Close();
                        }

                        // Adds the size of the downloaded data to the running total that
                        // CheckAssetBundle resets.
                        GmAssetBundleManager.gTotalMemory += length;
                    } 
                    else 
                    {
                        // 即座に使用されていなかったら開放する
                        if (counter == 0)
                        {
                            // When no caller holds the entry, the cached bundle is released at
                            // once and the entry is marked done without a bundle.
                            assetBundleWWW.assetBundle.Unload(false);

                            this.assetBundle = null;
                            this.isDownload = true;
                            GmAssetBundleManager.gIsDownloadCount--;
                            yield break;
                        }
                        //DONTDESTROYONLOAD:使用不要→アンロード。使用する→アンロードしない。
                        _assetBundle = assetBundleWWW.assetBundle;
                    }

                    // The bundle is stored only after the save has finished. isDownload is still
                    // false here and is set at the very end.
                    assetBundleWWW.Dispose();
                    this.assetBundle = _assetBundle;
                } else if (isDownloadOnly){
                    // A download-only entry whose file already exists needs neither a fetch nor a
                    // bundle, so it goes straight to completion.
                    Debug.Log ("Already Download File=" + url);
                }else {

                    // Reads the whole saved file into one buffer. The 64-bit length is cast to int
                    // for the buffer size and the read count.
                    FileInfo fi = new FileInfo(path);
                    Int64 length = fi.Length;
                    byte[] bytes =  new byte[length];

                    FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, (int)length, true);
                    
                    // Cleared before BeginRead for the same reason as the write path, then polled
                    // each frame until the callback fires.
                    mIsAsyncFileStream = false;
                    IAsyncResult readResult = fs.BeginRead(bytes, 0, (int)length, new AsyncCallback(FileStreamAsyncCallback), fs);

                    while (true) 
                    {
                        if (this.mIsAsyncFileStream)
                        {
                            break;
                        }
                        yield return 0;
                    }
                    try
                    {
                        fs.EndRead(readResult);
                    }
                    catch (IOException e)
                    {
                        // A failed read gives no bundle and is reported as an error.
                        fs.Close();
                        isError = true;
                        errorMessage = e.Message;
                        yield break;
                    }

                    // Bytes read from disk count toward gTotalMemory as downloaded bytes do.
                    GmAssetBundleManager.gTotalMemory += (int)length;

                    {
                        // Opens the bundle from the buffer asynchronously and stores it directly
                        // on the entry once the request is done.
                        AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(bytes);
                        while (true) 
                        {
                            if (request.isDone) 
                            {
                                this.assetBundle = request.assetBundle;
                                break;
                            }
                            yield return 0;
                        }
                    }

                    // Drops the buffer reference before the collection below so the file bytes can
                    // be reclaimed.
                    bytes = null;
                    fs.Close();
                }
                
                System.GC.Collect();

                // If every requester released the entry while it was loading, it is removed and
                // unloaded here, because UnloadAssetBundle could not free a bundle that did not
                // exist yet. isUnload is excluded because CheckAssetBundle or a download-only
                // UnloadAssetBundle has already handled that entry.
                if (counter == 0 && !isUnload) 
                {
                    GmAssetBundleManager.mDataDict.Remove(url);

                    if (assetBundle != null) assetBundle.Unload(false);
                    
                    this.assetBundle = null;
                }

                // isDownload is set last, after assetBundle is assigned or cleared, so pollers
                // never see a finished entry without its final bundle state.
                this.isDownload = true;
                GmAssetBundleManager.gIsDownloadCount--;
                yield break;
            }

            /// <summary>
            /// Runs on a thread-pool thread. It only sets the flag; the coroutine ends the read or
            /// write and closes the stream.
            /// </summary>
            private void FileStreamAsyncCallback(IAsyncResult ar)
            {
                // The flag is read by the coroutine on the next frame it polls.
                mIsAsyncFileStream = true;
            }
            /// <summary>
            /// One flag per entry, shared between the I/O callback and the Download coroutine; it
            /// guards one read or write at a time.
            /// </summary>
            protected bool mIsAsyncFileStream = false;
        }

	    // ********************
	    // AssetBundle のダウンロード
	    // ********************
		private static int DOWNLOAD_NUM = 8; 
        /// <summary>
        /// Bytes loaded since the last CheckAssetBundle call.
        /// </summary>
        private static int gTotalMemory = 0;
        /// <summary>
        /// Downloads in flight, raised before a network request and lowered on each exit from
        /// Download.
        /// </summary>
        protected static int gIsDownloadCount = 0;
        /// <summary>
        /// Shared by all entries that take the literal-url branch of Download.
        /// </summary>
        protected static float gIsDownloadTimer = 0.0f;
        /// <summary>
        /// Registry keyed by the url as passed in, without platform prefix or suffix; created on
        /// first LoadAssetBundle.
        /// </summary>
        protected static SortedDictionary <string, AssetBundleData> mDataDict = null;

        /// <summary>
        /// 重複ロードしない。　＋　"*.unity3d" ファイル　しか扱えない
        /// </summary>
        public static AssetBundleData LoadAssetBundle(string url)
        {
            return LoadAssetBundle(url, false);
        }
        public static AssetBundleData LoadAssetBundle(string url, bool isDownloadOnly)
        {
            // An empty or null url returns null and registers nothing; GmAssetBundleUpdate relies
            // on this null to stop.
            if (string.IsNullOrEmpty(url) == true)
            {
                return null;
            }

            if (mDataDict == null)
            {
                mDataDict = new SortedDictionary<string, AssetBundleData>();
            }

            // 二重読み込み防止処理
            AssetBundleData wData = null;
            if (mDataDict.Count == 0 || 
                mDataDict.TryGetValue(url, out wData) == false)
            {
                // This literal url is never added to the registry, so each call gets a new entry
                // and a new coroutine.
                if (url.Equals("TODO")) {
                    wData = new AssetBundleData(isDownloadOnly);
                    wData.url = url;
                    GmMain.gGmMain.StartCoroutine( wData.Download() );
                }else {
                    wData = new AssetBundleData(isDownloadOnly);
                    wData.url = url;

                    // The coroutine starts before Add and runs up to its first yield during
                    // StartCoroutine.
                    GmMain.gGmMain.StartCoroutine( wData.Download() );
                    mDataDict.Add(url, wData);
                }
            }
            else
            {
                // すでに登録済み
            }
            
            // Raised for new and existing entries alike. Two calls for "a" give one entry with
            // counter 2.
            wData.counter++;
            
    		return wData;
    	}
        public static void UnloadAssetBundle(string url)
        {
            // Releases one hold on a fully loaded bundle.
            UnloadAssetBundle(url, false);
        }

        public static void UnloadAssetBundle(string url, bool isDownloadOnly)
        {
            AssetBundleData wData = null;

            if (string.IsNullOrEmpty(url) == true ||
                mDataDict == null ||
                mDataDict.Count == 0 ||
                mDataDict.TryGetValue(url, out wData) == false)
            {
                return ;
            }

            // A url that is not registered is ignored, so extra unload calls do not drive the
            // counter of a missing entry.
            wData.counter--;
            
            // ダウンロードのみなら
            if(isDownloadOnly == false){
                // For full loads only the count drops here. The bundle is unloaded later by
                // CheckAssetBundle once the counter is 0.
                return;
            }
            
            // Assertbundleを解放
            if (wData.counter <= 0)
            {
                // A bundle still loading has no AssetBundle yet. Download sees isUnload and leaves
                // the entry alone when it ends.
                if (wData.isDownload == true && wData.assetBundle != null)
                {
                    wData.assetBundle.Unload(false);
                    wData.assetBundle = null;
                }

                // The data object is reset because the caller may still hold a reference to it.
                // isUnload tells a download still running that the entry is already removed.
                wData.counter = 0;
                wData.url = null;
                wData.isUnload = true;
                wData.isDownload = false;
                wData.isError = false;
                wData.errorMessage = string.Empty;

                // 辞書から削除
                mDataDict.Remove(url);
            } else {
            }
        }

        // ***********************
        // AssetBundle管理の更新
        // ***********************
        public static void CheckAssetBundle()
        {
            // The memory total restarts from zero on each check.
            gTotalMemory = 0;

            if (mDataDict != null)
            {
                // Entries that are done, hold a bundle and have counter 0 are unloaded and
                // dropped. All others, including ones still downloading, are kept in wList.
                List<AssetBundleData> wList = new List<AssetBundleData>();
                foreach(AssetBundleData wData in mDataDict.Values)
                {
                    if (wData.isDownload == true && wData.assetBundle != null && wData.counter == 0)
                    {
                        wData.isUnload = true;
                        wData.assetBundle.Unload(false);
                        wData.assetBundle = null;
                    }
                    else
                    {
                        wList.Add(wData);
                    }
                }

                // The dictionary is rebuilt instead of removing entries inside the foreach, which
                // may not change the collection it iterates.
                mDataDict.Clear();

                for (int i = 0; i < wList.Count; i++)
                {
                    mDataDict.Add(wList[i].url, wList[i]);
                }
            }
        }
    }
}
