/*
 * Base for dialogs shown under a parent layout: Init stores the parent, and Show and Close do
 * nothing until one is set; otherwise they run the overridable _show and _close hooks.
 */
using UnityEngine;
using WelteNix;

namespace Common{
/// <summary>
	/// ダイアログ
/// </summary>
	public class CommonDialog{
		
		protected GmObjLayout m_lytParent;
		protected GmObjLayout m_lyt;

	public CommonDialog(){
			m_lyt = null;
	}

	public void Init( GmObjLayout layout ){
		if (layout == null) {
			return;
		}
		m_lytParent = layout;
		m_lyt = null;
	}
		
		public void Show(){
			if (m_lytParent == null) {
				return;	
			}
			_show();
		}
		
		
		public void Close(){
			if (m_lytParent == null) {
				return;	
			}
			_close();
		}

	virtual protected void _show(){}
	/// <summary>
	/// The default close releases the m_lyt a subclass loaded and clears it, so a repeated Close
	/// does nothing.
	/// </summary>
	virtual protected void _close(){
			
			if( m_lyt != null ){
				m_lytParent.ReleaseObject( m_lyt );
				m_lyt = null;
			}
		}

	}

}
