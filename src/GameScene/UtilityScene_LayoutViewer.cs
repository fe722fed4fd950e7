/*
 * Loads one layout file, whose path is the first entry of nextParam, and adds it to this scene's
 * own layout so it can be viewed. If the load gives no GmObjLayout, it logs a warning and sends
 * the scene back to the list.
 */
using WelteNix;

namespace GameScene
{
    public class UtilityScene_LayoutViewer : User.Scene
    {
        public UtilityScene_LayoutViewer(string name, int groupID)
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

            setVisiblePrevButton(true);

            //デバッグ機能として指定のレイアウトを読み込む
            GmXMLLayout loader = new GmXMLLayout();
            GmObjLayout _lyt = loader.LoadFile(nextParam[0].ToString(), this) as GmObjLayout;
            if (_lyt != null)
            {
                this.layout.AddObject(_lyt);
            }else
            {
                UnityEngine.Debug.LogWarning("[" + nextParam[0] + "]は見つかりませんでした");
                // Setting nextScene here returns to the list scene instead of leaving an empty
                // viewer.
                nextScene = "UTIL_SCENE_LAYOUT_VIEWER_LIST";
            }
        }

        //更新処理時に呼ばれる関数

        public override void OnUpdate()
        {       
            base.OnUpdate();
        }
    }
}
