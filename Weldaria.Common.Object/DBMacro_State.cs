/*
 * Bundles per-session database state: the slot index, connection, DataSet, named adapters and
 * transaction, and, for logging, the last SQL, the table name, the log level, and a separate log
 * connection and command. It also carries caller identity strings such as IP address, session,
 * user and form. It has public fields only and no behavior.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Weldaria.Common.Object 
{
	/// <summary>
	/// DBMacro 各ファンセッションで保持する定義情報
	/// DBMacro1.2　＜DBState＞ 機能付加による改修分
	/// </summary>
	#region class　DBMacro_State
	public class DBMacro_State
	{
		public	DBMacro_DB_Index	DBMacro_State_DBMacro_DB_Index;
        public	SqlConnection		DBMacro_State_SqlConnection;
        public	DataSet				DBMacro_State_DataSet;
        /// <summary>
        /// Gives the session name-indexed SqlDataAdapter reuse, with a per-adapter schema flag.
        /// </summary>
        public CaD_DataAdapters	DBMacro_State_DataAdapters;
		public	TransactionMode	DBMacro_State_TransactionMode;
		public	SqlTransaction		DBMacro_State_sqlTransaction;
		public	int					DBMacro_State_nCommandTimeOut;
							

		//ログ情報
		public	int					nSQLNo;
		public	string				strSQL;
		public	string				strDataTableName;
		public	int					nAutoDataTableNameCount;

		public	int					nLogKind_Level;
        /// <summary>
        /// The log connection and command are separate from the main connection, so logging does
        /// not use DBMacro_State_SqlConnection.
        /// </summary>
        public	SqlConnection		DBMacro_State_SqlConnection_Log;
        public	SqlCommand			DBMacro_State_SqlCommand_Log;

		//システム＆ログインユーザー共通情報
		public string 	strIPAddress;
		public string 	strSessionID;
		public string 	strUserID;
		public string 	strBrowserID;
		public string 	strFormCode;
		public string	strOrganizationSEQNo;
		public	string	strUserSEQNo;
	}
	#endregion  class　DBMacro_State
}
