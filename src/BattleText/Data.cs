/*
 * Loads battle text records from XML into a list and looks them up by string or numeric id. The
 * Data singleton needs an ILoader through setInterface before Load does anything; Load asks the
 * loader for the file's text, parses every top-level battleTextS element into a struct and appends
 * it. Lookups scan in load order and return the first match, or a default struct with null strings
 * and zero numbers when none matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

using Tutorial;
using WelteNix;

namespace BattleText
{
	// [battleTextS]

	public struct battleTextS
	{
		public string textid_string;
		public int textid;
		public int faceno;
		public double user_00;
		public double user_01;
		public double user_02;
		public double user_03;
		public double user_04;
		public string text;
	
		public void dump_memory()	// [ダンプ]
		{
			AbstractLogger.Log("battleTextS dump");
			AbstractLogger.Log("textid_string="+textid_string);
			AbstractLogger.Log("textid="+textid);
			AbstractLogger.Log("faceno="+faceno);
			AbstractLogger.Log("user_00=" + user_00);
			AbstractLogger.Log("user_01=" + user_01);
			AbstractLogger.Log("user_02=" + user_02);
			AbstractLogger.Log("user_03=" + user_03);
			AbstractLogger.Log("user_04=" + user_04);
			AbstractLogger.Log("text="+text);
		}
	}

	// [Data]

	public class Data
	{
		Tutorial.ILoader m_loader;
		List<battleTextS> m_data;
		
		//[code]
		private static Data instance;
		private Data() 
		{
			m_loader = null;
			m_data = new List<battleTextS>();
		}
		public static Data Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new Data();
				}
				return instance;
			}
		}
		
		public battleTextS get( string textid )
		{
			foreach( battleTextS data in m_data )
			{
				if( string.Equals( data.textid_string, textid ) )
				{
					return data;
				}
			}
			// A missing id yields a struct with textid 0 and null text, which callers have to tell
			// apart from a real record.
			return new battleTextS();
		}

		public battleTextS get( int textid )
		{
			foreach( battleTextS data in m_data )
			{
				if( data.textid == textid )
				{
					return data;
				}
			}
			return new battleTextS();
		}
		public void setInterface( Tutorial.ILoader loader )
		{
			m_loader = loader;
		}
		
		public void Load( string filePath )
		{
			if( m_loader == null ) return;
			// Each call appends to m_data without clearing it, so loading the same file twice
			// duplicates records and lookups keep returning the first copy.
			m_loader.Load( filePath );
			string xmlText = m_loader.getResult();
			if( xmlText != null )
			{
				XmlDocument xml = new XmlDocument();
				// Without a resolver, references to external DTDs or entities in the text are not
				// fetched.
				xml.XmlResolver = null;
				xml.LoadXml( xmlText );
				foreach( XmlElement root in xml.DocumentElement.SelectNodes( "*" ) )
				{
					string curName = root.Name;
					if( curName.Equals( "battleTextS" ) )
					{
						load_battleTextS( root );
					}
				}
			}
			// This count is logged even when the loader returned no text.
			AbstractLogger.Log( "チュートリアルテキストロード完了 [データ数" + m_data.Count + "]" );
		}

		private void load_battleTextS( XmlElement e )
		{
			battleTextS x = new battleTextS();
			foreach( XmlElement field in e )
			{
				string value = field.InnerText;;
				if( field.Name.Equals("textid_string") ) 	x.textid_string = value;
				// Child elements with other names are ignored, and a repeated name keeps the last
				// value. A value that does not parse leaves the field at 0; the double fields are
				// read with the current culture's number format.
				if( field.Name.Equals("textid") ) 			int.TryParse( value, out x.textid );
				if( field.Name.Equals("faceno") ) 			int.TryParse( value, out x.faceno );
				if( field.Name.Equals("user_00") ) 			double.TryParse( value, out x.user_00 );
				if( field.Name.Equals("user_01") ) 			double.TryParse( value, out x.user_01 );
				if( field.Name.Equals("user_02") ) 			double.TryParse( value, out x.user_02 );
				if( field.Name.Equals("user_03") ) 			double.TryParse( value, out x.user_03 );
				if( field.Name.Equals("user_04") ) 			double.TryParse( value, out x.user_04 );
				if( field.Name.Equals("text") ) 			x.text = value;
			}
			m_data.Add( x );
		}
	}
}
