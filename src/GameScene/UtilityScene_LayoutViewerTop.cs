/*
 * Builds a scrolling menu with one button per row of the LayoutName table and turns a button tap
 * into a jump to the viewer scene. OnInit loads the shared button layout once per row, sets its
 * title from column 0 and stores the row index in the button's no. It stacks the buttons 110 units
 * apart. OnEvent reads that no back, copies the row's column 1 path into nextParam[0] and sets
 * nextScene. The viewer scene reads that path as the file to load.
 */
using WelteNix;

namespace GameScene
{
    public class UtilityScene_LayoutViewerTop : User.Scene
    {

        /// <summary>
        /// Each row is a display title in column 0 and a layout path in column 1. Only column 1
        /// reaches the viewer. Row order decides both the on-screen position and the button number.
        /// </summary>
        public string[,] LayoutName =new string[,] {
            { "01_ノーマルクエスト", "" },
            { "02_スペシャルクエスト", "" },
            { "03_クエスト選択", "" },
            { "04_助っ人選択", "Layout/Common/LayoutHelpPlate" },
            { "05_助っ人詳細", "Layout/Common/LayoutHelpDetail" },
            { "07_クリア報酬", "Layout/Common/LayoutQuestResult" },
            { "08_フレンドポイントゲット", "Layout/Common/LayoutPopupGetFP" },
            { "09_フレンド申請", "Layout/Common/LayoutPopupFriendRequest" },
            { "16_覚醒進化", "Layout/Deck/LayoutEvolve" },
            { "並べ替え", "Layout/Common/LayoutSort" },
            { "12_デッキ選択", "Layout/Deck/LayoutDeckSelect" },
            { "13_デッキ作成(デッキ編集)", "Layout/Deck/LayoutFormation" },
            { "カード詳細画面", "Layout/Deck/LayoutCardDetail" },
            { "シンクロ合成画面", "Layout/Deck/LayoutSynchro" },
            { "有料ガチャ画面","Layout/Gacha/LayoutGachaPayment"} ,
            { "無料ガチャ画面","Layout/Gacha/LayoutGachaFree"} ,
            { "お知らせ画面","Layout/Etc/LayoutEtcNotice"} ,
            { "設定画面",  "Layout/Etc/LayoutEtcSetting"},
            { "ショップ_年齢確認",  "Layout/Shop/LayoutShopConfirmAge"},
            { "ショップ_コア購入",  "Layout/Shop/LayoutGetCorePlate"},
            { "フレンド_ID検索画面",  "Layout/Friend/LayoutFriendIDSearch"},
            { "フレンド_受信ボックス",  "Layout/Friend/LayoutFriendMailBox"},
            { "ショップ_フレンド数拡大",  "Layout/Shop/LayoutShopExFriend"},
            { "ショップ_カードBOX拡大",  "Layout/Shop/LayoutShopExBox"},
            { "ショップ_体力回復",  "Layout/Shop/LayoutShopRecover"},
        };

        public UtilityScene_LayoutViewerTop(string name, int groupID)
            : base(name, groupID)
        {
        }

        // 初期化前に呼ばれる関数

        public override void OnPreInit() 
        {
            base.OnPreInit();
        }

        //初期化時に呼ばれる関数

        public override void OnInit() 
        {
            base.OnInit();

            GmXMLLayout loader = new GmXMLLayout();
            
            GmObjLayoutScroll scroll = this.layout.FindObject("Scroll") as GmObjLayoutScroll;

            for (int i = 0; i < LayoutName.GetLength(0); i++)
            {
                // The same button layout is loaded fresh for every row. A failed load skips that
                // row but keeps its index, which leaves a 110-unit gap in the list.
                GmObjLayout _lyt = loader.LoadFile("Layout/Utility/LayoutViewerButton", this) as GmObjLayout;
                if (_lyt != null)
                {
                    GmObjButton Button = _lyt.FindObject("Button") as GmObjButton;
                    GmObjText Title = _lyt.FindObject("Title") as GmObjText;

                    Title.SetText(LayoutName[i, 0]);
                    // The row index is stored on the button so that OnEvent can find the row again
                    // without searching.
                    Button.no = i;
                    scroll.AddObject(_lyt);
                    // Rows sit at posY = i * 110, so row 3 is placed at 330.
                    _lyt.posY = i * 110;
                    _lyt.posX = 20f;
                }
            }

            layout.posY = 50f;
            // With the 25 rows in the table, the scroll limit is 110 * 25 = 2750, which matches
            // the row spacing used above.
            scroll.scrollMaxY = 110 * LayoutName.GetLength(0);
        }

        //更新処理時に呼ばれる関数
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        //イベントの受け取りはこちら

        public void OnEvent(GmObjButton touchObj) 
        {
            int no = touchObj.no;
            // Only numbers that fall inside the table's row count switch scenes. Any other button
            // number is ignored.
            if (no < LayoutName.GetLength(0))
            {

                // The chosen row's path becomes the parameter that the viewer scene loads.
                nextParam[0] = LayoutName[no, 1];
                nextScene = "UTIL_SCENE_LAYOUT_VIEWER";
            }
        }  
    }
}
