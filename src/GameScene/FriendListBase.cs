/*
 * Shows friends in a scroll view that reuses five plates. Friend user IDs are copied from
 * GameDocument, and each frame the scroll offset picks which IDs the plates show and shifts the
 * plate layout by the remainder. OnUpdate runs a state machine in which _changeState only queues
 * the next state. State 0 drives the list and moves to state 1 when no friends exist; state 1's
 * popup returns to the previous scene.
 */
using UnityEngine;
using System.Collections.Generic;
using User;
using WelteNix;

namespace GameScene
{
	public class FriendListBase : User.Scene
	{
		/// <summary>
		/// Exactly five plates are created in OnInit and reused for every row; OnPostFadeOut
		/// finalizes them.
		/// </summary>
		private List<LayoutFriend.LayoutFriendPlate>	m_friendPlate;
		
		private List<int>	m_friendID;
		
		private int			m_friendCount;
		
		/// <summary>
		/// Set to -1 in OnInit so that the first OnUpdate always counts as a change into state 0.
		/// </summary>
		private int			m_state;
		
		private int			m_stateNext;
		
		/// <summary>
		/// True only during the update on which m_state changed, so state handlers can do one-time
		/// work there.
		/// </summary>
		private bool		m_isfirst;

		// レイアウト
		private GmObjLayoutScroll	Scroll;
		private GmObjLayout			FriendPlateLayout;
		
		/// <summary>
		/// 前回のスクロール位置
		/// </summary>
		private float		m_ScrollPosY;
		
		public bool isFirst
		{
			get
			{
				return m_isfirst;
			}
		}
		
		public int friendCount
		{
			get
			{
				return m_friendCount;
			}
		}
		
		public FriendListBase(string name, int groupID) : base(name, groupID){m_ScrollPosY=0;}
		
		public override void OnPreInit()
		{
			base.OnPreInit();
			Debug.Log("SceneName : "+ name);
			
			Main.SetVisibleLower(true);
			Main.SetVisibleUpper(true);
			
			fadeInListener  = new MenuUIFadeListener();
			fadeOutListener = new DefaultFadeListener();
		}
		/// <summary>
		/// Rebuilds only the ID list and count from GameDocument; the plates and scroll limit are
		/// left as they were.
		/// </summary>
		protected void initUserID()
		{
			m_friendID = new List<int>();
			m_friendCount = GameDocument.Doc.Friend_GetFriendCount();
			for(int i = 0 ; i < m_friendCount ; ++i)
			{
				int uid = GameDocument.Doc.Friend_GetUserID(i);
				m_friendID.Add(uid);
			}
		}
		// Use this for initialization
		public override void OnInit()
		{
			base.OnInit();
			
			m_friendPlate = new List<LayoutFriend.LayoutFriendPlate>();
			
			m_friendID = new List<int>();
			
			setVisiblePrevButton(true);
			
			// 初期化
			Scroll = layout.FindObject("Scroll") as GmObjLayoutScroll;
			FriendPlateLayout = layout.FindObject("FriendPlateLayout") as GmObjLayout;
			
			m_friendCount = GameDocument.Doc.Friend_GetFriendCount();
			for(int i = 0 ; i < m_friendCount ; ++i)
			{
				int uid = GameDocument.Doc.Friend_GetUserID(i);
				m_friendID.Add(uid);
			}
			
			for(int i = 0 ; i < 5 ; ++i)
			{
				LayoutFriend.LayoutFriendPlate p = new LayoutFriend.LayoutFriendPlate(FriendPlateLayout);
				
				p.setPos(70.0f , 65 + (160 * i));
				
				p.userID = 0;
				
				m_friendPlate.Add(p);
			}
			
			Scroll.scrollMaxY = 170 * m_friendCount;
			// Restores the position saved by OnRelease, or 0 on the first run because the
			// constructor sets it to 0.
			Scroll.scrollY = m_ScrollPosY;
			
			m_state = -1;
			m_stateNext = 0;
			
			m_isfirst = false;
			
		}
		
		// Update is called once per frame
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			m_isfirst = false;
			if(m_state != m_stateNext)
			{
				m_state = m_stateNext;
				m_isfirst = true;
			}
			
			switch(m_state)
			{
			case 0: _state_00();break;
			case 1: _state_01();break;
			case 2: _state_02();break;
			case 3: _state_03();break;
			}
		}
		
		protected void _changeState(int stateNext)
		{
			m_stateNext = stateNext;
		}
		
		protected virtual void _state_00 () 
		{
			// リストビュー
			int iScrollY = (int)Scroll.scrollY;
			
			int iOffsetPos = System.Math.Abs(iScrollY);
			

			if(GameDocument.Doc.Friend_GetFriendCount () <= 0)
			{
				_changeState(1);
			}

			for( int i = 0 ; i < m_friendPlate.Count ; ++i)
			{
				int uid = 0;

				// The window starts at the number of whole 160-unit rows scrolled, with the sign
				// dropped by Abs. At scrollY 500, 500/160 is 3, so plates 0-4 show friends 3-7.
				// Slots past the end get user ID 0.
				int idx = i + (int)(iOffsetPos/160);
				if(idx >= 0 && idx < m_friendID.Count)
				{
					uid = m_friendID[idx];
				}

				// カードが押されたかどうか
				if(m_friendPlate[i].isSelect)
				{
					OnTouchCard(m_friendPlate[i]);
				}
				
				// uidからプレート情報を更新する
				m_friendPlate[i].userID = uid;
				
				// プレートの更新
				m_friendPlate[i].OnUpdate();
				
			}
			
			// Moves the plates by the part of a row the window shift doesn't cover. At scrollY
			// 500, 500 % 160 is 20, so posY is -20; the sign of scrollY carries through.
			FriendPlateLayout.posY = -1 * (Scroll.scrollY % 160);
		}
		protected virtual void _state_01(){

			if(m_isfirst)
			{
				// Guarded by m_isfirst so the popup opens once when state 1 begins, not on every
				// frame.
				PopUpOpen(
					GmScene.POPUP_TYPE.OK
					,1
					,400
					,string.Empty
					,"フレンドがいません。\n\n\n\nフレンドを助っ人として\n\n連れて行くことで\n\n戦闘を有利に進めることが\n\nできちゃいます！\n\n\nフレンドをいっぱい\n\n作っちゃおう！"
					,string.Empty
					);
			}
		}
		protected virtual void _state_02(){}
		protected virtual void _state_03(){}

		public override bool OnPopupEnded( int popupNo , GmObjUIButton btn )
		{
			bool result = base.OnPopupEnded( popupNo , btn );
			switch( popupNo )
			{
			case 1:
				prevSceneChange();
				break;
			}
			return result;
		}
		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();

			for(int i = 0 ; i < m_friendPlate.Count ; ++i)
			{
				m_friendPlate[i].finalize();
			}
		}
		
		public override void OnRelease()
		{
			base.OnRelease();
			
			
			//==========================
			// スクロール位置は保持する
			//==========================
			m_ScrollPosY =  Scroll.scrollY;
			Scroll = null;
		}

		protected virtual void OnTouchCard(LayoutFriend.LayoutFriendPlate plate){}
	}
}
