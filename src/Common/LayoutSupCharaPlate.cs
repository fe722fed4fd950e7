/*
 * Builds and draws one plate for a support user, filling its card, user and friend fields from one
 * of three sources chosen by the constructor argument, then loading a plate layout, configuring
 * its sprites and number displays and attaching it to the parent layout. A non-negative id reads
 * the user through GameDocument, -1 reads the support result table, and -2 reads the user search
 * result table and switches the plate into search mode. Search mode shows a friend count instead
 * of the remaining time. After construction the owner calls update each frame, which refreshes the
 * icon and numbers and recomputes the remaining time, and reads isSelect to learn whether
 * OnTapPlate fired since the previous update.
 */
using UnityEngine;

namespace Common
{
	/// <summary>
	/// 支援か優先ユーザのプレートを描画
	/// </summary>
	public class LayoutSupCharaPlate
	{
		/// <summary>
		/// Card, user and friend data captured once by the constructor; the stat properties further
		/// down query GameDocument again by user id instead of reading these fields.
		/// </summary>
		private int m_cardid;
        private int m_cardAttr;
        private int m_cardType;
        private int m_cardLv;
        private int m_userid;
        private int m_userLv;
        private string m_userName;
		private int m_friendStatus;
        /// <summary>
        /// Start time of the support entry; m_limitDt is this plus m_limitHour hours. Both stay at
        /// the construction time for the -1 and -2 sources, which do not read them.
        /// </summary>
        private System.DateTime m_setDt;
		private System.DateTime m_limitDt;
		private int m_limitHour;
		/// <summary>
		/// True only for the -2 source. It hides the time sprites, shows the friend count, and
		/// makes _calcEnableTime skip its work.
		/// </summary>
		private bool search_check;
		/// <summary>
		/// Friend count and maximum, filled only from the search table; other sources leave them at
		/// 0 and the counter is hidden for them.
		/// </summary>
		private int m_userfri_cnt;
		private int m_userfri_max;

		//選択されているか
		private bool m_isSelect;	

		private LayoutCardIcon		m_charaIcon;
		private WelteNix.GmObjText			m_txtPlayerName;//プレイヤー名
		private WelteNix.GmObjSprite			m_imgFriendLine;//ハートの線
		private WelteNix.GmObjSprite			m_imgQuestTime_Ato;//あと
        private WelteNix.GmObjSprite			m_imgQuestTime_Hour;//時間表示
        private WelteNix.GmObjSprite			m_imgQuestTime_Minute;//分表示
        private WelteNix.GmObjSprite			m_imgFriend_1;//太枠ハート
        private WelteNix.GmObjSprite			m_imgFriend_2;//ピンクハート
        private WelteNix.GmObjSprite 			m_iconFriend_1;//金アイコン
        private WelteNix.GmObjSprite 			m_iconFriend_2;//ピンクアイコン
        private WelteNix.GmObjSprite 			m_imgFP5;//fp5
        private WelteNix.GmObjSprite 			m_imgFP10;//fp10
		private WelteNix.GmObjSprite			m_imgFriendNum;//id:フレンド数表示

        private LayoutNumber			m_numLv;	//レベル数字
        private LayoutNumber			m_timer;	//残り時間数字
		private LayoutNumber_PerMax		m_numfri;	//フレンド数

		private WelteNix.GmObjLayout			m_lyt;

		private int m_no;	//番号


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LayoutSupCharaPlate(int friend_user_id, WelteNix.GmObjLayout lytParent)
		{


			// With no parent the plate keeps a null layout; setTouchEnable, setPos, setPri and
			// setLayer check for that and do nothing.
			if (lytParent == null)
			{
				return;
			}


			/* 初期化 */
			m_isSelect = false;
			search_check = false;
			m_setDt = System.DateTime.Now;
			m_limitDt = System.DateTime.Now;
			// Example: id 1234 with a 6-hour limit set at 10:00 gives m_limitDt of 16:00 the same
			// day.
			if(friend_user_id >= 0)
			{	
				m_cardid = GameDocument.Doc.SupUser_getCardID(friend_user_id);
           		cardid_serial = GameDocument.Doc.SupUser_getCardID_serial(friend_user_id);
				m_cardAttr = GameDocument.Doc.SupUser_getCardAttr(friend_user_id);
        	    m_cardType = 0;
            	m_cardLv = GameDocument.Doc.SupUser_getCardLv(friend_user_id);
	            m_userid = friend_user_id;
	            m_userLv = GameDocument.Doc.SupUser_getLevel(friend_user_id);
	            m_userName = GameDocument.Doc.SupUser_getUserName(friend_user_id);
				m_friendStatus = GameDocument.Doc.SupUser_getState(friend_user_id);
				m_setDt = GameDocument.Doc.SupUser_getSetDt(friend_user_id);
				m_limitHour = GameDocument.Doc.SupUser_getLimitHour(friend_user_id);
				m_limitDt = m_setDt.AddHours(m_limitHour);
			}
			//同盟友達から選択
			if(friend_user_id == -1)
			{
				// Each row overwrites the same fields, so the plate shows the last row of the
				// support result table; an empty or null result leaves the fields at their
				// defaults.
				var sup_data = User.SQLiteModule.UserDB.user_mission_result_support_table.Instance().GetDataAll();
           		if(sup_data != null)
           		{
           		    for (int i = 0; i < sup_data.Length; i++)
           		    {
						var cardAttr = GameDocument.Doc.Card_getAttribute(sup_data[i].CardID);
           		        //支援結果テーブルに登録したフレンドから作成
           		        friend_user_id = sup_data[i].SupportID;

						m_cardid = sup_data[i].CardID;
                        // The support table supplies no serial, so 0 is stored.
                        cardid_serial = 0;
                        m_cardAttr = cardAttr;
                        m_cardType = 0;
                        m_cardLv = sup_data[i].CardLv;
                        m_userid = friend_user_id;
                        m_userLv = sup_data[i].Lv;
                        m_userName = sup_data[i].UserName;
						m_friendStatus = sup_data[i].State;
           		    }
           		}
			}
			// 探す画面から選択
			if(friend_user_id == -2)
			{
				search_check = true;
				// As with the support table, the last row wins.
				var input_data = User.SQLiteModule.UserDB.user_search_result_table.Instance().GetDataAll();

				if(input_data != null)
				{
            	   for (int i = 0; i < input_data.Length; i++)
            	   {
            	       //ユーザー検索からユーザーを作成
            	       var data = User.SQLiteModule.MstDB.mst_card_table.Instance().FindFromPrimaryKey(input_data[i].CardID);
					   // When the master card row is missing, the card fields keep their earlier
					   // values while the user fields below are still taken from the search row.
					   if(data != null)
						{
            	       	    friend_user_id = input_data[i].UserID;

							m_cardid = input_data[i].CardID;
	                        cardid_serial = input_data[i].CardSerial;
            	           m_cardAttr = data.AttrLeader;
            	           m_cardType = data.CardType;
						}
                        m_userid = friend_user_id;
                        m_userLv = input_data[i].Lv;
                        m_userName = input_data[i].UserName;
						m_friendStatus = input_data[i].State;
						m_userfri_cnt = input_data[i].FriendCount;
						m_userfri_max = input_data[i].FriendCntMax;
            	   }
				}
			}

            //レイアウト作成
            WelteNix.GmXMLLayout xmlLoader = new WelteNix.GmXMLLayout();

            m_lyt = xmlLoader.LoadFile( "Layout/Common/LayoutHelpPlate", this ) as WelteNix.GmObjLayout;
            

            // Every later step needs the layout, so on a failed load the plate is left detached
            // and without icon or numbers.
            if( m_lyt == null )
            {
                Debug.LogError( "Layout [Layout/Common/LayoutHelpPlate]が見つかりません");
                return;
            }


            var sp_attr = 		m_lyt.FindObject( "battletype" ) as WelteNix.GmObjSprite;

			if(sp_attr != null)
			{
				// The card attribute value picks the animation frame of the attribute sprite.
				sp_attr.texAnimNo =  m_cardAttr;
			}
			m_charaIcon	 = new LayoutCardIcon(m_lyt);
			m_charaIcon.setCardID(m_cardid);
            m_charaIcon.setCardAttr(m_cardAttr);
			m_charaIcon.setUserLyt(LayoutCardIcon.UseLyt.NumLv);
            m_charaIcon.buildLyt();
            m_charaIcon.posX = 0;
            m_charaIcon.posY = 0;
			m_imgFriendLine = m_lyt.FindObject( "friend_line" ) as WelteNix.GmObjSprite;
			m_imgQuestTime_Ato = m_lyt.FindObject( "quest_time_ato" ) as WelteNix.GmObjSprite;
			m_imgQuestTime_Hour = m_lyt.FindObject( "quest_time_hour" ) as WelteNix.GmObjSprite;
			m_imgQuestTime_Minute = m_lyt.FindObject( "quest_time_minute" ) as WelteNix.GmObjSprite;
            m_txtPlayerName = m_lyt.FindObject( "friend_name" ) as WelteNix.GmObjText;
            m_imgFriend_1 = m_lyt.FindObject( "friend_1" ) as WelteNix.GmObjSprite;
            m_imgFriend_2 = m_lyt.FindObject( "friend_2" ) as WelteNix.GmObjSprite;
            m_iconFriend_1 = m_lyt.FindObject( "friend_icon_1" ) as WelteNix.GmObjSprite;
            m_iconFriend_2 = m_lyt.FindObject( "friend_icon_2" ) as WelteNix.GmObjSprite;
            m_imgFP5 = m_lyt.FindObject( "FP5" ) as WelteNix.GmObjSprite;
            m_imgFP10 = m_lyt.FindObject( "FP10" ) as WelteNix.GmObjSprite;
			m_imgFriendNum = m_lyt.FindObject("friend_num") as WelteNix.GmObjSprite;

			// Status 0 and 1 show the same frame heart, gold icon and FP5 badge, status 2 shows
			// the pink heart, pink icon and FP10 badge, and any other status shows none of them.
			if(search_check == false)
			{
				if(m_friendStatus == 0)
				{
						//通常
					m_imgFriend_1.visible = true;
					m_iconFriend_1.visible = true;
					m_imgFP5.visible = true;
				}
				if(m_friendStatus == 1)
				{
						//フォロー
					m_imgFriend_1.visible = true;
					m_iconFriend_1.visible = true;
					m_imgFP5.visible = true;
				}
				if(m_friendStatus == 2)
				{
						//お気に入り
					m_imgFriend_2.visible = true;
					m_iconFriend_2.visible = true;
					m_imgFP10.visible = true;
				}
			}
			else						//探す画面
			{

				
				// In search mode there is no time limit, so the heart line and all three time
				// sprites are hidden and the friend count sprite is shown instead.
				m_imgFriendLine.visible = false;
				m_imgQuestTime_Ato.visible = false;
				m_imgQuestTime_Hour.visible = false;
				m_imgQuestTime_Minute.visible = false;
				m_iconFriend_2.visible = true;
				m_imgFriendNum.visible = true;
			}
			

			//============================
			//レベル表示を作成
			//============================
			m_numLv = new LayoutNumber();
            m_numLv.type = LayoutNumberBase.NumberType.font_num_002;
            m_numLv.buildLyt( m_lyt , 3);
            // The plate shows the user level right-aligned at (519,18) in black.
            m_numLv.setValue( m_userLv );
            m_numLv.setPos(519,18);
            m_numLv.fontAnchor = LayoutNumberBase.FontAnchor.Right;
            m_numLv.setPri( 50 );
            m_numLv.setcolor( 0.0f , 0.0f , 0.0f );
            m_numLv.OnUpdate();

			//============================
			//残り時間を作成
			//============================
			m_timer = new LayoutNumber();
            // Created without a value; _calcEnableTime sets it on each update.
            m_timer.type = LayoutNumberBase.NumberType.font_num_005;
            m_timer.buildLyt( m_lyt , 2);
            m_timer.setPos(465,83);
            m_timer.setPri( 50 );
            m_timer.fontAnchor = LayoutNumberBase.FontAnchor.Right;
            m_timer.OnUpdate();
			
			
			//============================
			//フレンド数表示
			//============================
			m_numfri = new LayoutNumber_PerMax();
			m_numfri.type = LayoutNumberBase.NumberType.font_num_013;
			m_numfri.buildLyt(m_lyt,11);
			m_numfri.setPos(275,80);
			// Example: a user with 35 friends out of 50 passes (35, 50).
			m_numfri.setValue(m_userfri_cnt , m_userfri_max);
			m_numfri.setScaleXY(1.2f);
			m_numfri.fontAnchor = LayoutNumberBase.FontAnchor.Left;
			m_numfri.OnUpdate();

			//切り替わるやつ
			if(search_check == false)
			{
				m_timer.visible = true;
				m_numfri.visible = false;
			}
			else
			{
				m_numfri.visible = true;
				m_timer.visible = false;
			}

			//============================
			//名前の設定
			//============================
			m_txtPlayerName.SetText(m_userName);
			

			//============================
			//その他セットアップ
			//============================
			{
				//---------------------------------
	            //未使用と判定
	            //---------------------------------
				MyDebug.UNUSED_VARIABLE(m_cardType);
				MyDebug.UNUSED_VARIABLE(m_userLv);
				MyDebug.UNUSED_VARIABLE(m_cardLv);
				MyDebug.UNUSED_VARIABLE(m_userName);
				MyDebug.UNUSED_VARIABLE(m_friendStatus);
				MyDebug.UNUSED_VARIABLE(m_charaIcon);
				MyDebug.UNUSED_VARIABLE(m_cardAttr);
	
				MyDebug.UNUSED_VARIABLE(m_imgQuestTime_Ato);
	            //-----------------------------------
			}
			// The icon's own level display is hidden, though its level value is still set here and
			// on each update.
			m_charaIcon.setVisibleLv(false);
			m_charaIcon.setLv(m_cardLv);
			m_charaIcon.OnUpdate();

			//=========================================
			//親に追加
			//=========================================
			lytParent.AddObject( m_lyt );
			m_lyt.SetLayerChildAll( lytParent.layer );
		
		}

		/// <summary>
		/// 番号をセット
		/// </summary>
		/// <param name="no">No.</param>
		public void setNo(int no)
		{
			// Stores a caller-assigned number; the class itself never reads it.
			m_no = no;
		}
		
		/// <summary>
		/// 番号を取得
		/// </summary>
		public int no
		{
			get
			{
				return m_no;
			}
		}
		
		/// <summary>
		/// カードID
		/// </summary>
		/// <returns>The serial.</returns>
		public int cardid_serial { get; set; }

		/// <summary>
		/// 選択しているか. (のりしろ)
		/// </summary>
		public bool isSelect
        {
            get {
                return m_isSelect;
            }
        }

        /// <summary>
        /// カードID.
        /// </summary>
        public int cardid
        {
            get {
                return m_cardid;
            }
        }

        /// <summary>
        /// カード属性.
        /// </summary>
        public int cardAttr
        {
            get {
                return m_cardAttr;
            }
        }

        /// <summary>
        /// ユーザーID.
        /// </summary>
        public int userid
        {
            get {
                return m_userid;
            }
        }

        /// <summary>
        /// 使徒攻撃力ゲット
        /// </summary>
        public int cardAtk
        {
            get {
                // This and the following stat properties query GameDocument by the stored user id
                // on every read instead of using stored values.
                return GameDocument.Doc.SupUser_getCardAtk(userid);
            }
        }

        /// <summary>
        /// 使徒HPゲット
        /// </summary>
        public int cardHp
        {
            get {
                return GameDocument.Doc.SupUser_getCardHP(userid);
            }
        }

        /// <summary>
        /// 使徒ヒールゲット
        /// </summary>
        public int cardHeal
        {
            get {
                return GameDocument.Doc.SupUser_getCardHeal(userid);
            }
        }

        /// <summary>
        /// 使徒レベル.
        /// </summary>
        public int cardLv
        {
            // Reads the level again from GameDocument, while the icon is drawn from the m_cardLv
            // captured at construction.
            get {
                return GameDocument.Doc.SupUser_getCardLv(userid);
            }
        }

        /// <summary>
        /// 自分のレベル.
        /// </summary>
        public int userLv
        {
            get {
                return GameDocument.Doc.SupUser_getLevel(userid);
            }
        }

        /// <summary>
        /// ログイン日時
        /// </summary>
        public long loginSerialTime
        {
            get {
                // DateTime.ToBinary packs the ticks and Kind into one long, which
                // DateTime.FromBinary can restore.
                return GameDocument.Doc.SupUser_getLoginDt( userid ).ToBinary();
            }
        }

        /// <summary>
        /// アクティブ時間(支援消化時間)
        /// </summary>
        public long activeSerialTime
        {
            get {
                return GameDocument.Doc.SupUser_getActiveDt( userid ).ToBinary();
            }
        }

        /// <summary>
        /// レアリティ取得
        /// </summary>
        public int cardRarity
        {
            get {
                // Looks up the rarity of the stored card id on every read.
                return GameDocument.Doc.Card_getRarity( cardid );
            }
        }

        /// <summary>
        /// カードタイプ取得
        /// </summary>
        /// <value>The type of the card.</value>
        public int cardType
        {
            get {
                return GameDocument.Doc.Card_getType( cardid );
            }
        }

        /// <summary>
        /// 使徒の表示を特定の状態に
        /// </summary>
        public void setUseLyt(LayoutCardIcon.UseLyt uselyt)
        {
            // Guards the case where the constructor returned before creating the icon.
            if (m_charaIcon == null)
            {
                return;
            }
            m_charaIcon.setUserLyt(uselyt);
        }


        /// <summary>
        /// 終了処理
        /// </summary>
        public void finalize()
        {

            // Releases the icon; the plate's own layout stays attached to its parent.
            m_charaIcon.Finish();//キャラアイコンを終了
        }


        /// <summary>
        /// タッチ処理をするかどうかをセットする
        /// </summary>
        public void setTouchEnable(bool flag)
		{
			if (m_lyt == null)
			{
				return;
			}
			m_lyt.touchEnable = flag;
		}


        /// <summary>
        /// 座標をセットする
        /// </summary>
        public void setPos(float x, float y)
		{
			if (m_lyt == null)
			{
				return;
			}
			m_lyt.posX = x;
			m_lyt.posY = y;
		}


		/// <summary>
		/// 描画優先度を設定する
		/// </summary>
		public void setPri( int pri )
		{
			if( m_lyt == null )
			{
				return;
			}

			// Index 0 is the plate background; the order of this array matters because the loop
			// below gives only index 0 the base priority.
			WelteNix.GmObjSprite[] sprites = {
				m_lyt.FindObject( "SupPlate" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "battletype" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "friend_name" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "friend_line" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "quest_time_ato" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "quest_time_hour" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "quest_time_minute" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "friend_1" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "friend_2" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "FP5" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "FP10" ) as WelteNix.GmObjSprite,
				m_lyt.FindObject( "friend_num" ) as WelteNix.GmObjSprite,
			};
				
			for( int i = 0; i < sprites.Length; i++ )
			{
				if( sprites[i] != null )
				{
					// Example: pri 10 gives the background 10 and every other found sprite 11, so
					// they draw over it; objects that are not found, or are not sprites, are
					// skipped.
					if( i == 0 ){
						sprites[i].pri = pri;
					}else{
						sprites[i].pri = pri + 1;
					}
				}
			}
			// The card icon also gets the raised priority so it draws over the background.
			m_charaIcon.setPri( pri + 1 );
		}

        /// <summary>
        /// 描画レイヤーを設定する
        /// </summary>
        public void setLayer( WelteNix.GmObjDraw.LAYER layer )
        {
            if( m_lyt == null )
            {
                return;
            }
            m_lyt.SetLayerChildAll( layer );
        }


        /// <summary>
        /// 選択されたときに呼ばれる
        /// </summary>
        public void OnTapPlate(WelteNix.GmObjButton touchObj)
        {
            // Only raises the flag; the owner learns of the tap by reading isSelect before the
            // next update.
            Debug.Log("Select!! ");
            m_isSelect = true;
        }

        private void _calcEnableTime()
        {
			// Only plates with a time limit show a countdown; search plates skip this.
			if(search_check == false)
			{
 				//計算処理
				System.TimeSpan diff = m_limitDt - User.LayoutUpperInfoEventListener.getNowTime();              
				// Hours is the hour component of the difference. Example: 2 h 15 min left gives 2,
				// shown with the hour sprite at x 465.
				int time = diff.Hours;
				m_imgQuestTime_Hour.visible = true;
				m_imgQuestTime_Minute.visible = false;
				m_timer.setPos(465,83);
			    // (0時間です)
                if (time <= 0)       //時間が0の場合とそうでない場合
                {
					// Under one hour the minutes are shown instead. Example: 45 min left gives 45
					// at x 485, and 7 min left gives 7 / 10 == 0, moving the single digit to x
					// 475.
					time = diff.Minutes;
					m_imgQuestTime_Hour.visible = false;
					m_imgQuestTime_Minute.visible = true;
					m_timer.setPos(485,83);
					if((time / 10) == 0)
					{
						m_timer.setPos(475,83);
					}
                }
				m_timer.setValue(time);
			}
		
		
		}

        /// <summary>
        /// 更新
        /// </summary>
        public void update()
        {
            // Clearing before the refresh keeps a tap visible for one update cycle only.
            m_isSelect = false;   //更新で選択フラグをおり、更新のタイミングで通知する
			m_charaIcon.setLv(m_cardLv);
			m_charaIcon.OnUpdate();
			m_numLv.OnUpdate();
			m_timer.OnUpdate();
            _calcEnableTime();
        }
	}
    
}
