/*
 * Shows one weapon's image, name, skill name and skill detail. OnPreInit takes the weapon ID from
 * nextParam[1], which the weapon list sets on an icon tap, and builds the image path and texts
 * from it. The back handler returns to the previous scene, and a lower-menu tap clears
 * nextParam[0].
 */
using User;
using WelteNix;

namespace GameScene
{
	public class SceneEtcCollectionWeaponDetail : User.Scene
	{
		private const string IMAGE_SPRITE = "Graphic/Png/menu_ui/deck/weapon/weapon_";

		private string	ImageEquipWeponStr="";
		private string	equipNameText	= "";
		private string	equipSkillText	= "";
		private string	equipSkillCommentText	= "";

		public SceneEtcCollectionWeaponDetail( string name, int groupID ) : base ( name , groupID )
		{
		}


		public override void OnPreInit()
		{
			base.OnPreInit();

			int iconID =0;
			// nextParam[0] serves as the presence check for the ID in nextParam[1]. When it is
			// null, weapon ID 0 is used.
			if ( nextParam[0] != null ){
				iconID = (int)nextParam[1];
			}

			int evaNo=GameDocument.Doc.getEvaNo();


			int imgID				= GameDocument.Doc.Weapon_GetWeaponImgID( iconID );
			// Same image naming as the list icons: type 1 weapons add a two-digit suffix from
			// getEvaNo.
			if( GameDocument.Doc.Weapon_isType( iconID )==1 ){
				ImageEquipWeponStr	= IMAGE_SPRITE + imgID.ToString("000") + "_" + evaNo.ToString("00");
			}else{
				ImageEquipWeponStr	= IMAGE_SPRITE + imgID.ToString("000");
			}

			equipNameText			= GameDocument.Doc.Weapon_GetWeaponName( iconID );
			equipSkillText			= GameDocument.Doc.Weapon_GetWeaponSkillName( iconID );
			equipSkillCommentText	= GameDocument.Doc.Weapon_GetWeaponSkillDetail( iconID );
		}

		public override void OnInit()
		{
			base.OnInit();

			// 戻るボタンを有効
			setVisiblePrevButton( true );
		}

		public override void OnRelease ()
		{
			base.OnRelease ();
		}


		/// <summary>
		/// A back handler taking a UI button. It forwards to the base back handling without passing
		/// the button on.
		/// </summary>
		public void OnBack( GmObjUIButton touchObj )
		{
			base.OnTapBackButton( null );
		}


		/// <summary>
		/// 下メニューボタンタップ
		/// </summary>
		/// <param name="NextNo">Next no.</param>
		public override void OnTapLowerMenuButton( int NextNo )
		{
			base.OnTapLowerMenuButton( NextNo );
			// スクロールバーを最上部に設定する
			nextParam[0] = null;
		}


	}
}
