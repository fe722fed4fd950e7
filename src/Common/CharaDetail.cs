/*
 * Shows a pop-up detail panel for one card inside a parent layout and reports which of its buttons
 * was pressed. Show loads the panel, builds the card image and five number displays from the
 * public stat properties, then sets which buttons and texts are visible from favUse, the user id
 * and the user type, so all of these must be set before Show. Opening and closing run as
 * coroutines on GmMain.gGmMain; the close coroutine slides the sprites out and then calls Release,
 * which drops the panel so Show can load it again. OnTouch turns the pressed button into a TouchID
 * for the callback given to setCallback, and OnUpdate must be called each frame to refresh the
 * number displays.
 */
using System;
using System.Collections;
using WelteNix;
using UnityEngine;

namespace Common
{
  public class CharaDetail
  {
    /// <summary>
    /// Reported to the callback; OnTouch maps button numbers 1 to 6 onto these values in
    /// declaration order.
    /// </summary>
    public enum TouchID
    {
      Select,
      ShowInfomation,
      BackTo,
      Fav,
      Remove,
      RemoveFriend
    }

    /// <summary>
    /// Chooses which document lookups and which button arrangement Show uses when it is given a
    /// non-zero user id.
    /// </summary>
    public enum UserType
    {
      SupUser,
      Friend,
    }

    /// <summary>
    /// The stat properties are read once, when Show builds the number displays, so changing them
    /// later does not update an open panel. serial also keys the favourite check, the card name,
    /// the sale price and the deck-use checks.
    /// </summary>
    public int serial { get; set; }
    public int level  { get; set; }
    public int cost   { get; set; }
    public int hp     { get; set; }
    public int atk    { get; set; }
    public int lic    { get; set; }
    /// <summary>
    /// When true, Show hides the select button and shows the fav button, or the remove button
    /// instead if the card is already a favourite.
    /// </summary>
    public bool favUse { get; set; }

    /// <summary>
    /// The loaded panel; non-null means the panel is open, which is what isOpenOK and isShow report
    /// and why Show refuses to load a second one.
    /// </summary>
    private WelteNix.GmObjLayout m_lyt;
    private LayoutNumber m_numCo;
    private LayoutNumber m_numlv;
    private LayoutNumber m_numhp;
    private LayoutNumber m_atk;
    private LayoutNumber m_lic;
    private DeckLayout.LayoutDeckCard m_card;
    private WelteNix.GmObjLayout m_parent;
    private TouchID m_touchId;
    private Action<TouchID> m_onTouchCallback;
    /// <summary>
    /// -1 means no deck index was set, and selectDisable then uses the serial-only PlayerDeck_isUse
    /// overload.
    /// </summary>
    private int m_deckindex;
    private UserType m_userType;

    public CharaDetail( WelteNix.GmObjLayout layout ) {
      // With a null layout every field keeps its default and m_parent stays null, so Show and
      // Release do nothing.
      if (layout == null) return;

      m_parent          = layout;
      m_onTouchCallback = null;
      level             = 0;
      cost              = 0;
      hp                = 0;
      atk               = 0;
      lic               = 0;
      serial            = 0;
      favUse            = false;
      m_deckindex = -1;
      m_userType = UserType.SupUser;
    }
    
    public void setPos( float x, float y ) {
      if (m_lyt == null) return;

      m_lyt.posX = x;
      m_lyt.posY = y;
    }
    
    public void setDeckIndex( int deckindex ) {
      m_deckindex = deckindex;
    }
    
    public bool isOpenOK(){
      if( m_lyt != null ){ 
        Debug.LogWarning("CharaDetail 開けません");
        return false;
      }
      return true;
    }

    public bool isShow(){
      if( m_lyt == null ){ 
        return false;
      }
      return true;
    }

    public void setUserType(UserType type) {
      m_userType = type;
    }

    public void setLayer( GmObjDraw.LAYER layer ) {
      if (m_lyt == null) return;
      m_lyt.SetLayerChildAll(layer);
    }

    /// <summary>
    /// Needs a parent and no open panel; a call while the panel is open returns without doing
    /// anything. cardid and attribute pick the card image, and userid 0 takes the branch that looks
    /// up the name and price by serial.
    /// </summary>
    public void Show( int cardid, int attribute, int userid ) {
      if (m_parent == null) return;
      if (m_lyt != null) return;
      
      GmXMLLayout lytLoad = new GmXMLLayout();
      m_lyt     = lytLoad.LoadFile( "Layout/Common/LayoutHelpDetail", this as object ) as GmObjLayout;
      
      if (m_lyt != null) {
        m_parent.AddObject(m_lyt);

        m_card    = new DeckLayout.LayoutDeckCard( m_lyt );
        m_card.buildLyt( cardid, attribute, DeckLayout.LayoutDeckCard.CardSize.M );
        // The card image is placed at (65, 125); the five number displays below share x = 535 and
        // step down from y = 125 to y = 310.
        m_card.setPos( 65.0f, 125.0f );
        m_card.setPri( 25 );

        m_lyt.visible    = true;
        //コスト
        m_numCo = new LayoutNumber();
        m_numCo.type = LayoutNumberBase.NumberType.font_num_010;
        m_numCo.buildLyt( m_lyt, 2 );
        m_numCo.setPos( 535, 125 );
        m_numCo.setPri( 30 );
        m_numCo.setValue( cost );

        //レベル
        m_numlv = new LayoutNumber();
        m_numlv.type = LayoutNumberBase.NumberType.font_num_010;
        m_numlv.buildLyt(m_lyt,2);
        m_numlv.setPos(535,172);
        m_numlv.setPri(30);
        m_numlv.setValue(level);

        m_numhp = new LayoutNumber();
        m_numhp.type = LayoutNumberBase.NumberType.font_num_010;
        m_numhp.buildLyt( m_lyt, 4 );
        m_numhp.setPos( 535, 218 );
        m_numhp.setPri( 30 );
        m_numhp.setValue( hp );

				m_atk = new LayoutNumber();
				m_atk.type = LayoutNumberBase.NumberType.font_num_010;
				m_atk.buildLyt( m_lyt, 4 );
				m_atk.setPos( 535, 265 );
				m_atk.setPri( 30 );
				m_atk.setValue( atk );

				m_lic = new LayoutNumber();
				m_lic.type = LayoutNumberBase.NumberType.font_num_010;
				m_lic.buildLyt( m_lyt, 4 );
				m_lic.setPos( 535, 310 );
				m_lic.setPri( 30 );
				m_lic.setValue( lic );
				
				GmObjUIButton select = m_lyt.FindObject("select") as GmObjUIButton;
				if (favUse) {
					if (select != null) {
						select.visible = false;
					}
					GmObjUIButton fav = m_lyt.FindObject("fav") as GmObjUIButton;
					if (fav != null) {
						fav.visible = true;
					}

					GmObjUIButton remove = m_lyt.FindObject("remove") as GmObjUIButton;
					// An already-favourite card swaps the fav button for the remove button.
					if (GameDocument.Doc.MyCard_isFav(serial)) {
						fav.visible = false;
						remove.visible = true;
					}
				}

				// 特技情報を表示
				GmObjSprite objLskill = m_lyt.FindObject("lskill") as GmObjSprite;
				GmObjSprite objSskill = m_lyt.FindObject("sskill") as GmObjSprite;
				int ssid = GameDocument.Doc.Card_getSSkillID(cardid);
				int lsid = GameDocument.Doc.Card_getLSkillID(cardid);

				// A skill id of 0 hides the matching skill sprite.
				if (objSskill != null && ssid == 0) {
					objSskill.visible = false;
				}
				if (objLskill != null && lsid == 0) {
					objLskill.visible = false;
				}
				//friend_removeをinvisible
				GmObjUIButton FriendRemove = m_lyt.FindObject ( "friend_remove" ) as GmObjUIButton;
				// Hidden by default; only the Friend case below shows it.
				FriendRemove.visible = false;
				// 助っ人、フレンド
				if (userid != 0) {
					GmObjText objUserName = m_lyt.FindObject("Username") as GmObjText;
					GmObjText objUserCard = m_lyt.FindObject("Usercard") as GmObjText;
          string userName = GameDocument.Doc.SupUser_getUserName(userid);
          string cardName = GameDocument.Doc.SupUser_getCardName(userid);

					GmObjUIButton select2 = m_lyt.FindObject("select") as GmObjUIButton;
					GmObjUIButton info = m_lyt.FindObject("info") as GmObjUIButton;
					GmObjUIButton back = m_lyt.FindObject("back") as GmObjUIButton;
					switch (m_userType) {
					case UserType.SupUser:
						userName = GameDocument.Doc.SupUser_getUserName(userid);
						cardName = GameDocument.Doc.SupUser_getCardName(userid);
						select2.visible = true;
						info.visible = true;
						back.visible = true;
						FriendRemove.visible = false;
						break;
					case UserType.Friend:
						userName = GameDocument.Doc.Friend_GetUserName(userid);
						cardName = GameDocument.Doc.Friend_GetCardName(userid);
						// For a friend the stat properties are overwritten from the document and
						// pushed into the displays already built, so the values the caller set are
						// discarded.
						level = GameDocument.Doc.Friend_GetCardLv(userid);
						cost = GameDocument.Doc.Friend_GetCardCost(userid);	
						hp = GameDocument.Doc.Friend_GetCardHP(userid);
						atk = GameDocument.Doc.Friend_GetCardAtk(userid);
						lic = GameDocument.Doc.Friend_GetCardHeal(userid);
						m_atk.setValue (atk);
						m_lic.setValue (lic);
						m_numhp.setValue (hp);
						m_numlv.setValue (level);
						m_numCo.setValue (cost);
						select2.visible = false;
						info.visible = true;
						FriendRemove.visible = true;
						back.visible = true;
						// With select hidden, info, friend remove and back are stacked at x = 320
						// in a column 80 apart (y = 400, 480, 560).
						info.posX = 320.0f;
						info.posY = 400.0f;
						FriendRemove.posX = 320.0f;
						FriendRemove.posY = 480.0f;
						back.posX = 320.0f;
						back.posY = 560.0f;
						break;
					}
					objUserName.SetText(userName);
					objUserCard.SetText(cardName);
					objUserName.visible = true;
					objUserCard.visible = true;
				}
				// The name and the price come from serial, not from cardid.
				if (userid == 0) {
					GmObjText objCardname = m_lyt.FindObject("Cardname") as GmObjText;
					GmObjText objCardsale = m_lyt.FindObject("Cardsale") as GmObjText;
          string cardName = GameDocument.Doc.MyCard_getCardName(serial);
					string sale = "売価:";

          int price = User.SQLiteModule.MstDB.mst_card_table.GetCardPriceValue(serial);

					// The price display lives only in this local, so OnUpdate never refreshes it;
					// it is updated once right here.
					LayoutNumber m_PExp = new LayoutNumber();
					m_PExp.type = LayoutNumberBase.NumberType.font_num_013;
					m_PExp.buildLyt( m_lyt, 6 );
					m_PExp.fontAnchor = LayoutNumberBase.FontAnchor.Left;
					m_PExp.setPos(330, 70);
					m_PExp.setPri( 20 );
					m_PExp.setValue(price);
					m_PExp.OnUpdate();
				
					objCardname.SetText(cardName);
					objCardsale.SetText(sale);
					objCardname.visible = true;	
					objCardsale.visible = true;
				}
			}
      // Started even when loading failed; openCoroutine then exits at once because m_lyt is null.
      GmMain.gGmMain.StartCoroutine(openCoroutine());
    } 

    /// <summary>
    /// Greys out and disables the select button when forced or when PlayerDeck_isUse reports the
    /// serial; it never re-enables it. With m_deckindex -1 it asks PlayerDeck_isUse(serial), with 2
    /// it asks PlayerDeck_isUse(2, serial).
    /// </summary>
    public void selectDisable( bool force = false )
    {
      if (m_lyt == null) return;

      bool f = false;

      if( force ){ f = true; }

      if( m_deckindex == -1 && GameDocument.Doc.PlayerDeck_isUse(serial) ){ f = true; }
      if( m_deckindex != -1 && GameDocument.Doc.PlayerDeck_isUse(m_deckindex, serial) ){ f = true; }

      GmObjUIButton b = m_lyt.FindObject( "select" ) as GmObjUIButton;
      if (b != null && f) {
        b.touchEnable = false;
        b.SetColor(0.2f,0.2f,0.2f);
      }
    }

    /// <summary>
    /// Greys out the info button during the DECK_EDIT and SYNCHRO tutorial phases; call it only
    /// after Show, since it uses m_lyt and the button directly.
    /// </summary>
    public void infoDisable(){
      // チュートリアルを先に進めるためにカード詳細を押させない
      if (Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.DECK_EDIT) || Tutorial.TutorialSave.Instance.isTutorial(Tutorial.TUTORIAL_PHASE.SYNCHRO)) {
        GmObjUIButton b = m_lyt.FindObject( "info" ) as GmObjUIButton;
        b.touchEnable = false;
        b.SetColor(0.2f,0.2f,0.2f);
      }
    }

    /// <summary>
    /// Keeps the panel hidden for three frames, then shows it, starts a slide-in on each sprite
    /// child except the one named black, and waits about 0.15 s for the animation.
    /// </summary>
    IEnumerator openCoroutine() {
      if (m_lyt == null) yield break;

      m_lyt.visible = false;

      yield return 0;
      yield return 0;
      yield return 0;

      m_lyt.visible = true;

      m_lyt.ActionChildAll( 0, (obj) =>
      {
				if (obj.name == "black" ) return;
        GmObjSprite spr = obj as GmObjSprite;
        if (spr != null) {
          spr.animListener = new GmObjAnimDefault.MoveListener( 0.1f, 640.0f, 0.0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.IN );
          spr.animPlay(1);
        }
      });

      // Accumulates frame time until it passes 0.15 s; at 60 fps that is about ten frames.
      float time = 0.0f;
      while (time <= 0.15f) {
        time += Time.deltaTime;
        yield return 0;
      }
    }

    /// <summary>
    /// Slides the same sprites out, waits the same 0.15 s, and only then calls Release, so the
    /// layout is not removed mid-animation.
    /// </summary>
    IEnumerator closeCoroutine() {
      if (m_lyt == null) yield break;

			m_lyt.ActionChildAll( 0, (obj) =>
			                     {
				                       if (obj.name == "black" ) return;
				                       GmObjSprite spr = obj as GmObjSprite;
                               if (spr != null) {
                                 spr.animListener = new GmObjAnimDefault.MoveListener( 0.1f, 640.0f, 0.0f, GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT );
                                 spr.animPlay(1);
                               }
                             });
      float time = 0.0f;
      while (time <= 0.15f) {
        time += Time.deltaTime;
        yield return 0;
      }

      Release();
    }

    public void setCallback( Action<TouchID> callback ) {
      m_onTouchCallback = callback;
    }

    /// <summary>
    /// A button number outside 1 to 6 leaves m_touchId at its previous value, which is still passed
    /// to the callback.
    /// </summary>
    public void OnTouch( GmObjUIButton btn ) {
      switch (btn.no) {
        case 1: { m_touchId = TouchID.Select;          break; }
        case 2: { m_touchId = TouchID.ShowInfomation;  break; }
        case 3: { m_touchId = TouchID.BackTo;          break; }
        case 4: { m_touchId = TouchID.Fav;             break; }
        case 5: { m_touchId = TouchID.Remove;          break; }
        case 6: { m_touchId = TouchID.RemoveFriend;    break; }
      }

      // コールバック登録があれば実行
      if (m_onTouchCallback != null) {
        m_onTouchCallback((TouchID)m_touchId);
      }
    }

    public void OnUpdate() {
      if (m_numCo != null) m_numCo.OnUpdate();
      if (m_numlv != null) m_numlv.OnUpdate();
      if (m_numhp != null) m_numhp.OnUpdate();
      if (m_atk   != null) m_atk.OnUpdate();
      if (m_lic   != null) m_lic.OnUpdate();
    }

    /// <summary>
    /// If no panel is open the coroutine ends at once and Release is not reached.
    /// </summary>
    public void Close() {      
      GmMain.gGmMain.StartCoroutine(closeCoroutine());
    }

    /// <summary>
    /// Removes the panel from the parent and clears m_lyt, which makes isOpenOK true again; the
    /// number display fields keep their objects until the next Show replaces them.
    /// </summary>
    void Release()
    {
      if (m_parent == null) return;
      if (m_lyt    == null) {
        Debug.LogWarning( "Release Failure" );
        return;
      }

      m_parent.ReleaseObject( m_lyt );
      m_lyt = null;
      Debug.LogWarning( "Release" );
    }
  }
}
