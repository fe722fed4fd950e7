/*
 * Shows a popup that lists the cards a mission can drop, with up to five icons that the popup
 * slides in from the right edge and later slides back out. The constructor checks once whether an
 * event buff applies, and that flag picks the event or normal layout in initialize and adds event
 * text and boosted icons in open. initialize must run before open because open uses the loaded
 * layout and the empty-list text. While the popup is open the lower screen's touch is disabled.
 * When it closes, the listener receives the Yes or No choice, or Nonce if none was tapped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
	public class MissionDropCardListPopup 
	{
		public enum TouchType
		{
			Nonce = 0,
			Yes,
			No,
		}
		public interface EventListener
		{
			void OnTapYes();
			void OnTapNo();
			void OnCloseEnd(TouchType type);
		}


		private WelteNix.GmObjLayout m_lyt;
		private WelteNix.GmObjLayout m_lytParent;
		private List<LayoutCardIcon> m_icon;

		private int m_titleID;
		private int m_missionNo;
		private EventListener m_listener;
		private QuestType m_missionType;
		private List<int> m_cardid;

		private WelteNix.Interpolation m_popupMover;


		/// <summary>
		/// Stays Nonce unless OnTapYes or OnTapNo ran before the close slide ends.
		/// </summary>
		private TouchType m_touchType;

		//ドロップカードが何もないテキスト
		private WelteNix.GmObjText nothingDropCardText;

		//イベントクエストかのフラグ
		private bool isExistQuest;

		public MissionDropCardListPopup (WelteNix.GmObjLayout lytParent)
		{
			m_lytParent = lytParent;
			m_lyt = null;
			m_icon = new List<LayoutCardIcon>();


			m_titleID = 0;
			m_missionNo = 0;
			m_missionType = QuestType.Normal;
			m_listener = null;

			m_cardid = new List<int>();

			m_popupMover = new WelteNix.Interpolation();

			m_touchType = TouchType.Nonce;

			isExistQuest = GameDocument.Doc.Buff_isExistCheck();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void initialize(EventListener listener = null)
		{
			m_missionType = GameDocument.Doc.BatData_getQuestType();

			//レイアウト作成
            WelteNix.GmXMLLayout xmlLoader = new WelteNix.GmXMLLayout();
			if(isExistQuest)
			{
				m_lyt = xmlLoader.LoadFile("Layout/Quest/LayoutEventDropCardListPopup", this) as WelteNix.GmObjLayout;
			}
			else
			{
            	m_lyt = xmlLoader.LoadFile("Layout/Quest/LayoutDropCardListPopup", this) as WelteNix.GmObjLayout;
			}
			m_listener = listener;

			m_lytParent.AddObject(m_lyt);

			// Starts one screen width to the right, off screen, until _open slides it to 0.
			m_lyt.posX = WelteNix.GmDefine.SCR_W;
			
			nothingDropCardText = m_lyt.FindObject<WelteNix.GmObjText>("nothingDropCardText");
		}
		
		/// <summary>
		/// 開く
		/// </summary>
		public void open(int TitleID, int MissionNo,QuestType missionType)
		{
			// Blocks touches on the lower layout until close re-enables them.
			User.Main.getLytLower().touchEnable = false;
			
			m_titleID = TitleID;
			m_missionNo = MissionNo;
			if ( m_lyt != null )
			{
				int titleID = m_titleID;
				int missionNo = m_missionNo;
				WelteNix.GmObjText quest_num = m_lyt.FindObject( "quest_num" ) as WelteNix.GmObjText;
                WelteNix.GmObjText pque_name = m_lyt.FindObject( "pque_name" ) as WelteNix.GmObjText;
                WelteNix.GmObjText cque_name = m_lyt.FindObject( "cque_name" ) as WelteNix.GmObjText;

				quest_num.SetText( "QUEST-" + titleID );
				pque_name.SetText( GameDocument.Doc.Title_getTitleName( m_missionType , titleID) );
				cque_name.SetText( GameDocument.Doc.Mission_getTitle( m_missionType , titleID , missionNo ) );

				//文字色の指定
				float colorR = 248.0f/255.0f;
				// Channels are 0 to 1, so 248/255 is about 0.97.
				float colorG = 168.0f/255.0f;
				float colorB = 7.0f/255.0f;
				quest_num.colorR = colorR;
				quest_num.colorG = colorG;
				quest_num.colorB = colorB;
				pque_name.colorR = colorR;
				pque_name.colorG = colorG;
				pque_name.colorB = colorB;
				cque_name.colorR = colorR;	
				cque_name.colorG = colorG;
				cque_name.colorB = colorB;
					
			}
			

			// The drop lookup uses the missionType argument, while the quest names above use the
			// quest type read in initialize.
			m_cardid = User.SQLiteModule.MstDB.mst_mission_drop_table.Instance().getDropCardID(m_titleID,m_missionNo,missionType);
			nothingDropCardText.visible = false;
			if(m_cardid.Count <= 0)
			{
				
				string nothingDropCard = "シミュレーション使徒からの\nドロップカードはありません";
				if(m_cardid.Count <= 0)
				{
					nothingDropCard = "シミュレーション使徒・使徒からの\nドロップカードはありません";
				}
				nothingDropCardText.SetText(nothingDropCard);
				nothingDropCardText.visible = true;
				// With no drops the text is shown and no icons are created.
				m_cardid.Clear();
				
			}
			
			//イベントクエストの場合は表示する
			if(isExistQuest)
			{
				WelteNix.GmObjText eventText = m_lyt.FindObject("EventText") as WelteNix.GmObjText;
				WelteNix.GmObjText eventText2 = m_lyt.FindObject("EventText2") as WelteNix.GmObjText;
				
				eventText.SetText("★このクエストでは「シンジ」「レイ」の");
				eventText2.SetText("ステータスが倍増！★");
				
				//色情報
				eventText.colorR = 255.0f/255.0f;
				eventText.colorG = 255.0f/255.0f;
				eventText.colorB =   0.0f/255.0f;
				eventText2.colorR = 255.0f/255.0f;
				eventText2.colorG = 255.0f/255.0f;
				eventText2.colorB =   0.0f/255.0f;
			}
			for( int i = 0; i < m_cardid.Count; i++ )
			{
				string name = null;
				// The slots named get_card0 to get_card4 give positions for the first five drop
				// cards.
				switch( i )
				{
				case 0:
					name = "get_card0";
					break;
				case 1:
					name = "get_card1";
					break;
				case 2:
					name = "get_card2";
					break;
				case 3:
					name = "get_card3";
					break;
				case 4:
					name = "get_card4";
					break;
				}
					
				WelteNix.GmObjSprite pos = m_lyt.FindObject(name) as WelteNix.GmObjSprite;
				int cardID = m_cardid[i];
				int cardAttr = GameDocument.Doc.Card_getAttribute(cardID);
				
				LayoutCardIcon icon = new LayoutCardIcon( m_lyt );
				icon.setCardID( cardID );
				icon.setCardAttr( cardAttr );
				if(isExistQuest)
				{
					icon.setUserLyt(LayoutCardIcon.UseLyt.Buff);
				}
				icon.buildLyt(  );
				// Each icon is placed 50 units left of and above its slot sprite's position.
				icon.posX = (pos.posX - 50);
				icon.posY = (pos.posY - 50);
				icon.setPri( 30 );
				if(isExistQuest)
				{
					// In event quests each icon shows the card's buff multiplier.
					icon.setPowerUP(GameDocument.Doc.Buff_isMagnification(cardID));
				}

				m_icon.Add(icon);

			}
			
			
			// 開くアニメーション
			// 移動
			GmMain.gGmMain.StartCoroutine (_open ());
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void finalize()
		{
			// _close also finishes and clears the icons, so after a close this loop finds an empty
			// list.
			if( m_icon != null )
			{
				for( int i = 0; i < m_icon.Count; i++ )
				{
					m_icon[i].Finish();
				}
				m_icon.Clear();
			}
		}
		/// <summary>
		/// 閉じる
		/// </summary>
		public void close()
		{
			GmMain.gGmMain.StartCoroutine (_close ());
			// Touch is re-enabled when the slide begins, not when it ends.
			User.Main.getLytLower().touchEnable = true;
		}
		IEnumerator _open()
		{
			// Slides from screen width to 0 over 0.1 with square easing driven by frame time.
			m_popupMover.init( 0, 0.1f,
				WelteNix.GmDefine.SCR_W , 0f ,
				WelteNix.Interpolation.MOVE_TYPE.SQR ,
				WelteNix.GmObjAnimDefault.CalcType.DeltaTime);
			
			m_popupMover.start();
			while (true)
			{
				// The position is applied before the end check, so the final value of 0 is set on
				// the last frame.
				m_lyt.posX = (float)m_popupMover.value;
				if( m_popupMover.isEnd() )
				{
					break;
				}
				m_popupMover.update();
				yield return 0;
			}
			yield break;
		}
		
		
		/// <summary>
		/// 更新
		/// </summary>
		public void update()
		{
			//カードのアニメーション描画
			if( m_icon == null )
			{
				return;
			}
			for( int i = 0; i < m_icon.Count; i++ )
			{
				m_icon[ i ].OnUpdate();
			}
		}
		IEnumerator _close()
		{
			// 右へ抜けていく演出
			// 移動
			m_popupMover.init( 0, 0.1f,
							   0f , WelteNix.GmDefine.SCR_W ,
				WelteNix.Interpolation.MOVE_TYPE.SQR ,
				WelteNix.GmObjAnimDefault.CalcType.DeltaTime);
			
			m_popupMover.start();
			while (true)
			{
				m_lyt.posX = (float)m_popupMover.value;
				if( m_popupMover.isEnd() )
				{
					break;
				}
				m_popupMover.update();
				yield return 0;
			}

			if( m_icon != null )
			{
				for( int i = 0; i < m_icon.Count; i++ )
				{
					m_icon[i].Finish();
				}
				m_icon.Clear();
			}



			// The listener learns that the slide has finished, and which choice was made, only
			// after the icons are released.
			if( m_listener != null )
			{
				m_listener.OnCloseEnd(m_touchType);
			}
			yield break;
			
		}
		/// <summary>
		/// Records the choice first so OnCloseEnd can report it after the close slide.
		/// </summary>
		private void OnTapYes( WelteNix.GmObjUIButton touchObj )
		{
			m_touchType = TouchType.Yes;
			if( m_listener != null )
			{
				m_listener.OnTapYes();
			}
		}
		private void OnTapNo( WelteNix.GmObjUIButton touchObj )
		{
			m_touchType = TouchType.No;
			if( m_listener != null )
			{
				m_listener.OnTapNo();
			}
		}


	}
}
