/*
 * Plays one of three result animations on a loaded layout. initialize stores the result type,
 * buildLyt loads the layout and attaches it to the given parent, and startAnim picks the animation
 * clip; startAnim does nothing until buildLyt has run.
 */
using WelteNix;

internal class SynchroResultEffect
{
	public enum SYNCHRO_RESULT
	{
		SYNCHRO_RESULT_1 = 1,
		SYNCHRO_RESULT_2,
		SYNCHRO_RESULT_3,
	}
	
	// リザルト
	private SYNCHRO_RESULT		m_resultType;
	private GmObjLayout			m_lyt;



	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SynchroResultEffect()
	{
		// Without initialize, startAnim plays the Success animation.
		m_resultType = SYNCHRO_RESULT.SYNCHRO_RESULT_1;
		m_lyt = null;
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	public void initialize(SYNCHRO_RESULT resultType)
	{
		m_resultType = resultType;
	}
	
	/// <summary>
	/// レイアウトをセットアップ
	/// </summary>
	public void buildLyt( GmObjLayout lyt )
	{
        GmXMLLayout xmlLoader = new GmXMLLayout();
        m_lyt = xmlLoader.LoadFile( "Layout/Deck/LayoutSynchroResultEffect", this ) as GmObjLayout;
        lyt.AddObject( m_lyt );
	}
	
	/// <summary>
	/// 画面開始
	/// </summary>
	public void startAnim()
	{
		if (m_lyt == null)
		{
			return;
		}

		// Value 1 plays Success, 2 GreatSuccess and 3 UltraSuccess; other values play nothing.
		switch (m_resultType)
		{
		case SYNCHRO_RESULT.SYNCHRO_RESULT_1:
			m_lyt.playAnimPlayer("Success", OnAnimEnd);
			break;
		case SYNCHRO_RESULT.SYNCHRO_RESULT_2:
			m_lyt.playAnimPlayer("GreatSuccess", OnAnimEnd);
			break;
		case SYNCHRO_RESULT.SYNCHRO_RESULT_3:
			m_lyt.playAnimPlayer("UltraSuccess", OnAnimEnd);
			break;
		}
	}
	/// <summary>
	/// 画面更新
	/// </summary>
	public void update()
	{
		if (m_lyt == null)
		{
			return;
		}

	}

	private void OnAnimEnd(string animName)
	{
	}
}
