/*
 * Holds tutorial text entries read from XML. A platform-specific loader must be installed with
 * setInterface before Load. Load asks that loader for the file content, parses each tutorialS
 * child of the root into a struct, and appends it to an in-memory list. The two get overloads
 * search that list linearly, one by string ID and one by numeric ID.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Tutorial
{

	public struct tutorialS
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

		public void dump_memory()
		{
			AbstractLogger.Log("tutorialS dump") ;
			AbstractLogger.Log("textid_string=" + textid_string) ;
			AbstractLogger.Log("textid=" + textid) ;
			AbstractLogger.Log("faceno=" + faceno) ;
			AbstractLogger.Log("user_00=" + user_00) ;
			AbstractLogger.Log("user_01=" + user_01) ;
			AbstractLogger.Log("user_02=" + user_02) ;
			AbstractLogger.Log("user_03=" + user_03) ;
			AbstractLogger.Log("user_04=" + user_04) ;
			AbstractLogger.Log("text=" + text) ;
		}
	}


	public class Data
	{
		private ILoader m_loader;
		private List<tutorialS> m_data;
		
		private static Data instance;
		
		private Data()
		{
			m_loader = null;
			m_data = new List<tutorialS>();
		}
		
		public static Data Instance
		{
			get 
			{
				if(instance == null)
				{
					instance = new Data();
				}
				
				return instance;
			}
		}
		
		public tutorialS get(string textid)
		{
			foreach(tutorialS data in m_data)
			{
				if(string.Equals(data.textid_string, textid))
				{
					return data;
				}
			}
			
			// No match returns a default struct, with null strings and zero numbers.
			return new tutorialS();
		}
		
		public tutorialS get(int textid)
		{
			foreach(tutorialS data in m_data)
			{
				// An entry whose textid was missing or failed to parse holds 0, so get(0) can
				// match it.
				if(data.textid == textid)
				{
					return data;
				}
			}
			
			return new tutorialS();
		}
		
		//xml読み込みのインターフェース
		//プラットフォームごとに継承して実装する
		//使い方は{@link Tutorial.Data.Load}を参照
		public void setInterface(ILoader loader)
		{
			m_loader = loader;
		}
		
		public void Load(string filePath)
		{
			// Without a loader, Load returns silently and also skips the completion log.
			if(m_loader == null)
			{
				return;
			}
			//ロードする
			m_loader.Load(filePath);
			
			//結果を取得
			string xml = m_loader.getResult();
			//取得したXMLをパースしてデータを
			if(xml != null)
			{
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the parser from fetching external resources, such as DTDs,
				// referenced by the XML.
				doc.XmlResolver = null;
				doc.LoadXml(xml);
				// Only direct child elements of the root named tutorialS are read, and others are
				// skipped. Repeated Load calls append to the list rather than replace it.
				foreach(XmlElement node in doc.DocumentElement.SelectNodes("*"))
				{
					string name = node.Name;
					if(name.Equals("tutorialS"))
					{
						load_tutorialS(node);
					}
				}
			}
			AbstractLogger.Log("チュートリアルテキストロード完了 [データ数" + m_data.Count + "]");
		}
		
		
		private void load_tutorialS(XmlElement e)
		{
			tutorialS p = new tutorialS();
			foreach (XmlElement data in e)
			{
				string name = data.Name;
				string txt = data.InnerText;
				if( name.Equals("textid_string") )
				{
				p.textid_string = txt;
				continue;
				}
				if( name.Equals("textid") )
				{
				// TryParse leaves 0 in the field when the text is not a valid number. Child names
				// not listed here are ignored, and a repeated name overwrites the earlier value.
				int.TryParse(txt, out p.textid);
				continue;
				}
				if( name.Equals("faceno") )
				{
				int.TryParse(txt, out p.faceno);
				continue;
				}
				if( name.Equals("user_00") )
				{
				double.TryParse(txt, out p.user_00);
				continue;
				}
				if( name.Equals("user_01") )
				{
				double.TryParse(txt, out p.user_01);
				continue;
				}
				if( name.Equals("user_02") )
				{
				double.TryParse(txt, out p.user_02);
				continue;
				}
				if( name.Equals("user_03") )
				{
				double.TryParse(txt, out p.user_03);
				continue;
				}
				if( name.Equals("user_04") )
				{
				double.TryParse(txt, out p.user_04);
				continue;
				}
				if( name.Equals("text") )
				{
				p.text = txt;
				continue;
				}
			}
			
			m_data.Add(p);
		}
	}
}
