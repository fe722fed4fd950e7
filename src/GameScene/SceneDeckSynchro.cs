/*
 * Screen where one base card is enhanced by consuming up to five material cards. OnInit reads the
 * base card and the material slots from GameDocument.Doc, works out the gold cost and the
 * experience gained, and builds the card image, five slot icons, the number displays and a
 * two-part experience bar. Tapping a slot records its index and moves to the card box to choose a
 * material. Starting the synchro checks gold and material rarity, copies the preview values into
 * nextParam, sends a server request, and on success moves to the effect scene. A tutorial check
 * runs from OnUpdate once each time the scene is entered.
 */
using System;
using UnityEngine;
using Common;
using WelteNix;
using User;

namespace GameScene
{
	class SceneDeckSynchro : Scene, GmInputManager.TouchListener
	{
		/// <summary>
		/// Number of material slots; the rarity check loops over this many, and it matches the five
		/// icons and five serials used elsewhere.
		/// </summary>
		private const int MaxSynchro = 5;

		// カード情報
		DeckLayout.LayoutDeckCard m_card;
		int card_Rarity;		// カードレア度
		/// <summary>
		/// Set from the base card's rarity in OnInit: rarity 1 to 5 map to 0.2, 0.5, 1.0, 2.0 and
		/// 3.0, and any other rarity also gets 3.0.
		/// </summary>
		double rare_hosei;		// 経験値レアリティ補正

		// 数字
		Common.LayoutNumber m_card_co;			// カードのコスト
		Common.LayoutNumber m_card_lv;			// カードのレベル
		Common.LayoutNumber m_card_hp;			// カードのＨＰ
		Common.LayoutNumber m_card_atk;			// カードの攻撃力
		Common.LayoutNumber m_card_heal;		// カードの治癒力

		Common.LayoutNumber m_now_lv;			// 現在のレベル
		Common.LayoutNumber m_next_lv;			// 次のレベル
		Common.LayoutNumber m_max_lv;			// 最大のレベル

		Common.LayoutNumber m_get_exp;			// 取得できるEXP
		Common.LayoutNumber m_coins;			// 使うゴールド


		// 計算で使うパラメータ
		private float now_exp { get; set; }		// 現在の経験値
		private float next_exp { get; set; }	// 必要経験値
		private int cost { get; set; }		// コスト
		private int lv { get; set; }			// 現在のレベル
		private float hp { get; set; }			// ＨＰ
		private float atk { get; set; }		// 攻撃力
		private float heal { get; set; }		// 治癒力
		private int maxLv { get; set; }		// 最大レベル
		private int getExp { get; set; }		// 獲得できるExp
		private int coins { get; set; }		// 使用ゴールド

		/// <summary>
		/// Width the experience bars are scaled against when a bar is full.
		/// </summary>
		private int exp_width_max = 585;		// EXPバーの最大幅
		public int cardid_serial { get; set; }	// 強化したいカードのシリアル


		// 経験値表示用アイコン
		Common.LayoutCardIcon[] m_icon;

		// 経験値バー
		User.BarObject greenBar;				// 経験値バーの緑色のほう
		User.BarObject redBar;					// 経験値バーの赤色のほう


		public SceneDeckSynchro(string name, int groupID) : base(name, groupID)
		{
		}

		/// <summary>
		/// Set true at the end of OnInit so checkTutorial runs; cleared once a tutorial window has
		/// been opened.
		/// </summary>
		bool m_tutorialCheckFirst = false;	// チュートリアルのチェックは Ｆｉｒｓｔｉｍｅだけ

		public override void OnInit()
		{
			base.OnInit();

			// Clears multi-select mode, which OnTapAddButton turns on before it opens the card
			// box.
			SceneDeckCardBox.synchroMultiSelect( false );

			Scene.gAnchorScene = Scene.AnchorScene.DeckSynchro;
			this.layout.touchListener = this;

			int baseCardSerial = GameDocument.Doc.Synchro_getBaseCard_serial();
			cardid_serial = baseCardSerial;
			int cardID = GameDocument.Doc.MyCard_getCardID(cardid_serial);		// カードＩＤ
			int cardAttr = GameDocument.Doc.MyCard_getAttribute(cardid_serial);	// 属性
			string cardName = GameDocument.Doc.MyCard_getCardName(cardid_serial);	// カード名
			int cardRarity = GameDocument.Doc.Card_getRarity(cardID);				// レアリティ
			cost = GameDocument.Doc.MyCard_getCardCost(cardid_serial);				// コスト
			lv = GameDocument.Doc.MyCard_getCardLevel(cardid_serial);				// 今現在のレベル
			hp = GameDocument.Doc.MyCard_getCardHP(cardid_serial);					// ＨＰ
			atk = GameDocument.Doc.MyCard_getCardAtk(cardid_serial);				// 攻撃力
			heal = GameDocument.Doc.MyCard_getCardHeal(cardid_serial);				// 治癒力
			maxLv = GameDocument.Doc.MyCard_getCardMaxLv(cardid_serial);			// 最大レベル
			now_exp = GameDocument.Doc.MyCard_getCardExp(cardid_serial);			// 現在の経験値

			// レアリティ補正
			switch (cardRarity)
			{
				case 1:
					rare_hosei = 0.2;
					break;
				case 2:
					rare_hosei = 0.5;
					break;
				case 3:
					rare_hosei = 1.0;
					break;
				case 4:
					rare_hosei = 2.0;
					break;
				case 5:
					rare_hosei = 3.0;
					break;
				default:
					rare_hosei = 3.0;
					break;
			}

			Debug.Log("OnInit:" + cardRarity + "lv:" + lv + " count:" + GameDocument.Doc.Synchro_getSelectMaterialCount());

			// ゴールド計算
			int synchroCoinTuika = 18;
			// Servers with a version above 18 charge half the gold. Example: rarity 3, level 10,
			// two materials gives 300/2*10*2 = 3000 here and 300*10*2 = 6000 in the other branch.
			if (GmDefine.CURRENT_SERVER_APP_VERSION > synchroCoinTuika)
			{
				Debug.LogError("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa:" + GmDefine.CURRENT_SERVER_APP_VERSION + " : " + GmDefine.RESULT_SERVER_APP_VERSION);
				coins = (cardRarity * 100) / 2 * lv * GameDocument.Doc.Synchro_getSelectMaterialCount();
			}
			else
			{
				Debug.LogError("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx:" + GmDefine.CURRENT_SERVER_APP_VERSION + " : " + GmDefine.RESULT_SERVER_APP_VERSION);
				coins = (cardRarity * 100) * lv * GameDocument.Doc.Synchro_getSelectMaterialCount();
			}

			// Expバー計算
			int need = GameDocument.Doc.MyCard_getCardNeedExp(cardid_serial);
			int nowExp = 0;
			// Subtracts the total experience for reaching the current level, so the bar shows
			// progress within this level only.
			if (lv != 1)	// レベルが１のときはそのまま
			{
				// DeckMainのほうのExp計算と合わせてるため、ここでは桁あふれはしないけど。
				double nowExpf = 20 * Math.Pow((lv - 1) * 100d / 98d, 2.57) * 100000d / Math.Pow(100, 2.57);
				// 小数点第一位で四捨五入する
				int nowExpCalc = (int)(nowExpf * 10);		// 小数点第一位を整数に上げて
				nowExpCalc += 5;							// 四捨五入のため５を足し
				nowExpCalc /= 10;							// 小数点以下を切り捨て
				nowExp = nowExpCalc;
			}
			else
			{
				nowExp = 0;
			}
			now_exp -= nowExp;
			// need is the total experience for the next level, so next_exp becomes the span of
			// experience inside the current level.
			next_exp = need - nowExp;
			// If the formula gives more than the stored experience, the raw stored value is used
			// instead of a negative bar value.
			if (now_exp < 0.0f) now_exp = GameDocument.Doc.MyCard_getCardExp(cardid_serial);
			if (lv == maxLv)
			{
				// At max level both values are 1, so the green bar is drawn full.
				now_exp = 1;
				next_exp = 1;
			}
			

			// カードの生成
			m_card = new DeckLayout.LayoutDeckCard(layout);
			m_card.buildLyt( cardID, cardAttr, DeckLayout.LayoutDeckCard.CardSize.L );
			m_card.setPos(-40, 45);

			// 戻るボタン
			setVisiblePrevButton(true);

			// アイコンの生成
			m_icon = new Common.LayoutCardIcon[5];

			getExp = 0;
			// Slots are read in order 0 to 4. Empty slots are still built as icons, and a card ID
			// of 0 hides the level display; each material's experience is added to getExp.
			for (int i = 0; i < m_icon.Length; ++i)
			{
				m_icon[i] = new Common.LayoutCardIcon(this.layout);

				int cardid_E = GameDocument.Doc.Synchro_getCard_serial(i);
				int cardattr_E = GameDocument.Doc.MyCard_getAttribute(cardid_E);		// 属性
				int cardid_E_ID = GameDocument.Doc.MyCard_getCardID(cardid_E);			// カードＩＤ
				// The base card's attribute is passed in, so the experience a material gives
				// depends on the base card's attribute.
				int cardExp = GameDocument.Doc.MyCard_getMaterialExp(cardid_E, cardAttr);	// 素材カードの取得経験値

				m_icon[i].setCardID(cardid_E_ID);
				m_icon[i].setCardAttr(cardattr_E);
				m_icon[i].setCardSerial(cardid_E);
				m_icon[i].buildLyt();
				if (cardid_E_ID == 0)
				{
					m_icon[i].setVisibleLv(false);
				}
				m_icon[i].posX = 125 + (100 * i);
				m_icon[i].posY = 445;
				m_icon[i].setLongTouchCardSoundNone(true);	// 長押し時の音を殺す

				m_icon[i].setPri(30);
				getExp += cardExp;

				// Runs one update straight away so the icon shows its data before the first frame.
				m_icon[i].OnUpdate();	// 情報取得とか表示の変更とかを行わせるため
			}

			// 経験値が貯まっていないときは、「シンクロの開始」を押せなくする
			if (getExp <= 0)
			{
				GmObjSprite btnMix = this.layout.FindObject("btn_mix") as GmObjSprite;
				if (btnMix != null)
				{
					btnMix.touchEnable = false;		// シンクロの開始を押せなくする
					btnMix.colorR = 0.25f;
					btnMix.colorG = 0.25f;
					btnMix.colorB = 0.25f;
				}
			}

			// レベルがマックスの時は経験値を取得しない
			if ( lv >= maxLv)
			{
				getExp = 0;
			}

			// numbersInit creates the displays and must run before numbersUpdate, which calls
			// OnUpdate on each of them.
			numbersInit();
			numbersUpdate();


			//now_exp :	喰う前のこの子の Exp
			//next_exp :レベルアップに必要なExp


			greenBar = new BarObject();
			greenBar.barbuild(layout, "now_exp_head", "now_exp_main", "now_exp_foot");
			// Green bar: current progress now_exp out of next_exp.
			greenBar.bar_resize(next_exp, now_exp, exp_width_max);

			float redwidth = getExp;
			// The red preview is capped at the experience left in this level. Example: next_exp
			// 100, now_exp 40 and getExp 90 give a red width of 60.
			if ((next_exp - now_exp) < getExp)
			{
				redwidth = next_exp - now_exp;
			}

			redBar = new BarObject();
			// The red bar uses its own sprite names. If they named the green bar's sprites, the
			// red bar would be drawn over the green one.
			redBar.barbuild(layout, "next_exp_head", "next_exp_main", "next_exp_foot");		// ここでbuildする名称を間違えてると、次回の経験値バーの表示テストがお亡くなりになる(てかnowには載ってるから、前回の消去の処理のところに当たるから、見た目には分からない)
			redBar.bar_resize(next_exp, redwidth, exp_width_max);

			// 重ねる
			if (getExp > 0)
			{
				GmObjSprite next_exp_head = this.layout.FindObject("next_exp_head") as GmObjSprite;
				GmObjSprite next_exp_main = this.layout.FindObject("next_exp_main") as GmObjSprite;
				GmObjSprite next_exp_foot = this.layout.FindObject("next_exp_foot") as GmObjSprite;
				GmObjSprite now_exp_foot = this.layout.FindObject("now_exp_foot") as GmObjSprite;
				next_exp_head.posX = now_exp_foot.posX;
				next_exp_main.posX = now_exp_foot.posX + 5;
				next_exp_foot.posX = 30 + next_exp_main.sizeWidth - 6;
			}

			setTitleText(cardName);
			setTitleSize(18);

			m_tutorialCheckFirst = true;
			// In either tutorial phase the add button is dimmed and disabled and the back button
			// is locked. The TutorialWindow flow in checkTutorial drives what happens next.
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.SYNCHRO))
			{
				GmObjUIButton btn_add = layout.FindObject<GmObjUIButton>("btn_add");
				btn_add.touchEnable = false;
				btn_add.alpha = 0.5f;
				setTouchEnablePrevButton(false);
			}

			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4))
			{
				GmObjUIButton btn_add = layout.FindObject<GmObjUIButton>("btn_add");
				btn_add.touchEnable = false;
				btn_add.alpha = 0.5f;
				setTouchEnablePrevButton(false);
			}
		}

		/// <summary>
		/// 追加ボタンタップ
		/// </summary>
		/// <param name="touchObj"></param>
		public void OnTapAddButton(GmObjUIButton touchObj)
		{
			// Turns on multi-select before the card box opens so several materials can be picked
			// there.
			SceneDeckCardBox.synchroMultiSelect(true);
			nextScene = "SCENE_DECK_CARD_BOX";
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			// Runs every frame, but checkTutorial does nothing once m_tutorialCheckFirst is false.
			checkTutorial();
		}


		/// <summary>
		/// 数字 初期化
		/// </summary>
		private void numbersInit()
		{
			// 数字の表示系
			m_card_co = new LayoutNumber();
			m_card_co.type = LayoutNumberBase.NumberType.font_num_009;
			m_card_co.buildLyt(this.layout, 2);
			m_card_co.setPos(615, 61);
			m_card_co.setPri(30);
			m_card_co.setValue( cost );

			m_card_lv = new LayoutNumber();
			m_card_lv.type = LayoutNumberBase.NumberType.font_num_009;
			m_card_lv.buildLyt(this.layout, 2);
			m_card_lv.setPos(615, 111);
			m_card_lv.setPri(30);
			m_card_lv.setValue( lv );

			m_card_hp = new LayoutNumber();
			m_card_hp.type = LayoutNumberBase.NumberType.font_num_009;
			m_card_hp.buildLyt(this.layout, 4);
			m_card_hp.setPos(615, 161);
			m_card_hp.setPri(30);
			m_card_hp.setValue((int)hp);

			m_card_atk = new LayoutNumber();
			m_card_atk.type = LayoutNumberBase.NumberType.font_num_009;
			m_card_atk.buildLyt(this.layout, 4);
			m_card_atk.setPos(615, 211);
			m_card_atk.setPri(30);
			m_card_atk.setValue((int)atk);

			m_card_heal = new LayoutNumber();
			m_card_heal.type = LayoutNumberBase.NumberType.font_num_009;
			m_card_heal.buildLyt(this.layout, 4);
			m_card_heal.setPos(615, 261);
			m_card_heal.setPri(30);
			m_card_heal.setValue((int)heal);



			// 現在のレベル
			m_now_lv = new LayoutNumber();
			m_now_lv.type = LayoutNumberBase.NumberType.font_num_009;
			m_now_lv.buildLyt(this.layout, 2);
			m_now_lv.setPos(82, 318);
			m_now_lv.setPri(30);
			m_now_lv.setValue(lv);

			// 次のレベル
			m_next_lv = new LayoutNumber();
			m_next_lv.type = LayoutNumberBase.NumberType.font_num_009;
			m_next_lv.fontAnchor = LayoutNumberBase.FontAnchor.Left;
			m_next_lv.buildLyt(this.layout, 7);
			m_next_lv.setPos(207, 318);
			m_next_lv.setPri(30);
			// Despite the field name, this shows the experience still needed to level up (next_exp
			// minus now_exp), not a level; at max level it shows 0.
			m_next_lv.setValue((int)(next_exp - now_exp));

			// 最大のレベル
			m_max_lv = new LayoutNumber();
			m_max_lv.type = LayoutNumberBase.NumberType.font_num_009;
			m_max_lv.buildLyt(this.layout, 2);
			m_max_lv.setPos(607, 318);
			m_max_lv.setPri(30);
			m_max_lv.setValue(maxLv);


			// 取得経験値
			m_get_exp = new LayoutNumber();
			m_get_exp.type = LayoutNumberBase.NumberType.font_num_009;
			m_get_exp.buildLyt(this.layout, 8);
			m_get_exp.setPos(319, 423);
			m_get_exp.setPri(30);
			m_get_exp.setValue(getExp);


			// ゴールド
			m_coins = new LayoutNumber();
			m_coins.type = LayoutNumberBase.NumberType.font_num_009;
			m_coins.buildLyt(this.layout, 6);
			m_coins.setPos(595, 425);
			m_coins.setPri(30);
			m_coins.setValue(coins);
		}

		/// <summary>
		/// 数字 更新
		/// </summary>
		private void numbersUpdate()
		{
			m_card_co.OnUpdate();
			m_card_lv.OnUpdate();
			m_card_hp.OnUpdate();
			m_card_atk.OnUpdate();
			m_card_heal.OnUpdate();

			m_now_lv.OnUpdate();
			m_next_lv.OnUpdate();
			m_max_lv.OnUpdate();

			m_get_exp.OnUpdate();
			m_coins.OnUpdate();
		}

		/// <summary>
		/// シンクロデータ セーブ
		/// </summary>
		private void synchrodata_save()
		{
			// Repeats the max-level values from OnInit because getExp, next_exp and now_exp could
			// be changed after setup; the effect scene reads 1/1 with zero gain as max level.
			if (lv >= maxLv)
			{
				//変な値にしておく。演出側で「レベルマックスなんだな」ってことを判断させる
				getExp = 0;
				next_exp = 1;
				now_exp = 1;
			}

			//nextParam[0] = 強化したいカードのレベル;
			//nextParam[1] = ＨＰ
			//nextParam[2] = 攻撃力
			//nextParam[3] = 治癒力
			//nextParam[4] = 得たexp
			//nextParam[5] = ネクスト
			//nextParam[6] = 今
			//nextParam[7] = スキルレベル
			//nextParam[8] = exp

			nextParam[0] = lv;
			nextParam[1] = hp;
			nextParam[2] = atk;
			nextParam[3] = heal;
			nextParam[4] = getExp;
			nextParam[5] = next_exp;
			nextParam[6] = now_exp;
			nextParam[7] = GameDocument.Doc.MyCard_getCard_skillLv(cardid_serial);
			nextParam[8] = GameDocument.Doc.MyCard_getCardExp(cardid_serial);
		}


		void OnTapRarityCheck(GmObjUIButton touchObj)
		{
			// Gold is checked first, so the rarity warning only appears when the player can pay.
			if (GameDocument.Doc.getCoin() < coins)
			{
				PopUpOpen(GmScene.POPUP_TYPE.OK, 2, 340, string.Empty, "ゴールドが不足しています", string.Empty);
			}
			else
			{
				bool isRare = false;		// レア度が３以上（冒険、聖、英雄）あり

				// レア度を順番にチェック
				for (int i = 0; i < SceneDeckSynchro.MaxSynchro; ++i)
				{
					int mySerial = GameDocument.Doc.Synchro_getCard_serial(i);
					int cardID = GameDocument.Doc.MyCard_getCardID(mySerial);
					int cardRarity = GameDocument.Doc.Card_getRarity(cardID);
					if (cardRarity >= 3)
					{
						isRare = true;
						break;
					}
				}

				if (isRare)	// あり
				{
					// Popup number 1 is handled in OnPopupEnded, which starts the synchro only for
					// button number 65536.
					PopUpOpen(GmScene.POPUP_TYPE.YES_NO, 1, 250, string.Empty, "レア度３以上のカードが\n\n含まれています。\n\nよろしいですか？", string.Empty);
				}
				else		// なし
				{
					SynchroStart();
				}
			}
		}

		public override bool OnPopupEnded(int popupNo, GmObjUIButton btn)
		{
			bool ret = base.OnPopupEnded(popupNo, btn);

			// Other popups, such as the gold popup numbered 2, only go through the base handling.
			if (popupNo == 1)
			{
				if (btn.no == 65536)
				{
					Debug.Log("YESが押された");
					SynchroStart();
				}
			}

			return ret;
		}


		/// <summary>
		/// ＷＷＷ結果
		/// </summary>
		/// <param name="wwwNo"></param>
		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);

			switch (wwwNo)
			{
				// Request 0 is the enhance request and request 1 the tutorial advance; both lead
				// to the effect scene.
				case 0:
				case 1:
					// シンクロ演出へ渡すパラメータを設定
					TEST_SynchroEffect.IsDebug_set(false, SynchroResultEffect.SYNCHRO_RESULT.SYNCHRO_RESULT_1);
					// 普通に演出終了したとき用の次のシーンをセットしておく。
					nextScene = "TEST_SYNCHRO_EFFECT";
					break;
			}
		}

		/// <summary>
		/// シンクロ開始
		/// </summary>
		public void SynchroStart()
		{
			Debug.LogWarning("OnTap");

			//	シンクロした時のセーブ
			synchrodata_save();


			// During the synchro tutorial only the tutorial-advance request is sent, and no
			// enhance request with card serials is made.
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.SYNCHRO))
			{
				// TutorialをUserに
				WWWStart("WWW/Tutorial/WWW_NextTutorialUser", 1, false);
				return;
			}

			int baseCard = GameDocument.Doc.Synchro_getBaseCard_serial();
			int mySerial1 = GameDocument.Doc.Synchro_getCard_serial(0);
			int mySerial2 = GameDocument.Doc.Synchro_getCard_serial(1);
			int mySerial3 = GameDocument.Doc.Synchro_getCard_serial(2);
			int mySerial4 = GameDocument.Doc.Synchro_getCard_serial(3);
			int mySerial5 = GameDocument.Doc.Synchro_getCard_serial(4);

			// ＷＷＷ用パラメータ
			wwwParamList.Add(baseCard);
			Debug.LogWarning("baseCard " + baseCard);
			wwwParamList.Add(mySerial1);
			Debug.LogWarning("card 1 " + mySerial1);
			wwwParamList.Add(mySerial2);
			Debug.LogWarning("card 2 " + mySerial2);
			wwwParamList.Add(mySerial3);
			Debug.LogWarning("card 3 " + mySerial3);
			wwwParamList.Add(mySerial4);
			Debug.LogWarning("card 4 " + mySerial4);
			wwwParamList.Add(mySerial5);
			Debug.LogWarning("card 5 " + mySerial5);


			// ＷＷＷ開始！
			WWWStart("WWW/Deck/WWW_CharaEnhance", 0, false);
		}


		public override void OnRelease()
		{
			base.OnRelease();

			// チュートリアル時専用の矢印のお掃除
			Tutorial.TutorialArrow.DeleteAll();

			// 戻るボタンが押されたときは
			if (isBackButtonTouched)
			{
				// Backing out clears the base card and all five slots by setting them to 0. Moving
				// to the card box or the effect scene keeps them, so the selection survives the
				// trip.
				GameDocument.Doc.Synchro_setBaseCard_serial(0);
				GameDocument.Doc.Synchro_setCard_serial(0, 0);
				GameDocument.Doc.Synchro_setCard_serial(1, 0);
				GameDocument.Doc.Synchro_setCard_serial(2, 0);
				GameDocument.Doc.Synchro_setCard_serial(3, 0);
				GameDocument.Doc.Synchro_setCard_serial(4, 0);
			}

			// フッターが押されたとき
			if (isLowerMenuSelected())
			{
				// シンクロのセットを全部なかったことにする
				GameDocument.Doc.Synchro_reset();
			}
		}

		public override void OnPostFadeIn()
		{
			base.OnPostFadeIn();

			// シンクロ素材が未選択のときは矢印を表示する
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.SYNCHRO))
			{
				// In the synchro tutorial the arrow points at the first slot only while no
				// material is selected.
				if (GameDocument.Doc.Synchro_getSelectMaterialCount() == 0)
				{
					Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.BOTTOM, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25, 50, 130, 520);
				}
			}
		}

		public override void OnPreFadeIn()
		{
			base.OnPreFadeIn();
			// Clears any leftover arrow before the scene fades in; OnPostFadeIn may then show a
			// new one.
			Tutorial.TutorialArrow.DeleteAll();
		}

		public override void OnPostFadeOut()
		{
			base.OnPostFadeOut();

			// 強化素材のカードアイコンも不可視にする
			for (int i = 0; i < m_icon.Length; ++i)
			{
				// Icons are finished here, after fade-out, so they stay visible during the
				// transition.
				m_icon[i].Finish();
			}
		}



		#region 「チュートリアル」

		/// <summary>
		/// チュートリアル進行チェック
		/// </summary>
		private void checkTutorial()
		{
			// チュートリアルチェックは一回きり
			if (m_tutorialCheckFirst == false) return;


			#region 「エレメントクエスト装備選択時」

			// ○エレメントクエスト　装備参照＆強化
			// チュートリアル確認
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4))
			{
				Tutorial.TutorialWindow.Instance.Open("TEXT_ID_32");
				Tutorial.TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_32;

				m_tutorialCheckFirst = false;
				return;
			}
			#endregion
			// ○強化(SCENE_DECK_SYNCHRO用)
			// チュートリアル確認
			if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.SYNCHRO) &&
				GameDocument.Doc.Synchro_isSynchroOK() &&
				!Tutorial.TutorialSave.Instance.FlagCheck(Tutorial.TUTORIAL_PHASE.SYNCHRO, 2))
			{
				Tutorial.TutorialSave.Instance.SetFlag(Tutorial.TUTORIAL_PHASE.SYNCHRO, 2, true);

				Tutorial.TutorialWindow.Instance.Open("TEXT_ID_31");
				Tutorial.TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_31;

				m_tutorialCheckFirst = false;
				return;
			}
		}


		/// <summary>
		/// チュートリアルで「OK」をタップしたとき。
		/// </summary>
		/// <param name="textid"></param>
		private void TutorialOnTap_31(string textid)
		{
			// ウィンドウを閉じる
			Tutorial.TutorialWindow.Instance.Close();

			// 矢印表示
			Tutorial.TutorialArrow.Show(Tutorial.TutorialArrow.ARROW_DIR.BOTTOM, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25, 50, 280, 620);
		}

		/// <summary>
		/// チュートリアルで「OK」をタップしたとき。
		/// </summary>
		/// <param name="textid"></param>
		private void TutorialOnTap_32(string textid)
		{

			// ドッグメッセージ
			Tutorial.TutorialWindow.Instance.Open("TEXT_ID_33");
			Tutorial.TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_33;
		}
		/// <summary>
		/// チュートリアルで「OK」をタップしたとき。
		/// </summary>
		/// <param name="textid"></param>
		private void TutorialOnTap_33(string textid)
		{

			// ドッグメッセージ
			Tutorial.TutorialWindow.Instance.Open("TEXT_ID_34");
			Tutorial.TutorialWindow.Instance.TapOKButtonCallback = TutorialOnTap_34;
		}
		/// <summary>
		/// チュートリアルで「OK」をタップしたとき。
		/// </summary>
		/// <param name="textid"></param>
		private void TutorialOnTap_34(string textid)
		{
			// ウィンドウを閉じる
			Tutorial.TutorialWindow.Instance.Close();

			// 共通クエスト置き場へ行く
			nextScene = "SCENE_N_QUEST";
		}



		#endregion


		#region 「タップ・フリック処理」


		public void OnTouchBegan(float x, float y, GmObjDraw touchObj)
		{
		}

		public void OnTouchMoved(float x, float y, GmObjDraw touchObj)
		{
		}

		public void OnTouchEnded(float x, float y, GmObjDraw touchObj)
		{
		}

		public void OnTap(float x, float y, GmObjDraw touchObj)
		{
			// アイコンをタップしたとき
			for (int i = 0; i < m_icon.Length; ++i)
			{
				const float w = 93;
				const float h = 93;
				DeckCardIcon icon = m_icon[i].getDeckCardIcon();
				float px = icon.getIconPosX();
				float py = icon.getIconPosY();
				if (x < px || x > px + w || y < py || y > py + h) continue;

				// シンクロの時はタップできない
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.SYNCHRO))
				{
					// In the synchro tutorial only slot 0 can be tapped, and after flag 2 is set
					// no slot can.
					if (i >= 1 && i <= 4)
					{
						return;
					}

					// カードをセットしたあとは触れないように
					if (Tutorial.TutorialSave.Instance.FlagCheck(Tutorial.TUTORIAL_PHASE.SYNCHRO, 2))
					{
						return;
					}
				}
				// クエスト４のときはタップできない
				if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.QUEST_SELECT_4))
				{
					return;
				}

				// カードボックスに
				GameDocument.Doc.Synchro_setSelectIndex(i);
				nextScene = "SCENE_DECK_CARD_BOX";
				return;
			}
		}

		public void OnLongTouch(float x, float y, GmObjDraw touchObj)
		{
		}

		#endregion
	}
}
