/*
 * Builds one quest plate. The constructor reads the quest's title, new, clear and event state from
 * GameDocument, loads the plate layout and binds its button, title text and two marker sprites. It
 * then sets their visibility and frames from that state. A failed load or a missing part stops
 * construction early with a warning; otherwise it ends by calling OnUpdate, which clears the
 * selection flag.
 */
using UnityEngine;

using WelteNix;

namespace Common
{
	/// <summary>
	/// クエスト連携用のクラス（layoutのleadから合致したボタンをここに表示させる）
	/// Quest画面の１つ１つの画像のことザンス
	/// </summary>
	public class LayoutQuest : LayoutQuestBase {
		
		protected	string			m_buttonFilePath;	// ボタンの画像A(初期)

		private		int				m_id;				// クエストのID
		private		int				m_eventFlag;		// イベントクエストかどうか(loadで使うので)

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LayoutQuest(QuestType type, int id) {

			m_type			= type;
			m_id			= id;
			
			// Only these three types read quest data; any other type keeps the defaults of a null
			// title, false flags and event flag 0.
			switch (m_type) {	// いらないかもしれないけどsoによって差分化できるように分岐させてます
			case	QuestType.Tutorial:
			case	QuestType.Normal:
			case	QuestType.Special:

				m_title		= GameDocument.Doc.Title_getTitleName(m_type, m_id);
				m_isNew		= GameDocument.Doc.Title_isNew(m_type, m_id);
				m_isClear	= GameDocument.Doc.Title_isClear( m_type, m_id );
				m_eventFlag	= GameDocument.Doc.Title_isEvent( m_type, m_id );

				break;

			}

			m_buttonFilePath	= "Graphic/Prefab/quest/quest_Questplate";	// デフォルト

			// EventQuestならボタン画像も差し替え
			if (m_type == QuestType.Special && m_eventFlag != 0) {

				m_buttonFilePath = "Graphic/Png/menu_ui/quest/quest_plateE" + m_id;
				
			}

			// layoutを設定（クエスト一覧）
			GmXMLLayout	loader = new GmXMLLayout();
			m_lyt	= loader.LoadFile("Layout/Common/LayoutQuestPlate", this, 0) as GmObjLayout;

			if (m_lyt == null) {
				
				Debug.LogWarning("QuestPlate ロード失敗");
				return ;
			}

			// 見つける系（これなかったら無理です）
			m_objButton	= m_lyt.FindObject("quest") as GmObjButton;
			m_objTitle	= m_lyt.FindObject("quename") as GmObjText;
			m_objNew	= m_lyt.FindObject("new") as GmObjSprite;
			m_objClear	= m_lyt.FindObject("clear") as GmObjSprite;

			if (m_objButton == null) {
				
				Debug.LogWarning("FindObject 失敗 [m_objButton]");
				return ;
			}
			if (m_objClear == null) {
				
				Debug.LogWarning("FindObject 失敗 [m_objClear]");
				return ;
			}
			if (m_objNew == null) {
				
				Debug.LogWarning("FindObject 失敗 [m_objNew]");
				return ;
			}
			if (m_objTitle == null) {
				
				Debug.LogWarning("FindObject 失敗 [m_objTitle]");
				return ;
			}

			// Both markers start hidden and are shown only if the matching flag is set.
			m_objClear.visible	= false;
			m_objNew.visible	= false;

			// テキスト変更
			m_objTitle.SetText( m_title );

			// エクストラの場合は、ボタン変更
			if (m_type == QuestType.Special) {
				
				m_objButton.texAnimNo	= 1;
			}

			// 新しく解放された場合チェック
			if (m_isNew == true) {
				
				m_objNew.visible	= true;
			}

			// クリアしてるかチェック
			if (m_isClear == true) {
				
				m_objClear.visible	= true;
			}

			// イベントクエストならテキスト非表示
			if (m_eventFlag > 0) {

				// Event plates hide the title and both markers, overriding the flag checks above,
				// and shift the button to x -235.
				m_objButton.posX	= -235.0f;

				m_objTitle.visible	= false;
				m_objNew.visible	= false;
				m_objClear.visible	= false;

			}

			// Running the update once here makes isSelected start out false.
			OnUpdate();

		}

		/// <summary>
		/// クエストタイプ(次の表示画面で使う)
		/// </summary>
		public	QuestType questType {

			get { return m_type; }

		}
		/// <summary>
		/// id(次の表示画面で使う)
		/// </summary>
		public	int id {

			get { return m_id; }

		}
		
	}
}
