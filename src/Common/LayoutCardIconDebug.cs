/*
 * Wraps one DeckCardIcon taken from DeckCardIconPool, attaches it to a parent layout and decides
 * which of its parts show from UseLyt flags, the shared SortNumber.SortNum and card data read from
 * GameDocument.Doc by card id or serial. The expected order is construction with the parent,
 * setCardID and setCardSerial, buildLyt to acquire and reset the icon, OnUpdate whenever the
 * display must refresh, and Finish to detach it. Most setters do nothing until buildLyt has set
 * the icon. A level-up preview keeps the base level from setLv plus a pending delta clamped to 1
 * through a rarity-based cap.
 */
using WelteNix;

namespace Common
{
	/**
	 * カードアイコンを表示します．
	 * カードアイコンの表示はDeckCardIconを使います．
	 * 
	 */
	public class LayoutCardIconDebug
	{
		/// <summary>
		/// Bit flags combined with |. Card is 0x1C9: level, check, use, new and favorite.
		/// _useLytUpdate reads NumLv, NumCo, NumHeld, NumChk and Buff; OnUpdate reads Fav and New.
		/// </summary>
		public enum UseLyt
		{
			NumLv = 0x1,		//!< ﾚﾍﾞﾙまたは数字を表示
			NumCo = 0x2,		//!< ｺｽﾄを表示
			NumHeld = 0x4,		//!< 所持数表示
			NumChk = 0x8,		//!< チェック数表示
			Lskill = 0x10,		//!< ﾘｰﾀﾞｰｽｷﾙ表示
			Sskill = 0x20,		//!< ｻﾎﾟｰﾄｽﾗｰｽor溜攻撃ｱｲｺﾝ表示
			Use = 0x40,			//!< 装備ｱｲｺﾝ
			New = 0x80,			//!< Newアイコン
			Fav = 0x100,		//!< お気に入りアイコン
			Buff = 0x200,		//!< バフアイコン
			Card = NumLv | NumChk | Use | New | Fav,	//!< カードボックス
		}
		
		
		//! prefab
		protected DeckCardIcon m_iconPrefab;
		
		protected GmObjLayout 		m_lytParent;	// レイアウトの親
		
		protected int m_cardid = 0;
		protected int m_attribute = 0;
		protected int m_serial = 0;
		/// <summary>
		/// Pending level change on top of m_orgLevel; every clamp rewrites it so that their sum
		/// stays within 1..getMaxLevel.
		/// </summary>
		protected int m_newLevel = 0;
		/// <summary>
		/// Base level recorded by setLv, only once the icon exists.
		/// </summary>
		protected int m_orgLevel = 0;
		private bool m_touch = false;
		
		/// <summary>
		/// True for card id 0 or -1; recomputed by _useLytUpdate.
		/// </summary>
		private bool m_isUnknown = false;
		private UseLyt m_uselyt = 0;
		private int m_checkCount = 0;
		
		
		/// <summary>
		/// Starts false and is set true by buildLyt; isHit answers false while it is off.
		/// </summary>
		private bool m_touchEnable;
		/// <summary>
		/// White and black copies of the preview level, created in buildLyt; the black one is
		/// offset by one unit on each axis.
		/// </summary>
		private WelteNix.GmObjText _newLevel;
		private WelteNix.GmObjText _newLevel2;
		
		public LayoutCardIconDebug(GmObjLayout lyt)
		{
			m_lytParent = lyt;
		}
		
		public int getMaxLevel()
		{
			// Cap by rarity 1-5: 10, 20, 35, 70, 99; any other rarity also gets 99.
			int maxlv = 99;
			switch(Rarity)
			{
			case 1: maxlv = 10; break;
			case 2: maxlv = 20; break;
			case 3: maxlv = 35; break;
			case 4: maxlv = 70; break;
			case 5: maxlv = 99; break;
			}
			return maxlv;
		}
		
		public int getNewLevel() {
			// Example: base 8, delta 5, rarity 1: 13 is capped to 10 and the delta rewritten to 2,
			// so later reads agree.
			int lv = m_newLevel + m_orgLevel;
			int maxlv = getMaxLevel();
			if (lv < 1) {
				lv = 1;
				m_newLevel = lv - m_orgLevel;
			}
			if (lv > maxlv) {
				lv = maxlv;
				m_newLevel = lv - m_orgLevel;
			}
			return lv;
		}
		
		public void resetLevelUp()
		{
			m_newLevel = 0;
			// Needs buildLyt first, since the texts are created there.
			_newLevel.SetText(string.Empty);
			_newLevel2.SetText(string.Empty);
		}
		
		public int getSerialNo() {
			return m_serial;
		}
		
		public void incrementLevel(int Level)
		{
			// Same clamp as getNewLevel. Example: base 5, incrementLevel(-10) gives -5, raised to
			// 1, the delta becomes -4 and both texts show 1.
			m_newLevel += Level;
			int maxlv = getMaxLevel();
			int lv = m_newLevel + m_orgLevel;
			if (lv < 1) {
				lv = 1;
				m_newLevel = lv - m_orgLevel;
			}
			if (lv > maxlv) {
				lv = maxlv;
				m_newLevel = lv - m_orgLevel;
			}
			// A zero delta after clamping clears the texts, so the preview only shows a level that
			// differs from the base.
			if (m_newLevel == 0)
			{
				_newLevel.SetText(string.Empty);
				_newLevel2.SetText(string.Empty);
			}
			else
			{
				_newLevel.SetText(string.Empty + lv);
				_newLevel2.SetText(string.Empty + lv);
			}
		}
		
		public bool isNeedUpdate()
		{
			if (m_newLevel != 0)
			{
				return true;
			}
			return false;
		}
		
		
		public DeckCardIcon getDeckCardIcon()
		{
			return m_iconPrefab;
		}
		
		/// <summary>
		/// Null until buildLyt has taken an icon from the pool.
		/// </summary>
		public GmObjLayout lyt
		{
			get{
				if(m_iconPrefab == null){
					return null;
				}
				
				return m_iconPrefab.layout;
			}
		}
		
		public bool isHit(float x, float y)
		{
			if(!m_touchEnable){
				return false;
			}
			
			return m_iconPrefab.isHit(x,y);
		}
		
		public bool isSelected
		{
			get{
				return m_touch;
			}
		}
		
		public int cardid
		{
			get{
				return m_cardid;
			}
		}
		
		public int attribute
		{
			get{
				return m_attribute;
			}
		}
		
		public int checkCount
		{
			get{
				return 0;
			}
		}
		
		public int serial
		{
			get{
				return m_serial;
			}
		}
		
		/// <summary>
		/// These stats are looked up from GameDocument by serial on each read; Rarity and cardType
		/// below use the card id instead.
		/// </summary>
		public int Atk {
			get{
				return GameDocument.Doc.MyCard_getCardAtk(m_serial);
			}
		}
		
		public int Level {
			get{
				return GameDocument.Doc.MyCard_getCardLevel(m_serial);
			}
		}
		
		public int Heal {
			get{
				return GameDocument.Doc.MyCard_getCardHeal(m_serial);
			}
		}
		
		public int Attr {
			get{
				return GameDocument.Doc.MyCard_getAttribute(m_serial);
			}
		}
		
		public int HP {
			get{
				return GameDocument.Doc.MyCard_getCardHP(m_serial);
			}
		}
		
		public int Cost {
			get{
				return GameDocument.Doc.MyCard_getCardCost(m_serial);
			}
		}
		
		public int Rarity {
			get{
				return GameDocument.Doc.Card_getRarity(m_cardid);
			}
		}
		
		public int cardType {
			get{
				return GameDocument.Doc.Card_getType(m_cardid);
			}
		}
		
		public int MaxLevel {
			get{
				return GameDocument.Doc.MyCard_getCardMaxLv(m_serial);
			}
		}
		
		protected void setIconTexture(UnityEngine.Texture2D texture, UnityEngine.Material material)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			// A null texture or material, or a missing icon, leaves the current texture in place
			// rather than clearing it.
			if(texture == null){
				return;
			}
			if(material == null){
				return;
			}
			
			m_iconPrefab.setIconTexture(texture, material);
		}
		
		protected void setFrameTexture(UnityEngine.Texture2D texture, UnityEngine.Material material)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			if(texture == null){
				return;
			}
			if(material == null){
				return;
			}
			m_iconPrefab.setFrameTexture(texture, material);
		}
		
		public void setTouchEnable(bool touchEnable)
		{
			m_touchEnable = touchEnable;
		}
		
		public void setUserLyt(UseLyt uselyt)
		{
			m_uselyt = uselyt;
		}
		
		public void setCardAttr(int attr)
		{
			m_attribute = attr;
		}

		public void setCardID(int cardid)
		{
			m_cardid = cardid;
		}
		
		public void setCardSerial(int serial)
		{
			m_serial = serial;
		}
		
		public void setVisibleFrame(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setVisibleFrame(visible);
		}
		
		public void setAlpha(float alpha)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setAlpha(alpha);
		}
		
		public bool isUse()
		{
			if(m_iconPrefab == null){
				return false;
			}
			
			return m_iconPrefab.isUse();
		}
		
		/// <summary>
		/// Rarities 1 and 2 share the plain frame, 3-5 add rare01-rare03; the attribute is
		/// zero-padded, so 12 gives common_icon_frm_012. Other rarities get the fixed ..._001 path.
		/// </summary>
		public static string getFramePath(int cardid)
		{
			int attribute = GameDocument.Doc.Card_getAttribute(cardid);
			int rarity = GameDocument.Doc.Card_getRarity(cardid);
			
			switch(rarity){
			case 1: return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}", attribute);
			case 2: return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}", attribute);
			case 3: return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare01", attribute);
			case 4: return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare02", attribute);
			case 5: return string.Format("Graphic/Texture/common_icon_frm/common_icon_frm_{0:D3}_rare03", attribute);
			}
			
			
			return "Graphic/Texture/common_icon_frm/common_icon_frm_001";
		}
		
		public void buildLyt()
		{
			if(m_iconPrefab == null){
				// Taken from the pool only on the first call; later calls reuse and reset the same
				// icon.
				m_iconPrefab = DeckCardIconPool.Instance.getIcon(-1);	// 未使用
				m_iconPrefab.Use();
			}
			// Every optional part is switched off here; _useLytUpdate and OnUpdate turn the needed
			// ones back on from the flags.
			m_iconPrefab.setActivePrefab(true);
			m_iconPrefab.setActiveIcon(true);
			m_iconPrefab.setAlpha(1.0f); // always, Full
			m_iconPrefab.setLvMode();
			m_iconPrefab.setActiveCheck(false);		// ﾁｪｯｸ非表示(固定)
			m_iconPrefab.setActiveNew(false);
			m_iconPrefab.setActiveUse(false);
			m_iconPrefab.setActiveLevel(false);
			m_iconPrefab.setActiveHeld(false);
			m_iconPrefab.setActiveBookmark(false);
			m_iconPrefab.setActiveCost(false);
			m_iconPrefab.setActivePowerUp(false);
			
			// Overrides any value from setCardAttr; an attribute of 0 hides the frame here and
			// again in OnUpdate.
			m_attribute = GameDocument.Doc.Card_getAttribute(m_cardid);
			if(m_attribute == 0){
				m_iconPrefab.setVisibleFrame(false);
			}
			
			// Needs the parent given to the constructor; the icon takes the parent's layer once
			// attached.
			m_lytParent.AddObject(m_iconPrefab.layout);
			m_iconPrefab.layout.SetLayerChildAll(m_lytParent.layer);
			
			m_touchEnable = true;
			_newLevel = new GmObjText( "battle_text", string.Empty, m_iconPrefab.layout.layer, 60, 72f, 0f, 30f, 30f, 25.0F, GmObjDraw.ANCHOR.MIDDLE_CENTER, GmObjText.ALIGN.LEFT, true, false, false);
			_newLevel2 = new GmObjText( "battle_text", string.Empty, m_iconPrefab.layout.layer, 60, 73f, 1f, 30f, 30f, 25.0F, GmObjDraw.ANCHOR.MIDDLE_CENTER, GmObjText.ALIGN.LEFT, true, false, false);
			_newLevel.alpha = 1.0f;
			_newLevel.colorR = 1.0f;
			_newLevel.colorG = 1.0f;
			_newLevel.colorB = 1.0f;
			_newLevel2.alpha = 1.0f;
			_newLevel2.colorR = 0.0f;
			_newLevel2.colorG = 0.0f;
			_newLevel2.colorB = 0.0f;
			
			// The black copy is added before the white one.
			m_iconPrefab.layout.AddObject(_newLevel2);
			m_iconPrefab.layout.AddObject(_newLevel);
			
			// Applies flags, textures and marks at once so the icon is set up before any later
			// update.
			OnUpdate();
		}
		
		public void setLv(int lv)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setLevel(lv);
			// Stored only when the icon exists, so calling setLv before buildLyt leaves the base
			// level at 0.
			m_orgLevel = lv;
		}
		
		public void setCost(int cost)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setCost(cost);
		}
		
		public void setHeld(int held)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setHeld(held);
		}
		
		public void setNum(int number)
		{
			if(m_iconPrefab == null){
				return;
			}
			m_iconPrefab.setNumber(number);
		}
		
		public void setRarity(int rarity, bool flag)
		{
			if(m_iconPrefab == null){
				return;
			}
			m_iconPrefab.setRare(rarity, flag);
		}
		
		public void setPowerUP(int power)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setPowerUp(power);
		}
		
		public void Finish()
		{
			// Detaches once: clearing m_lytParent makes a second call skip the removal, while
			// Finish on the icon runs every time and needs an icon.
			if (m_lytParent != null) {
				m_lytParent.RemoveObject(m_iconPrefab.layout);
				m_iconPrefab.layout.parent = null;
				m_lytParent = null;
			}
			m_iconPrefab.Finish();
		}

		public bool isChecked()
		{
			return false;
		}
		
		public void check(int count)
		{
			m_checkCount = count;
		}
		
		public void setLayer(GmObjDraw.LAYER layer)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.layout.SetLayerChildAll(layer);
		}
		
		public void setVisible(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.layout.visible = visible;

		}
		
		public bool visible
		{
			get{
				if(m_iconPrefab == null){
					// Before buildLyt these getters log a warning and report hidden and fully
					// transparent.
					UnityEngine.Debug.LogWarning("iconPrefab is null");
					return false;
				}
				return m_iconPrefab.layout.visible;
			}
		}
		
		public float alpha
		{
			get{
				if(m_iconPrefab == null){
					UnityEngine.Debug.LogWarning("iconPrefab is null");
					return 0;
				}
				return m_iconPrefab.alpha;
			}
		}
		
		public void setVisibleLv(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			m_iconPrefab.setActiveLevel(visible);
			// Hiding the level also hides the stat number; showing it leaves the number as it was.
			if(!visible){
				m_iconPrefab.setActiveNumber(visible);
			}
		}
		
		public void setVisibleLvCo(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			m_iconPrefab.setActiveCost(visible);
		}
		
		public void setVisibleHeld(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setActiveHeld(visible);
		}
		
		public void setVisibleChk(bool flag)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setActiveCheck(flag);
		}
		
		public void setVisibleUse(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setActiveUse(visible);
			
				// Marked-in-use icons are dimmed to half opacity; clearing the mark restores 1.0,
				// replacing any alpha set by setAlpha.
				float alpha = 1.0f;
				if(visible){
					alpha = 0.5f;
				}
				m_iconPrefab.setAlpha(alpha);
		}
		
		public void setVisibleNew(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setActiveNew(visible);
		}
		
		public void setVisiblePowerUp(bool visible)
		{
			if(m_iconPrefab == null){
				return;
			}
			m_iconPrefab.setActivePowerUp(visible);
		}
		
		public virtual void setPri(int pri)
		{
			if(m_iconPrefab == null){
				return;
			}
			m_iconPrefab.setPri(pri);
		}
		
		/// <summary>
		/// Reads give 0 and writes are dropped until the icon exists.
		/// </summary>
		public float posX
		{
			get{
				if(m_iconPrefab == null){
					return 0f;
				}
				return m_iconPrefab.layout.posX;
			}
			
			set{
				if(m_iconPrefab != null){
					m_iconPrefab.layout.posX = value;
				}
				
			}
		}
		
		public float posY
		{
			get{
				if(m_iconPrefab == null){
					return 0f;
				}
				return m_iconPrefab.layout.posY;
			}
			
			set{
				if(m_iconPrefab != null){
					m_iconPrefab.layout.posY = value;
				}
			}
		}
		
		public void OnTapCardButton(WelteNix.GmObjButton touchObj)
		{
			UnityEngine.Debug.Log("touch!! ");
			// Nothing in this class clears the flag, so isSelected stays true after the first tap.
			m_touch = true;
		}
		
		public void setColor(float r, float g, float b)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setIconColor(r,g,b);
		}
		
		public void setFrameColor(float r, float g, float b)
		{
			if(m_iconPrefab == null){
				return;
			}
			
			m_iconPrefab.setFrameColor(r,g,b);
		}
		
		public void playSnd()
		{
		}
		
		public void setLongTouchCardSoundNone(bool isNone)
		{
		}
		
		private void _useLytUpdate()
		{
			// Computed before the null check, so the unknown state is updated even without an
			// icon.
			m_isUnknown = false;
			if(m_cardid == 0){
				m_isUnknown = true;
			}
			if (m_cardid == -1)
			{
				m_isUnknown = true;
			}

			if(m_iconPrefab == null){
				return;
			}
			
			// 不明アイコンは操作不可
			if(m_isUnknown){
				// Check, bookmark and new are set again by OnUpdate afterwards, so these three can
				// reappear for an unknown card.
				m_iconPrefab.setActiveCheck(false);
				m_iconPrefab.setActiveNew(false);
				m_iconPrefab.setActiveUse(false);
				m_iconPrefab.setActiveLevel(false);
				m_iconPrefab.setActiveNumber(false);
				m_iconPrefab.setActiveHeld(false);
				m_iconPrefab.setActiveBookmark(false);
				m_iconPrefab.setActiveCost(false);
				setLongTouchCardSoundNone(true);
			}
			else {
				// Level shows by default; the sort modes listed below replace it with the number
				// slot, and unlisted modes keep the level.
				if ((m_uselyt & UseLyt.NumLv) == UseLyt.NumLv) {
					m_iconPrefab.setActiveLevel(true);
					m_iconPrefab.setActiveNumber(false);
					switch(SortNumber.SortNum)
					{
						case 5:				// ［攻撃力］を見る
							m_iconPrefab.setActiveNumber(true);
							m_iconPrefab.setActiveLevel(false);
							setNum(Atk);
							break;
						case 6:				// ［体力］を見る
							m_iconPrefab.setActiveNumber(true);
							m_iconPrefab.setActiveLevel(false);
							setNum(HP);
							break;
						case 7:				// ［回復力］を見る
							m_iconPrefab.setActiveNumber(true);
							m_iconPrefab.setActiveLevel(false);
							setNum(Heal);
							break;
						case 9:				// ［種類］を見る
							m_iconPrefab.setActiveNumber(true);
							m_iconPrefab.setActiveLevel(false);
							// Card type is shown through the rarity display with the flag off;
							// sort mode 12 passes the real rarity with it on.
							setRarity(cardType, false);
							break;
						case 11:			// ［費用］を見る
							m_iconPrefab.setActiveNumber(true);
							m_iconPrefab.setActiveLevel(false);
							setNum(Cost);
							break;
						case 12:			// ［ﾚｱﾘﾃｨ］を見る
							m_iconPrefab.setActiveNumber(true);
							m_iconPrefab.setActiveLevel(false);
							setRarity(Rarity, true);
							break;
						// These modes switch to the number slot without setting a value, so it
						// shows whatever number was set last, for example by setNum.
						case 25:
						case 26:
						case 27:
						case 29:
						case 32:
							m_iconPrefab.setActiveNumber(true);
							m_iconPrefab.setActiveLevel(false);
							break;
					}
				}
				
				// Without NumLv both level and number are hidden regardless of sort mode.
				if ((m_uselyt & UseLyt.NumLv) != UseLyt.NumLv) {
					m_iconPrefab.setActiveLevel(false);
					m_iconPrefab.setActiveNumber(false);
				}
				
				// The flags below only switch parts on; outside the unknown branch nothing here
				// switches them off again.
				if ((m_uselyt & UseLyt.NumCo) == UseLyt.NumCo) {
					m_iconPrefab.setCostAndLevelMode();
					m_iconPrefab.setActiveCost(true);
				}
				
				if ((m_uselyt & UseLyt.NumHeld) == UseLyt.NumHeld) {
					m_iconPrefab.setActiveHeld(true);
				}
				
				if ((m_uselyt & UseLyt.NumChk) == UseLyt.NumChk) {
					m_iconPrefab.setActiveCheck(true);
				}

				if ((m_uselyt & UseLyt.Buff) == UseLyt.Buff) {
					m_iconPrefab.setActivePowerUp(true);
				}
			}
		}
		
		/// <summary>
		/// Override point; this version shows the pool's icon and frame for the current card id.
		/// </summary>
		protected virtual void _textureUpdate()
		{
			CardTexInfo info = DeckCardIconPool.Instance.getTexInfo(m_cardid);
			setIconTexture(info.icon_texture, info.icon_material);
			setFrameTexture(info.frame_texture, info.frame_material);
		}

		public virtual void OnUpdate()
		{
			if(m_iconPrefab == null){
				return;
			}
			
			// Order matters: flags first, then textures, then check, bookmark, new and frame, each
			// of which can override what _useLytUpdate set.
			_useLytUpdate();
			
			_textureUpdate();
			
			// ﾁｪｯｸ
			bool isVisible = true;
			// The check mark follows m_checkCount alone, overriding the NumChk flag handled
			// earlier: count 0 hides it, any other value shows it.
			if(m_checkCount == 0){
				isVisible = false;
			}
			
			m_iconPrefab.setActiveCheck        ( isVisible );
			m_iconPrefab.setCheck              ( m_checkCount );
			
			// Bookmark
			if((m_uselyt & UseLyt.Fav) == UseLyt.Fav){
				// Favorite and new status come from GameDocument by serial, not card id.
				if(GameDocument.Doc.MyCard_isFav(this.serial)){
					m_iconPrefab.setActiveBookmark(true);
				}
				else{
					m_iconPrefab.setActiveBookmark(false);
				}
			}
			
			
			// New
			if((m_uselyt & UseLyt.New) == UseLyt.New){
				GameDocument doc = GameDocument.Doc;
				bool isNew = doc.MyCard_isNew(this.serial);
				setVisibleNew(isNew);
			}
			
			// フレームの有無
			bool isFrame = true;
			// Uses the stored attribute, which buildLyt read from card data or setCardAttr changed
			// later.
			if(m_attribute == 0){
				isFrame = false;
			}
			m_iconPrefab.setVisibleFrame(isFrame);
		}
	}
}
