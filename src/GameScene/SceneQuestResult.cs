//
//  SceneQuestResult
//
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using WelteNix;
using User;
using static GameDocument;
using Common;
using Common.Utility;
using DeckLayout;
using User.SQLiteModule;
using UserDB = User.SQLiteModule.UserDB;
using Tutorial;

namespace GameScene
{
	/// <summary>
	/// Runs the quest result screen as a chain of steps held in m_proc. The steps are the
	/// first-clear effect, the exp gauge with level-ups, the dropped cards, then event points and
	/// reward. _proc02 also runs its own substates through m_state and m_stateNext.
	/// </summary>
	internal class SceneQuestResult : Scene , GmInputManager.TouchListener
	{
		/// <summary>
		/// Full pixel width passed to bar_resize, so a bar holding need exp equal to current exp is
		/// drawn at this width.
		/// </summary>
		public const int ExpBarSize = 290;
		private List<LayoutCardIcon> m_cardIcon;
		private LayoutNumber_Digit GetCoin;		//ゲットしたコイン
		private LayoutNumber_Digit GetExp;		//ゲットしたExp
		private LayoutNumber_Digit UserNeedExp;	//今のレベルから次のレベルまでの必要経験値
		private int		m_checkCardIndex;
		
		/// <summary>
		/// m_state stays -1 through the exp phase. OnTap reads a negative value as "level-up may be
		/// closing". _proc01 sets the next state to 0 to start the card substates.
		/// </summary>
		private int		m_state;
		private int		m_stateNext;
		private bool 	m_isfirst;
		
		/// <summary>
		/// _changeProc writes only m_procNext. OnUpdate swaps it into m_proc on the next frame and
		/// raises m_procFirst for exactly that one call.
		/// </summary>
		private Action	m_proc;
		private Action	m_procNext;
		private bool	m_procFirst;
		
		private bool	allFinish;

		//----- ゲット時アニメ用 -----
		private float			m_time;
		private GmObjLayout		m_newgetAnim;
		private GmObjLayout		m_lytFirstClearAnim;
		private bool			m_isAnimEnd;
		private string			m_cardPath;
		private string			m_cardfPath;
		private string			m_url;
		private GmObjSprite		m_card;
		private GmObjSprite		m_cardf;
		//--経験値用
		private int 			afterlv;			//アニメ終了後の経験値レベル
		private int				aftergetExp;		//アニメ終了後の経験値レベルの配列番
		private int				afterneedExp;		//アニメ終了後の必要経験値レベルの配列番
		private int				afterremExp;		//アニメ終了後の残り経験値
		private int 			beforelv;			//アニメ開始時の経験値のレベル
		private int 			beforegetExp;		//アニメ開始時のプレイヤーの経験値のレベルの配列番
		private int 			beforeneedExp;		//アニメ開始時の必要経験値のレベルの配列番
		private int 			beforeEnergy;		//アニメ開始前電力の最大値
		private int 			beforeCost;			//アニメ開始前コストの最大値
		private int				player_exp;			//ゲットしたexp
		private bool			isLvup;				//レベル上がるかフラグ
		private BarObject		expBar;
		//-- カード用
		private CardRarityEffect cardlogo;
		private float			card_time;
		private Common.Utility.GlitterEffect blue;
		private bool 			blue_set;
		//-- レベルアップアニメ用
		private UserLvUpAnim 	m_lvup;
		private bool			m_lvupAnimend;
		private float 			m_frame;
		//--SE用
		private GmObjSound		GaugeUp;
		private GmObjSound		LevelUp;
		private	bool 			isSoundFirst;
		private	bool 			isExpFirst;
		private int				ExpAddRate;
		//アイテムインアニメーション終了フラグ
		private bool			m_iconInEnd;
		//カード入手ジングル
		GmObjSound				m_cardGetJingle;

		public SceneQuestResult( string name, int groupID ) : base(name, groupID)
		{
		}

		public override void OnPreInit()
		{
			base.OnPreInit();

			// The white fade listener replaces the default fade-in for this scene.
			this.fadeInListener = GmMain.GetWhiteFadeListener();
			allFinish = false;

		}
		
		public override void OnInit()
		{
			base.OnInit();

			//--BGM再生処理を追加。
			if (!GmMain.GetSceneManager().currentBgm.isPlay){
				GmMain.GetSceneManager().currentBgm.Play();
				GmMain.GetSceneManager().currentBgm.FadeIn();
			}
			
			
			GmObjLayout lowerLayout = User.Main.getLytLower();
			if( this.layout == null ){
				Debug.LogError("シーンにレイアウトが設定されていない");
				return;
			}
			
			if( lowerLayout == null ){
				Debug.LogError("下レイアウトが存在しない");
				return;
			}
			
			//下レイアウトのタッチをロック
			if( lowerLayout != null ){
				lowerLayout.touchEnable = false;
			}
			
			
			GmXMLLayout xml = new GmXMLLayout();
			
			//画面構成
			GmObjLayout xmllyt = xml.LoadFile("Layout/Common/LayoutQuestResult",this,0) as GmObjLayout;
			if( xmllyt == null ){
				Debug.LogError("レイアウトファイル Layout/Common/LayoutQuestResult ロード失敗");
				return;
			}
			if(xmllyt != null){
			
				layout.AddObject(xmllyt);

				int 		titleID = Doc.BatResult_getTitleID();
				int			no = Doc.BatResult_getMissionNo();
				QuestType 	type = Doc.BatResult_getMissionType();
				
				GmObjText numtext = xmllyt.FindObject("quest_num") as GmObjText;
				GmObjText titletext = xmllyt.FindObject("pque_name") as GmObjText;
				GmObjText msntext = xmllyt.FindObject("cque_name") as GmObjText;
				
				if( numtext == null ){
					Debug.LogError("quenum is NULL");
					return;
				}
				else if(titletext == null){
					Debug.LogError("pquest is NULL");
					return;
				}
				else if(msntext == null){
					Debug.LogError("cquest is NULL");
					return;
				}
				
				numtext.SetText("QUEST‐" + titleID);
				titletext.SetText(Doc.Title_getTitleName(type, titleID));
				msntext.SetText(Doc.Mission_getTitle(type, titleID, no));
				
				// Colour components are scaled from 0-255 to the 0-1 range, for example 248/255 ≈
				// 0.973 for red.
				float colR = (float)248/(float)255;
				float colG = (float)168/(float)255;
				float colB = (float)7/(float)255;
				numtext.colorR = colR;
				numtext.colorG = colG;
				numtext.colorB = colB;
				
				titletext.colorR = colR;
				titletext.colorG = colG;
				titletext.colorB = colB;
				
				msntext.colorR = colR;
				msntext.colorG = colG;
				msntext.colorB = colB;
			}

			//レアリティロゴのアニメーションクラス
			cardlogo = new CardRarityEffect();

			//タッチ可能にし、タッチリスナーを登録
			layout.touchEnable = true;
			layout.touchListener = this;
			
			//ゲットコイン
			GetCoin = new LayoutNumber_Digit();
			GetCoin.type = Common.LayoutNumberBase.NumberType.font_num_009;
			GetCoin.buildLyt(xmllyt,11);
			GetCoin.setPos(480, 190);
			GetCoin.setValue(Doc.BatResult_getCoin());
			
			//ゲットexp
			GetExp = new LayoutNumber_Digit();
			GetExp.type = Common.LayoutNumberBase.NumberType.font_num_009;
			GetExp.buildLyt(xmllyt,11);
			GetExp.setPos(480, 241);
			GetExp.setValue(Doc.BatResult_getExp());
			// player_exp is the pool still to be poured into the gauge. _proc01 drains it step by
			// step, and OnLongTouch empties it at once.
			player_exp = GetExp.value; //クエストとった経験値
			
			// Doc already holds the post-quest level and exp, so those values are saved here. Doc
			// is then rewound to the pre-quest values further down, and the gauge animates back up
			// to these values.
			afterlv = Doc.getLv();
			aftergetExp = Doc.getExp();
			afterneedExp = Doc.getNeedExp();
			afterremExp = Doc.getNeedExp() - Doc.getExp(); //次の経験値まで！
			
			beforelv = 0;
			beforegetExp = 0;
			beforeneedExp = 0;
			int tempRemExp = 0;
			beforeEnergy = 0;
			// nextParam slots 0-5 carry the level, exp, need exp, remaining exp, energy and cost
			// from before the quest. A slot that is not an int keeps the value set just above.
			if(nextParam[0] is int){
				beforelv = (int) nextParam[0];
			}
			if(nextParam[1] is int){
				beforegetExp = (int) nextParam[1];
			}
			if(nextParam[2] is int){
				beforeneedExp = (int) nextParam[2];
			}
			if(nextParam[3] is int){
				tempRemExp = (int) nextParam[3];
			}
			if(nextParam[4] is int){
				beforeEnergy = (int) nextParam[4];
			}
			if(nextParam[5] is int){
				beforeCost = (int) nextParam[5];
			}
			MyDebug.UNUSED_VARIABLE(beforeEnergy);
			// At level 999 or above every exp value is zeroed, so player_exp is 0 and _proc01 goes
			// straight to the card phase.
			if(beforelv >= 999) { //レベル上限越え対策
				beforegetExp = 0;
				tempRemExp = 0;
				beforeneedExp = 0;
				player_exp = 0;
			}
			
			expBar = new BarObject();
			expBar.barbuild(xmllyt,"exp_head","exp_main","exp_foot");
			expBar.bar_resize(beforeneedExp,beforegetExp,ExpBarSize);
			
			UserNeedExp = new LayoutNumber_Digit();
			UserNeedExp.type = Common.LayoutNumberBase.NumberType.font_num_010;
			UserNeedExp.buildLyt(xmllyt,11);
			UserNeedExp.setPos(420, 342);
			UserNeedExp.setValue(tempRemExp);

			// Doc is overwritten with the pre-quest values so the gauge and level shown start from
			// them. _proc01 or OnLongTouch later moves Doc forward again.
			Doc.setLv(beforelv);
			Doc.setExp(beforegetExp);
			Doc.setNeedExp(beforeneedExp);
			UserNeedExp.OnUpdate();
			GetCoin.OnUpdate();
			GetExp.OnUpdate();
			
			
			//ここからカードゲットに関して
			m_state = -1;
			m_stateNext = -1;
			m_isfirst = false;
			m_checkCardIndex = 0;
			
			m_time = 0;
			m_isAnimEnd = false;

			// The new-card animation is loaded once and kept hidden. It is reused for every new
			// card in substate 2.
			m_newgetAnim = xml.LoadFile("Layout/Quest/LayoutNewGetAnim",this,0) as GmObjLayout;

			m_lytFirstClearAnim = null;

			xmllyt.AddObject(m_newgetAnim);
			m_newgetAnim.visible = false;
			
			//カードゲット時にSEを鳴らす
			m_cardGetJingle =  m_newgetAnim.FindObject("card_open") as GmObjSound;
			
			blue_set = false;
			
			//ここからレベルアップに関して
			m_lvupAnimend = false;
			
			// The level-up animation object is created only when the level changed during the
			// quest. _proc01 and OnUpdate check it for null before use.
			if(beforelv != afterlv){
				m_lvup = new UserLvUpAnim();
				m_lvup.buildlyt(xmllyt);
			}
			//ここからSE関連ロード
			GaugeUp = new GmObjSound("A5_03096","Audio/se_menu/A5_03096",null,false,GmObjSound.SOUND_TYPE.SE,false);
			layout.AddObject(GaugeUp);
			
			LevelUp = new GmObjSound("A5_06176","Audio/jingle_btl/LevelUp",null,false,GmObjSound.SOUND_TYPE.SE,false);
			layout.AddObject(LevelUp);
			isSoundFirst = true;
			isExpFirst = true;
			
			ExpAddRate = 0;
			
			//------------------------------
			//カードゲットとレベルアップ時の処理
			m_proc = null;
			m_procNext = null;
			m_procFirst = false;
			
			m_iconInEnd = false;
			m_cardIcon = new List<LayoutCardIcon>();
			
			// _proc00 becomes active on the first OnUpdate, not here.
			_changeProc(_proc00);
			if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_2)) {
				this.layout.touchEnable = false;
			}
		}
		
		/// <summary>
		/// Checks the ten placeholder sprites getcard0 to getcard9 and shows each one only if its
		/// drop slot holds a card ID that exists.
		/// </summary>
		private void _setupCardVisible(){
			
			for(int check=0 ; check<10 ; check++){
				string name = null;
				switch(check){
					case 0: name = "getcard0"; break;
					case 1: name = "getcard1"; break;
					case 2: name = "getcard2"; break;
					case 3: name = "getcard3"; break;
					case 4: name = "getcard4"; break;
					case 5: name = "getcard5"; break;
					case 6: name = "getcard6"; break;
					case 7: name = "getcard7"; break;
					case 8: name = "getcard8"; break;
					case 9: name = "getcard9"; break;		
				}
				GmObjSprite card = layout.FindObject(name) as GmObjSprite;
				
				if(card != null){
					card.visible = false;
					int cardID = Doc.BatResult_getDropCardID(check);
					if(Doc.Card_isExist(cardID) == true){
						card.visible = true;
					}
				}
			}
		}
			
		
		void _changeProc( Action procNext )
		{
			m_procNext = procNext;
		}
		
		/// <summary>
		/// Builds a card icon for the current slot at the position of its placeholder sprite,
		/// starts its fade-in and hides the placeholder. It expects the placeholder to exist for
		/// the index.
		/// </summary>
		private void iconload(){
			
			string name = null;
			switch(m_checkCardIndex){
			case 0: name = "getcard0"; break;
			case 1: name = "getcard1"; break;
			case 2: name = "getcard2"; break;
			case 3: name = "getcard3"; break;
			case 4: name = "getcard4"; break;
			case 5: name = "getcard5"; break;
			case 6: name = "getcard6"; break;
			case 7: name = "getcard7"; break;
			case 8: name = "getcard8"; break;
			case 9: name = "getcard9"; break;		
			}
			GmObjSprite card = layout.FindObject(name) as GmObjSprite;
			int cardID = Doc.BatResult_getDropCardID(m_checkCardIndex);
			int serial = Doc.BatResult_getDropCardSerial(m_checkCardIndex);
			int atr = Doc.Card_getAttribute (cardID);
			LayoutCardIcon icon = new LayoutCardIcon(layout);
				
			Debug.Log("cardSerial : " + serial + " isNew : " + Doc.MyCard_isNew(serial) );
				
			icon.setUserLyt(LayoutCardIcon.UseLyt.New);

			icon.setCardID(cardID);
			icon.setCardAttr(atr);
			icon.setCardSerial(serial);
			icon.buildLyt();
			icon.posX = card.posX;
			icon.posY = card.posY;
			icon.setTouchEnable(false);
			icon.OnUpdate();
			m_cardIcon.Add(icon);
			
			GmMain.gGmMain.StartCoroutine(iconIn(icon));
			
			card.visible = false;
		}

		/// <summary>
		/// Alpha rises by 0.075 per frame and reaches 1.0 on the 14th step (13 × 0.075 = 0.975, 14
		/// × 0.075 = 1.05). Only then is m_iconInEnd set, which substate 3 waits for.
		/// </summary>
		private IEnumerator iconIn(LayoutCardIcon icon){
			float alpha = 0.0f;
			while(true){
				alpha += 0.075f;
				icon.setAlpha(alpha);
				if(alpha >= 1.0f){
					
					break;
				}
				yield return 0;
			}
			m_iconInEnd = true;
		}
		/// <summary>
		/// Replaces the NewCard and NewCardFrame sprites with new ones loaded from this card's
		/// asset paths. The new sprites keep the old layer, priority and position, and stay hidden
		/// until the get animation ends.
		/// </summary>
		private void createcard(){
			Debug.LogWarning("createcard");
			int cardID = Doc.BatResult_getDropCardID(m_checkCardIndex);
			
			m_cardPath = string.Empty;
			m_url = string.Empty;
			m_cardfPath = string.Empty;
			LayoutDeckCard.getCardAssetPath(cardID,out m_cardPath,out m_url,out m_cardfPath);
			
			m_card = m_newgetAnim.FindObject("NewCard") as GmObjSprite;
			m_cardf = m_newgetAnim.FindObject("NewCardFrame") as GmObjSprite;
			
			m_newgetAnim.ReleaseObject(m_card);
			m_newgetAnim.ReleaseObject(m_cardf);
			
			m_card = new GmObjSprite("NewCard",m_cardPath,m_url, 0, m_newgetAnim.layer, m_card.pri, m_card.posX, m_card.posY ,0, 0,GmObjDraw.ANCHOR.MIDDLE_CENTER,1.0f,false,0,0,false,false);
			m_cardf = new GmObjSprite("NewCardFrame",m_cardfPath,null,0,m_newgetAnim.layer, m_cardf.pri ,m_cardf.posX, m_cardf.posY,0,0,GmObjDraw.ANCHOR.MIDDLE_CENTER,1.0f,false,0,0,false,false);

			m_newgetAnim.AddObject(m_card);
			m_newgetAnim.AddObject(m_cardf);
			
			m_card.visible = false;
			m_cardf.visible = false;
			
			cardlogo.Rarity = cardID;
			cardlogo.buildlyt(m_newgetAnim);
			
			//新規カードのバックに入れるエフェクト　ぜんぶ新規。
			if(!blue_set){
				blue = new GlitterEffect(8,false);
				blue.buildlyt(m_newgetAnim,"flash");
				blue_set=true;
			}
		}

		//------------------------------------
		//◆		レベルアップシーケンス	◆
		//------------------------------------
		private void _proc00()
		{
			// Only the first row of the mission result table is read. When it does not carry the
			// title clear flag, the first-clear effect is skipped at once.
			if(m_procFirst)
			{
				bool titleClear = false;
				UserDB.user_mission_result_data[] results = UserDB.user_mission_result_table.Instance().GetDataAll();
				if(results != null && results.Length > 0 && results[0].missionTitleClearFlag == 1){
					titleClear = true;
				}
			    if(titleClear == false){
				    _changeProc(_proc01);
					return;
			    } else {
					GmXMLLayout xml = new GmXMLLayout();
					this.m_lytFirstClearAnim = xml.LoadFile("Layout/Quest/LayoutFirstClearAnim",this,0) as GmObjLayout;
					this.layout.AddObject(this.m_lytFirstClearAnim);

					blue = new GlitterEffect(20,false);
					blue.buildlyt(this.m_lytFirstClearAnim,"B_glit");
					this.m_lytFirstClearAnim.playAnimPlayer("flash");
					m_time = 0f;
			    }
				
			}

			blue.OnUpdate();

			// m_time is advanced in OnUpdate and was reset here, so the first-clear effect runs
			// for 5 seconds before its layout is released.
			if(m_time >= 5.0f)
			{
				this.layout.ReleaseObject(this.m_lytFirstClearAnim);
				this.m_lytFirstClearAnim = null;
				blue = null;
				_changeProc(_proc01);
				
			}
		}
		private void _proc01()
		{
			if(m_procFirst)
			{
				m_time = 0.0f;
			}
			
			if(m_state<0){
				if(isLvup == true){
						
					//レベルアップ処理
					if(m_frame <= 0){
						if( m_lvup != null){
							m_lvup.BLv = beforelv;
							
							m_lvup.BCost = beforeCost;
							m_lvup.BEnergy = beforeEnergy;
							
							m_lvup.ACost = beforeCost;
							m_lvup.AEnergy = beforeEnergy; //現在の値
							int LevelUPVERSION = 18;
							// Newer server versions alternate growth by the new level. An odd new
							// level gives energy +1 and an even one gives cost +2, so from level 4
							// to 5 energy grows. Older versions give energy +1 when the old level
							// is a multiple of 3 and cost +1 otherwise.
							if(GmDefine.CURRENT_SERVER_APP_VERSION > LevelUPVERSION){
								Debug.LogError("BEFORE LEVEL:" + beforelv);
								Debug.LogError("oooooo LevelUPVERSION:" + GmDefine.CURRENT_SERVER_APP_VERSION);
								if( ( (beforelv+1)%2) == 1){
									m_lvup.BEnergy = beforeEnergy;
									m_lvup.AEnergy = beforeEnergy + 1;
									beforeEnergy+=1;
								}else{
									m_lvup.BCost = beforeCost;
									m_lvup.ACost = beforeCost + 2;
									beforeCost+=2;
								}
							}else{
								Debug.LogError("xxxxxx LevelUPVERSION:" + GmDefine.CURRENT_SERVER_APP_VERSION);
								if( ( (beforelv+1-1)%3) == 0){
									m_lvup.BEnergy = beforeEnergy;
									m_lvup.AEnergy = beforeEnergy + 1;
									beforeEnergy+=1;
								}else if( ( (beforelv+1-2)%3) == 0 
								|| ( (beforelv+1)%3) == 0){
									m_lvup.BCost = beforeCost;
									m_lvup.ACost = beforeCost + 1;
									beforeCost+=1;
								}
							}
							m_lvup.LvupAnimStart();
							Debug.Log("LvupAnim Start");
						}				
						m_frame += GmDefine.deltaframe;				
					}
									
					else if(m_lvupAnimend && m_frame > 0){ //フラグがONで描画途中の場合
						// The tap handler sets m_lvupAnimend only while dir reads 2. The level is
						// committed once dir reads 0.
						if(m_lvup.dir == 2){
							m_lvup.LvupAnimEnd();
						}
						if(m_lvup.dir == 0){
							//　アニメ終了関数


							isLvup = false;
							m_lvupAnimend = false;
							m_frame = 0;
							
							beforelv+=1;
							Doc.setLv(beforelv);
							
							int next_need_exp;
							// Need exp for the new level comes from _userLevelList on newer
							// servers, or is (level+1)² × 7 on older ones. For example, new level
							// 5 gives 36 × 7 = 252. The excess exp beyond the old need is carried
							// into the new level.
							if(GmDefine.CURRENT_SERVER_APP_VERSION > 18){
								next_need_exp = GameDocument._userLevelList[beforelv];
							}else{
								next_need_exp = (beforelv+1)*(beforelv+1)*7;   //次のレベルにあげるのに必要な経験値
							}						
							beforegetExp = beforegetExp - beforeneedExp;
							beforeneedExp = next_need_exp;
														
							Doc.setExp(beforegetExp);
							Doc.setNeedExp(beforeneedExp);
							
						}
					}
				} else if(isLvup == false){
					if(player_exp > 0){
						
						
						if(isExpFirst == true){ 
							
							isExpFirst = false;
							
							//ゲットしたexpのゲージが２０分割される
							ExpAddRate = (beforeneedExp - beforegetExp)/20; 
						    //ゲットしたよりもゲージの作る回数？が多かったら結果的に作る回数は1になる
							if( ExpAddRate > player_exp || player_exp < (beforeneedExp-beforegetExp)){
								ExpAddRate = player_exp/20;
							}
							
							if( ExpAddRate < 1){
								ExpAddRate = 1;
							}
						}
						Debug.Log("not isLvup!!!!! need:" + beforeneedExp + " : " + beforegetExp + ":" + ExpAddRate + " : " + player_exp);
						
						// The step is capped by what is left in the pool, so the last frame adds
						// only the remainder.
						if(ExpAddRate > player_exp){ //曲が終わったら今の経験値をくれる
							ExpAddRate = player_exp;
						}
						
						if(isSoundFirst == true){
							isSoundFirst = false;
							GaugeUp.Play();
						}
						
						beforegetExp += ExpAddRate; //上がった経験値を入れるところ
						player_exp -= ExpAddRate; //今のがーじの経験値
						Doc.setExp(beforegetExp);
						expBar.bar_resize(beforeneedExp, beforegetExp,ExpBarSize);
						UserNeedExp.setValue(beforeneedExp - beforegetExp);
						
						Debug.Log("gauge up!!!!!");
						
							
						// Once the gap is closed, the first-time flags are reset so the next level
						// segment recomputes its step and replays the gauge sound.
						if( (beforeneedExp - beforegetExp) <=0){
							isLvup = true;
							m_time = 0f;
							m_frame = 0;
							isExpFirst = true;
							isSoundFirst = true;
							LevelUp.Play();
						}
					}else{
						
						Debug.Log("end Proc01 !!!!!");
						// An empty pool ends the exp phase. State 0 takes effect on the next
						// OnUpdate, which also resets m_time.
						m_stateNext = 0;
						_changeProc(_proc02);
						
						if(m_lvup != null){
							m_lvup.release();						
						}
					}
				}
			}
		}
		
		private void _proc02()
		{
			// The placeholders are shown once, when the card phase begins.
			if(m_procFirst){
				m_time = 0.0f;
				
				_setupCardVisible();
			}
			
			switch(m_state)
			{
			case 0:{
					
					// Substate 0 sends cards already owned straight to 3. New cards pass through 1
					// (a 0.5 second pause) and 2 (the get animation) before reaching 3.
					bool IsNewCard = Doc.BatResult_isDropCardNew(m_checkCardIndex);
					
					//新規じゃないなら、ゲット演出飛ばして終了 0->3
					if(IsNewCard == false){
						m_stateNext = 3;
					}else{
					//アイコンでスタート
						m_stateNext = 1;
					}
			}break;
			case 1:{
				if(m_isfirst){
					m_isAnimEnd = false;
				}
				
				if(m_time >= 0.5f){
					m_stateNext = 2;
				}
			}	break;
			case 2:{
				if(m_isfirst){
					//ゲット演出開始
					createcard();
					m_newgetAnim.visible = true;
					
					m_newgetAnim.playAnimPlayer("newget_flash",OnAnimEnd);
					//カード入手ジングルを鳴らす
					m_cardGetJingle.Play();

					card_time = 0;
				}
				
				//ゲット演出中
				if( m_isAnimEnd == true){
					
					//レアリティの分ゲットしたのち終了
					if(card_time == 0){
						m_newgetAnim.visible = true;						
						card_time = m_time;						
					}
					cardlogo.RarityAnimPlay();
					m_card.visible = true;
					m_cardf.visible = true;		
					
					if(m_time >= (card_time + 5.0f)){
						m_newgetAnim.visible = false;
						m_stateNext = 3;
					}
				}	
				
				//青色ゲットロゴ（ホログラム）
				if(blue_set)
				{
					blue.OnUpdate();
				}
				
			}break;
			case 3:{
				if(m_isfirst){
					// An empty slot leaves m_iconInEnd true so the index advances on the same
					// frame. A real card waits for the iconIn coroutine.
					m_iconInEnd = true;
					int cardID = Doc.BatResult_getDropCardID(m_checkCardIndex);
					if( Doc.Card_isExist(cardID) == true){
						m_iconInEnd = false;
						iconload();
					}
				}
				
				if(m_iconInEnd){
					m_checkCardIndex++;
					
					// After all ten slots have been checked, substate 4 is reached.
					if(m_checkCardIndex >= 10){
						if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_2)) {
						//
						// チュートリアル
						// 素材カード獲得後、表示を変える。
						//
							User.Main.GetLytMain().touchEnable = false;
						}
						m_stateNext = 4;
					}
					else{
						m_stateNext = 0;
					}
				}
			}break;
			case 4:{
				
				if(m_isfirst){
					if (TutorialSave.Instance.isTutorial(TUTORIAL_PHASE.QUEST_SELECT_2)) {
						TutorialWindow.Instance.Open("TEXT_ID_13");
						TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_13;
					}
				
					int titleID = Doc.BatResult_getTitleID();
					QuestType type = Doc.BatResult_getMissionType();
					
					// Event titles continue to the event point popup. Otherwise allFinish is set,
					// which OnTap in substate 4 needs before leaving the scene.
					if(Doc.Title_isEvent(type,titleID) > 0){
						_changeProc(_proc03);
					}else{
						allFinish = true;
					}
				}
			}break;
			}			
		}
		
		//イベントポイント獲得
		private void _proc03()
		{
			if(m_procFirst){
				
				int pt = Doc.BatResult_getEventPoint();
				
				// With no event points earned, the popup and the reward step are both skipped.
				if(pt == 0){
					allFinish = true;
					return;
				}
				
				int allpoint = Doc.getEventPoint();
				
				PopUpOpen(POPUP_TYPE.OK,2,340,
					"△▲蓄積電力、上昇▲△",
					"\n\n\n【＋" + pt + "万ｋｗ】\n\n\n\n◆現在の蓄積電力◆\n\n【$red$" + allpoint + "$white$万ｋｗ】",
					"");
				
			}
		}

		//ポップアップクローズAPI
		public override bool OnPopupEnded( int popupNo, GmObjUIButton btn ) {
			bool endFlag = base.OnPopupEnded(popupNo , btn);
			
			// Only the OK button of popup 2, the event point popup, moves on to the reward step.
			if( popupNo == 2 ){
			if( btn.no == (int)GmScene.POPUP_BTNNO.OK){
					_changeProc(_proc04);
					
			}}
			
			return endFlag;
		}
	
		//イベント報酬獲得
		private void _proc04(){
			if(m_procFirst){
				
				string eventreward = Doc.BatResult_getEventReward();	
				
				//次のシーンタイトルが空の場合と、固定の「テキストが登録されていません」の場合ポップアップは表示しない
				string tempstr = PlayerPrefs.GetString("eventReward", "テキストが登録されていません");
				
				// The last reward text shown is kept in PlayerPrefs, so the same text is not shown
				// again. An empty text is also skipped.
				if( eventreward.Equals(string.Empty) || eventreward.Equals(tempstr) ){
					allFinish = true;
					return;
				}
			
				//ＯＫポップアップを表示　改行で最大の高さ400まで伸ばしてください
				PopUpOpen(POPUP_TYPE.OK,3,340,"",eventreward,"");
				
					//今表示したMISSION_TITLEの内容をPlayerPrefsに保存しておく
					PlayerPrefs.SetString("eventReward", eventreward);
					PlayerPrefs.Save();
					
					allFinish = true;
			}
			
		}

		// チュートリアル
		private void TutorialOnTap_13(string textid) {
			TutorialWindow.Instance.Close();
			this.nextScene = "SCENE_N_QUEST";
		}

		/// <summary>
		/// A substate change is applied before a proc change, and only the substate change resets
		/// m_time. Both m_isfirst and m_procFirst stay true for just the one frame after their
		/// change.
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			//フラグ初期化
			m_isfirst = false;
			
			//ステート更新があったらtime初期化
			if(m_state != m_stateNext){
				m_time = 0.0f;
				m_state = m_stateNext;
				m_isfirst = true;
			}
			
			m_procFirst = false;

			//プロシージャ更新があったらプロシージャ変更初回フラグ立てる
			if(m_proc != m_procNext){
				m_proc = m_procNext;
				m_procFirst = true;
			}
			
			if(m_proc != null){
				m_proc();
			}

			//レベルアップの更新
			if(m_lvup != null){
				m_lvup.update();
			}
			
			
			UserNeedExp.OnUpdate();
			GetCoin.OnUpdate();
			GetExp.OnUpdate();
			
			m_time += Time.deltaTime;
			
			for(int s=0;s < m_cardIcon.Count;s++){
				m_cardIcon[s].OnUpdate();
			}
			// Touch on the lower layout is forced off on every frame while this scene runs.
			User.Main.getLytLower().touchEnable = false;
		}
		
		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();

			// The card icons are finished only after the fade-out has completed.
			for(int s=0;s<m_cardIcon.Count;s++){
				m_cardIcon[s].Finish();
			}
		}

		
		
		//ゲットした瞬間のアニメーションの再生が終わったらフラグ立てる
		public void OnAnimEnd(string name){
			m_isAnimEnd = true;
		}
		
		public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
		{
		}
		
		public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
		{
		}
		
		public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
		{
			
		}
		
		/// <summary>
		/// A tap has three uses: it requests the close of the level-up animation, skips the card
		/// display once its animation has ended, and leaves the scene from substate 4 when
		/// allFinish is set.
		/// </summary>
		public void OnTap(float x, float y, GmObjDraw touchObj)
		{
			if(m_state < 0){
				if(m_lvup != null){
					if(m_lvupAnimend == false && m_lvup.dir == 2){
						m_lvupAnimend = true;
						Debug.Log("m_lvup.close!!!");
					}
				}
			}
			
			if(m_state == 2 ){
				if(m_isAnimEnd){ //ゲット演出が終わっていたら開始直後にタッチした時面倒なことに
					m_time += 5;
					//レアカードロゴは消す
					cardlogo.Stop();
				}
			}
			if (m_state == 4 ){
				if (allFinish ){
					// The friend status picks the next scene. Statuses 1 and 2 are passed on in
					// nextParam[0], and any other value leaves the scene unchanged.
					switch( Doc.BatResult_SupUser_getFriendStatus() ){
					case 0: nextScene = "SCENE_FRIEND_REQUEST" ; break;
					case 1: nextScene = "SCENE_GET_FRIEND_POINT" ; nextParam[0] = 1; break;
					case 2: nextScene = "SCENE_GET_FRIEND_POINT" ; nextParam[0] = 2; break;
					default: break;			
					}
				}
			}

		}
		
		public void OnLongTouch(float x, float y, GmObjDraw touchObj)
		{
			// A long touch skips the rest of the gauge. It stops both sounds, jumps the bar and
			// Doc to the post-quest values, and empties the pool so _proc01 ends on its next
			// no-level-up call.
			if(player_exp > 0){
				
				if(GaugeUp.isPlay){
					GaugeUp.Stop();
				}
				
				if(LevelUp.isPlay){
					LevelUp.Stop();
				}
				
				expBar.bar_resize(afterneedExp,aftergetExp,ExpBarSize);
				Doc.setLv(afterlv);
				Doc.setExp(aftergetExp);
				Doc.setNeedExp(afterneedExp);
				UserNeedExp.setValue(afterremExp);
				player_exp = 0;
			}
		}
	}
}
