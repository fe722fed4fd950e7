/*
 * Gathers runtime statistics once per frame for an on-screen text readout. Update must follow
 * init, which sets the start of the first FPS window. Update also samples frame rate,
 * garbage-collection events, used heap size, peak heap and heap growth, and caches each as a
 * formatted string that GetSystemState joins with the data path, user id and the static text
 * field.
 */
using UnityEngine;

namespace WelteNix {
	public class GmCheckerSystem {
		private const float INTERVAL = 1.0f; //時間を測る間隔（秒）
		private float oldTime = 0; //最後に更新した時間
		private int frame;//現在のフレーム数
		private float frameRate;//計算後のFPS.
		// gc
		private float lastCollect = 0;
		private float lastCollectNum = 0;
		private float delta = 0;

		private float lastDeltaTime = 0;

		// メモリ
		private int allocRate = 0;

		private int lastAllocMemory = 0;
		/// <summary>
		/// Starting far in the past makes the first Update take an allocation-rate sample at once.
		/// </summary>
		private float lastAllocSet = -9999;

		private int allocMem = 0;
		private int collectAlloc = 0;
		private int peakAlloc = 0;
		private string CurrentAllocated = "null";
		private string CurrentPeakAllocated = "null";
		private string AllocationRate = "";
		private string LastCollectDelta = "";

		public static string text="";

		public float Delta { 
			get{
			return delta;
			}
		}
		public int CollectAlloc { 
			get{
			return collectAlloc;
			}
		}
	    public void init(){
			oldTime = Time.realtimeSinceStartup;
		}
		public void Update() {

			frame++;
			float curTime = Time.realtimeSinceStartup - oldTime;
			//開始から指定した時間（秒）がたった
			if (curTime >= INTERVAL) {
				// Frames divided by elapsed seconds, for example 58 frames over 1.02 s gives about
				// 56.9.
				frameRate = frame / curTime; //FPSを計算
				oldTime = Time.realtimeSinceStartup; //時間をリセット
				frame = 0; //フレーム数をリセット
			}
			// collectの監視
			int collCount = System.GC.CollectionCount(0);

			// A new generation-0 collection count means a collection happened since the last
			// frame. delta becomes the seconds since the previous one.
			if (lastCollectNum != collCount) {
				lastCollectNum = collCount;
				delta = Time.realtimeSinceStartup - lastCollect;
				lastCollect = Time.realtimeSinceStartup;
				lastDeltaTime = Time.deltaTime;

				// allocMem still holds the heap size sampled on the previous Update, because it is
				// refreshed only below.
				collectAlloc = allocMem;

				SetLastCollectDelta ();
			}

			allocMem = (int)UnityEngine.Profiler.usedHeapSize;
			SetCurrentAllocated ();

			peakAlloc = allocMem > peakAlloc ? allocMem : peakAlloc;
			SetCurrentPeakAllocated ();

			// 割合更新
			if (Time.realtimeSinceStartup - lastAllocSet > 0.3f) {
				// About every 0.3 s the heap growth since the last sample becomes the rate. A
				// drop, as after a collection, keeps the previous rate.
				int diff = allocMem - lastAllocMemory;
				lastAllocMemory = allocMem;
				lastAllocSet = Time.realtimeSinceStartup;

				if (diff >= 0) {
					allocRate = diff;
					SetAllocationRate ();
				}
			}

		}
		public string GetSystemState(){
			// frame is 0 just after a one-second window closes, so on that frame the readout is
			// "null".
			if(frame == 0){
				return "null";
			}
			string s0= "FPS:"+frameRate.ToString();
			string s1= CurrentAllocated;
			string s2= CurrentPeakAllocated;
			string s3= AllocationRate;
			string s4= LastCollectDelta;
			string data=s0 +"\n"+s1+"\n"+s2+"\n"+s3+"\n"+s4 + "\n" +
						"Application.persistentDataPath = " + Application.persistentDataPath +"\n" +
						"GmDefine.USER_ID = " + GmDefine.USER_ID;
			data = data + "\n"+text;
			return data;
		}
		public void SetCurrentAllocated(){
			// Bytes are shown in units of 1,000,000 with no decimals, so 52,400,000 prints as
			// "52mb".
			CurrentAllocated = "Currently allocated :" + (allocMem / 1000000.0f).ToString ("0") + "mb";
		}
		public void SetCurrentPeakAllocated() {
			CurrentPeakAllocated = "Peak Allocated :" + (peakAlloc / 1000000.0f).ToString ("0") + "mb";
		}

		public void SetAllocationRate(){
			AllocationRate = "Allocation Rate :" + (allocRate / 1000000.0f).ToString ("0") + "mb";
		}

		public void SetLastCollectDelta(){
			LastCollectDelta = "Last Collect Delta :" + lastDeltaTime.ToString("0.000") + "s";
		}
	}
}
