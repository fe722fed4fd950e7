/*
 * Runs the deck menu scene, which routes to formation, weapon, synchro, evolve, card exchange and
 * card list screens by button number. OnInit resets synchro and sale state and sets the default
 * anchor scene. During the DECK_EDIT or SYNCHRO tutorial it locks every button but one, locks the
 * scroll window and stops lower-menu touches. Outside tutorials it shows an ad banner, which
 * OnRelease hides. Tutorial arrows are shown after fade-in and deleted before fade-out.
 */
using UnityEngine;
using WelteNix;
using User;
using Common;

namespace GameScene
{
	/// <summary>
	/// デッキ画面シーンクラス
	/// 　カード一覧
	/// 　フォーメーション設定
	/// </summary>
	class SceneDeck : Scene
	{
		//===========================================================
		//アクション
		//===========================================================
		public SceneDeck( string name, int groupID ) : base( name, groupID )
		{
		}
		
		/// <summary>
		/// Installs the fade listeners used for the scene's fade in and fade out.
		/// </summary>
		public override void OnPreInit()
		{
			base.OnPreInit();
			
			this.fadeInListener		= new MenuUIFadeListener();
			this.fadeOutListener	= new MenuUIFadeListener();
		}
		
		public void onTapButton( GmObjUIButton touchObj )
		{
			// Button 1 sets only the next scene. Buttons 3 to 6 share the card box scene and are
			// told apart by gAnchorScene. Any other number returns before the log call without
			// changing nextScene.
			switch ( touchObj.no ) {
				case 1:	// フォーメーション
					nextScene = "SCENE_DECK_FORMATION";
					break;

				case 2:	// 武器
					nextScene = "SCENE_DECK_WEPON";
					User.Scene.gAnchorScene = Scene.AnchorScene.DeckWepon;
					break;
				
				case 3:	// シンクロ
					nextScene = "SCENE_DECK_CARD_BOX";
					Scene.gAnchorScene = Scene.AnchorScene.DeckSynchro;
					break;

				case 4:	// 進化
					nextScene = "SCENE_DECK_CARD_BOX";
					Scene.gAnchorScene = Scene.AnchorScene.DeckEvolve;
					break;
				
				case 5:	// カード交換
					nextScene = "SCENE_DECK_CARD_BOX";
					Scene.gAnchorScene = Scene.AnchorScene.DeckCashExchange;
					break;
					
				case 6:	// カード一覧
					nextScene = "SCENE_DECK_CARD_BOX";
					Scene.gAnchorScene = Scene.AnchorScene.DeckCards;
					break;

				default:
					return;
			}
			Debug.Log( "onTapButton" );
		}
		
		/// <summary>
		/// Hides the banner that OnInit may have shown.
		/// </summary>
		public override void OnRelease () {
			base.OnRelease ();
			AdBannerObserver.HideBanner();
		}
		
		public override void OnInit()
		{
			base.OnInit ();
			
			DeckEditPrefabPool.Instance.Load();
			
			// Defaults the anchor to the card list; onTapButton overwrites it for the other
			// destinations.
			User.Scene.gAnchorScene = Scene.AnchorScene.DeckCards;

			// Clears synchro selections, sale card entries and multi-select mode each time the
			// scene opens, so the card box starts fresh.
			GameDocument.Doc.Synchro_reset();
			GameDocument.Doc.SaleCard_allClear();

			SceneDeckCardBox.synchroMultiSelect( false );
			
			// チュートリアル中は演出のため、行動制限をかける
			Tutorial.TutorialSave tutorial = Tutorial.TutorialSave.Instance;

			// In the DECK_EDIT tutorial buttons 2 to 6 are disabled and dimmed, leaving only
			// button 1 usable.
			if ( tutorial.isTutorial( Tutorial.TUTORIAL_PHASE.DECK_EDIT ) ) {
				GmObjUIButton button2 = this.layout.FindObject<GmObjUIButton>( 2 );
				GmObjUIButton button3 = this.layout.FindObject<GmObjUIButton>( 3 );
				GmObjUIButton button4 = this.layout.FindObject<GmObjUIButton>( 4 );
				GmObjUIButton button5 = this.layout.FindObject<GmObjUIButton>( 5 );
				GmObjUIButton button6 = this.layout.FindObject<GmObjUIButton>( 6 );
				GmObjLayoutScroll scrollWindow = this.layout.FindObject<GmObjLayoutScroll>( "Scroll" );
				
				button2.touchEnable = false;
				button3.touchEnable = false;
				button4.touchEnable = false;
				button5.touchEnable = false;
				button6.touchEnable = false;
				button2.alpha = 0.5f;
				button3.alpha = 0.5f;
				button4.alpha = 0.5f;
				button5.alpha = 0.5f;
				button6.alpha = 0.5f;
				scrollWindow.isScrollLock = true;
				scrollWindow.isScrollBarVisible = false;
				
				// ローワーメニューのタッチ機能を全面的に停止
				LayoutLowerMenuEventListener.setTouchEnable( 1, false );
			}

			// In the SYNCHRO tutorial only button 3 is enabled, and it keeps full opacity while
			// the others are dimmed.
			if ( tutorial.isTutorial( Tutorial.TUTORIAL_PHASE.SYNCHRO ) ) {
				GmObjUIButton button1 = this.layout.FindObject<GmObjUIButton>( 1 );
				GmObjUIButton button2 = this.layout.FindObject<GmObjUIButton>( 2 );
				GmObjUIButton button3 = this.layout.FindObject<GmObjUIButton>( 3 );
				GmObjUIButton button4 = this.layout.FindObject<GmObjUIButton>( 4 );
				GmObjUIButton button5 = this.layout.FindObject<GmObjUIButton>( 5 );
				GmObjUIButton button6 = this.layout.FindObject<GmObjUIButton>( 6 );
				GmObjLayoutScroll scrollWindow = this.layout.FindObject<GmObjLayoutScroll>( "Scroll" );
				
				button1.touchEnable = false;
				button2.touchEnable = false;
				button3.touchEnable = true;
				button4.touchEnable = false;
				button5.touchEnable = false;
				button6.touchEnable = false;
				button1.alpha = 0.5f;
				button2.alpha = 0.5f;
				button4.alpha = 0.5f;
				button5.alpha = 0.5f;
				button6.alpha = 0.5f;
				scrollWindow.isScrollLock = true;
				scrollWindow.isScrollBarVisible = false;
				
				// ローワーメニューのタッチ機能を全面的に停止
				LayoutLowerMenuEventListener.setTouchEnable( 1, false );
			}

			// The banner is shown only when neither tutorial phase is active.
			if ( !( tutorial.isTutorial( Tutorial.TUTORIAL_PHASE.DECK_EDIT ) ||
			      tutorial.isTutorial( Tutorial.TUTORIAL_PHASE.SYNCHRO ) ) )
			{
				AdBannerObserver.ShowBanner( 150 );
			}
			
			// On iOS, button 2 is hidden.
			if ( GmDefine.TARGET_PRATFORM == GmDefine.PRATFORM.IOS ) {
				GmObjUIButton wButton = this.layout.FindObject<GmObjUIButton>( 2 );
				wButton.visible = false;
			}
		}
		
		public override void OnPostFadeIn()
		{
			base.OnPostFadeIn();
			
			Tutorial.TutorialSave tutorial = Tutorial.TutorialSave.Instance;
			if ( tutorial.isTutorial( Tutorial.TUTORIAL_PHASE.DECK_EDIT ) ) {
				// Both tutorial phases show the same arrow style; only the final coordinate
				// differs (420 here, 520 for SYNCHRO).
				Tutorial.TutorialArrow.Show( Tutorial.TutorialArrow.ARROW_DIR.TOP, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 100f, 420f );
			}

			if ( tutorial.isTutorial( Tutorial.TUTORIAL_PHASE.SYNCHRO ) ) {
				Tutorial.TutorialArrow.Show( Tutorial.TutorialArrow.ARROW_DIR.TOP, Tutorial.TutorialArrow.ARROW_TYPE.IDLE, 25f, 50f, 100f, 520f );
			}
		}
		
		public override void OnPreFadeOut()
		{
			base.OnPreFadeOut();

			// Removes every tutorial arrow before leaving, including the ones shown in
			// OnPostFadeIn.
			Tutorial.TutorialArrow.DeleteAll();
		}
	}
}
