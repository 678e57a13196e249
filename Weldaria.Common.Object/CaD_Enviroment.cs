/*
 * Loads database connection settings and organization settings into shared Hashtable scopes.
 * ReadEnviromentSystemDB_FromXML creates the DBMacro_ConnectionInfo array when it is absent and
 * fills its System slot from values read through CaD_Static, with the password decrypted.
 * ReadEnviromentDBs_FromSystemDB expects that array in the organization scope and the organization
 * number in the application scope. It queries M_Environment and M_Color through the System slot,
 * then fills the User, User_Key and Weldaria slots plus paths, titles and colors. A missing row, a
 * version mismatch or a missing directory is logged to the System database and thrown as an
 * Exception.
 */
#region Using Directives
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
#endregion


namespace Weldaria.Common.Object
{
	/// <summary>
	/// 環境設定の読み込みにかかわるクラス
	/// システムXMLファイル「Weldaria.system.xml」と M_Enviroment の読み込みを行う
	/// 環境情報で利用する変数名や、プロパティ名 は 物理的に＜system＞に定義した項目名をそのまま利用する　2006/02/24
	/// 環境情報で利用する SQL文は 物理的に＜system＞に定義する　2006/02/24
	/// </summary>
	public class CaD_Enviroment
	{
		#region ReadEnviromentSystemDB_FromXML;PublicMethod
		/// <summary>
		/// ReadEnviromentSystemDB_FromXML
		/// 1．システムXMLファイル「Weldaria.system.xml」のDBの情報設定から
		///    Cadreeシステム管理ＤＢへの接続情報を読み込む
		/// ■注意！！　　CaD_Enviroment から CaD_SqlControls を利用しないこと
		///              CaD_Enviroment は SqlControlsよりも低い位置に存在
		/// </summary>
		/// <param name="p_htSystemScope">システムスコープ（DBMacro_ConnectionInfos が無いとき nullであること）</param>
		/// <returns>Boolean true:読込成功する</returns>
		public static bool ReadEnviromentSystemDB_FromXML(Hashtable p_htSystemScope)
		{
			DBMacro_ConnectionInfo[]		rDBMacro_ConnectionInfos;
			string							strDBServer;
			string							strDBName;
			string							strDBUser;
			string							strDBPass;
			int								nConnectionTimeOut;
			string							strConnectionString;

			// The array is created only when the key is absent, so a second call reuses it and
			// replaces only the System slot. Its length is CAD_DB_MACRO.DB_INDEX_MAXCOUNT, and
			// each DBMacro_DB_Index value, converted to int, addresses one slot.
			if (p_htSystemScope["DBMacro_ConnectionInfos"] == null) 
			{ 
				p_htSystemScope["DBMacro_ConnectionInfos"] = new DBMacro_ConnectionInfo[CAD_DB_MACRO.DB_INDEX_MAXCOUNT];
			}

			rDBMacro_ConnectionInfos = (DBMacro_ConnectionInfo[])p_htSystemScope["DBMacro_ConnectionInfos"];
			
			strDBServer							= CaD_Static.Static_GetEAPDB_System_DBServer();
			strDBName							= CaD_Static.Static_GetEAPDB_System_DBName();
			strDBUser							= CaD_Static.Static_GetEAPDB_System_DBUser();
			strDBPass							= CaD_Static.Static_GetEAPDB_System_DBPass();
			nConnectionTimeOut					= CaD_Static.Static_GetEAPDB_System_ConnectionTimeOut();
			
			// The password read through CaD_Static is decrypted with RC2 before use, so the built
			// connection string holds the plain password. A second string, with
			// CAD_DEFINE_M_Enviroment.PASSWORDMASK in the password's place, is built below for
			// display.
			strDBPass							= CaD_EncryptAndDecrypt.Static_DecryptByRC2(strDBPass);

			strConnectionString					= CaD_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(strDBServer, strDBName, strDBUser, strDBPass, nConnectionTimeOut);

			// A new DBMacro_ConnectionInfo replaces any earlier System entry. Its log connection
			// string equals the main one, so System log writes go to the System database.
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)]					= new DBMacro_ConnectionInfo();
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].nCommandTimeOut	= CaD_Static.Static_GetEAPDB_System_CommandTimeOut();
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString									= strConnectionString;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString_PasswordMask	= CaD_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
																																 strDBServer, 
																																 strDBName, 
																																 strDBUser, 
																																 CAD_DEFINE_M_Enviroment.PASSWORDMASK, 
																																 nConnectionTimeOut);
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString_Log				= strConnectionString;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].nLogKind_Level						= CaD_Static.Static_GetEAPDB_System_LogKind_Level();

			// Three scope values give later readers a server/name label, the real connection
			// string and the masked one; for example, server S1 and database D1 give the label
			// "S1/D1".
			p_htSystemScope["EAPDB_System_DBNameForInfomation"]					= strDBServer + "/" + strDBName;
			p_htSystemScope["EAPDB_System_ConnectionString"]					= strConnectionString;
			p_htSystemScope["EAPDB_System_ConnectionString_PasswordMask"]		= rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString_PasswordMask;
			// No path here returns false, so the result does not say whether the values read are
			// usable.
			return true;
		}
		#endregion ReadEnviromentDBsFromXML

		#region ReadEnviromentDBs_FromSystemDB
		/// <summary>
		/// ReadEnviromentFromSystemDBM_Enviroment
		/// 2．EAP共通システム管理ＤＢ「M_EnvironmentのOrganization_SEQ」より、クライアント管理
		///    ＤＢを指定して接続情報を読み込む
		/// </summary>
		public static void ReadEnviromentDBs_FromSystemDB(
			CaD_DBMacro1_0_0_0_Functions_DBState		CAD_DBMacro, 
			Hashtable				p_htOrganizationScope, 
			Hashtable				p_htApplicationScope)
		{
			DBMacro_ConnectionInfo[]		rDBMacro_ConnectionInfos;
			string							strOrganization_SEQ;
			string							strSQL;
			DataTable						rDataTable;
			
			string							strMessage;
			string							strMessageAppendix;

			string							strDBServer;
			string							strDBName;
			string							strDBUser;
			string							strDBPass;
			int								nConnectionTimeOut;
			int								nCommandTimeOut;

			string							strConnectionString;
			string							strConnectionString_Weldaria;
						
			// Both scopes must already hold these entries. A missing organization number makes
			// ToString throw, and a missing array makes the first slot assignment throw.
			rDBMacro_ConnectionInfos	= (DBMacro_ConnectionInfo[])p_htOrganizationScope["DBMacro_ConnectionInfos"];
			strOrganization_SEQ			= p_htApplicationScope[CAD_DEFINE_M_Enviroment.ORGANIZATIONSEQNO].ToString();

			// The organization number is appended as text to the end of the query; for example,
			// number 5 adds "5".
			strSQL		= CAD_DEFINE_SQL.SQL_M_Environment + strOrganization_SEQ;

			// The query runs on the System slot and must return exactly CAD_DEFINE_DB.DB_COUNT_1
			// rows. Otherwise the error is logged to System and thrown before any slot or scope
			// value is changed.
			rDataTable	= CAD_DBMacro.Fill(DBMacro_DB_Index.System, strSQL, "DT_M_ENVIROMENT");
			if (rDataTable.Rows.Count != CAD_DEFINE_DB.DB_COUNT_1) 
			{
				strMessage	= "Error; CaD_DBMacro_Sub ; M_Enviromentテーブルに該当がありません。;  SQL=" + strSQL;
				CAD_DBMacro.Log_Logging(DBMacro_DB_Index.System, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.PAGE_LOGIN, CAD_DEFINE_M_Log_DETAILID.NOTHING, strMessage, null);
				throw new Exception(strMessage);
			}

			// The variable is reused below to hold the physical application path that prefixes the
			// three template and temporary paths.
			strMessageAppendix					= "";
			
			// Only the first row is read. A DBNull column becomes an empty string through
			// ToString, and every int.Parse below throws FormatException on such a value or on
			// non-numeric text.
			strDBServer							= rDataTable.Rows[0]["EAPDB_User_DBServer"].ToString();
			strDBName							= rDataTable.Rows[0]["EAPDB_User_DBName"].ToString();
			strDBUser							= rDataTable.Rows[0]["EAPDB_User_DBUser"].ToString();
			strDBPass							= CaD_EncryptAndDecrypt.Static_DecryptByRC2(rDataTable.Rows[0]["EAPDB_User_DBPass"].ToString());
			nConnectionTimeOut					= int.Parse(rDataTable.Rows[0]["EAPDB_User_ConnectionTimeOut"].ToString());
			nCommandTimeOut						= int.Parse(rDataTable.Rows[0]["EAPDB_User_CommandTimeOut"].ToString());
			strConnectionString					= CaD_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(strDBServer, strDBName, strDBUser, strDBPass, nConnectionTimeOut);
			
			// User and User_Key get identical settings from the same EAPDB_User columns. Each gets
			// its own new DBMacro_ConnectionInfo object, so a later change to one does not affect
			// the other.
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)]					= new DBMacro_ConnectionInfo();
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].nCommandTimeOut	= nCommandTimeOut;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString									= strConnectionString;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString_PasswordMask	= CaD_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
																																 strDBServer, 
																																 strDBName,
																																 strDBUser, 
																																 CAD_DEFINE_M_Enviroment.PASSWORDMASK, 
																																 nConnectionTimeOut);
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString_Log				= strConnectionString;
			// The three slots filled here all take their log level from the row's single
			// LogKind_Level column, the same value later stored in the scope.
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].nLogKind_Level						= int.Parse(rDataTable.Rows[0]["LogKind_Level"].ToString());
			p_htOrganizationScope["EAPDB_User_DBNameForInfomation"]								= strDBServer + "/" + strDBName;

			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)]				= new DBMacro_ConnectionInfo();
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].nCommandTimeOut	= nCommandTimeOut;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString									= strConnectionString;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString_PasswordMask	= CaD_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
																																 strDBServer, 
																																 strDBName, 
																																 strDBUser, 
																																 CAD_DEFINE_M_Enviroment.PASSWORDMASK, 
																																 nConnectionTimeOut);
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString_Log				= strConnectionString;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].nLogKind_Level						= int.Parse(rDataTable.Rows[0]["LogKind_Level"].ToString());
			p_htOrganizationScope["EAPDB_User_Key_DBNameForInfomation"]							= strDBServer + "/" + strDBName;

			// The local server, name, user and password are overwritten here with the Weldaria
			// values, so anything below that reads them sees Weldaria, not User.
			strDBServer							= rDataTable.Rows[0]["EAPDB_Weldaria_DBServer"].ToString();
			strDBName							= rDataTable.Rows[0]["EAPDB_Weldaria_DBName"].ToString();
			strDBUser							= rDataTable.Rows[0]["EAPDB_Weldaria_DBUser"].ToString();
			strDBPass							= CaD_EncryptAndDecrypt.Static_DecryptByRC2(rDataTable.Rows[0]["EAPDB_Weldaria_DBPass"].ToString());
			nConnectionTimeOut					= int.Parse(rDataTable.Rows[0]["EAPDB_Weldaria_ConnectionTimeOut"].ToString());
			nCommandTimeOut						= int.Parse(rDataTable.Rows[0]["EAPDB_Weldaria_CommandTimeOut"].ToString());
			// The Weldaria string is held in its own variable so that strConnectionString still
			// holds the User string when the Weldaria log string is set.
			strConnectionString_Weldaria	= CaD_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(strDBServer, strDBName, strDBUser, strDBPass, nConnectionTimeOut);
			
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)]					= new DBMacro_ConnectionInfo();
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].nCommandTimeOut	= nCommandTimeOut;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString									= strConnectionString_Weldaria;
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString_PasswordMask = CaD_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
																																 strDBServer, 
																																 strDBName, 
																																 strDBUser, 
																																 CAD_DEFINE_M_Enviroment.PASSWORDMASK, 
																																 nConnectionTimeOut);
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].nLogKind_Level						= int.Parse(rDataTable.Rows[0]["LogKind_Level"].ToString());
			// The log string for Weldaria is the User connection string, not
			// strConnectionString_Weldaria, so log writes go to the User database.
			rDBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString_Log				= strConnectionString;
			p_htOrganizationScope["EAPDB_Weldaria_DBNameForInfomation"]							= strDBServer + "/" + strDBName;

		    // -----------
			//  Weldaria DB コントロール　2008/08/22
			//  チェック処理に統合（バージョン）
			// ///////////////////////////////////////////////////////////////
			CheckDBVersion(CAD_DBMacro, strDBName, CaD_Static.Static_GetEAPDB_Weldaria_Version());


			// The application path is joined directly to each column value with no separator
			// added, so the column value must supply any separator; for example, path P and value
			// "Tmp\" give "PTmp\".
			strMessageAppendix					= CaD_Static.Static_GetPhysicalApplicationPath();

			p_htOrganizationScope["FilePath_Application_Template"]				= strMessageAppendix + rDataTable.Rows[0]["FilePath_Application_Template"].ToString();
			p_htOrganizationScope["FilePath_Application_Organization_Template"]	= strMessageAppendix + rDataTable.Rows[0]["FilePath_Application_Organization_Template"].ToString();
			p_htOrganizationScope["FilePath_Application_Organization_Temporary"]	= strMessageAppendix + rDataTable.Rows[0]["FilePath_Application_Organization_Temporary"].ToString();

			p_htOrganizationScope["URLPath_Organization_Image"]					= rDataTable.Rows[0]["URLPath_Organization_Image"].ToString();
			// The logo URL is the image URL, a slash, then the file name; for example, "/img" and
			// "logo.png" give "/img/logo.png".
			p_htOrganizationScope["URLPath_Organization_Image_LogoFileName"]	= p_htOrganizationScope["URLPath_Organization_Image"] + "/" + rDataTable.Rows[0]["URLPath_Organization_Image_LogoFileName"].ToString();
			p_htOrganizationScope["FilePath_Organization_ImageData"]			= rDataTable.Rows[0]["FilePath_Organization_ImageData"].ToString();
            p_htOrganizationScope["FilePath_Organization_ImageData_Trush"]		= rDataTable.Rows[0]["FilePath_Organization_ImageData_Trush"].ToString();

			// The five directories are checked only after every path is stored. The first missing
			// one is logged and thrown, and the scope values set so far stay in place.
			CheckDirectory(CAD_DBMacro, p_htOrganizationScope["FilePath_Application_Template"].ToString());
			CheckDirectory(CAD_DBMacro, p_htOrganizationScope["FilePath_Application_Organization_Template"].ToString());
			CheckDirectory(CAD_DBMacro, p_htOrganizationScope["FilePath_Application_Organization_Temporary"].ToString());
			CheckDirectory(CAD_DBMacro, p_htOrganizationScope["FilePath_Organization_ImageData"].ToString());
			CheckDirectory(CAD_DBMacro, p_htOrganizationScope["FilePath_Organization_ImageData_Trush"].ToString());

			p_htOrganizationScope["Title"]							= rDataTable.Rows[0]["Title"].ToString();
			p_htOrganizationScope["Servicer_SEQNo"]					= rDataTable.Rows[0]["Servicer_SEQNo"].ToString();
			// SessionTimeOut, LogKind_Level and ColorSEQNo are stored as int, and IsUsingClipBoard
			// and the other values as strings, so readers must cast to match.
			p_htOrganizationScope["SessionTimeOut"]					= int.Parse(rDataTable.Rows[0]["SessionTimeOut"].ToString());
			p_htOrganizationScope["LogKind_Level"]					= int.Parse(rDataTable.Rows[0]["LogKind_Level"].ToString());
            p_htOrganizationScope["IsUsingClipBoard"]               = rDataTable.Rows[0]["IsUsingClipBoard"].ToString();
			p_htOrganizationScope["ColorSEQNo"]						= int.Parse(rDataTable.Rows[0]["ColorSEQNo"].ToString());
			p_htOrganizationScope["LogInUser_HonorificTitle"]		= rDataTable.Rows[0]["LogInUser_HonorificTitle"].ToString();

			// The color row is looked up by the ColorSEQNo just stored, again on the System slot
			// and again requiring exactly CAD_DEFINE_DB.DB_COUNT_1 rows.
			strSQL		= CAD_DEFINE_SQL.SQL_M_Color + p_htOrganizationScope["ColorSEQNo"].ToString();
			rDataTable	= CAD_DBMacro.Fill(DBMacro_DB_Index.System, strSQL, "DT_M_CLOLOR");
			if (rDataTable.Rows.Count != CAD_DEFINE_DB.DB_COUNT_1) 
			{
				strMessage	= "Error; CaD_DBMacro_Sub ; M_Colorテーブルに該当がありません。;  SQL=" + strSQL;
				CAD_DBMacro.Log_Logging(DBMacro_DB_Index.System, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.PAGE_LOGIN, CAD_DEFINE_M_Log_DETAILID.NOTHING, strMessage, null);
				throw new Exception(strMessage);
			}
			
			// Both ARGB values are stored as the columns' string form, unparsed.
			p_htOrganizationScope["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor"]	= rDataTable.Rows[0]["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor"].ToString();
			p_htOrganizationScope["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor"]	= rDataTable.Rows[0]["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor"].ToString();
		}
		#endregion ReadEnviromentFromSystemDBM_Environment

		/// <summary>
		/// Passes when the version string is found anywhere in the database name, that is, when
		/// IndexOf's result is at least CAD_DEFINE_ARRAY.ARRAY_POSITION_ZERO; IndexOf gives -1 on a
		/// miss. For example, name "DB_V3" and version "V3" give position 3. The caller passes the
		/// Weldaria database name, because the name variable was overwritten before the call.
		/// </summary>
		private static void CheckDBVersion(CaD_DBMacro1_0_0_0_Functions_DBState CAD_DBMacro, string p_strDBName, string p_strEAPDB_Version)
		{
			int				nPosition;
			string			strMessage;

			nPosition = p_strDBName.IndexOf(p_strEAPDB_Version);

			if (nPosition >= CAD_DEFINE_ARRAY.ARRAY_POSITION_ZERO) return;

			strMessage	= "Error; CheckDBVersion; DBバージョンが違う ;DBName=" + p_strDBName + "; EAPDB_Version=" + p_strEAPDB_Version;
			CAD_DBMacro.Log_Logging(DBMacro_DB_Index.System, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_VERSION_CHECK, CAD_DEFINE_M_Log_DETAILID.NOTHING, strMessage, null);
			throw new Exception(strMessage);
		}

		/// <summary>
		/// Only existence is checked. Directory.Exists also returns false for a path naming a file
		/// or one the process cannot access, and both cases are logged and thrown the same way.
		/// </summary>
		private static void CheckDirectory(CaD_DBMacro1_0_0_0_Functions_DBState CAD_DBMacro, string p_strDirectory)
		{
			string		strMessage;
			
			if (Directory.Exists(p_strDirectory)) return;
			
			strMessage	= "Error; CheckDirectory; Directoryが存在しません。M_Enviroment テーブルの設定を確認してください。 ;Directory=" + p_strDirectory;
			CAD_DBMacro.Log_Logging(DBMacro_DB_Index.System, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.FILE_CHECK_FOLDER, CAD_DEFINE_M_Log_DETAILID.NOTHING, strMessage, null);
			throw new Exception(strMessage);
		}
	}
}
