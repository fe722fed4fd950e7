/*
 * Shows the weapon collection as a scrolling grid, five per row, building one icon per update.
 * Each WeaponIcon loads either a placeholder or a weapon icon layout into the shared scroll
 * container and draws its position number. Tapping an icon stores the scroll offset and weapon ID
 * in the parent scene's nextParam and requests the weapon detail scene. Back and lower-menu taps
 * clear nextParam[0].
 */
using System.Collections;
using User;
using WelteNix;

namespace GameScene
{
	public class SceneEtcCollectionWeapon : User.Scene
	{

		/// <summary>
		/// Row size and spacing for the scroll height in OnInit. WeaponIcon.SetIconNo repeats the
		/// same numbers as literals, so both places must change together.
		/// </summary>
		const byte	ICON_SIDE_LINE	= 5;
		const byte	ICON_WIDTH_SPACE	= 120;
		const byte	ICON_LEFT_OFS	= 20;
		const byte	ICON_TOP_OFS	= 10;

		/// <summary>
		/// The total weapon count and the number of icons built so far. loadWeaponNum is also the
		/// next weapon index.
		/// </summary>
		private int		weaponNum;
		private int		loadWeaponNum;

		private ArrayList	weponIconList;

		private GmObjLayout		mainLyt			= null;
		private GmObjLayoutScroll	scroll		= null;

		private static int gScrollY = 0;

		private int userEvaNo;

		public SceneEtcCollectionWeapon( string name, int groupID ) : base ( name , groupID )
		{}


		public override void OnPreInit()
		{
			base.OnPreInit();

			// フェードの設定
			fadeInListener	= new MenuUIFadeListener();
			fadeOutListener	= new DefaultFadeListener();
		}


		public override void OnInit()
		{
			base.OnInit();

			// 戻るボタンを有効
			setVisiblePrevButton( true );

			layout.posY += 40;

			loadWeaponNum		= 0;

			weponIconList		= new ArrayList();

			scroll				= (GmObjLayoutScroll)layout.FindObject( "Scroll" );
			mainLyt				= layout;

			weaponNum		= GameDocument.Doc.Weapon_GetAllWeaponCount();
			// Same height rule as the card list: 7 weapons give (6 / 5 + 1) * 120 + 15 = 255.
			scroll.scrollMaxY	= ((weaponNum - 1) / ICON_SIDE_LINE + 1) * ICON_WIDTH_SPACE + 15;
			scroll.scrollY		= gScrollY;

			// Read once here and passed to every icon, so the images chosen use the value current
			// when the scene starts.
			userEvaNo = GameDocument.Doc.getEvaNo();

		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			LoadMethod();
			// Walks only the icons built so far. The list always holds exactly loadWeaponNum
			// entries.
			for( int i=0;i<loadWeaponNum;i++ ){
				WeaponIcon	weponIcon	= (WeaponIcon)weponIconList[i];
				weponIcon.OnUpdate();
			}

		}

		public override void OnRelease ()
		{
			base.OnRelease ();
		}

		private void LoadMethod()
		{
			// Adds one icon per call, so the grid fills one weapon per update.
			if( loadWeaponNum >= weaponNum ){ return; }

			WeaponIcon	w		= new WeaponIcon( ref mainLyt , ref scroll , this );

			int iconID			= GameDocument.Doc.Weapon_GetWeaponID( loadWeaponNum );
			int	weaponType 		= GameDocument.Doc.Weapon_isType( iconID );

			bool isHaveCard		= GameDocument.Doc.Weapon_isExist( iconID );

			w.SetIconNo( loadWeaponNum , iconID , isHaveCard , weaponType , userEvaNo);
			weponIconList.Add( w );

			loadWeaponNum++;
		}

		/// <summary>
		/// 戻るボタンタップ
		/// </summary>
		/// <param name="touchObj">Touch object.</param>
		public override void OnTapBackButton( GmObjButton touchObj )
		{
			base.OnTapBackButton (touchObj);
			nextParam[0] = null;
		}

		/// <summary>
		/// 下メニューボタンタップ
		/// </summary>
		/// <param name="NextNo">Next no.</param>
		public override void OnTapLowerMenuButton( int NextNo )
		{
			base.OnTapLowerMenuButton( NextNo );
			// スクロールバーを最上部に設定する

			// 最初に戻る
			nextParam[0] = null;
		}


		public class WeaponIcon
		{
			private const string IMAGE_SPRITE = "Graphic/Png/menu_ui/deck/weapon/weapon_";

			public string	ImageSpriteStr;

			private GmObjLayout			mainLyt;
			private GmObjLayoutScroll	scroll;

			private int	weaponID;

			private Common.LayoutNumber	CollectionIconNo	= null;

			public SceneEtcCollectionWeapon parentCls;

			/// <summary>
			/// The ref arguments are copied into fields, so later reassignment of the caller's
			/// variables does not reach this icon.
			/// </summary>
			public WeaponIcon( ref GmObjLayout lyt , ref GmObjLayoutScroll scl , SceneEtcCollectionWeapon cls )
			{
				mainLyt	= lyt;
				scroll	= scl;
				parentCls = cls;
				MyDebug.UNUSED_VARIABLE( mainLyt );
			}

			public void SetIconNo( int no , int ID , bool isExist , int isType , int evaNo )
			{
				string	layoutfilename		= null;

				GmXMLLayout	xmlflyt = new GmXMLLayout();

				weaponID	= ID;

				layoutfilename	= "Layout/Etc/LayoutEtcCollectionNullIcon";
				// Only owned weapons of type 0 or 1 get a real icon; everything else shows the
				// placeholder. Type 1 adds a two-digit suffix, so image 12 with number 3 gives
				// weapon_012_03.
				if( isExist && isType < 2 ){
					int imgID				= GameDocument.Doc.Weapon_GetWeaponImgID( weaponID );
					layoutfilename			= "Layout/Etc/LayoutEtcCollectionWeaponIcon";
					if( isType==1 ){
						ImageSpriteStr	= IMAGE_SPRITE + imgID.ToString("000") + "_" + evaNo.ToString("00");
					}else{
						ImageSpriteStr	= IMAGE_SPRITE + imgID.ToString("000");
					}
				}

				GmObjLayout	iconLyt = xmlflyt.LoadFile( layoutfilename, this ) as GmObjLayout;
				
				// Grid cell from the index: no 6 gives x = 140 and y = 130.
				iconLyt.posX = (no % 5) * 120 + 20;
				iconLyt.posY = (no / 5) * 120 + 10;
				
				iconLyt.SetLayerChildAll( scroll.layer );
				scroll.AddObject( iconLyt );

				//--------------------------------------
				CollectionIconNo = new Common.LayoutNumber();
				CollectionIconNo.type = Common.LayoutNumberBase.NumberType.font_num_012;
				CollectionIconNo.buildLyt( iconLyt, 3 );
				CollectionIconNo.setPos( 78, 103 );
				CollectionIconNo.setPri( 15 );
				// Shows the grid position counted from 1, not the weapon ID.
				CollectionIconNo.setValue( no + 1 );
				CollectionIconNo.OnUpdate();
			}


			public void OnUpdate()
			{

			}

			public void OnRelease()
			{
				mainLyt = null;
			}


			/// <summary>
			/// Passes the current scroll offset in nextParam[0] and the weapon ID in nextParam[1]
			/// to the detail scene.
			/// </summary>
			public void OnTapWeponIconButton( GmObjButton touchObj )
			{
				Debug.Log( "OnTapWeponIconButton" );
				parentCls.nextParam[0] = scroll.scrollY;
				parentCls.nextParam[1] = weaponID;
				parentCls.nextScene = "SCENE_ETC_COLLECTION_WEAPON_DETAIL";
			}

		}

	}
}
