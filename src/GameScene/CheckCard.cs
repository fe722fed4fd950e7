/*
 * Holds one selected card serial with a checked flag. check keeps the serial only if it is
 * positive and exists in the player's cards in GameDocument, and otherwise resets both fields, so
 * isCheck is true only alongside a valid serial.
 */
using UnityEngine;
using Common;
using GameScene;

namespace GameScene
{
	public class CheckCard
	{
        bool        m_check;
        int         m_serial;

        public CheckCard()
        {
            m_check = false;
            m_serial = 0;
        }

        public void check( int serial )
        {
            m_check = true;
            m_serial = serial;
            
            // Zero or negative serials are rejected before the card lookup.
            if( m_serial <= 0 )
            {
                m_check = false;
                m_serial = 0;
                return;
            }
            
            if( GameDocument.Doc.MyCard_isExist( m_serial ) == false )
            {
                m_check = false;
                m_serial = 0;
                return;
            }
        }

        public void uncheck(){ m_check = false; m_serial = 0; }
        public bool isCheck() { return m_check;  }
        public int  getSerial() { return m_serial; }
    }
}
