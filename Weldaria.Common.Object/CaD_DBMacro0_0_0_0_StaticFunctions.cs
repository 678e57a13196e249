/*
 * Runs SQL Server work for one DBMacro_State: it opens the main and log connections, fills DataSet
 * tables through per-table SqlDataAdapters, runs non-query commands, writes DataTable changes
 * back, and logs each step to a log table. Every Fill, Execute and Update wraps itself in an
 * Auto-mode transaction through Static_Transaction. When the caller has already opened a Manual
 * transaction with Static_BeginTran, those Auto begin, commit and rollback calls do nothing, so
 * several operations share the caller's transaction until Static_CommitTran or
 * Static_RollbackTran. The state's strSQL, strDataTableName and nSQLNo must be set before a call,
 * and "?" markers in strSQL are rewritten in place into @p0, @p1… parameters.
 * Static_InitDBMacro_State must run first, since every other method relies on the connections,
 * DataSet, adapter collection and log command it creates.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Weldaria.Common.Object {
	/// <summary>
	/// ＣＡＤＤＢマクロのスタティック関数群。
	/// </summary>
	internal class CaD_DBMacro0_0_0_0_StaticFunctions {

		/// <summary>
		/// 状態初期化リセット
		/// </summary>
		public static void Static_RefreshCache() {
		}

		/// <summary>
		/// 全状態初期化リセット
		/// </summary>
		public static void Static_RefreshALLCache() {
		}

		/// <summary>
		/// この時だけ、列の制約を除去する
		/// </summary>
		/// <param name="p_dbMacro_State"></param>
		public static void Static_Off_DataSetEnforceConstraints( DBMacro_State p_dbMacro_State ) {
			// With EnforceConstraints off, rows that break the DataSet's keys, uniqueness or null
			// rules can be loaded and edited without an exception; nothing in these methods turns
			// it back on.
			p_dbMacro_State.DBMacro_State_DataSet.EnforceConstraints = false;
			// IncludeSchema makes the DataSet carry its full schema when it is serialized.
			p_dbMacro_State.DBMacro_State_DataSet.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
		}

		#region トランザクション開始／終了

		/// <summary>
		/// トランザクションを開始する
		/// </summary>
		public static void Static_BeginTran( DBMacro_State p_dbMacro_State, IsolationLevel p_IsolationLevel ) {
			// Manual mode marks the transaction as the caller's. The Auto-mode begin, commit and
			// rollback issued inside Static_Fill, Static_Execute and Static_Update then leave it
			// alone, so it ends only through Static_CommitTran or Static_RollbackTran.
			Static_BeginTran_Sub( p_dbMacro_State, TransactionMode.Manual, p_IsolationLevel );
		}

		/// <summary>
		/// トランザクションを開始する
		/// </summary>
		private static void Static_BeginTran_AutoMode_ReadCommitted( DBMacro_State p_dbMacro_State ) {
			// Static_Transaction uses this for the transaction that each single DB operation opens
			// for itself.
			Static_BeginTran_Sub( p_dbMacro_State, TransactionMode.Auto, IsolationLevel.ReadCommitted );
		}

		/// <summary>
		/// トランザクションを開始する
		/// </summary>
		private static void Static_BeginTran_AutoMode_Snapshot( DBMacro_State p_dbMacro_State ) {
			// Same as the ReadCommitted variant, but with Snapshot isolation.
			Static_BeginTran_Sub( p_dbMacro_State, TransactionMode.Auto, IsolationLevel.Snapshot );
		}

		/// <summary>
		/// トランザクションを開始する
		/// </summary>
		private static void Static_BeginTran_Sub( DBMacro_State p_dbMacro_State, TransactionMode p_TransactionMode, IsolationLevel p_IsolationLevel ) {
			// There are three cases, by the current mode. Manual keeps the caller's transaction
			// and ignores the request, so the operation nests inside it. Nothing opens a new
			// transaction on the main connection and records the requested mode. Auto means an
			// operation-owned transaction is still open, so a second begin is refused.
			try {
				if ( p_dbMacro_State.DBMacro_State_TransactionMode == TransactionMode.Manual ) {
					// Do Nothing
				} else if ( p_dbMacro_State.DBMacro_State_TransactionMode == TransactionMode.Nothing ) {
					// ログ開始
					Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_BEGIN, CAD_DEFINE_M_Log_DETAILID.NOTHING, p_TransactionMode.ToString(), null );
					// The SqlTransaction is kept on the state because every command built later
					// (adapter select, command-builder commands, Execute commands) is given it
					// explicitly while it is pending.
					p_dbMacro_State.DBMacro_State_sqlTransaction = p_dbMacro_State.DBMacro_State_SqlConnection.BeginTransaction( p_IsolationLevel );
					// The mode is set only after BeginTransaction succeeds, so a failed begin
					// leaves the state at Nothing.
					p_dbMacro_State.DBMacro_State_TransactionMode = p_TransactionMode;
				} else {
					string strErr = "Error; BeginTran_Sub; 既にトランザクションが開始されています; TransactionMode=" + p_TransactionMode.ToString();
					Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_BEGIN, CAD_DEFINE_M_Log_DETAILID.NOTHING, strErr, null );
					// The catch below catches this throw, so the refusal is logged once with its
					// message and again with the exception.
					throw new Exception( strErr );
				}

			} catch ( Exception Ex ) {
				Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_BEGIN, CAD_DEFINE_M_Log_DETAILID.NOTHING, p_TransactionMode.ToString(), Ex );
				// Rethrown so that the caller's own catch still runs, such as the rollback in
				// Static_Fill.
				throw Ex;
			}
		}

		/// <summary>
		/// トランザクション終了
		///		Commit_RollBack_Sub の 薄くラップしたメソッド  
		/// </summary>
		public static void Static_CommitTran( DBMacro_State p_dbMacro_State ) {
			// Manual commit. Unlike the Auto variants, it raises an error when no transaction is
			// open.
			Static_Commit_RollBackTran_Sub( Static_Commit_RollBackTran_Sub_Type.Comiit, p_dbMacro_State, TransactionMode.Manual );
		}

		/// <summary>
		/// トランザクション終了
		///		Commit_RollBack_Sub の 薄くラップしたメソッド  
		/// </summary>
		private static void Static_CommitTran_AutoMode( DBMacro_State p_dbMacro_State ) {
			// Auto commit, with the same effect as Static_Commit_AutoMode.
			Static_Commit_RollBackTran_Sub( Static_Commit_RollBackTran_Sub_Type.Comiit, p_dbMacro_State, TransactionMode.Auto );
		}

		/// <summary>
		/// トランザクション終了
		/// </summary>
		private static void Static_Commit_AutoMode( DBMacro_State p_dbMacro_State ) {
			// Called by Static_Transaction. It commits only when the open transaction is in Auto
			// mode, so a caller's Manual transaction survives.
			Static_Commit_RollBackTran_Sub( Static_Commit_RollBackTran_Sub_Type.Comiit, p_dbMacro_State, TransactionMode.Auto );
		}

		/// <summary>
		/// トランザクション終了
		///		Commit_RollBack_Sub の 薄くラップしたメソッド  
		/// </summary>
		public static void Static_RollbackTran( DBMacro_State p_dbMacro_State ) {
			// Manual rollback. It raises an error when no transaction is open.
			Static_Commit_RollBackTran_Sub( Static_Commit_RollBackTran_Sub_Type.Rollback, p_dbMacro_State, TransactionMode.Manual );
		}

		/// <summary>
		/// トランザクション終了
		///		Commit_RollBack_Sub の 薄くラップしたメソッド  
		/// </summary>
		private static void Static_RollbackTran_AutoMode( DBMacro_State p_dbMacro_State ) {
			// Reached from the catch blocks of Fill, Execute and Update through
			// Static_Transaction. Under a Manual transaction it does nothing and leaves the
			// rollback to the caller.
			Static_Commit_RollBackTran_Sub( Static_Commit_RollBackTran_Sub_Type.Rollback, p_dbMacro_State, TransactionMode.Auto );
		}

		/// <summary>
		/// Rollback or Commit
		/// </summary>
		public enum Static_Commit_RollBackTran_Sub_Type {
			/// <summary>
			/// Comiit
			/// </summary>
			Comiit,
			/// <summary>
			/// Rollback
			/// </summary>
			Rollback
		}

		/// <summary>
		/// ロールバックかコミットをする
		/// </summary>
		/// <param name="p_type">Rollback or Commit</param>
		/// <param name="p_dbMacro_State"></param>
		/// <param name="p_TransactionMode">Manual or Auto</param>
		public static void Static_Commit_RollBackTran_Sub( Static_Commit_RollBackTran_Sub_Type p_type, DBMacro_State p_dbMacro_State, TransactionMode p_TransactionMode ) {
			// Acts only when the requested mode equals the mode in force. Examples: state Auto
			// with request Auto commits or rolls back. State Manual with request Auto is ignored.
			// State Nothing with request Auto is ignored, which covers a rollback after a begin
			// that never opened. State Nothing with request Manual is an error. State Auto with
			// request Manual is ignored.
			try {
				if ( p_dbMacro_State.DBMacro_State_TransactionMode == p_TransactionMode ) {
					if ( Static_Commit_RollBackTran_Sub_Type.Comiit == p_type ) {
						// ログ開始
						Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_COMMIT, CAD_DEFINE_M_Log_DETAILID.NOTHING, p_TransactionMode.ToString(), null );
						p_dbMacro_State.DBMacro_State_sqlTransaction.Commit();
					} else {
						// ログ開始
						Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_ROLLBACK, CAD_DEFINE_M_Log_DETAILID.NOTHING, p_TransactionMode.ToString(), null );
						p_dbMacro_State.DBMacro_State_sqlTransaction.Rollback();
					}
					// 状態初期化
					p_dbMacro_State.DBMacro_State_TransactionMode = TransactionMode.Nothing;
					p_dbMacro_State.DBMacro_State_sqlTransaction = null;
				} else {
					// Only a Manual request with nothing open is an error. An Auto request that
					// finds no transaction, or finds a Manual one, falls through silently.
					if ( TransactionMode.Nothing == p_dbMacro_State.DBMacro_State_TransactionMode && TransactionMode.Manual == p_TransactionMode ) {
						string strErr = "";
						if ( Static_Commit_RollBackTran_Sub_Type.Comiit == p_type ) {
							strErr = "Error; Commit_RollBack_Sub; Type=Commit; トランザクションが開始されていません。TransactionMode" + p_TransactionMode.ToString();
							Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_COMMIT, CAD_DEFINE_M_Log_DETAILID.NOTHING, strErr, null );
						} else {
							strErr = "Error; Commit_RollBack_Sub; Type=RollBack;トランザクションが開始されていません。TransactionMode" + p_TransactionMode.ToString();
							Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_ROLLBACK, CAD_DEFINE_M_Log_DETAILID.NOTHING, strErr, null );
						}
						// The catch below also catches this, so the error is logged twice.
						throw new Exception( strErr );
					}
				}

			} catch ( Exception Ex ) {
				// The log category follows p_type, so commit failures and rollback failures are
				// logged separately.
				if ( Static_Commit_RollBackTran_Sub_Type.Comiit == p_type ) {
					Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_COMMIT, CAD_DEFINE_M_Log_DETAILID.NOTHING, p_TransactionMode.ToString(), Ex );
				} else {
					Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_TRAN_ROLLBACK, CAD_DEFINE_M_Log_DETAILID.NOTHING, p_TransactionMode.ToString(), Ex );
				}
				// If Commit or Rollback itself throws, the mode and transaction fields keep their
				// old values.
				throw Ex;
			}
		}

		#endregion

		/// <summary>
		/// トランザクションの種類
		/// </summary>
		private enum TypeOfTransaction {
			/// <summary>
			/// Begin
			/// </summary>
			Begin = 1 * 10000,  // Default isolationlevel is Read committed.
			/// <summary>
			/// Commit
			/// </summary>
			Commit = 2 * 10000,
			/// <summary>
			/// RollBack
			/// </summary>
			RollBack = 3 * 10000
		};

		/// <summary>
		/// 自動モードのトランザクションを開始／コミット／ロールバックする
		/// </summary>
		/// <param name="p_dbMacro_State"></param>
		/// <param name="p_TypeOfTransaction">トランザクションの種類</param>
		private static void Static_Transaction( DBMacro_State p_dbMacro_State, TypeOfTransaction p_TypeOfTransaction ) {
			// Every operation here uses ReadCommitted in Auto mode; a value outside the three
			// cases does nothing.
			switch ( p_TypeOfTransaction ) {
				case TypeOfTransaction.Begin:
					Static_BeginTran_AutoMode_ReadCommitted( p_dbMacro_State );
					break;
				case TypeOfTransaction.Commit:
					Static_Commit_AutoMode( p_dbMacro_State );
					break;
				case TypeOfTransaction.RollBack:
					Static_RollbackTran_AutoMode( p_dbMacro_State );
					break;
			}
		}

		/// <summary>
		/// Fill RowsのSQLを実行する
		/// </summary>
		/// <param name="p_dbMacro_State"></param>
		/// <param name="p_FillType"></param>
		/// <param name="p_strConditions"></param>
		/// <param name="p_SP_Params"></param>
		/// <param name="p_SP_SqlTypes"></param>
		/// <param name="p_SP_ReturnValue"></param>
		/// <returns></returns>
		public static DataTable Static_Fill( DBMacro_State p_dbMacro_State, FillType p_FillType,
			string[] p_strConditions, string[] p_SP_Params, SqlDbType[] p_SP_SqlTypes, ref int p_SP_ReturnValue ) {
			// For Schema fills no row count is produced, so this stays at the zero constant; the
			// method never returns it.
			int nYoukouSU = CAD_DEFINE_DB.DB_COUNT_ZERO;
			CommandType cmdType;
			if ( p_FillType == FillType.StoredProcedure ) {
				cmdType = CommandType.StoredProcedure;
			} else {
				cmdType = CommandType.Text;
			}

			try {
				// The table name keys both the adapter collection and the DataSet table, so an
				// empty name is refused before any transaction opens.
				if ( p_dbMacro_State.strDataTableName == "" ) {
					// ちゃんと DataTable名に名前をつけて
					string strErr = "Data TableNameに名前を指定してください";
					Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_Fill, CAD_DEFINE_M_Log_DETAILID.NOTHING, strErr, null );
					throw new Exception( strErr );
				}

				// Opened before the adapter lookup and the early schema return, so both exit paths
				// pass through a matching Auto commit.
				Static_Transaction( p_dbMacro_State, TypeOfTransaction.Begin );

				// Add returns the index of the adapter for this table name. Adapters are kept per
				// name and reused across calls, which is why their SelectCommand is rebuilt below.
				int nDataAdaptersIndex = p_dbMacro_State.DBMacro_State_DataAdapters.Add( p_dbMacro_State.strDataTableName );
				if ( p_FillType == FillType.Schema ) {
					// Once a table has been filled and marked by InitializedSchema below, a Schema
					// request returns the DataSet table as it is, without querying.
					if ( p_dbMacro_State.DBMacro_State_DataAdapters.IsInitializedSchema( nDataAdaptersIndex ) ) {
						Static_Transaction( p_dbMacro_State, TypeOfTransaction.Commit );
						return p_dbMacro_State.DBMacro_State_DataSet.Tables[p_dbMacro_State.strDataTableName];
					}
				}

				SqlDataAdapter objDataAdapter = p_dbMacro_State.DBMacro_State_DataAdapters[nDataAdaptersIndex];
				// A new SqlCommand on every call, so parameters from the previous fill of this
				// table are not carried over.
				objDataAdapter.SelectCommand = new SqlCommand();
				objDataAdapter.SelectCommand.CommandType = cmdType;
				objDataAdapter.SelectCommand.CommandTimeout = p_dbMacro_State.DBMacro_State_nCommandTimeOut;

				// SQL置換
				if ( p_dbMacro_State.nSQLNo == CAD_DEFINE_SQLID.SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING || p_FillType == FillType.StoredProcedure ) {
					// Do Nothing（ストアドプロシージャの条件はパラメータの値）
				} else {
					// "?"を置換する
					if ( p_FillType == FillType.Schema ) {
						// For a schema-only read, each "?" becomes the literal 0 so the statement
						// still parses without condition values; p_strConditions is ignored here.
						p_dbMacro_State.strSQL = p_dbMacro_State.strSQL.Replace( "?", "0" );
					} else {
						// Adds @p parameters to the select command and rewrites the state's strSQL
						// in place, so the logged SQL shows the parameter names.
						Static_ReplaceQuestion( ref p_dbMacro_State.strSQL, p_strConditions, objDataAdapter.SelectCommand );
					}
				}

				// SP - ReturnValue GET
				SqlParameter objParamHavereturnValue = null;
				if ( p_FillType == FillType.StoredProcedure ) {
					// Adds the return-value parameter first and then the inputs;
					// objParamHavereturnValue receives the return-value parameter, to be read
					// after the fill.
					Static_SP_SetParameater( objDataAdapter.SelectCommand, ref objParamHavereturnValue, p_SP_Params, p_SP_SqlTypes, p_strConditions );
				}

				objDataAdapter.SelectCommand.Connection = p_dbMacro_State.DBMacro_State_SqlConnection;
				objDataAdapter.SelectCommand.CommandText = p_dbMacro_State.strSQL;
				// This is null when no transaction is open. Under Auto or Manual mode the command
				// must carry the pending transaction, or SQL Server will not run it on that
				// connection.
				objDataAdapter.SelectCommand.Transaction = p_dbMacro_State.DBMacro_State_sqlTransaction;
				// AddWithKey loads primary key information into the table. Fill then matches rows
				// by key, and SqlCommandBuilder in Static_Update can generate update and delete
				// commands.
				objDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;

				if ( p_dbMacro_State.DBMacro_State_DataSet.Tables[p_dbMacro_State.strDataTableName] != null ) {
					// Cleared first because Fill adds to an existing table rather than replacing
					// it; without this, repeated fills would accumulate rows.
					p_dbMacro_State.DBMacro_State_DataSet.Tables[p_dbMacro_State.strDataTableName].Clear();
				}

				if ( p_FillType == FillType.Schema ) {
					// FillSchema creates or updates the table's columns and keys without loading
					// any rows.
					objDataAdapter.FillSchema( p_dbMacro_State.DBMacro_State_DataSet, SchemaType.Mapped, p_dbMacro_State.strDataTableName );
				} else {
					nYoukouSU = objDataAdapter.Fill( p_dbMacro_State.DBMacro_State_DataSet, p_dbMacro_State.strDataTableName );

					// SP - ReturnValue GET
					if ( p_FillType == FillType.StoredProcedure ) {
						// The procedure's return value is only available after its results have
						// been read, which Fill has done by this point.
						p_SP_ReturnValue = (int)objParamHavereturnValue.Value;
					}
				}

				// 返却値
				DataTable obj = null;
				// A stored-procedure fill still loads rows into the DataSet table, but it returns
				// null and does not mark the adapter as schema-initialized.
				if ( p_FillType == FillType.StoredProcedure ) {
					// No Need
				} else {
					// Marks this adapter so that later Schema fills of the same table take the
					// early return.
					p_dbMacro_State.DBMacro_State_DataAdapters.InitializedSchema( nDataAdaptersIndex );
					obj = p_dbMacro_State.DBMacro_State_DataSet.Tables[p_dbMacro_State.strDataTableName];
				}

				Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.INFO, CAD_DEFINE_M_Log_CategoryID.DB_SQL_Fill, CAD_DEFINE_M_Log_DETAILID.NOTHING, Log_PrifixForSQL( p_dbMacro_State ), null );

				// Under a Manual transaction this commit is ignored and the work stays pending.
				Static_Transaction( p_dbMacro_State, TypeOfTransaction.Commit );

				return obj;
			} catch ( Exception Ex ) {
				// Rolls back only an Auto transaction. The strSQL logged next may already hold the
				// @p names.
				Static_Transaction( p_dbMacro_State, TypeOfTransaction.RollBack );

				Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_Fill, CAD_DEFINE_M_Log_DETAILID.NOTHING, Log_PrifixForSQL( p_dbMacro_State ), Ex );
				throw Ex;
			}
		}

		/// <summary>
		/// 指定インデックスのDBマクロ状態を初期化し、接続を開く
		/// </summary>
		/// <param name="p_DBMacro_DB_Index">インデックス</param>
		/// <param name="p_DBMacroStates">状態</param>
		/// <param name="p_DBMacro_ConnectionInfos">ConnectInfos</param>
		/// <returns>成否</returns>
		public static bool Static_InitDBMacro_State( DBMacro_DB_Index p_DBMacro_DB_Index, DBMacro_State[] p_DBMacroStates, DBMacro_ConnectionInfo[] p_DBMacro_ConnectionInfos ) {
			// Returns true only when this call created the state. An existing slot is left
			// untouched and false is returned.
			bool blnResult = false;
			// The enum value is the slot in both arrays, so p_DBMacroStates and
			// p_DBMacro_ConnectionInfos must be indexed the same way.
			int intIndex = (int)p_DBMacro_DB_Index;

			if ( p_DBMacroStates[intIndex] == null ) {
				blnResult = true;
				// The state is stored in the array before connecting, which is why the catch below
				// has to clear the slot again.
				p_DBMacroStates[intIndex] = new DBMacro_State();

				p_DBMacroStates[intIndex].DBMacro_State_DBMacro_DB_Index = p_DBMacro_DB_Index;

				try {
					p_DBMacroStates[intIndex].DBMacro_State_SqlConnection = new SqlConnection();
					p_DBMacroStates[intIndex].DBMacro_State_SqlConnection.ConnectionString = p_DBMacro_ConnectionInfos[intIndex].ConnectionString;
					// Opened here and kept open; the later methods use this connection without
					// opening it.
					p_DBMacroStates[intIndex].DBMacro_State_SqlConnection.Open();

					p_DBMacroStates[intIndex].DBMacro_State_DataSet = new DataSet();
					p_DBMacroStates[intIndex].DBMacro_State_DataAdapters = new CaD_DataAdapters();
					p_DBMacroStates[intIndex].DBMacro_State_sqlTransaction = null;
					p_DBMacroStates[intIndex].DBMacro_State_TransactionMode = TransactionMode.Nothing;
					// The same timeout applies to the main commands and to the log command.
					p_DBMacroStates[intIndex].DBMacro_State_nCommandTimeOut = p_DBMacro_ConnectionInfos[intIndex].nCommandTimeOut;
					p_DBMacroStates[intIndex].nLogKind_Level = p_DBMacro_ConnectionInfos[intIndex].nLogKind_Level;

					// A second connection for logs. Log inserts run outside the main transaction
					// and are kept even when that transaction rolls back.
					p_DBMacroStates[intIndex].DBMacro_State_SqlConnection_Log = new SqlConnection();
					p_DBMacroStates[intIndex].DBMacro_State_SqlConnection_Log.ConnectionString = p_DBMacro_ConnectionInfos[intIndex].ConnectionString_Log;
					p_DBMacroStates[intIndex].DBMacro_State_SqlConnection_Log.Open();
					// A single command is reused for every log insert, and Static_Log_Logging
					// clears its parameters each time.
					p_DBMacroStates[intIndex].DBMacro_State_SqlCommand_Log = p_DBMacroStates[intIndex].DBMacro_State_SqlConnection_Log.CreateCommand();
					p_DBMacroStates[intIndex].DBMacro_State_SqlCommand_Log.CommandType = CommandType.Text;
					p_DBMacroStates[intIndex].DBMacro_State_SqlCommand_Log.CommandTimeout = p_DBMacro_ConnectionInfos[intIndex].nCommandTimeOut;
				} catch {
					// 開けなかったら、開いた接続を閉じて状態を残さない（次の呼び出しで初期化し直す）
					p_DBMacroStates[intIndex].DBMacro_State_SqlConnection.Close();
					p_DBMacroStates[intIndex] = null;
					// A bare throw keeps the original exception and its stack trace.
					throw;
				}
			}
			return blnResult;
		}

		/// <summary>
		/// ＳＱＬ用接続文字列を作成する
		/// </summary>
		/// <param name="strDBServer">サーバ</param>
		/// <param name="strDBName">ＤＢ名</param>
		/// <param name="strDBUser">ＤＢユーザ名</param>
		/// <param name="strDBPass">ＤＢパスワード</param>
		/// <param name="nConnectionTimeOut">コネクションタイムアウト</param>
		/// <returns>Ｓｔｒｉｎｇ</returns>
		public static string Static_MakeConnectionStringForSQLServer( string strDBServer, string strDBName, string strDBUser, string strDBPass, int nConnectionTimeOut ) {
			// Joins the values as given, in key=value; form. For example, a timeout of 15 makes
			// the string end with "Connect Timeout=15;".
			return "data source=" + strDBServer + ";initial catalog=" + strDBName + ";user=" + strDBUser + ";password=" + strDBPass + ";Connect Timeout=" + nConnectionTimeOut.ToString() +";";
		}

		#region DB操作

		/// <summary>
		/// "?"を 条件にセットされている文字列 を値とするパラメータ(@p0, @p1…)で置換する
		/// 文字列リテラル('…?…')の中の "?" は、そのリテラル全体を１つのパラメータにする
		/// </summary>
		private static void Static_ReplaceQuestion( ref string p_strSQL, string[] p_arraystrCondition, SqlCommand p_cmdSQL ) {
			// With a null array nothing is replaced, and any "?" stays in the SQL.
			if ( p_arraystrCondition != null ) {
				int index = 0;
				int intArrayIndex = 0;

				// The loop runs over the conditions, not the markers. More conditions than "?"
				// throws below, while fewer conditions leave the remaining "?" in the SQL.
				while ( intArrayIndex < p_arraystrCondition.Length ) {
					// The search resumes after the last inserted parameter name, so text already
					// replaced is not scanned again.
					index = p_strSQL.IndexOf( "?", index );
					if ( index == -1 ) {
						throw new Exception( "Error; DBMacro; ReplaceQuestion; ?の数と条件の数が一致していません。; 条件数=" + p_arraystrCondition.Length + "; SQL=「" + p_strSQL + "」" );
					}
					// By default only the single "?" character is replaced, and the whole
					// condition string is the value.
					int nStart = index, nLength = 1;
					string strValue = p_arraystrCondition[intArrayIndex];
					intArrayIndex++;
					// The pattern matches single-quoted literals and treats '' as an escaped
					// quote. The literal list is recomputed on every pass because p_strSQL keeps
					// changing.
					foreach ( Match objLiteral in Regex.Matches( p_strSQL, "'(?:[^']|'')*'" ) ) {
						// Tests whether the found "?" lies strictly inside this literal.
						if ( objLiteral.Index < index && index < objLiteral.Index + objLiteral.Length ) {
							nStart = objLiteral.Index;
							nLength = objLiteral.Length;
							// リテラルの中の "?" を順に条件で置き換えたものが値（残りの "?" はそのまま）
							string[] arraystrPart = objLiteral.Value.Substring( 1, objLiteral.Length - 2 ).Replace( "''", "'" ).Split( '?' );
							strValue = arraystrPart[0] + strValue;
							for ( int i = 1; i < arraystrPart.Length; i++ ) {
								if ( i > 1 ) {
									// The first "?" in the literal has already taken the current
									// condition, and each further "?" takes the next one. Example:
									// 'a?b?c' with conditions "1" and "2" gives "a1b2c". When the
									// conditions run out, the "?" is kept as text.
									strValue += intArrayIndex < p_arraystrCondition.Length ? p_arraystrCondition[intArrayIndex++] : "?";
								}
								strValue += arraystrPart[i];
							}
						}
					}
					// Names follow the command's parameter count, so on a fresh command they run
					// @p0, @p1 and so on.
					string strParamName = "@p" + p_cmdSQL.Parameters.Count;
					p_cmdSQL.Parameters.AddWithValue( strParamName, strValue );
					p_strSQL = p_strSQL.Substring( 0, nStart ) + strParamName + p_strSQL.Substring( nStart + nLength );
					// Moves past the inserted name. For example, replacing a "?" at position 10
					// with "@p0" resumes the search at 13.
					index = nStart + strParamName.Length;
				}
			}
		}

		/// <summary>
		/// SQLのパラメタ設定(P)
		/// </summary>
		/// <param name="p_cmdSQL"></param>
		/// <param name="p_SqlParameter"></param>
		/// <param name="p_arraystrParam"></param>
		/// <param name="p_arraydbtypeParam"></param>
		/// <param name="p_arraystrCondition"></param>
		/// <exception cref="Exception"></exception>
		private static void Static_SP_SetParameater( SqlCommand p_cmdSQL, ref SqlParameter p_SqlParameter,
			string[] p_arraystrParam, SqlDbType[] p_arraydbtypeParam, string[] p_arraystrCondition ) {
			// ストアドプロシージャ
			p_SqlParameter = p_cmdSQL.Parameters.Add( "nReturn", SqlDbType.Int );
			// The return-value parameter is added before the inputs, and the caller reads it after
			// execution.
			p_SqlParameter.Direction = ParameterDirection.ReturnValue;

			SqlParameter objSqlParameter = null;
			// The three arrays run in parallel: entry i of each gives the name, type and text
			// value of one input. A null name array adds only the return value.
			for ( int i = 0; p_arraystrParam != null && i < p_arraystrParam.Length; i++ ) {

				objSqlParameter = p_cmdSQL.Parameters.Add( p_arraystrParam[i], p_arraydbtypeParam[i] );

				objSqlParameter.Direction = ParameterDirection.Input;

				// Only Int and VarChar receive a value; a parameter of any other type is added
				// without one.
				switch ( p_arraydbtypeParam[i] ) {
					case SqlDbType.Int:
						// int.Parse throws FormatException on non-numeric text, and the caller's
						// catch turns that into a rollback.
						objSqlParameter.Value = int.Parse( p_arraystrCondition[i] );
						break;
					case SqlDbType.VarChar:
						objSqlParameter.Value = p_arraystrCondition[i];
						break;
				}

			}
		}

		/// <summary>
		/// DataTableの行をクリアする
		/// </summary>
		public static void Static_DataTableClear( DBMacro_State p_dbMacro_State ) {
			// Removes only the rows and keeps the table and its schema; a table that does not
			// exist yet is skipped.
			if ( p_dbMacro_State.DBMacro_State_DataSet.Tables[p_dbMacro_State.strDataTableName] != null ) {
				p_dbMacro_State.DBMacro_State_DataSet.Tables[p_dbMacro_State.strDataTableName].Clear();
			}
		}

		/// <summary>
		/// Table取得
		/// </summary>
		/// <returns>Table</returns>
		public static DataTable Static_Tables( DBMacro_State p_dbMacro_State ) {
			// Returns null when no Fill or FillSchema has created a table with this name, and the
			// row methods below then fail on it.
			return p_dbMacro_State.DBMacro_State_DataSet.Tables[p_dbMacro_State.strDataTableName];
		}

		/// <summary>
		/// DBを更新する
		/// </summary>
		/// <param name="strUserSEQNo"></param>
		/// <returns>更新数</returns>
		public static int Static_Update( DBMacro_State p_dbMacro_State, string strUserSEQNo ) {
			// Stays at the error constant only if Update never returns; every failure path throws
			// instead.
			int intYoukouSU = CAD_DEFINE_ERROR.DB_EXCEPTION;
			string[][] arraystrErrors = null;
			int i = 0, j = 0;
			string strErrorMsg = null;

			try {
				try {
					Static_Transaction( p_dbMacro_State, TypeOfTransaction.Begin );

					// The table must already exist, so a Fill or FillSchema for strDataTableName
					// has to come first.
					DataTable dataTable = Static_Tables( p_dbMacro_State );
					if ( dataTable.Rows.Count > 0 ) {
						// Ends a pending edit on the first row only, so that row's proposed values
						// become current and count as a change.
						dataTable.Rows[0].EndEdit();
					}

					// Looked up by table name, this is the adapter Static_Fill configured, and the
					// command builder reads its SelectCommand.
					SqlDataAdapter sqlDataAdapter = p_dbMacro_State.DBMacro_State_DataAdapters[p_dbMacro_State.strDataTableName];

					foreach ( DataRow row in dataTable.Rows ) {
						Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.INFO, CAD_DEFINE_M_Log_CategoryID.DB_SQL_UPDATE, CAD_DEFINE_M_Log_DETAILID.NOTHING, "RowState=" + row.RowState.ToString() + row.ToString(), null );
						// Matches RowState by its enum name. Added rows get creation stamps.
						// Modified rows get delete stamps when DeleteFlg is true and update stamps
						// otherwise. Deleted rows are left alone. The table therefore needs these
						// audit columns, and a DBNull DeleteFlg makes the bool cast throw.
						switch ( row.RowState.ToString() ) {
							case "Added":
								// The stamp is DateTime.Now.ToString(), so its text format follows
								// the current culture.
								row["AddNewDate"] = DateTime.Now.ToString();
								row["AddNewUser"] = strUserSEQNo;
								break;
							case "Modified":
								if ( (bool)row["DeleteFlg"] ) {
									row["DeleteDate"] = DateTime.Now.ToString();
									row["DeleteUser"] = strUserSEQNo;
								} else {
									row["UpdateDate"] = DateTime.Now.ToString();
									row["UpdateUser"] = strUserSEQNo;
								}
								break;
							case "Unchanged":
								// Do Nothing
								break;
							case "Deleted":
								// Do Nothing
								break;
							default:
								break;
						}
					}

					// The command builder runs the select command to read schema, and on a
					// connection with a pending transaction that command must carry the
					// transaction.
					sqlDataAdapter.SelectCommand.Transaction = p_dbMacro_State.DBMacro_State_sqlTransaction;

					// 更新SQL文作成
					SqlCommandBuilder sqlCommandBuilder = new SqlCommandBuilder( sqlDataAdapter );
					// The builder derives the command from the select's key columns; a select
					// without a primary key or unique column cannot yield update or delete
					// commands.
					sqlDataAdapter.UpdateCommand = sqlCommandBuilder.GetUpdateCommand();
					sqlDataAdapter.UpdateCommand.Transaction = p_dbMacro_State.DBMacro_State_sqlTransaction;

					sqlDataAdapter.InsertCommand = sqlCommandBuilder.GetInsertCommand();
					sqlDataAdapter.InsertCommand.Transaction = p_dbMacro_State.DBMacro_State_sqlTransaction;

					sqlDataAdapter.DeleteCommand = sqlCommandBuilder.GetDeleteCommand();
					sqlDataAdapter.DeleteCommand.Transaction = p_dbMacro_State.DBMacro_State_sqlTransaction;

					// SQLの戻り値を確認（アダプタは使い回すので、前回の登録を外してから登録する）
					sqlDataAdapter.RowUpdated -= new SqlRowUpdatedEventHandler( Static_OnRowUpdated );
					// Removing the handler first keeps exactly one on the reused adapter;
					// otherwise each Update call would add another copy.
					sqlDataAdapter.RowUpdated += new SqlRowUpdatedEventHandler( Static_OnRowUpdated );

					// 更新
					intYoukouSU = sqlDataAdapter.Update( p_dbMacro_State.DBMacro_State_DataSet, p_dbMacro_State.strDataTableName );

					// エラーチェック
					DataSet dsTablesHasErrors = p_dbMacro_State.DBMacro_State_DataSet;

					// Collects every row that Static_OnRowUpdated marked: each entry holds the row
					// error at [0] and the row's values as text from [1] on.
					foreach ( DataRow row in dsTablesHasErrors.Tables[p_dbMacro_State.strDataTableName].Rows ) {
						if ( row.HasErrors ) {
							// Array.Resize on a null array creates one of the requested size, so
							// the first error starts the list.
							System.Array.Resize( ref arraystrErrors, i + 1 );
							System.Array.Resize( ref arraystrErrors[i], row.ItemArray.Length + 1 );

							// エラーメッセージ格納
							arraystrErrors[i][0] = row.RowError;


							// エラー行データを格納
							for ( j = 0; j <= row.ItemArray.Length - 1; j++ ) {
								// エラーデータ格納
								arraystrErrors[i][j + 1] = row.ItemArray[j].ToString();
							}
							i++;
						}
					}

					Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.INFO, CAD_DEFINE_M_Log_CategoryID.DB_SQL_UPDATE, CAD_DEFINE_M_Log_DETAILID.NOTHING, Log_PrifixForSQL( p_dbMacro_State ), null );

					// The commit happens before the error list is checked, so in Auto mode the
					// rows that succeeded are committed even when the finally block below throws.
					Static_Transaction( p_dbMacro_State, TypeOfTransaction.Commit );
				} catch ( Exception Ex ) {
					Static_Transaction( p_dbMacro_State, TypeOfTransaction.RollBack );

					Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_UPDATE, CAD_DEFINE_M_Log_DETAILID.NOTHING, Log_PrifixForSQL( p_dbMacro_State ), Ex );
					throw Ex;
				}
			} finally {
				// エラーチェック
				if ( arraystrErrors != null ) {

					// 更新途中NGによるエラー
					if ( arraystrErrors[0][0].ToString().Contains( "同時実行違反" ) || arraystrErrors[0][0].ToString().Contains( "Concurrency violation" ) ||
						( arraystrErrors[0][0].ToString().Contains( "制約" ) && arraystrErrors[0][0].ToString().Contains( "違反" ) ) ) {
						// Only the first collected error decides the message. Concurrency or
						// constraint-violation text, in Japanese or English, becomes a generic
						// "changed by another user" message; any other error text is passed on as
						// it is.
						strErrorMsg = "他のユーザが変更しているデータがあります。再検索してください。";
					} else {
						strErrorMsg = arraystrErrors[0][0].ToString();
					}

					// Thrown from finally, this also replaces any exception that is already
					// leaving the try.
					throw new Exception( strErrorMsg );
				}
			}
			return intYoukouSU;
		}

		/// <summary>
		/// /SBリターン値チェック
		/// </summary>
		/// <param name="p_sender"></param>
		/// <param name="p_args"></param>
		private static void Static_OnRowUpdated( object p_sender, SqlRowUpdatedEventArgs p_args ) {
			string SQL = "";
			int i = 0;

			// Turning a failed row into a row error with SkipCurrentRow lets Update go on to the
			// next row instead of throwing, and Static_Update reads these errors afterwards.
			if ( p_args.Status == UpdateStatus.ErrorsOccurred ) {
				p_args.Row.RowError = p_args.Errors.Message;
				p_args.Status = UpdateStatus.SkipCurrentRow;
			} else {
				SQL = p_args.Command.CommandText + " ** ";
				if ( p_args.StatementType != StatementType.Delete ) {
					for ( i = 0; i <= p_args.Row.ItemArray.Length - 1; i++ ) {
						SQL = SQL + p_args.Row.ItemArray[i] + ",";
					}
				}
			}
		}

		/// <summary>
		/// 挿入と更新ができる
		/// </summary>
		/// <param name="p_ExcecuteType"></param>
		/// <param name="p_strConditions"></param>
		/// <param name="p_SP_Params"></param>
		/// <param name="p_SP_SqlTypes"></param>
		/// <param name="p_SP_ReturnValue"></param>
		/// <returns>更新数</returns>
		public static int Static_Execute( DBMacro_State p_dbMacro_State, ExcecuteType p_ExcecuteType, string[] p_strConditions, string[] p_SP_Params, SqlDbType[] p_SP_SqlTypes, ref int p_SP_ReturnValue ) {
			// Holds ExecuteNonQuery's affected-row count, which is what the method returns.
			int intYoukouSU = CAD_DEFINE_DB.DB_COUNT_ZERO;

			CommandType cmdType;
			if ( p_ExcecuteType == ExcecuteType.StoredProcedure ) {
				cmdType = CommandType.StoredProcedure;
			} else {
				cmdType = CommandType.Text;
			}

			try {
				// Same transaction pattern as Static_Fill: it uses an Auto transaction of its own,
				// or the caller's Manual one when that is open.
				Static_Transaction( p_dbMacro_State, TypeOfTransaction.Begin );

				// A fresh command on every call, so the parameter names from
				// Static_ReplaceQuestion start at @p0.
				SqlCommand sqlCommand = p_dbMacro_State.DBMacro_State_SqlConnection.CreateCommand();
				sqlCommand.CommandType = cmdType;
				sqlCommand.CommandTimeout = p_dbMacro_State.DBMacro_State_nCommandTimeOut;

				SqlParameter objSqlParameter = null;

				// Direct-input SQL and stored procedures are sent unchanged; their "?" markers are
				// not substituted.
				if ( p_dbMacro_State.nSQLNo == CAD_DEFINE_SQLID.SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING || p_ExcecuteType == ExcecuteType.StoredProcedure ) {
					// Do Nothing（ストアドプロシージャの条件はパラメータの値）
				} else {
					// "?"を置換する
					Static_ReplaceQuestion( ref p_dbMacro_State.strSQL, p_strConditions, sqlCommand );
				}

				if ( p_ExcecuteType == ExcecuteType.StoredProcedure ) {
					Static_SP_SetParameater( sqlCommand, ref objSqlParameter, p_SP_Params, p_SP_SqlTypes, p_strConditions );
				}

				sqlCommand.Transaction = p_dbMacro_State.DBMacro_State_sqlTransaction;
				sqlCommand.CommandText = p_dbMacro_State.strSQL;

				// For a stored procedure, the return-value parameter is filled once this
				// completes.
				intYoukouSU = sqlCommand.ExecuteNonQuery();

				if ( p_ExcecuteType == ExcecuteType.StoredProcedure ) {
					p_SP_ReturnValue = (int)objSqlParameter.Value;
				}

				Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.INFO, CAD_DEFINE_M_Log_CategoryID.DB_SQL_EXECUTE, CAD_DEFINE_M_Log_DETAILID.NOTHING, Log_PrifixForSQL( p_dbMacro_State ), null );

				Static_Transaction( p_dbMacro_State, TypeOfTransaction.Commit );
			} catch ( Exception Ex ) {
				Static_Transaction( p_dbMacro_State, TypeOfTransaction.RollBack );

				Static_Log_Logging( p_dbMacro_State, CAD_DEFINE_M_Log_KindID.ERROR, CAD_DEFINE_M_Log_CategoryID.DB_SQL_EXECUTE, CAD_DEFINE_M_Log_DETAILID.NOTHING, Log_PrifixForSQL( p_dbMacro_State ), Ex );
				// 呼び出しでエラー
				throw Ex;
			}

			return intYoukouSU;
		}

		/// <summary>
		/// １行追加
		/// </summary>
		/// <returns>1行</returns>
		public static DataRow Static_AddDataRow( DBMacro_State p_dbMacro_State ) {
			try {
				DataTable dataTable = Static_Tables( p_dbMacro_State );
				// NewRow gives a row with the table's columns and defaults. Adding it sets its
				// state to Added, so Static_Update stamps AddNewDate and AddNewUser and inserts
				// it.
				DataRow dataRow = dataTable.NewRow();
				dataTable.Rows.Add( dataRow );

				return dataRow;
			} catch ( Exception Ex ) {
				throw Ex;
			}
		}

		/// <summary>
		/// 指定行を削除する
		/// </summary>
		public static void Static_DeleteDataRow( DBMacro_State p_dbMacro_State, int p_nM_SQL_SQLID, int p_nRowIndex ) {
			// Calling Delete on a row still in the Added state removes it at once. Other rows are
			// marked Deleted and removed from the database on the next Static_Update. p_nRowIndex
			// also counts rows already marked Deleted.
			Static_Tables( p_dbMacro_State ).Rows[p_nRowIndex].Delete();
		}

		/// <summary>
		/// 指定行に１行追加
		/// </summary>
		/// <param name="p_intRow">行番号</param>
		/// <returns>1行</returns>
		public static DataRow Static_InsertDataRow( DBMacro_State p_dbMacro_State, int p_intRow ) {
			try {
				DataTable dataTable = Static_Tables( p_dbMacro_State );
				DataRow dataRow = dataTable.NewRow();
				// InsertAt with a position past the end appends the row. As in Static_AddDataRow,
				// the row is in the Added state.
				dataTable.Rows.InsertAt( dataRow, p_intRow );

				return dataRow;
			} catch ( Exception Ex ) {
				throw Ex;
			}
		}
		#endregion
		#region ログ


		/// <summary>
		/// ログ出力
		/// </summary>
		/// <param name="p_dbMacro_State"></param>
		/// <param name="p_KindID">ログ種類ＩＤ</param>
		/// <param name="p_CategoryID">分類ＩＤ</param>
		/// <param name="p_nDetailID">詳細ＩＤ</param>
		/// <param name="p_strDescription">説明</param>
		/// <param name="p_ex">例外オブジェクト</param>
		public static void Static_Log_Logging( DBMacro_State p_dbMacro_State, CAD_DEFINE_M_Log_KindID p_KindID, CAD_DEFINE_M_Log_CategoryID p_CategoryID, CAD_DEFINE_M_Log_DETAILID p_nDetailID, string p_strDescription, Exception p_ex ) {
			try{
				// Kinds whose numeric value is below the state's nLogKind_Level are dropped
				// without writing anything.
				if ( (int)p_KindID >= p_dbMacro_State.nLogKind_Level ) {
					string strDescription = "";
					if ( p_strDescription != null ) {
						// The description, source, message and stack trace each pass through
						// CaD_ToolString.ReplaceChar_ForSQLDatabaseItem before being stored.
						strDescription = CaD_ToolString.ReplaceChar_ForSQLDatabaseItem( p_strDescription );
					}

					string strErrorSource = "";
					string strErrorMessage = "";
					string strExceptionStacktrace = "";
					if ( p_ex != null ) {
						strErrorSource = CaD_ToolString.ReplaceChar_ForSQLDatabaseItem( p_ex.Source );
						strErrorMessage = CaD_ToolString.ReplaceChar_ForSQLDatabaseItem( p_ex.Message );
						strExceptionStacktrace = CaD_ToolString.ReplaceChar_ForSQLDatabaseItem( p_ex.StackTrace );
					}
					// getdate() stamps the row on the server; every other column is sent as a
					// parameter.
					string sql = "INSERT INTO [000_T_Log] (TimeStamp, KindID, KindName, CategoryID, CategoryName, DetailID, DetailName, IPAddress, SessionID, UserID, BrowserID, FormCode, OrganizationSEQNo, UserSEQNo, DBID, DBName, Description, ErrorSource, ErrorMessage, ExceptionStacktrace)"
					+ "VALUES(getdate(), @KindID, @KindName, @CategoryID, @CategoryName, @DetailID, @DetailName, @IPAddress, @SessionID, @UserID, @BrowserID, @FormCode, @OrganizationSEQNo, @UserSEQNo, @DBID, @DBName, @Description, @ErrorSource, @ErrorMessage, @ExceptionStacktrace)";

					SqlCommand sqlCommandLog = p_dbMacro_State.DBMacro_State_SqlCommand_Log;
					// The shared log command still holds the parameters from its last use, so they
					// are cleared before this set is added.
					sqlCommandLog.Parameters.Clear();
					sqlCommandLog.Parameters.AddWithValue( "@KindID", (int)p_KindID );
					sqlCommandLog.Parameters.AddWithValue( "@KindName", p_KindID.ToString() );
					sqlCommandLog.Parameters.AddWithValue( "@CategoryID", (int)p_CategoryID );
					sqlCommandLog.Parameters.AddWithValue( "@CategoryName", p_CategoryID.ToString() );
					sqlCommandLog.Parameters.AddWithValue( "@DetailID", (int)p_nDetailID );
					sqlCommandLog.Parameters.AddWithValue( "@DetailName", p_nDetailID.ToString() );
					// Null context values are sent as empty strings.
					sqlCommandLog.Parameters.AddWithValue( "@IPAddress", p_dbMacro_State.strIPAddress ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@SessionID", p_dbMacro_State.strSessionID ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@UserID", p_dbMacro_State.strUserID ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@BrowserID", p_dbMacro_State.strBrowserID ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@FormCode", p_dbMacro_State.strFormCode ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@OrganizationSEQNo", p_dbMacro_State.strOrganizationSEQNo ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@UserSEQNo", p_dbMacro_State.strUserSEQNo ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@DBID", (int)p_dbMacro_State.DBMacro_State_DBMacro_DB_Index );
					sqlCommandLog.Parameters.AddWithValue( "@DBName", p_dbMacro_State.DBMacro_State_DBMacro_DB_Index.ToString() );
					sqlCommandLog.Parameters.AddWithValue( "@Description", strDescription ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@ErrorSource", strErrorSource ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@ErrorMessage", strErrorMessage ?? "" );
					sqlCommandLog.Parameters.AddWithValue( "@ExceptionStacktrace", strExceptionStacktrace ?? "" );

					sqlCommandLog.CommandText = sql;
					// Runs on the log connection with no transaction, so the row is stored at
					// once, independently of the main transaction.
					sqlCommandLog.ExecuteNonQuery();
				}

			} catch ( Exception exLog ) {
				// 呼び出し元に返却はしない
				CaD_TextLog.Static_Log_Logging_Text( p_KindID, p_CategoryID, p_nDetailID, p_dbMacro_State.strIPAddress, p_dbMacro_State.strSessionID, p_dbMacro_State.strUserID, p_dbMacro_State.strBrowserID, p_dbMacro_State.strFormCode, p_dbMacro_State.strOrganizationSEQNo, p_dbMacro_State.strUserSEQNo, p_dbMacro_State.DBMacro_State_DBMacro_DB_Index, p_strDescription, p_ex );
				// The first text entry keeps the record that was being logged; the second records
				// the exception that stopped the database write.
				CaD_TextLog.Static_Log_Logging_Text( p_KindID, p_CategoryID, p_nDetailID, p_dbMacro_State.strIPAddress, p_dbMacro_State.strSessionID, p_dbMacro_State.strUserID, p_dbMacro_State.strBrowserID, p_dbMacro_State.strFormCode, p_dbMacro_State.strOrganizationSEQNo, p_dbMacro_State.strUserSEQNo, p_dbMacro_State.DBMacro_State_DBMacro_DB_Index, p_strDescription, exLog );
			}
		}

		/// <summary>
		/// ログ作成用の SQL冒頭部分を文字列に編集
		/// </summary>
		/// <returns>冒頭部分の文字列</returns>
		private static string Log_PrifixForSQL( DBMacro_State p_dbMacro_State ) {
			// Example: nSQLNo 12 and strSQL "SELECT * FROM T WHERE A = @p0" give "SQLID=12;
			// SQL=SELECT * FROM T WHERE A = @p0".
			return "SQLID=" + p_dbMacro_State.nSQLNo + "; SQL=" + p_dbMacro_State.strSQL;
		}
		#endregion

	}
}
