using UnityEngine;

using WelteNix;

namespace Common
{
	/// <summary>
	/// クエスト連携用のクラス（layoutのleadから合致したボタンをここに表示させる）
	/// Quest画面の１つ１つの画像のことザンス
	/// </summary>
	public class LayoutQuestBase {
		
		/// <summary>
		/// Fields are filled by a subclass; the base only reads them.
		/// </summary>
		protected	QuestType		m_type;			// クエストタイプ

		protected	string			m_title;		// タイトル
		protected	bool			m_isNew;		// new の表示（新しく解放するとき）
		protected	bool			m_isClear;		// clear の表示（達成済）

		protected	GmObjButton		m_objButton;	// レイアウトデータ（leadで読み込み,現在LayoutQuestPlate）
		protected	GmObjSprite		m_objClear;		// レイアウトデータ（leadで読み込み,現在LayoutQuestPlate）
		protected	GmObjSprite		m_objNew;		// レイアウトデータ（leadで読み込み,現在LayoutQuestPlate）
		protected	GmObjText		m_objTitle;		// レイアウトデータ（leadで読み込み,現在LayoutQuestPlate）

		protected	GmObjLayout		m_lyt;			// 本体

		protected	bool			m_isSelected;

		/// <summary>
		/// 初期化
		/// </summary>
		public LayoutQuestBase() {
			
		}
		
		/// <summary>
		/// ボタンのNoを設定
		/// </summary>
		/// <param name="no">No.</param>
		public virtual void	setNo(int no) {

			if (m_objButton == null) {
				
				return ;
			}
			if (m_objClear == null) {
				
				return ;
			}
			if (m_objNew == null) {
				
				return ;
			}
			if (m_objTitle == null) {
				
				return ;
			}
			
			m_objButton.no	= no;
			m_objClear.no	= no;
			m_objNew.no		= no;
			m_objTitle.no	= no;

		}

		/// <summary>
		/// 毎フレーム 処理
		/// </summary>
		public virtual void OnUpdate()
		{
			m_isSelected	= false;
		}

		/// <summary>
		/// この QuestPlate が選択された時に呼ばれる
		/// </summary>
		/// <param name="touchObj">Touch object.</param>
		public void OnTapQuestButton( GmObjButton touchObj )
		{
			Debug.Log( "OnTapQuestButton[title " + m_title + "]" );

			m_isSelected	= true;
		}
		
		/// <summary>
		/// xPosの取得
		/// </summary>
		/// <returns>The x position.</returns>
		public	float	posX {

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

		/// <summary>
		/// yPosの取得
		/// </summary>
		/// <returns>The y position.</returns>
		public	float	posY {
			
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
		/// 選択判定用
		/// </summary>
		public bool isSelected {

			get { return m_isSelected; }

		}

		/// <summary>
		/// layoutを取得（親に追加する為）
		/// </summary>
		public GmObjLayout lyt {

			get { return m_lyt; }

		}
	}
}
