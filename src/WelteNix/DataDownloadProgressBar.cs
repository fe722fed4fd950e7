/*
 * Shows a download gauge and a count/max text from a loaded layout. buildLyt must run first,
 * because update returns at once while the layout or either object is missing. finalize removes
 * the layout, after which update again does nothing.
 */
using UnityEngine;

namespace WelteNix
{
	public class DataDownloadProgressBar 
	{
		private int m_downloadFileCount;
		private int m_downloadFileMax;

		private GmObjLayout m_lyt;
		GmObjSprite sys_download_gauge;
		GmObjText sys_download_filenum;

		public DataDownloadProgressBar()
		{
			m_downloadFileCount = 0;
			m_downloadFileMax = 0;
			this.sys_download_gauge = null;
			this.sys_download_filenum = null;
		}

		public void buildLyt()
		{
			GmXMLLayout xml_layout = new GmXMLLayout();

			this.m_lyt = xml_layout.LoadFile("SystemGraphic/download/layout", this, 0) as GmObjLayout;
			GmMain.GetBaseLayout().AddObjectAndFit(this.m_lyt);

			this.m_lyt.visible = true;

			this.sys_download_gauge = this.m_lyt.FindObject ("SYS_DOWNLOAD_GAUGE", 0) as GmObjSprite;
			this.sys_download_gauge.posX = 40f;
			this.sys_download_gauge.posY += 2f;
			// The gauge starts 1 unit wide; update later moves it to x 180 and sets its width.
			this.sys_download_gauge.sizeWidth = 1f;
			this.sys_download_gauge.sizeHeight += 5f;

			this.sys_download_filenum = this.m_lyt.FindObject ("SYS_DOWNLOAD_FILENUM", 0) as GmObjText;
			this.sys_download_filenum.SetText(string.Format("{0}/{1}", 0, m_downloadFileMax));
		}

		public void update()
		{
			if (this.m_lyt == null) {
				return;
			}
			if (this.sys_download_gauge == null) {
				return;
			}
			if (this.sys_download_filenum == null) {
				return;
			}

			// ゲージ更新
			int file_count = m_downloadFileMax * 2;// * 2 asset と zip があるため
			// Keeps the division below from dividing by zero when no max has been set.
			if (file_count <= 0) {
				file_count = 1;
			}
			this.sys_download_gauge.posX = 180f;
			// Integer arithmetic: with max 10 and count 5, the width is 548*5/20 = 137.
			this.sys_download_gauge.sizeWidth = 548 * m_downloadFileCount / file_count;

			this.sys_download_filenum.SetText(string.Format("{0}/{1}", this.m_downloadFileCount, this.m_downloadFileMax));
		}

		public void finalize()
		{
			if (this.m_lyt != null) {
				this.m_lyt.RemoveParentRelease();
				this.m_lyt = null;
			}
		}

		public void setMax(int max)
		{
			this.m_downloadFileMax = max;
		}

		public void setCount(int count)
		{
			this.m_downloadFileCount = count;
		}
	}
}
