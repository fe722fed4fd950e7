/*
 * Draws animated three-part tutorial arrows and keeps every live arrow in a static list. Show
 * builds a subclass for the chosen direction, whose constructor loads arrow_1, a stretchable
 * arrow_2 and arrow_3 into the base layout; it then sets position, size range and animation type
 * and returns an integer handle. OnUpdate must be called each frame: the base update fades alpha
 * and, for EXPANSION_AND_CONTRACT, grows m_currentSize, and each subclass then lays arrow_2 and
 * arrow_3 out from arrow_1. Delete and DeleteAll release the sprites.
 */
using UnityEngine;
using System.Collections.Generic;
using WelteNix;

namespace Tutorial
{
	public class TutorialArrow
	{
		public static readonly string ARROW_PATH = "Graphic/Texture/tutorial/arrow/";

		protected WelteNix.GmObjSprite m_arrow_1;
		protected WelteNix.GmObjSprite m_arrow_2;
		protected WelteNix.GmObjSprite m_arrow_3;
		/// <summary>
		/// Length of the stretched middle sprite, which subclasses apply after the base update.
		/// </summary>
		protected float m_currentSize;

		public enum ARROW_DIR
		{
			RIGHT = 0,
			LEFT,
			TOP,
			BOTTOM,
		}
		public enum ARROW_TYPE
		{
			IDLE = 0,
			EXPANSION_AND_CONTRACT,
		}

		// この矢印を表す識別id
		protected int HandleID { get; set; }

		// 生成フラグ
		private ARROW_TYPE m_arrowType;
		private float m_sizeMin;
		private float m_sizeMax;

		public enum STATE
		{
			NONCE = 0,
			IDLE,
			EXPANSION,
			CONTRACT,
		}

		/// <summary>
		/// m_state changes only at the start of update, from m_stateNext, so a requested transition
		/// takes effect on the next call.
		/// </summary>
		private STATE m_state;
		private STATE m_stateNext;

		// ステートの初回実行フラグ
		private bool m_isfirst;

		// 補間のインスタンス
		private Interpolation m_sizeIntp;
		private Interpolation m_alphaIntp;

		// すべてのTutorrialArrowを管理する（staticなので、inspectorには表示されないが、unityコンポーネント機能の恩恵が受けられないことに注意）
		private static List<TutorialArrow> gActiveArrowList = new List<TutorialArrow>();
		/// <summary>
		/// Counts every Show call and is never reset, so it keeps handles distinct after deletions.
		/// </summary>
		private static int gSerial = 0;

		// 矢印のアセットパス群は[1], [2], [3]の順番と見え方一致する

		protected void build(string[] arrowPath, GmObjDraw.ANCHOR anchor)
		{
			// With fewer than three paths nothing is built and the sprite fields stay null.
			if (arrowPath.Length < 3)
			{
				return;
			}

			this.m_arrow_1 = new GmObjSprite("arrow_1", ARROW_PATH+arrowPath[0], null, 0, GmObjDraw.LAYER.SYS_FRONT, 1, 0.0f, 0.0f, 0.0f, 0.0f, anchor);
			this.m_arrow_2 = new GmObjSprite("arrow_2", ARROW_PATH+arrowPath[1], null, 0, GmObjDraw.LAYER.SYS_FRONT, 2, 0.0f, 0.0f, 0.0f, 0.0f, anchor);
			this.m_arrow_3 = new GmObjSprite("arrow_3", ARROW_PATH+arrowPath[2], null, 0, GmObjDraw.LAYER.SYS_FRONT, 3, 0.0f, 0.0f, 0.0f, 0.0f, anchor);

			this.m_sizeMin = 0.0f;
			this.m_sizeMax = 0.0f;
			this.m_currentSize = 0.0f;

			GmMain.GetBaseLayout().AddObject(this.m_arrow_1);
			GmMain.GetBaseLayout().AddObject(this.m_arrow_2);
			GmMain.GetBaseLayout().AddObject(this.m_arrow_3);

			// Starting from NONCE with IDLE requested makes the first update see a change and
			// enter IDLE with m_isfirst set.
			this.m_state = STATE.NONCE;
			this.m_stateNext = STATE.IDLE;

			this.m_isfirst = false;

			this.m_sizeIntp = new Interpolation();
			this.m_alphaIntp = new Interpolation();
		}

		protected void finalize()
		{
			GmMain.GetBaseLayout().ReleaseObject(m_arrow_1);
			GmMain.GetBaseLayout().ReleaseObject(m_arrow_2);
			GmMain.GetBaseLayout().ReleaseObject(m_arrow_3);
		}

		/// <summary>
		/// Only arrow_1 is placed here; the subclass update derives arrow_2 and arrow_3 from it.
		/// </summary>
		protected void setPos(float posX, float posY)
		{
			this.m_arrow_1.posX = posX;
			this.m_arrow_1.posY = posY;
		}

		protected void setSize(float sizeMin, float sizeMax)
		{
			this.m_sizeMin = sizeMin;
			this.m_sizeMax = sizeMax;
			this.m_currentSize = this.m_sizeMin;
		}

		protected void setArrowType(ARROW_TYPE type)
		{
			this.m_arrowType = type;
		}

		public static int Show(ARROW_DIR dir, ARROW_TYPE type, float sizeMin, float sizeMax, float posX, float posY)
		{
			TutorialArrow arrow = null;
			switch (dir)
			{
			case ARROW_DIR.RIGHT:
				arrow = new ArrowRight();
				break;
			case ARROW_DIR.TOP:
				arrow = new ArrowTop();
				break;
			case ARROW_DIR.LEFT:
				arrow = new ArrowLeft();
				break;
			case ARROW_DIR.BOTTOM:
				arrow = new ArrowBottom();
				break;
			default:
				// 無いかもしれないケース
				return -1;
			}

			arrow.setPos(posX,posY);
			arrow.setSize(sizeMin,sizeMax);
			arrow.setArrowType(type);

			// Run once now so the segments are positioned before the first OnUpdate.
			arrow.update();

			gActiveArrowList.Add(arrow);

			// Handle example: with two arrows already listed and gSerial becoming 3, index is 2
			// and serial is 0x0300, giving 0x0302 (770). The mask keeps only 8 bits of gSerial, so
			// it wraps to 0 after 256 calls.
			gSerial++;
			int index = gActiveArrowList.Count-1;
			int serial = 0xff00 & (gSerial << 8);
			int handleid = serial | index;
			Debug.LogWarning("index : "+ index);
			Debug.LogWarning("serial : "+ serial);
			Debug.LogWarning("handleid : "+ handleid);


			// この矢印を識別するためのid
			arrow.HandleID = handleid;
			
			return handleid;
		}

		/// <summary>
		/// Trace for EXPANSION_AND_CONTRACT: the first call enters IDLE and requests EXPANSION; the
		/// next enters EXPANSION and starts 3-second interpolations of size from min to max and
		/// alpha from 1 to 0; when size ends, CONTRACT is requested, which requests EXPANSION
		/// again, so the grow-and-fade repeats.
		/// </summary>
		protected virtual void update()
		{
			this.m_isfirst = false;
			if (this.m_state != this.m_stateNext)
			{
				this.m_state = this.m_stateNext;
				this.m_isfirst = true;
			}

			switch (this.m_state)
			{
			case STATE.IDLE:
				// フラグを見て遷移を切り替える
				if (this.m_arrowType == ARROW_TYPE.EXPANSION_AND_CONTRACT)
				{
					this.m_stateNext = STATE.EXPANSION;
				}
				break;

			case STATE.EXPANSION:
				if (this.m_isfirst)
				{
					this.m_sizeIntp.init(0.0f, 3.0f, this.m_sizeMin, this.m_sizeMax, Interpolation.MOVE_TYPE.LINER, GmObjAnimDefault.CalcType.DeltaTime);
					this.m_alphaIntp.init(0.0f, 3.0f, 1.0f, 0.0f, Interpolation.MOVE_TYPE.LINER, GmObjAnimDefault.CalcType.DeltaTime);
					this.m_sizeIntp.start();
					this.m_alphaIntp.start();
				}

				if (this.m_sizeIntp.isEnd())
				{
					this.m_stateNext = STATE.CONTRACT;
				}
				break;

			case STATE.CONTRACT:
				this.m_stateNext = STATE.EXPANSION;
				break;
			}

			switch (this.m_arrowType)
			{
			// For IDLE the size stays at the minimum and only alpha repeats a 1-to-0 fade,
			// restarted as a one-second run whenever it finishes.
			case ARROW_TYPE.IDLE:
				// initで設定した秒後の値に再設定して、初めから行う
				if (this.m_alphaIntp.isEnd())
				{
					this.m_alphaIntp.init(0.0f, 1.0f, 1.0f, 0.0f, Interpolation.MOVE_TYPE.LINER, GmObjAnimDefault.CalcType.DeltaTime);
					this.m_alphaIntp.start();
				}
				this.m_currentSize = m_sizeMin;
				this.m_arrow_1.alpha = (float)this.m_alphaIntp.value;
				this.m_arrow_2.alpha = (float)this.m_alphaIntp.value;
				this.m_arrow_3.alpha = (float)this.m_alphaIntp.value;
				break;
			case ARROW_TYPE.EXPANSION_AND_CONTRACT:
				this.m_arrow_1.alpha = (float)this.m_alphaIntp.value;
				this.m_arrow_2.alpha = (float)this.m_alphaIntp.value;
				this.m_arrow_3.alpha = (float)this.m_alphaIntp.value;
				this.m_currentSize = (float)this.m_sizeIntp.value;
				break;
			}

			// The interpolators advance after their values were applied, so the sprites show the
			// value from the previous step.
			this.m_alphaIntp.update();
			this.m_sizeIntp.update();
		}

		public static void OnUpdate()
		{
			// リスト全員に通達するのだろうか？
			foreach (TutorialArrow arrow in gActiveArrowList)
			{
				arrow.update();
			}
		}

		/// <summary>
		/// Matches on the stored HandleID, not the index bits, because removals shift list
		/// positions; the immediate return keeps the foreach from continuing over the changed list.
		/// An unknown handle does nothing.
		/// </summary>
		public static void Delete(int handleid)
		{
			foreach (TutorialArrow arrow in gActiveArrowList)
			{
				if (arrow.HandleID == handleid)
				{
					arrow.finalize();
					gActiveArrowList.Remove(arrow);
					return;
				}
			}
		}

		public static void DeleteAll()
		{
			foreach (TutorialArrow arrow in gActiveArrowList)
			{
				arrow.finalize();
			}
			gActiveArrowList.Clear();
		}

		private class ArrowRight : TutorialArrow
		{
			public ArrowRight()
			{
				string[] arrowPath = {"arrow_r_1", "arrow_r_2", "arrow_r_3"};
				build(arrowPath, GmObjDraw.ANCHOR.TOP_LEFT);
			}

			protected override void update()
			{
				base.update();
				float posX = this.m_arrow_1.posX;
				float posY = this.m_arrow_1.posY;
				// Example: a head at x 100 with size 50 puts the shaft at 132 with width 50 and
				// arrow_3 at 182.
				this.m_arrow_2.posX = posX + 32.0f;
				this.m_arrow_2.posY = posY;
				this.m_arrow_2.sizeWidth = this.m_currentSize;
				this.m_arrow_3.posX = this.m_currentSize + posX + 32.0f;
				this.m_arrow_3.posY = posY;
			}
		}

		private class ArrowLeft : TutorialArrow
		{
			public ArrowLeft()
			{
				string[] arrowPath = {"arrow_l_1", "arrow_l_2", "arrow_l_3"};
				build(arrowPath, GmObjDraw.ANCHOR.TOP_RIGHT);
			}

			protected override void update()
			{
				base.update();
				float posX = this.m_arrow_1.posX;
				float posY = this.m_arrow_1.posY;
				// Mirror of ArrowRight: the shaft and arrow_3 extend toward smaller x.
				this.m_arrow_2.posX = posX - 32.0f;
				this.m_arrow_2.posY = posY;
				this.m_arrow_2.sizeWidth = this.m_currentSize;
				this.m_arrow_3.posX = posX - 32.0f - this.m_currentSize;
				this.m_arrow_3.posY = posY;
			}
		}

		private class ArrowTop : TutorialArrow
		{
			public ArrowTop()
			{
				string[] arrowPath = {"arrow_u_1", "arrow_u_2", "arrow_u_3"};
				build(arrowPath, GmObjDraw.ANCHOR.BOTTOM_LEFT);
			}

			protected override void update()
			{
				base.update();
				float posX = this.m_arrow_1.posX;
				float posY = this.m_arrow_1.posY;
				this.m_arrow_2.posX = posX;
				// Grows toward smaller y, setting the shaft height instead of its width.
				this.m_arrow_2.posY = posY - 32.0f;
				this.m_arrow_2.sizeHeight = this.m_currentSize;
				this.m_arrow_3.posX = posX;
				this.m_arrow_3.posY = posY - 32.0f - this.m_currentSize;
			}
		}

		private class ArrowBottom : TutorialArrow
		{
			public ArrowBottom()
			{
				string[] arrowPath = {"arrow_d_1", "arrow_d_2", "arrow_d_3"};
				build(arrowPath, GmObjDraw.ANCHOR.TOP_LEFT);
			}

			protected override void update()
			{
				base.update();
				float posX = this.m_arrow_1.posX;
				float posY = this.m_arrow_1.posY;
				this.m_arrow_2.posX = posX;
				// Grows toward larger y, 32 units past the head and then by the current size.
				this.m_arrow_2.posY = posY + 32.0f;
				this.m_arrow_2.sizeHeight = this.m_currentSize;
				this.m_arrow_3.posX = posX;
				this.m_arrow_3.posY = posY + 32.0f + this.m_currentSize;
			}
		}
	}
}
