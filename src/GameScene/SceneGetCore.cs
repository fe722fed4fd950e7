/*
 * Core purchase screen. OnInit shows a private banner, builds one LayoutGetCore plate for each
 * shop item of type 1 inside the Scroll object, and resets the billing state. A plate's buy button
 * calls OnTapBuyButton, which either refuses a purchase that would take cores over 999 or opens a
 * yes/no confirmation and hands the product ID to IabService. Confirming popup 1 starts billing
 * setup and pauses the banner. OnUpdate then drives IabService every frame and resumes the banner
 * once no purchase is in progress, while server results move the billing state forward in
 * OnWWWSuccess and OnWWWFailure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using User;
using WelteNix;
using EvaGateUtility = Common.Utility.EvaGateUtility;
using User.Iab;

namespace GameScene
{
	class SceneGetCore : User.Scene
	{
		private List<LayoutGetCore> m_coreList;
		
		/// <summary>
		/// True from a confirmed purchase until OnUpdate sees that purchasing has finished, so the
		/// banner is resumed once for each pause.
		/// </summary>
		private bool isHidePrivateBannerByBuying = false;
		
		public SceneGetCore (string name, int groupID) : base (name, groupID)
		{
		}

		public override void OnPreInit ()
		{
			base.OnPreInit ();
			Debug.Log ("sceneName : " + name);
			
			User.Main.SetVisibleLower (true);
			User.Main.SetVisibleUpper (true);
			
		}
		public override void OnInit ()
		{
			base.OnInit ();
			
			// The customer ID passed to the banner is derived from the user custom ID.
			string Evangcustom = EvaGateUtility.getCustomerId(GmDefine.USER_CUSTOM_ID.ToString());
			
			AdBannerObserver.ShowPrivateBanner(150, Evangcustom);
			
			isHidePrivateBannerByBuying = false;
			
			// j counts only the plates actually placed, so skipped items leave no gaps: plate k
			// sits at 160 * k + 40, for example 360 for the third plate.
			int j = 0;
			int num = GameDocument.Doc.ShopItem_GetCount ();
			GmObjLayoutScroll scroll = (layout.FindObject ("Scroll")) as GmObjLayoutScroll;
			m_coreList = new List<LayoutGetCore>();
			for (int i = 0; i < num; i++) {
				int itemid = GameDocument.Doc.ShopItem_GetItemID (i);
    			
				if (GameDocument.Doc.ShopItem_GetType(itemid) == 1) {
					LayoutGetCore core = new LayoutGetCore (itemid);
					core.posY = 160 * j + 40;
					scroll.AddObject (core.lyt);
					core.lyt.SetLayerChildAll (scroll.layer);
					core.BuyCallback = OnTapBuyButton;
					m_coreList.Add (core);
					j ++;
				}
			}
    		// The scroll range fits every plate; with 3 plates it is 160 * 3 + 20 = 500.
    		scroll.scrollMaxY = 160 * j + 20;
			
			layout.touchEnable = true;
			setVisiblePrevButton(true);

			// The billing state starts at NONE each time this screen opens.
			IabService.SetState (IabService.IAB_STATE.NONE);
		}
		
		/// <summary>
		/// The banner is hidden both here and on release, before the base handling runs.
		/// </summary>
		public override void OnTapBackButton (GmObjButton touchObj)
		{
			AdBannerObserver.HidePrivateBanner();
			
			base.OnTapBackButton (touchObj);
		}
		
		public override void OnRelease ()
		{
			AdBannerObserver.HidePrivateBanner();
			
			base.OnRelease ();
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			
			// Each plate's update only clears its selection flag.
			for (int i = 0; i < m_coreList.Count; i++)
				m_coreList [i].OnUpdate ();
       		
			// Billing advances every frame, and the banner check below uses the state this call
			// leaves.
			IabService.IabUpdate ();

			if (isHidePrivateBannerByBuying && !IabService.isInPurchasing())
			{
				isHidePrivateBannerByBuying = false;
				
				AdBannerObserver.ResumePrivateBanner();
			}
		}
   		
		public override bool OnPopupEnded (int popupNo, GmObjUIButton btn)
		{
			bool actionFlag = base.OnPopupEnded (popupNo, btn);
			// Only popup 1, the purchase confirmation, is handled here; the button numbered
			// 0x00010000 is the one logged as YES.
			if (popupNo == 1) {
				if (btn.no == 0x00010000) {
					Debug.Log ("YESが押された");
				
					IabService.SetState (IabService.IAB_STATE.SETUPSTART);
				
					isHidePrivateBannerByBuying = true;
					AdBannerObserver.PausePrivateBanner();
				}
			}
			return actionFlag;
		}
		
		/// <summary>
		/// Request numbers map to billing steps: 0x01000000 starts the flow, 0x01000001 starts
		/// consumption, and 0x01000002 ends it and refreshes user data.
		/// </summary>
		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);

			if (wwwNo == 0x01000000) {
				IabService.SetState (IabService.IAB_STATE.FLOWSTART);
			} else if (wwwNo == 0x01000001) {
				IabService.SetState (IabService.IAB_STATE.CONSUMESTART);
			} else if (wwwNo == 0x01000002) {
				IabService.SetState (IabService.IAB_STATE.END);
				GameDocument.Doc.UserData_Update();
			}
		}

		/// <summary>
		/// Failures of 0x01000001 and 0x01000002 set the state back to VERIFYSTART and UPDATESTART;
		/// a failure of any other request leaves the state unchanged.
		/// </summary>
		public override void OnWWWFailure(int wwwNo, int errNo)
		{
			base.OnWWWFailure(wwwNo, errNo);

			if (wwwNo == 0x01000001) {
				IabService.SetState(IabService.IAB_STATE.VERIFYSTART);
			} else if (wwwNo == 0x01000002) {
				IabService.SetState (IabService.IAB_STATE.UPDATESTART);
			}
		}
   		
   		
   		public void OnTapBuyButton(LayoutGetCore lyt)
   		{
   			Debug.Log ("購入 [productid " + lyt.productID + "]" +
   					"[price " + lyt.price + "]" +
   					"[quantity " + lyt.quantity + "]");
   			
   			// Example: holding 950 cores, a 60-core pack would give 1010, which is over 999, so an
   			// OK popup numbered 2 is shown instead of the confirmation.
   			if (GameDocument.Doc.getCore () + lyt.quantity > 999) {
   				PopUpOpen (GmScene.POPUP_TYPE.OK, 2, 340,
			   			string.Empty, "コアが上限に達してしまいます\n\n" +
							     "コアを消費して\n\n" +
							     "もう一度お買い求めください", string.Empty);
   			} else {
				PopUpOpen (GmScene.POPUP_TYPE.YES_NO, 1, 340,
						"\nコア購入確認", "コア" + lyt.quantity + "個を" + "￥" + lyt.price + "で" + "\n\n購入しますか？", string.Empty);
   			}
   			
   			// The state is reset and the product ID stored in both branches, so a following
   			// confirmation in popup 1 buys this plate's product.
   			IabService.SetState (IabService.IAB_STATE.NONE);
   			IabService.SetProductId (lyt.productID);
   		}
	}
	

	/// <summary>
	/// One shop plate: it loads the plate layout, looks up its sprites, fills in the quantity and
	/// price digits from the shop item, and raises BuyCallback from BUY.
	/// </summary>
	public class LayoutGetCore
	{
		private GmObjUIButton m_objButton;
    	private GmObjSprite m_objCore;
		private GmObjSprite m_objCore1;
		private GmObjSprite m_objCore2;
		private GmObjSprite m_objCore3;
		private GmObjSprite m_objPiece;
		private GmObjSprite m_objYenMark;
		private GmObjSprite m_objPrice1;
		private GmObjSprite m_objPrice2;
		private GmObjSprite m_objPrice3;
		private GmObjSprite m_objPrice4;
		private GmObjSprite m_objPlate;
		private GmObjLayout m_lyt;
		private bool m_isSelected;
		
    	private string m_productid;
		private int m_quantity;
    	private int m_price;
    	private int m_itemid;

		public LayoutGetCore(int ItemID)
		{
			GmXMLLayout lytLoader = new GmXMLLayout ();
			m_lyt = lytLoader.LoadFile ("Layout/Shop/LayoutGetCorePlate", this) as GmObjLayout;

			// Each failed lookup logs a warning and returns early, leaving the plate with no
			// product data and no digits.
			if (m_lyt == null) {
				Debug.LogWarning ("GetCorePlate ロード失敗");
				return;
			}

			m_objButton = m_lyt.FindObject ("Button") as GmObjUIButton;
			m_objCore = m_lyt.FindObject ("Core") as GmObjSprite;
			m_objCore1 = m_lyt.FindObject ("Core1") as GmObjSprite;
			m_objCore2 = m_lyt.FindObject ("Core2") as GmObjSprite;
			m_objCore3 = m_lyt.FindObject ("Core3") as GmObjSprite;
			m_objPiece = m_lyt.FindObject ("Piece") as GmObjSprite;
			m_objYenMark = m_lyt.FindObject ("YenMark") as GmObjSprite;
			m_objPrice1 = m_lyt.FindObject ("Price1") as GmObjSprite;
			m_objPrice2 = m_lyt.FindObject ("Price2") as GmObjSprite;
			m_objPrice3 = m_lyt.FindObject ("Price3") as GmObjSprite;
			m_objPrice4 = m_lyt.FindObject ("Price4") as GmObjSprite;
			m_objPlate = m_lyt.FindObject ("Plate") as GmObjSprite;

			if (m_objButton == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objButton]");
				return;
			}

			if (m_objCore == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objName]");
				return;
			}
			
			if (m_objCore1 == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objName1]");
				return;
			}
			
			if (m_objCore2 == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objName2]");
				return;
			}
			
			if (m_objCore3 == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objName3]");
				return;
			}
			
			if (m_objPiece == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objPiece]");
				return;
			}

			if (m_objYenMark == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objYenMark]");
				return;
			}
			
			if (m_objPrice1 == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objPrice1]");
				return;
			}
			
			if (m_objPrice2 == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objPrice2]");
				return;
			}
			
			if (m_objPrice3 == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objPrice3]");
				return;
			}
			
			if (m_objPrice4 == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objPrice4]");
				return;
			}
			
			if (m_objPlate == null) {
				Debug.LogWarning ("FindObject 失敗 [m_objPlate]");
				return;
			}
			
			m_productid = GameDocument.Doc.ShopItem_GetProductID (ItemID);
			m_quantity = GameDocument.Doc.ShopItem_GetQuantity (ItemID);
			m_price = GameDocument.Doc.ShopItem_GetPrice (ItemID);
			m_itemid = ItemID;

			int m_setQuantity = GameDocument.Doc.ShopItem_GetQuantity (ItemID);
			int m_setPrice = GameDocument.Doc.ShopItem_GetPrice (ItemID);

			// Digits go into the sprites Core1, Core2 and so on, and Price1, Price2 and so on,
			// starting from the ones place.
			SetNumber ("Core", m_setQuantity);
			SetNumber ("Price", m_setPrice);

			// Resets the three core digit sprites to full white.
			GmObjSprite core1 = m_lyt.FindObject ("Core1") as GmObjSprite;
			GmObjSprite core2 = m_lyt.FindObject ("Core2") as GmObjSprite;
			GmObjSprite core3 = m_lyt.FindObject ("Core3") as GmObjSprite;
			core1.colorR = 1.00f;
    		core1.colorG = 1.00f;
    		core1.colorB = 1.00f;
			core2.colorR = 1.00f;
    		core2.colorG = 1.00f;
    		core2.colorB = 1.00f;
			core3.colorR = 1.00f;
    		core3.colorG = 1.00f;
    		core3.colorB = 1.00f;
			
			BuyCallback = null;
		}
		
		public string productID
    	{
    		get { return m_productid; }
    	}
    	
    	public int quantity
    	{
    		get { return m_quantity; }
    	}

    	public int price
    	{
    		get { return m_price; }
    	}
    	
    	public int ItemID
    	{
    		get { return m_itemid; }
    	}
    	
    	public Action<LayoutGetCore> BuyCallback {
			get;
			set;
		}
		
		/// <summary>
		/// Writes num one decimal digit per sprite, lowest digit first, into sprites named str plus
		/// 1, 2 and so on, setting each animation frame to the digit and making the sprite visible.
		/// Example: 250 with Price gives Price1 = 0, Price2 = 5, Price3 = 2, and higher sprites
		/// keep their previous state.
		/// </summary>
		void SetNumber(string str, int num)
		{
			int len = num.ToString().Length;
			int n = num;
			for (byte i = 0; i < len; i++) {
			string Numstr = str + (i + 1);
			Debug.Log (":::data:::" + Numstr);
			GmObjSprite spr = m_lyt.FindObject(Numstr) as GmObjSprite;
			
			byte val = (byte)(n % 10);
			
			spr.texAnimNo = val;
			n /= 10;
			spr.visible = true;
			}
		}
		
  		// 選択されている？
    	public bool isSelected
    	{
    		get { return m_isSelected; }
    	}
		public GmObjLayout lyt {
			get { return m_lyt; }
		}
		
		/// <summary>
		/// The position accessors return 0 and ignore writes when the layout failed to load.
		/// </summary>
		public float posX {
			get {
				if (m_lyt == null) {
					return 0.0f;
				}
				return m_lyt.posX;
			}
			set {
				if (m_lyt == null) {
					return;
				}
				m_lyt.posX = value;
			}
		}
		
		public float posY {
			get {
				if (m_lyt == null) {
					return 0.0f;
				}
				return m_lyt.posY;
			}
			set {
				if (m_lyt == null) {
					return;
				}
				m_lyt.posY = value;
			}
		}
		
		/// <summary>
		/// Called every frame by SceneGetCore; only this method assigns m_isSelected, so isSelected
		/// reads false after each update.
		/// </summary>
		public void OnUpdate ()
		{
			m_isSelected = false;
		}
		
		/// <summary>
		/// Button handler for the plate; passes this plate to BuyCallback, which SceneGetCore sets
		/// to OnTapBuyButton.
		/// </summary>
		public void BUY (GmObjUIButton touchObj)
		{
			if (BuyCallback != null)
				BuyCallback (this);
		}
	}
}
