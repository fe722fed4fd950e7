/*
 * Keeps one invisible sprite on a parent layout as a touch area in screen coordinates. The setters
 * move it to the default area, a 110-high row or a 105-wide column. The two queries read whichever
 * bounds were set last, either clamping a point inward by fixed margins or testing whether a point
 * lies outside.
 */
using WelteNix;

namespace BattleSystem {
	public class BattleTouchRect {
		private static readonly float XMIN = 5;
		private static readonly float YMIN = 520;
		private static readonly float WMAX = 630;
		/// <summary>
		/// 550-110 = 440 high, which setRectRow splits into four 110-high rows; the 630 width holds
		/// six 105-wide columns for setRectColumn.
		/// </summary>
		private static readonly float HMAX = 550-110;

		private GmObjSprite 									m_touchRect;
		private GmObjLayout										m_lytParent;

		/// <summary>
		/// With a null parent the sprite is never created, so every later method would dereference
		/// null; callers must pass a layout.
		/// </summary>
		public BattleTouchRect(GmObjLayout lytParent){
			if( lytParent == null)
			{
				return;
			}

			m_lytParent = lytParent;

			m_touchRect 	= new GmObjSprite( "TouchRect","SystemGraphic/white",null, 0, GmObjDraw.LAYER.SYS_FRONT, 128, 0.0f, 0.0f, 0.0f, 0.0f, GmObjDraw.ANCHOR.TOP_LEFT, 1.0f, true, 0.0f, 0.0f, false,false);
			m_touchRect.posX = XMIN;
			m_touchRect.posY = YMIN;
			m_touchRect.sizeWidth = WMAX;
			m_touchRect.sizeHeight = HMAX;
			// Alpha 0 keeps the rectangle invisible while it still defines the area.
			m_touchRect.alpha = 0.0f;

			m_lytParent.AddObject(m_touchRect);
		}

		public void setRect(float x ,float y, float w, float h)
		{
			m_touchRect.posX 		= x;
			m_touchRect.posY 		= y;
			m_touchRect.sizeWidth 	= w;
			m_touchRect.sizeHeight 	= h;
		}

		public void setRectRow(int row)
		{
			m_touchRect.posX 		= XMIN;
			// Row 1 gives posY 520+110 = 630 and height 440/4 = 110.
			m_touchRect.posY 		= YMIN + row*110;
			m_touchRect.sizeWidth 	= WMAX;
			m_touchRect.sizeHeight 	= HMAX/4;
		}

		public void setRectColumn(int column)
		{
			m_touchRect.posX 		= XMIN + column*105;
			m_touchRect.posY 		= YMIN;
			m_touchRect.sizeWidth 	= 105;
			m_touchRect.sizeHeight 	= HMAX;
		}
		public void resetRect()
		{
			m_touchRect.posX 		= XMIN;
			m_touchRect.posY 		= YMIN;
			m_touchRect.sizeWidth 	= WMAX;
			m_touchRect.sizeHeight 	= HMAX;
		}

		public void checkRectAndResetPosition(float x, float y, out float resultX, out float resultY)
		{
			resultX = x;
			resultY = y;

			float marginX = 53;
			float marginY = 58;

			// The allowed area is the rect shrunk by 53 on each side and 58 at top and bottom; a
			// point already inside it is returned unchanged.
			float areaXmin = m_touchRect.posX + marginX;
			float areaYmin = m_touchRect.posY + marginY;
			float areaXmax = m_touchRect.posX + m_touchRect.sizeWidth - marginX;
			float areaYmax = m_touchRect.posY + m_touchRect.sizeHeight - marginY;

			if( x <= areaXmin)
			{
				resultX = areaXmin;		
			}
			if ( y <= areaYmin)
			{
				resultY = areaYmin;
			}
			// The max checks run after the min checks, so when the margins exceed half the rect
			// the max bound wins: a 105-wide column gives min posX+53 and max posX+52.
			if( x >= areaXmax)
			{
				resultX = areaXmax;
			}
			if ( y >= areaYmax)
			{
				resultY = areaYmax;
			}
		}

		public bool isTouchRectOver(float x, float y)
		{
			float limitXmin = m_touchRect.posX ;
			float limitYmin = m_touchRect.posY ;
			float limitXmax = m_touchRect.posX + m_touchRect.sizeWidth;
			float limitYmax = m_touchRect.posY + m_touchRect.sizeHeight;

			// A point exactly on an edge counts as outside: with the default rect, x = 5 returns
			// true.
			if( x <= limitXmin)
			{
				return true;
			}
			if ( y <= limitYmin)
			{
				return true;
			}
			if( x >= limitXmax)
			{
				return true;
			}
			if ( y >= limitYmax)
			{
				return true;
			}
			return false;	
		}

	}

}
