using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace Weldaria.Common.Object
{
	/// <summary>
	/// XMLファイルを読み込む専用クラス
	/// </summary>
	internal class CaD_XMLFile
	{
		#region Static_ReadXMLFile
		/// <summary>
		/// XMLファイルを読み、htXMLElement に設定する
		/// </summary>
		/// <param name="strXMLFileFullPath">XMLファイルフルパス</param>
		/// <param name="htXMLElement">XMLエレメント格納するハッシュテーブル</param>
		public static  void Static_ReadXMLFile(string strXMLFileFullPath, Hashtable htXMLElement)
		{
			string			strMessage;
			XmlTextReader	rXmlTextReader;

			// A missing file is logged to the text log, since no database connection exists yet at
			// this stage.
			if (!File.Exists(strXMLFileFullPath))
			{
				strMessage	= "システムファイルが存在しません。; XMLFileFullPath=" + strXMLFileFullPath;
				CaD_TextLog.Static_Log_Logging_Text(CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.OTHER, CAD_DEFINE_M_Log_DETAILID.NOTHING, null, null, null, null, null, null, null, DBMacro_DB_Index.Nothing, strMessage, null);
				throw new Exception(strMessage);
			}

			#region 「<XMLエレメント名>設定</XMLエレメント名>」のように 厳格な書式で、XMLの定義電文を設定
			rXmlTextReader	= new XmlTextReader(strXMLFileFullPath);
			// Without a resolver, external DTDs and entities are not fetched.
			rXmlTextReader.XmlResolver	= null;

			try
			{
				while (rXmlTextReader.Read())
				{
					// ReadString stops on the first child's start tag; the next Read would skip that
					// child, so it is read here too.
					while (rXmlTextReader.NodeType == XmlNodeType.Element) 
					{
						// Keys are local names, so a repeated element name overwrites earlier values
						// and the last one wins; elements with child elements give only their leading
						// text.
						bool	bEmptyElement	= rXmlTextReader.IsEmptyElement;
						htXMLElement[rXmlTextReader.LocalName]	= rXmlTextReader.ReadString();
						if (bEmptyElement)
						{
							// ReadString stays on an empty element
							break;
						}
					}
				}
			}
			finally
			{
				rXmlTextReader.Close();
			}
			#endregion 「<XMLエレメント名>設定</XMLエレメント名>」のように 厳格な書式で、XMLの定義電文を設定
		}
		#endregion Static_ReadXMLFile
	}
}
