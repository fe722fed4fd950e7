/*
 * Draws one card as a pooled DeckCardIcon inside a parent layout and picks which badges it shows.
 * Callers set the card id, serial and UseLyt flags; buildLyt then takes an icon from
 * DeckCardIconPool, turns every badge off, attaches the icon to the parent and runs OnUpdate.
 * OnUpdate chooses badges from the flags, the shared SortNumber.SortNum and GameDocument data,
 * assigns textures by card id, and must be called again after settings change. The stat properties
 * read GameDocument on every access, and most setters do nothing until buildLyt has supplied the
 * icon. Finish detaches the icon from the parent and finishes it.
 */
using System.Diagnostics;
using WelteNix;
using User.SQLiteModule.MstDB;

using UnityEngine;
using User;

namespace Common
{
  public class LayoutCardIcon
  {
    /// <summary>
    /// Bit flags combined with | and tested with &amp; in _useLytUpdate and OnUpdate; for example
    /// e_DECK is 0x003, which turns on the level and cost badges, and Mini is 0, which turns none
    /// on.
    /// </summary>
    public enum UseLyt
    {
      NumLv   = 0x000001,
      NumCo   = 0x000002,
      NumHeld = 0x000004,
      NumChk  = 0x000008,
      Lskill  = 0x000010,
      Sskill  = 0x000020,
      Use     = 0x000040,
      New     = 0x000080,
      Fav     = 0x000100,
			Buff    = 0x000200,
      // Presets per screen
      Mini    = 0x000000,                           // friend request (search): the card alone
      e_DECK  = NumLv | NumCo,                      // deck formation: level and cost
      Card    = NumLv | NumChk | Use | New | Fav,   // card box: level, checks, in use, new, favourite
    }

    /// <summary>
    /// Null until buildLyt fetches one from the pool, which is why the setters and getters test it
    /// first.
    /// </summary>
    protected DeckCardIcon           m_iconPrefab;
    protected GmObjLayout            m_lytParent;

    /// <summary>
    /// A card id of 0 or -1 is drawn as an unknown card with its badges hidden.
    /// </summary>
    protected int      m_cardid;
    protected int      m_attribute;
    protected int      m_serial;
    
    /// <summary>
    /// Set by OnTapCardButton and read through isSelected; nothing here sets it back to false.
    /// </summary>
    private   bool     m_touch;
    private   bool     m_isUnknown;
    private   UseLyt   m_uselyt;
    /// <summary>
    /// Set by check; OnUpdate shows the check badge only when it is non-zero.
    /// </summary>
    private   int      m_checkCount;
    /// <summary>
    /// False until buildLyt; while false, isHit returns false without asking the icon.
    /// </summary>
    private   bool     m_touchEnable;

    public LayoutCardIcon( GmObjLayout lyt ) { 
      m_lytParent = lyt;
    }

    //---------------------------------------------------------------
    /// <summary>
    /// デッキカードアイコン
    /// </summary>
    public DeckCardIcon getDeckCardIcon()
    {
      return m_iconPrefab;
    }

    public GmObjLayout lyt { 
      get {
        if( m_iconPrefab == null ){ return null; }
        return m_iconPrefab.layout;
      }
    }

    public bool isHit( float x, float y ){
      if( !m_touchEnable ){ return false; }
      return m_iconPrefab.isHit( x, y );
    }
		
    public bool isSelected
    {
      get { return m_touch; }
    }

    public int cardid
    {
      get { return m_cardid; }
    }

    public int attribute
    {
      get { return m_attribute; }
    }
		
    public int checkCount
    {
      get { return 0; }
    }

    public int serial
    {
      get { return m_serial; }
    }

		/// <summary>
		/// These stat properties query GameDocument on every read, by serial, except Rarity and
		/// cardType, which go by card id.
		/// </summary>
		public int Atk
		{
			get {
				return GameDocument.Doc.MyCard_getCardAtk(m_serial);
			}
		}
		
		public int Level
		{
			get {
				return GameDocument.Doc.MyCard_getCardLevel(m_serial);
			}
		}
		
		public int Heal
		{
			get {
				return GameDocument.Doc.MyCard_getCardHeal(m_serial);				
			}
		}
		
		public int Attr
		{
			get {
				return GameDocument.Doc.MyCard_getAttribute(m_serial);
			}
		}
		
		public int HP
		{
			get {
				return GameDocument.Doc.MyCard_getCardHP(m_serial);				
			}
		}
		
		public int Cost
		{
			get {
				return GameDocument.Doc.MyCard_getCardCost(m_serial);		
			}
		}
		
		public int Rarity
		{
			get {
				return GameDocument.Doc.Card_getRarity(m_cardid);
			}
		}
		
		public int cardType
		{
			get {
				return GameDocument.Doc.Card_getType(m_cardid);
			}
		}

		public int MaxLevel {
			get {
				return GameDocument.Doc.MyCard_getCardMaxLv (m_serial);
			}
		}

    /// <summary>
    /// Icon部分のテクスチャー割り当て
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="material"></param>
    protected void setIconTexture( Texture2D texture, Material material ) {
      if( m_iconPrefab == null ) { return; }
      if( texture == null ){ return; }
      if( material == null ){ return; }
      
      m_iconPrefab.setIconTexture( texture, material );
    }

    /// <summary>
    /// Frame部分のテクスチャー割り当て
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="material"></param>
    protected void setFrameTexture( Texture2D texture, Material material ) {
      if( m_iconPrefab == null ) { return; }
      if( texture == null ){ return; }
      if( material == null ){ return; }
      
      m_iconPrefab.setFrameTexture( texture, material );
    }
		
    /// <summary>
    /// buildLyt sets this back to true, so disabling touch only lasts if it is called after
    /// buildLyt.
    /// </summary>
    public void setTouchEnable( bool touchEnable ){
      m_touchEnable = touchEnable;
    }

    /// <summary>
    /// どのレイアウトグッズを使うのか設定
    /// </summary>
    /// <param name="uselyt"></param>
    public void setUserLyt( UseLyt uselyt )
    {
      m_uselyt = uselyt;
    }
		
    /// <summary>
    /// カードに設定されている属性を設定する
    /// </summary>
    /// <param name="attr"></param>
    public void setCardAttr( int attr )
    {
      m_attribute = attr;
    }
    
    /// <summary>
    /// カードのIDを指定する
    /// </summary>
    /// <param name="cardid"></param>
    public void setCardID( int cardid )
    {
      m_cardid = cardid;
    }

    /// <summary>
    /// カードのシリアルを指定する
    /// </summary>
    /// <param name="serial"></param>
    public void setCardSerial( int serial )
    {
      m_serial = serial;
    }
    
    public void setVisibleFrame( bool visible ){
      if( m_iconPrefab == null ){ return; }
      m_iconPrefab.setVisibleFrame( visible );
    }

    public void setAlpha( float alpha ) {
      if( m_iconPrefab == null ){ return; }
      m_iconPrefab.setAlpha( alpha );
    }
		
    public bool isUse(){
      if( m_iconPrefab == null ){ return false; }
      return m_iconPrefab.isUse();
    }
    
    /// <summary>
    /// Rarity picks the file suffix and the attribute is zero-padded to three digits, so attribute
    /// 3 with rarity 4 gives common_icon_frm_003_rare02; rarities 1 and 2 share the plain frame,
    /// and any other rarity falls back to the plain frame numbered 001.
    /// </summary>
    public static string getFramePath( int cardid ) {
      int attr   = GameDocument.Doc.Card_getAttribute( cardid );
      int rarity = GameDocument.Doc.Card_getRarity( cardid );
      switch (rarity) {
        case 1: { return string.Format( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}",        attr ); }
        case 2: { return string.Format( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}",        attr ); }
        case 3: { return string.Format( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare01", attr ); }
        case 4: { return string.Format( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare02", attr ); }
        case 5: { return string.Format( "Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare03", attr ); }
      }
      return "Graphic/Texture/common_icon_frm/common_icon_frm_001";
    }

    /// <summary>
    /// 作成 
    /// 作成した直後にcardidを設定していないければ,unknownアイコンになる
    /// </summary>
    public void buildLyt() {
      // アイコンプレハブ初期化
      if (m_iconPrefab == null) {
        m_iconPrefab = DeckCardIconPool.Instance.getIcon(-1);
        m_iconPrefab.Use();
      }
      m_iconPrefab.setActivePrefab(true);
      m_iconPrefab.setActiveIcon(true);
      m_iconPrefab.setAlpha(1.0f);
      m_iconPrefab.setLvMode();
      m_iconPrefab.setActiveCheck(false);
      m_iconPrefab.setActiveNew(false);
      m_iconPrefab.setActiveUse(false);
      m_iconPrefab.setActiveLevel(false);
      m_iconPrefab.setActiveHeld(false);
      m_iconPrefab.setActiveBookmark(false);
      m_iconPrefab.setActiveCost(false);
      m_iconPrefab.setActivePowerUp(false);
      m_attribute = GameDocument.Doc.Card_getAttribute(m_cardid);
      // Attribute 0 means no frame; OnUpdate applies the same rule again.
      if (m_attribute == 0) {
        m_iconPrefab.setVisibleFrame(false);
      }

      m_lytParent.AddObject(m_iconPrefab.layout);
      m_iconPrefab.layout.SetLayerChildAll(m_lytParent.layer);
      m_touchEnable = true;
      OnUpdate();
    }

    //---------------------------------------------------------------
    /// <summary>
    /// Lvの文言で表示されている場合には十の位がありません
    /// </summary>
    /// <param name="lv">Lv.</param>
    public void setLv(int lv) {
      if (m_iconPrefab == null) return;
      m_iconPrefab.setLevel(lv);
    }

    /// <summary>
    /// Coの文言で表示されている場合には十の位がありません
    /// </summary>
    /// <param name="cost">Cost.</param>
    public void setCost(int cost) {
      if (m_iconPrefab == null) return;
      m_iconPrefab.setCost(cost);
    }

    public void setHeld(int held) {
      if (m_iconPrefab == null) return;
      m_iconPrefab.setHeld(held);
    }

    public void setNum(int number) {
      if (m_iconPrefab == null) return;
      m_iconPrefab.setNumber(number);
    }

    public void setRarity(int rarity, bool flag) {
      if (m_iconPrefab == null) return;
      m_iconPrefab.setRare(rarity, flag);
    }
    
    public void setPowerUP( int power ) {
      if( m_iconPrefab == null ){ return; }
      m_iconPrefab.setPowerUp( power );
    }

		/// <summary>
		/// Finish the specified prefab.
		/// </summary>
		public void Finish() {
			if( m_lytParent != null ){
				m_lytParent.RemoveObject( m_iconPrefab.layout );
				m_iconPrefab.layout.parent = null;
				m_lytParent = null;
			}
      m_iconPrefab.Finish();
		} 

    public bool isChecked()
    {
      return false;
    }

    public void check( int count )
    {
      m_checkCount = count;
    }


    public void setLayer(GmObjDraw.LAYER layer)
    {
      if (m_iconPrefab == null) { return; }
      m_iconPrefab.layout.SetLayerChildAll(layer);
    }

    public void setVisible(bool visible)
    {
      if (m_iconPrefab == null) { return; }
      m_iconPrefab.layout.visible = (visible);
    }

    public bool visible
    {
      get
      {
        if( m_iconPrefab == null ){ UnityEngine.Debug.LogWarning( "iconPrefab is null" ); return false; }
        return m_iconPrefab.layout.visible; 
      }
    }

    public float alpha {
      get {
        if( m_iconPrefab == null ){ UnityEngine.Debug.LogWarning( "iconPrefab is null" ); return 0.0f; }
        return m_iconPrefab.alpha;
      }
    }
    //---------------------------------------------------------------
    public void setVisibleLv( bool visible )
    {
      if( m_iconPrefab == null ){ return; }
      m_iconPrefab.setActiveLevel( visible ); 
      if (!visible) {
        m_iconPrefab.setActiveNumber( visible ); 
      }
    }

    /// <summary>
    /// 十の位がありません
    /// </summary>
    /// <param name="visible">If set to <c>true</c> visible.</param>
    public void setVisibleLvCo( bool visible )
    {
      if( m_iconPrefab == null ){ return; }
      m_iconPrefab.setActiveCost( visible );
    }

    public void setVisibleHeld( bool visible )
    {
      if( m_iconPrefab == null ){ return; }
      m_iconPrefab.setActiveHeld( visible );
    }
    
    public void setVisibleChk( bool flag )
    {
      if( m_iconPrefab == null ){ return;  }

      m_iconPrefab.setActiveCheck( flag );
    }
		
    /// <summary>
    /// Showing the in-use badge dims the icon to alpha 0.5; hiding it restores 1.0.
    /// </summary>
    public void setVisibleUse( bool visible )
    {
      if( m_iconPrefab == null ){ return;  }

      m_iconPrefab.setActiveUse( visible );
      float alpha = 1.0f;
      if (visible) {
        alpha = 0.5f;
      }
      m_iconPrefab.setAlpha(alpha);
    }

		/// <summary>
		/// Same badge toggle, but alpha is always set to 1.0.
		/// </summary>
		public void setVisibleUseAndAlphaIsNoChange( bool visible )
		{
			if( m_iconPrefab == null ){ return;  }
			
			m_iconPrefab.setActiveUse( visible );
			float alpha = 1.0f;
			m_iconPrefab.setAlpha(alpha);
		}
    
    public void setVisibleNew( bool visible )
    {
      if( m_iconPrefab == null ){ return;  }
      m_iconPrefab.setActiveNew( visible );
    }

    public void setVisiblePowerUp( bool visible )
    {
      if( m_iconPrefab == null ){ return;  }
      m_iconPrefab.setActivePowerUp( visible );
    }
    
    public virtual void setPri( int pri )
    {
      if (m_iconPrefab == null) { return; }
      m_iconPrefab.setPri(pri);
    }


    /// <summary>
    /// Reads 0 and ignores writes until buildLyt has supplied the icon.
    /// </summary>
    public float posX
    {
      get 
      {
        if( m_iconPrefab == null ){ return 0.0f;  }
        return m_iconPrefab.layout.posX;
      }
      set 
      {
        if( m_iconPrefab != null ){ 
          m_iconPrefab.layout.posX = value; 
        }
      }
    }


    public float posY
    {
      get 
      { 
        if( m_iconPrefab == null ){ return 0.0f;  }
        return m_iconPrefab.layout.posY; 
      }
      set 
      {
        if( m_iconPrefab != null ){ 
          m_iconPrefab.layout.posY = value; 
        }
      }
    }
    
    

    public void OnTapCardButton( GmObjButton touchObj )
    {
      UnityEngine.Debug.Log("touch!! ");
      m_touch = true;
    }

    public void setColor( float r, float g, float b )
    {
      if( m_iconPrefab == null ){ return;  }
      m_iconPrefab.setIconColor( r, g, b );
    }
    
    public void setFrameColor( float r, float g, float b )
    {
      if( m_iconPrefab == null )
      { 
        return; 
      }
      
      m_iconPrefab.setFrameColor( r, g, b );
    }

    //---------------------------------------------------------------
    public void playSnd() {
      return;
    }

    public void setLongTouchCardSoundNone(bool isNone) {
      return;
    }

    /// <summary>
    /// 表示レイアウトを更新
    /// </summary>
    void _useLytUpdate() {
      m_isUnknown = false;
      if (m_cardid == 0)  m_isUnknown = true;
      if (m_cardid == -1) m_isUnknown = true;
      if (m_iconPrefab == null) return;

      // unknownカード
      if (m_isUnknown) {
        m_iconPrefab.setActiveCheck(false);
        m_iconPrefab.setActiveNew(false);
        m_iconPrefab.setActiveUse(false);
        m_iconPrefab.setActiveLevel(false);
        m_iconPrefab.setActiveNumber(false);
        m_iconPrefab.setActiveHeld(false);
        m_iconPrefab.setActiveBookmark(false);
        m_iconPrefab.setActiveCost(false);
        setLongTouchCardSoundNone(true);
        return;
      }

      // 共通部分
      if ((m_uselyt & UseLyt.NumLv) == UseLyt.NumLv) {
        m_iconPrefab.setActiveLevel(true);
        m_iconPrefab.setActiveNumber(false);

        int sortNum = SortNumber.SortNum;
        if( sortNum == 28 ){}//とり巻きカード
				else if( sortNum == 30 ) {}//通常カード
				else if( sortNum == 31 ) {}//ライブカード
				else if (sortNum == 5) { //攻撃力
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
          setNum(Atk);
				} else if (sortNum == 6) { //HP
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
          setNum(HP);
				} else if (sortNum == 7) { //ヒール
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
          setNum(Heal);
				} else if (sortNum == 9) {
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
          setRarity(cardType, false);
				} else if (sortNum == 11) { //コスト
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
          setNum(Cost);
				} else if (sortNum == 12) {
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
          setRarity(Rarity, true);
				} else if (sortNum == 25) { //級
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
				} else if (sortNum == 26) { //お気に入り
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
        } else if (sortNum == 27) { //売値
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
        } else if (sortNum == 29) { //パワー
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
        } else if (sortNum == 32) { //HP/Heal
          // 攻撃力/ヒーラーとフォーマットが異なる。
          // XXみたいな桁の位置が違う。。。
          m_iconPrefab.setActiveNumber(true);
          m_iconPrefab.setActiveLevel(false);
        }
      }

      // Without NumLv neither the level badge nor the number badge is shown.
      if ((m_uselyt & UseLyt.NumLv) != UseLyt.NumLv) {
        m_iconPrefab.setActiveLevel(false);
        m_iconPrefab.setActiveNumber(false);
      }

      // Cost mode is switched on only here; buildLyt puts the icon back into level mode.
      if ((m_uselyt & UseLyt.NumCo) == UseLyt.NumCo) {
				m_iconPrefab.setCostAndLevelMode();
				m_iconPrefab.setActiveCost(true);
      }

      // The held, check and power-up flags only switch badges on; those badges go off again only
      // through buildLyt's reset or the explicit setters.
      if ((m_uselyt & UseLyt.NumHeld) == UseLyt.NumHeld) {
        m_iconPrefab.setActiveHeld(true);
      }

      // OnUpdate overrides this right afterwards from m_checkCount, so the check badge appears
      // only when check was given a non-zero count.
      if ((m_uselyt & UseLyt.NumChk) == UseLyt.NumChk) {
        m_iconPrefab.setActiveCheck(true);
      }

      if ((m_uselyt & UseLyt.Buff) == UseLyt.Buff) {
		    m_iconPrefab.setActivePowerUp(true);
      }
    }

    /// <summary>
    /// テクスチャー設定
    /// </summary>
    protected virtual void _textureUpdate() {
      // Textures come from the pool's texture info for this card id; subclasses may override this
      // step.
      CardTexInfo info = DeckCardIconPool.Instance.getTexInfo(m_cardid);
      setIconTexture(info.icon_texture, info.icon_material);
      setFrameTexture(info.frame_texture, info.frame_material);
    }


    /// <summary>
    /// 更新
    /// </summary>
    public virtual void OnUpdate()
    {
      if( m_iconPrefab == null ){ return; }

      // どのレイアウトを使うか
      _useLytUpdate();

      // アイコンテクスチャー
      _textureUpdate();

      // チェックチェック数専用
      bool visible = true;
      
      // For example check(2) shows the check badge with 2, and check(0) hides it even when NumChk
      // is set.
      if( m_checkCount == 0 ){
        visible = false;
      }
      m_iconPrefab.setActiveCheck( visible );
      m_iconPrefab.setCheck(m_checkCount);

      // お気に入りチェック
      if ((m_uselyt & UseLyt.Fav) == UseLyt.Fav) {
        if( GameDocument.Doc.MyCard_isFav( serial ) )
        {
          m_iconPrefab.setActiveBookmark( true );
        }
        else
        {
          m_iconPrefab.setActiveBookmark( false );
        }
      }
      
      // 主に倉庫でNewと表示されているか　外部からの入力も受け付ける
      if( ( m_uselyt & UseLyt.New ) == UseLyt.New )
      {
        // The new badge follows GameDocument's flag for this serial; without the New flag,
        // setVisibleNew sets it from outside.
        bool f = GameDocument.Doc.MyCard_isNew( serial );
        setVisibleNew( f );
      }

      //屬性0の場合はframeは表示されない
      visible = true;
      // m_attribute comes from buildLyt or setCardAttr; 0 hides the frame on every update.
      if( m_attribute == 0 ){
        visible = false;
      }
      m_iconPrefab.setVisibleFrame( visible );
    }
  }
}
