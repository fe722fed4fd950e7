/*
 * Plays the level-up popup, showing before and after values for class level, cost and energy.
 * buildlyt loads the layout, looks up its sprites and creates six LayoutNumber displays, so it
 * must run before the other methods. LvupAnimStart plays "flash_open" and LvupAnimEnd plays
 * "flash_close". dir tracks the phase, and OnAnimEnd moves it forward when each animation ends.
 * update copies the animated sprites' color, alpha and Y position onto the numbers, arrows and
 * logos. It also resizes the clip layer to fit the square sprite.
 */
using Common;

namespace GameScene
{
	public class UserLvUpAnim
	{
		/// <summary>
		/// Phase: 0 idle, 1 opening, 2 open, 3 closing.
		/// </summary>
		public int dir{ get; set; }
		public int BLv{ get; set; }
		public int BCost{ get; set; }
		public int BEnergy{ get; set; }
		public int ACost{ get; set; }
		public int AEnergy{ get; set; }
		private WelteNix.GmObjLayer m_layer = null;
		private WelteNix.GmObjLayout m_lyt=null;
		private WelteNix.GmObjSprite logocolor=null;
		private WelteNix.GmObjSprite classcolor=null;
		private WelteNix.GmObjSprite costcolor=null;
		private WelteNix.GmObjSprite energycolor=null;
		private WelteNix.GmObjSprite logo1=null;
		private WelteNix.GmObjSprite logo2=null;

		private Common.LayoutNumber Bclass;
		private Common.LayoutNumber Aclass;
		private Common.LayoutNumber Bcost;
		private Common.LayoutNumber Acost;
		private Common.LayoutNumber Benergy;
		private Common.LayoutNumber Aenergy;
		private WelteNix.GmObjSprite arrow1 = null;
		private WelteNix.GmObjSprite arrow2 = null;
		private WelteNix.GmObjSprite arrow3 = null;
		private WelteNix.GmObjSprite square = null;

		public  void buildlyt(WelteNix.GmObjLayout layout)
		{
			WelteNix.GmXMLLayout xml = new WelteNix.GmXMLLayout ();
			m_lyt = xml.LoadFile ("Layout/Quest/LayoutUserLvupAnim", this, 0) as WelteNix.GmObjLayout;
			layout.AddObject (m_lyt);
			m_layer = m_lyt.FindObject("SquareLayer") as WelteNix.GmObjLayer;
			dir = 0;
			logocolor = m_lyt.FindObject ("logocolor") as WelteNix.GmObjSprite;
			classcolor = m_lyt.FindObject ("classcolor") as WelteNix.GmObjSprite;
			costcolor = m_lyt.FindObject ("costcolor") as WelteNix.GmObjSprite;
			energycolor = m_lyt.FindObject ("enecolor") as WelteNix.GmObjSprite;
			arrow1= m_lyt.FindObject("arrow1") as WelteNix.GmObjSprite;
			arrow2= m_lyt.FindObject("arrow2") as WelteNix.GmObjSprite;
			arrow3= m_lyt.FindObject("arrow3") as WelteNix.GmObjSprite;
			square=m_lyt.FindObject("square1") as WelteNix.GmObjSprite;
			logo1 = m_lyt.FindObject ("classlogo1") as WelteNix.GmObjSprite;
			logo2 = m_lyt.FindObject ("classlogo2") as WelteNix.GmObjSprite;
			// number_set reads BLv, BCost and BEnergy, so values set before buildlyt appear at
			// once. LvupAnimStart refreshes them in any case.
			number_set ();
		}
		private void number_set()
		{
			Bclass = new Common.LayoutNumber ();
			Bclass.type = Common.LayoutNumberBase.NumberType.font_num_030;
			Bclass.buildLyt (m_lyt, 3);
			Bclass.setPos (410, 432);
			Bclass.setValue (BLv);
			// Each number pair starts with the alpha of its row's arrow, so it fades in and out
			// with that arrow.
			Bclass.setAlpha (arrow1.alpha);
			Aclass = new Common.LayoutNumber ();
			Aclass.type = Common.LayoutNumberBase.NumberType.font_num_030;
			Aclass.buildLyt (m_lyt, 3);
			Aclass.setPos (550, 432);
			Aclass.setValue (BLv+1);
			Aclass.setAlpha (arrow1.alpha);

			Bcost = new Common.LayoutNumber ();
			Bcost.type = Common.LayoutNumberBase.NumberType.font_num_030;
			Bcost.buildLyt (m_lyt, 3);
			Bcost.setPos (410, 475);
			Bcost.setValue (BCost);
			Bcost.setAlpha (arrow2.alpha);
			Acost = new Common.LayoutNumber ();
			Acost.type = Common.LayoutNumberBase.NumberType.font_num_030;
			Acost.buildLyt (m_lyt, 3);
			Acost.setPos (550, 475);
			// At build time the cost and energy "after" values are before+1. number_update later
			// replaces them with ACost and AEnergy, while the level always shows BLv+1. Example:
			// BLv 4 shows 4 and 5.
			Acost.setValue (BCost+1);
			Acost.setAlpha (arrow2.alpha);
			Benergy = new Common.LayoutNumber ();
			Benergy.type = Common.LayoutNumberBase.NumberType.font_num_030;
			Benergy.buildLyt (m_lyt, 3);
			Benergy.setPos (410, 519);
			Benergy.setValue (BEnergy);
			Benergy.setAlpha (arrow3.alpha);
			Aenergy = new Common.LayoutNumber ();
			Aenergy.type = Common.LayoutNumberBase.NumberType.font_num_030;
			Aenergy.buildLyt (m_lyt, 3);
			Aenergy.setPos (550, 519);
			Aenergy.setValue (BEnergy+1);
			Aenergy.setAlpha (arrow3.alpha);
		}
		private void number_update()
		{
			Bclass.setValue (BLv);
			Aclass.setValue (BLv+1);
			Bcost.setValue (BCost);
			Acost.setValue (ACost);
			Benergy.setValue (BEnergy);
			Aenergy.setValue (AEnergy);
			Bclass.OnUpdate ();
			Aclass.OnUpdate ();
			Bcost.OnUpdate ();
			Acost.OnUpdate ();
			Benergy.OnUpdate ();
			Aenergy.OnUpdate ();
		}
		public void LvupAnimStart()
		{
			// Values are refreshed before opening. Clipping and ColorChange run once right away,
			// so the first frame matches the sprites before update is called.
			number_update ();
			m_lyt.playAnimPlayer("flash_open",OnAnimEnd);
			Clipping ();
			ColorChange ();
			// Stays 1 until "flash_open" ends; OnAnimEnd then sets it to 2.
			dir = 1;
		}
		public void LvupAnimEnd()
		{
			m_lyt.playAnimPlayer("flash_close",OnAnimEnd);
			// Stays 3 until "flash_close" ends; OnAnimEnd then sets it to 0.
			dir = 3;

		}
		public void update()
		{
			Clipping ();
			ColorChange ();
		}
		private void Clipping()
		{
			// The clip rectangle is the square's scaled size, placed so that it is centered on its
			// position plus offset. Example: posX 320, width 200, scaleX 0.5, offset 0 gives width
			// 100 and layer posX 270.
			float width =square.sizeWidth*square.scaleX;
			float height =square.sizeHeight*square.scaleY;
			m_layer.posX = square.posX-width/2+square.offsetPosX;
			m_layer.posY = square.posY-height/2+square.offsetPosY;
			m_layer.sizeWidth  = width;
			m_layer.sizeHeight  = height;
			m_layer.UpdateForce();
		}
		private void ColorChange()
		{
			// Only the color of logocolor, classcolor, costcolor and energycolor is read. Their
			// RGB values are copied onto the visible logos, numbers and arrows.
			float r=logocolor.colorR;
			float g=logocolor.colorG;
			float b=logocolor.colorB;
			logo1.SetColor (r, g, b);
			logo2.SetColor (r, g, b);
			r=classcolor.colorR;
			g=classcolor.colorG;
			b=classcolor.colorB;
			Bclass.setcolor(r,g,b);
			Aclass.setcolor(r,g,b);
			arrow1.SetColor (r, g, b);
			Bclass.setAlpha (arrow1.alpha);
			Aclass.setAlpha (arrow1.alpha);
			// Number rows take the Y position of their arrow, so they move with the animation.
			Bclass.posY=arrow1.posY;
			Aclass.posY=arrow1.posY;
			Bclass.OnUpdate ();
			Aclass.OnUpdate ();
			r=costcolor.colorR;
			g=costcolor.colorG;
			b=costcolor.colorB;
			Bcost.setcolor(r,g,b);
			Acost.setcolor(r,g,b);
			arrow2.SetColor (r, g, b);
			Bcost.setAlpha (arrow2.alpha);
			Acost.setAlpha (arrow2.alpha);
			Bcost.posY=arrow2.posY;
			Acost.posY=arrow2.posY;
			Bcost.OnUpdate ();
			Acost.OnUpdate ();
			r=energycolor.colorR;
			g=energycolor.colorG;
			b=energycolor.colorB;
			Benergy.setcolor(r,g,b);
			Aenergy.setcolor(r,g,b);
			arrow3.SetColor (r, g, b);
			Benergy.setAlpha (arrow3.alpha);
			Aenergy.setAlpha (arrow3.alpha);
			Benergy.posY=arrow3.posY;
			Aenergy.posY=arrow3.posY;
			Benergy.OnUpdate ();
			Aenergy.OnUpdate ();
		}
		public void release()
		{
			// This frees the layout's objects, but the fields still refer to them. Call it only
			// after the popup is no longer updated.
			m_lyt.ReleaseObjectAll ();
		}
		public void OnAnimEnd(string animName)
		{
			// animName is ignored, and only dir decides the next phase. Values 0 and 2 are left
			// unchanged.
			if (dir == 1) {
				dir = 2;
			} else if (dir == 3) {
				dir = 0;
			}
		}
	}

}
