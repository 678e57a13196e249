/*
 * Gives each caller one DBMacro_State per database and routes fills, executes, transactions, row
 * edits and logging through it to CaD_DBMacro0_0_0_0_StaticFunctions. Init must run first, because
 * it takes the connection-info array from the organization scope and the caller's session details.
 * A state is found in one of two ways: by a fixed DB index, which clears its SQL fields, or by a
 * SEQNo in CAD_M_SQL, whose row supplies the DB, the SQL text and a table name. CAD_M_SQL and the
 * rows flagged IsCache are read once per process into static fields that every instance shares,
 * under a lock.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Weldaria.Common.Object
{
    public class CaD_DBMacro1_0_0_0_Functions_DBState
    {
        /// <summary>
        /// Both scopes are held by reference. The login subclass writes into the application scope
        /// through this field.
        /// </summary>
        protected Hashtable m_htOrganizationScope = null;
        protected Hashtable m_htApplicationScope = null;
        /// <summary>
        /// Taken from the organization scope in Init. Its length sizes m_DBMacro_States, and its
        /// entries are indexed by the integer value of DBMacro_DB_Index.
        /// </summary>
        private DBMacro_ConnectionInfo[] m_DBMacro_ConnectionInfos = null;
        /// <summary>
        /// Holds one slot per DB index and is allocated on the first lookup. Every lookup
        /// overwrites the SQL number, SQL text and table name of the slot it returns.
        /// </summary>
        private DBMacro_State[] m_DBMacro_States =null;
        private string m_strIPAddress;
        private string m_strSessionID;
        private string m_strUserID;
        private string m_strBrowserID;
        private string m_strFormCode;
        protected string m_strOrganizationSEQNo;
        protected string m_strUserSEQNo;
        int m_nLogKind_Level = 0;

        /// <summary>
        /// Must run before any other member. A missing application-scope key gives an empty string,
        /// because the Hashtable indexer returns null and Convert.ToString turns null into an empty
        /// string.
        /// </summary>
        protected void Init(
            Hashtable p_htOrganizationScope,
            Hashtable p_htApplicationScope, 
            string p_strIPAddress, string p_strSessionID, string p_strUserID, string p_strBrowserID, string p_strFormCode)
        {
            m_htOrganizationScope = p_htOrganizationScope;
            m_htApplicationScope = p_htApplicationScope;
            m_DBMacro_ConnectionInfos = (DBMacro_ConnectionInfo[])p_htOrganizationScope["DBMacro_ConnectionInfos"];

            m_strIPAddress = p_strIPAddress; m_strSessionID = p_strSessionID; m_strUserID = p_strUserID; m_strBrowserID = p_strBrowserID; m_strFormCode = p_strFormCode;
            m_strOrganizationSEQNo = Convert.ToString(p_htApplicationScope[CAD_DEFINE_M_Enviroment.ORGANIZATIONSEQNO]);
            m_strUserSEQNo = Convert.ToString(p_htApplicationScope[CAD_DEFINE_M_Enviroment.USERSEQNO]);
        }

        /// <summary>
        /// Shared entry for Fill_sub and Execute_sub. For SelectedByCAD_M_SQL, the DB, SQL and
        /// table name all come from CAD_M_SQL, and p_strSQL and p_strDataTableName are ignored. For
        /// any other index the state is first cleared, then stamped with the caller's SQL, table
        /// name and SQL number.
        /// </summary>
        private DBMacro_State GetDBMacro_StateCallbyFillAndExecute(DBMacro_DB_Index p_DBMacro_DB_Index, int p_nM_SQL_SQLID, string p_strSQL, string p_strDataTableName)
        {
            if (DBMacro_DB_Index.SelectedByCAD_M_SQL == p_DBMacro_DB_Index) {
                return GetDBMacro_StateBySQLID(p_nM_SQL_SQLID);
            } else {
                DBMacro_State dbMacro_State = GetDBMacro_StateByDBIndex(p_DBMacro_DB_Index);
                dbMacro_State.nSQLNo = p_nM_SQL_SQLID;
                dbMacro_State.strSQL = p_strSQL;
                dbMacro_State.strDataTableName = p_strDataTableName;
                return dbMacro_State;
            }
        }
        
        protected DBMacro_State GetDBMacro_StateBySQLID(int p_nM_SQL_SQLID)
        {
            return GetDBMacro_State_Sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, p_nM_SQL_SQLID);
        }

        /// <summary>
        /// Returns the state of a fixed DB with its SQL number set to the no-SQLID constant and its
        /// SQL text and table name blanked. Transactions, DataSet access and logging all resolve
        /// their state this way.
        /// </summary>
        protected DBMacro_State GetDBMacro_StateByDBIndex(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            return GetDBMacro_State_Sub(p_DBMacro_DB_Index, CAD_DEFINE_SQLID.SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING);
        }
        
        /// <summary>
        /// Creates the slot through InitDBMacro_State if needed, then fills in the SQL fields. For
        /// a CAD_M_SQL lookup, nIndex is replaced by the row's DB column, so the returned state
        /// belongs to that DB and not to SelectedByCAD_M_SQL.
        /// </summary>
        private DBMacro_State GetDBMacro_State_Sub(DBMacro_DB_Index p_DBMacro_DB_Index, int p_nM_SQL_SQLID)
        {
            int nIndex = (int)p_DBMacro_DB_Index;
            try
            {
                if (null == m_DBMacro_States)
                {
                    m_DBMacro_States = new DBMacro_State[m_DBMacro_ConnectionInfos.Length];
                }
                if (DBMacro_DB_Index.SelectedByCAD_M_SQL == p_DBMacro_DB_Index)
                {
                    DataTable dt = GetCAD_MSQL();
                    // Filters the cached CAD_M_SQL table on SEQNo. Exactly one row must match; any
                    // other count, zero included, throws below with the SEQNo and the count in the
                    // message.
                    DataRow[] a_Row = dt.Select("SEQNo=" + p_nM_SQL_SQLID);
                    if (a_Row.Length == CAD_DEFINE_DB.DB_COUNT_1)
                    {
                        //
                        nIndex = int.Parse(a_Row[0]["DB"].ToString());
                        InitDBMacro_State(nIndex);
                        m_DBMacro_States[nIndex].nSQLNo = p_nM_SQL_SQLID;
                        // The table name is built from the SQL number, so SEQNo 125 fills into
                        // DT_125.
                        m_DBMacro_States[nIndex].strDataTableName = "DT_" + p_nM_SQL_SQLID.ToString();
                        //
                        string strSQL = a_Row[CAD_DEFINE_DB.DB_COUNT_ZERO]["SQL"].ToString();
                        //
                        bool bIsRowRock = System.Convert.ToBoolean(a_Row[CAD_DEFINE_DB.DB_COUNT_ZERO]["IsRowRock"]);
                        // For rows flagged IsRowRock, a lock hint is inserted after the first word
                        // that follows the first "from" in the text.
                        if (bIsRowRock)
                        {
                            string strLowerSQL = strSQL.ToLower();
                            // FROM とテーブル名の区切りは空白・タブ・改行のどれでもよく、テーブル名がSQLの最後でもよい
                            char[] a_WhiteSpace = { ' ', '\t', '\r', '\n' };
                            // Example: for "SELECT * FROM\tT_A WHERE ID=1", "from" is found at 9
                            // and the tab at 13. Skipping whitespace lands on T at 14, and the
                            // next space is at 17. The result is "SELECT * FROM\tT_A with
                            // (XLOCK,ROWLOCK)  WHERE ID=1".
                            int n = strLowerSQL.IndexOf("from", CAD_DEFINE_ARRAY.ARRAY_COUNT_ZERO);
                            n = strLowerSQL.IndexOfAny(a_WhiteSpace, n);
                            //
                            do
                            {
                                n++;
                            } while (n < strLowerSQL.Length && char.IsWhiteSpace(strLowerSQL, n));
                            // n now points at the table name, and the next whitespace ends it.
                            // When no whitespace follows, the name runs to the end of the SQL and
                            // the hint is appended at the end.
                            n = strLowerSQL.IndexOfAny(a_WhiteSpace, n);
                            if (n < 0)
                            {
                                n = strLowerSQL.Length;
                            }
                            //
                            string strRowLockSQL = strSQL.Substring(CAD_DEFINE_ARRAY.ARRAY_COUNT_ZERO, n);
                            // The cut is made on the original strSQL, so only the search ignores
                            // case.
                            strRowLockSQL = strRowLockSQL + " with (XLOCK,ROWLOCK) ";
                            strRowLockSQL = strRowLockSQL + strSQL.Substring(n);
                            strSQL = strRowLockSQL;
                        }
                        m_DBMacro_States[nIndex].strSQL = strSQL;
                    }
                    else
                    {
                        string ExceptionMessage = "Error; GetDBMacro_State_Sub; CAD_M_SQL に1件以外がみつかりました。" + "; SEQNo=" + p_nM_SQL_SQLID.ToString() + "; 件数=" + a_Row.Length.ToString();
                        throw new Exception(ExceptionMessage);
                    }
                }
                else
                {
                    // For a fixed DB the slot index is the enum value itself, and the SQL fields
                    // are reset so nothing from an earlier CAD_M_SQL call on this DB carries over.
                    nIndex = (int)p_DBMacro_DB_Index;
                    InitDBMacro_State(nIndex);
                    m_DBMacro_States[nIndex].nSQLNo = CAD_DEFINE_SQLID.SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING;
                    m_DBMacro_States[nIndex].strDataTableName = "";
                    m_DBMacro_States[nIndex].strSQL = "";
                }
                return m_DBMacro_States[nIndex];
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Slot setup is delegated to Static_InitDBMacro_State with the shared array. Only when it
        /// returns true are the session fields copied into the slot and a DB_OPEN entry logged with
        /// the masked connection string.
        /// </summary>
        private void InitDBMacro_State(int p_nIndex)
        {
            if (CaD_DBMacro0_0_0_0_StaticFunctions.Static_InitDBMacro_State((DBMacro_DB_Index)p_nIndex, m_DBMacro_States, m_DBMacro_ConnectionInfos))
            {
                m_DBMacro_States[p_nIndex].strIPAddress = m_strIPAddress;
                m_DBMacro_States[p_nIndex].strSessionID = m_strSessionID;
                m_DBMacro_States[p_nIndex].strUserID = m_strUserID;
                m_DBMacro_States[p_nIndex].strBrowserID = m_strBrowserID;
                m_DBMacro_States[p_nIndex].strFormCode = m_strFormCode;
                m_DBMacro_States[p_nIndex].strOrganizationSEQNo = m_strOrganizationSEQNo;
                m_DBMacro_States[p_nIndex].strUserSEQNo = m_strUserSEQNo;
                //
                Log_Logging((DBMacro_DB_Index)p_nIndex, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_OPEN, CAD_DEFINE_M_Log_DETAILID.NOTHING, "DB=" + ((DBMacro_DB_Index)p_nIndex).ToString() + ";ConnectionString=" + m_DBMacro_ConnectionInfos[p_nIndex].ConnectionString_PasswordMask, null);
            }
        }

        /// <summary>
        /// Process-wide copy of CAD_M_SQL, shared by every instance. It is set before the cache is
        /// built.
        /// </summary>
        private static DataTable Static_m_dt_CAD_M_SQL = null;
        private static readonly object Static_LockObject_m_dt_CAD_M_SQL = new object();//2008/05/21 エラーSQLを止めるためにLock
        /// <summary>
        /// Maps SEQNo to DataTable for rows with IsCache true. A non-null value is what tells
        /// callers that CAD_M_SQL and the cache are both ready.
        /// </summary>
        private static Hashtable Static_m_ht_CacheTable = null;
        /// <summary>
        /// CAD_M_SQL itself is read from the Weldaria DB with literal SQL, so loading it never
        /// needs CAD_M_SQL. Each cached SEQNo is then filled through Fill(int), which calls back
        /// into this method on the same thread. The lock is reentrant for that thread and
        /// Static_m_dt_CAD_M_SQL is already set, so the inner call returns at once.
        /// </summary>
        protected DataTable GetCAD_MSQL()
        {
            // キャッシュまで揃ってから公開する（揃うまでは他のスレッドはLockで待つ）
            if (null == Static_m_ht_CacheTable)
            {
                lock (Static_LockObject_m_dt_CAD_M_SQL)
                {
                    // キャッシュを読む Fill は同じスレッドからここへ戻るので、CAD_M_SQL は先にセットする
                    if (null == Static_m_dt_CAD_M_SQL)
                    {
                        try
                        {
                            string strSQL = "SELECT SEQNo, SQL, DB, IsCache, IsRowRock FROM CAD_M_SQL WHERE DeleteFlg = 'False'";
                            Static_m_dt_CAD_M_SQL = Fill(DBMacro_DB_Index.Weldaria, strSQL, "DT_CAD_M_SQL");
                            Hashtable htCacheTable = new Hashtable();
                            // Only IsCache rows are prefetched. A repeated SEQNo makes
                            // Hashtable.Add throw, and the catch below then drops the whole load.
                            DataRow[] a_DataRow = Static_m_dt_CAD_M_SQL.Select("IsCache='True'");
                            for (int i = 0; i < a_DataRow.Length; i++)
                            {
                                int nM_SQL_SQLID = Convert.ToInt32(a_DataRow[i]["SEQNo"]);
                                // Each prefetch is logged against the User DB, with the SEQNo as
                                // the description.
                                Log_Logging(DBMacro_DB_Index.User, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_SQL_Fill_CACHE, CAD_DEFINE_M_Log_DETAILID.NOTHING, nM_SQL_SQLID.ToString(), null);
                                htCacheTable.Add(nM_SQL_SQLID, Fill(nM_SQL_SQLID));
                            }
                            Static_m_ht_CacheTable = htCacheTable;
                        }
                        catch
                        {
                            // 読み込みに失敗したら、次の呼び出しで最初から読み直す
                            Static_m_dt_CAD_M_SQL = null;
                            throw;
                        }
                    }
                }
            }
            // Once a load succeeds, both statics stay set for the life of the process, and
            // CAD_M_SQL is not read again.
            return Static_m_dt_CAD_M_SQL;
        }

        public void Off_DataSetEnforceConstraints(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            CaD_DBMacro0_0_0_0_StaticFunctions.Static_Off_DataSetEnforceConstraints(GetDBMacro_StateByDBIndex(p_DBMacro_DB_Index));
        }
        /// <summary>
        /// BeginTran
        /// </summary>
        public void BeginTran_ReadCommitted(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            BeginTran_Sub(p_DBMacro_DB_Index, IsolationLevel.ReadCommitted);
        }
        public void BeginTran_Snapshot(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            BeginTran_Sub(p_DBMacro_DB_Index, IsolationLevel.Snapshot);
        }
        /// <summary>
        /// Begin, commit and rollback each look up the state by DB index. A commit or rollback must
        /// therefore name the same index that began the transaction.
        /// </summary>
        private void BeginTran_Sub(DBMacro_DB_Index p_DBMacro_DB_Index, IsolationLevel p_IsolationLevel)
        {
            CaD_DBMacro0_0_0_0_StaticFunctions.Static_BeginTran(GetDBMacro_StateByDBIndex(p_DBMacro_DB_Index), p_IsolationLevel);
        }
        /// <summary>
        /// CommitTran
        /// </summary>
        public void CommitTran(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            CaD_DBMacro0_0_0_0_StaticFunctions.Static_CommitTran(GetDBMacro_StateByDBIndex(p_DBMacro_DB_Index));
        }
        /// <summary>
        /// RollbackTran
        /// </summary>
        public void RollbackTran(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            CaD_DBMacro0_0_0_0_StaticFunctions.Static_RollbackTran(GetDBMacro_StateByDBIndex(p_DBMacro_DB_Index));
        }
        /// <summary>
        /// Fill
        /// </summary>
        public DataTable Fill_Cache(int p_nM_SQL_SQLID)
        {
            // キャッシュは CAD_M_SQL を最初に読むときに作られる
            GetCAD_MSQL();
            return (DataTable)Static_m_ht_CacheTable[p_nM_SQL_SQLID];
        }
        public void Fill_Schema(int p_nM_SQL_SQLID)
        {
            // nReturnValue starts at DB_EXCEPTION and is passed by ref only because Fill_sub
            // requires it; the non-SP Fill overloads discard it.
            int nReturnValue = CAD_DEFINE_ERROR.DB_EXCEPTION;
            Fill_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, FillType.Schema, p_nM_SQL_SQLID, null, null, null, null, null, ref nReturnValue);
        }
        public DataTable Fill(int p_nM_SQL_SQLID)
        {
            int nReturnValue = CAD_DEFINE_ERROR.DB_EXCEPTION;
            return Fill_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, FillType.Fill, p_nM_SQL_SQLID, null, null, null, null, null, ref nReturnValue);
        }
        /// <summary>
        /// The index passed here must not be SelectedByCAD_M_SQL. Otherwise the SQL text and table
        /// name are ignored, and the no-SQLID constant is looked up in CAD_M_SQL instead.
        /// </summary>
        public DataTable Fill(DBMacro_DB_Index p_DBMacro_DB_Index, string p_strSQL, string p_strDataTableName)
        {
            int nReturnValue = CAD_DEFINE_ERROR.DB_EXCEPTION;
            return Fill_sub(p_DBMacro_DB_Index, FillType.Fill, CAD_DEFINE_SQLID.SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING, p_strSQL, p_strDataTableName, null, null, null, ref nReturnValue);
        }
        public DataTable Fill(int p_nM_SQL_SQLID, string[] p_strConditions)
        {
            int nReturnValue = CAD_DEFINE_ERROR.DB_EXCEPTION;
            return Fill_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, FillType.Fill, p_nM_SQL_SQLID, null, null, p_strConditions, null, null, ref nReturnValue);
        }
        /// <summary>
        /// The SP overloads pass the caller's ref int straight through, so whatever Static_Fill
        /// writes to it reaches the caller.
        /// </summary>
        public void Fill_SP(int nM_SQL_SQLID, ref int p_SP_ReturnValue)
        {
            Fill_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, FillType.StoredProcedure, nM_SQL_SQLID, null, null, null, null, null, ref p_SP_ReturnValue);
        }
        public void Fill_SP(int nM_SQL_SQLID, string[] p_strConditions, string[] p_SP_Params, SqlDbType[] p_SP_SqlTypes, ref int p_SP_ReturnValue)
        {
            Fill_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, FillType.StoredProcedure, nM_SQL_SQLID, null, null, p_strConditions, p_SP_Params, p_SP_SqlTypes, ref p_SP_ReturnValue);
        }
        /// <summary>
        /// The SQL text always comes from the resolved state, so for a CAD_M_SQL fill the row-lock
        /// rewrite has already been applied.
        /// </summary>
        private DataTable Fill_sub(DBMacro_DB_Index p_DBMacro_DB_Index, FillType p_FillType, int p_nM_SQL_SQLID, string p_strSQL, string p_strDataTableName, string[] p_strConditions, string[] p_SP_Params, SqlDbType[] p_SP_SqlTypes, ref int p_SP_ReturnValue)
        {
            DBMacro_State dbMacro_State = GetDBMacro_StateCallbyFillAndExecute(p_DBMacro_DB_Index, p_nM_SQL_SQLID, p_strSQL, p_strDataTableName);
            return CaD_DBMacro0_0_0_0_StaticFunctions.Static_Fill(dbMacro_State, p_FillType, p_strConditions, p_SP_Params, p_SP_SqlTypes, ref p_SP_ReturnValue);
        }
        /// <summary>
        /// Update
        /// </summary>
        public int Update(int p_nM_SQL_SQLID)
        {
            // Update resolves only through CAD_M_SQL and passes the user SEQNo that was read from
            // the application scope in Init.
            return CaD_DBMacro0_0_0_0_StaticFunctions.Static_Update(GetDBMacro_StateBySQLID(p_nM_SQL_SQLID), m_strUserSEQNo);
        }
        /// <summary>
        /// Execute
        /// </summary>
        public int Execute(int p_nM_SQL_SQLID)
        {
            int nReturnValue = CAD_DEFINE_ERROR.DB_EXCEPTION;
            return Execute_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, ExcecuteType.Execute, p_nM_SQL_SQLID, null, null, null, null, ref nReturnValue);
        }
        public int Execute(DBMacro_DB_Index p_DBMacro_DB_Index, string p_strSQL)
        {
            int nReturnValue = CAD_DEFINE_ERROR.DB_EXCEPTION;
            return Execute_sub(p_DBMacro_DB_Index, ExcecuteType.Execute, CAD_DEFINE_SQLID.SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING, p_strSQL, null, null, null, ref nReturnValue);
        }
        public int Execute(int p_nM_SQL_SQLID, string[] p_strConditions)
        {
            int nReturnValue = CAD_DEFINE_ERROR.DB_EXCEPTION;
            return Execute_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, ExcecuteType.Execute, p_nM_SQL_SQLID, null, p_strConditions, null, null, ref nReturnValue);
        }
        public int Execute_SP(int nM_SQL_SQLID, ref int p_SP_ReturnValue)
        {
            return Execute_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, ExcecuteType.StoredProcedure, nM_SQL_SQLID, null, null, null, null, ref p_SP_ReturnValue);
        }

        public int Execute_SP(int nM_SQL_SQLID, string[] p_strConditions, string[] p_SP_Params, SqlDbType[] p_SP_SqlTypes, ref int p_SP_ReturnValue)
        {
            return Execute_sub(DBMacro_DB_Index.SelectedByCAD_M_SQL, ExcecuteType.StoredProcedure, nM_SQL_SQLID, null, p_strConditions, p_SP_Params, p_SP_SqlTypes, ref p_SP_ReturnValue);

        }
        /// <summary>
        /// Works like Fill_sub but passes a null table name, so a direct-SQL execute leaves the
        /// state's table name null.
        /// </summary>
        private int Execute_sub(DBMacro_DB_Index p_DBMacro_DB_Index, ExcecuteType p_ExecuteType, int p_nM_SQL_SQLID, string p_strSQL, string[] p_strConditions, string[] p_SP_Params, SqlDbType[] p_SP_SqlTypes, ref int p_SP_ReturnValue)
        {
            DBMacro_State dbMacro_State = GetDBMacro_StateCallbyFillAndExecute(p_DBMacro_DB_Index, p_nM_SQL_SQLID, p_strSQL, null);
            return CaD_DBMacro0_0_0_0_StaticFunctions.Static_Execute(dbMacro_State, p_ExecuteType, p_strConditions, p_SP_Params, p_SP_SqlTypes, ref p_SP_ReturnValue);
        }

        /// <summary>
        /// GetDataSet()
        /// </summary>
        public DataSet GetDataSet(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            // Returns the DataSet of the given DB's state. Looking the state up first blanks its
            // SQL fields.
            return GetDBMacro_StateByDBIndex(p_DBMacro_DB_Index).DBMacro_State_DataSet;
        }
        /// <summary>
        /// Tables
        /// </summary>
        public DataTable Tables(int p_nM_SQL_SQLID)
        {
            // The row helpers resolve the state by SEQNo, so they act on the DB and the DT_ table
            // recorded in CAD_M_SQL for that SEQNo.
            return CaD_DBMacro0_0_0_0_StaticFunctions.Static_Tables(GetDBMacro_StateBySQLID(p_nM_SQL_SQLID));
        }
        /// <summary>
        /// DataTableClear
        /// </summary>
        public void DataTableClear(int p_nM_SQL_SQLID)
        {
            CaD_DBMacro0_0_0_0_StaticFunctions.Static_DataTableClear(GetDBMacro_StateBySQLID(p_nM_SQL_SQLID));
        }
        /// <summary>
        /// AddDataRow
        /// </summary>
        public DataRow AddDataRow(int p_nM_SQL_SQLID)
        {
            return CaD_DBMacro0_0_0_0_StaticFunctions.Static_AddDataRow(GetDBMacro_StateBySQLID(p_nM_SQL_SQLID));
        }
        public void DeleteDataRow(int p_nM_SQL_SQLID, int nRowIndex)
        {
            CaD_DBMacro0_0_0_0_StaticFunctions.Static_DeleteDataRow(GetDBMacro_StateBySQLID(p_nM_SQL_SQLID), p_nM_SQL_SQLID, nRowIndex);
        }
        public DataRow InsertDataRow(int p_nM_SQL_SQLID, int intRow)
        {
            return CaD_DBMacro0_0_0_0_StaticFunctions.Static_InsertDataRow(GetDBMacro_StateBySQLID(p_nM_SQL_SQLID), intRow);
        }
        //---------------------------------
        // ７ メッセージ・ログ出力関数
        //---------------------------------
        public void Log_Logging(DBMacro_DB_Index p_DBMacro_DB_Index, CAD_DEFINE_M_Log_KindID p_KindID, CAD_DEFINE_M_Log_CategoryID p_CategoryID, CAD_DEFINE_M_Log_DETAILID p_nDetailID, string p_strDescription, Exception p_ex)
        {
            // Writes through the given DB first. If resolving the state or writing fails, two
            // text-log entries follow: one carries the original exception and one the logging
            // failure, both with the session fields from Init. Text-log errors are swallowed, so
            // this method does not throw.
            try
            {
                DBMacro_State dbMacro_State = GetDBMacro_StateByDBIndex(p_DBMacro_DB_Index);
                CaD_DBMacro0_0_0_0_StaticFunctions.Static_Log_Logging(dbMacro_State, p_KindID, p_CategoryID, p_nDetailID, p_strDescription, p_ex);
            }
            catch (Exception ex)
            {
                try
                {
                    CaD_TextLog.Static_Log_Logging_Text(p_KindID, 
                    p_CategoryID, 
                    p_nDetailID, 
                    m_strIPAddress, m_strSessionID, m_strUserID, m_strBrowserID, m_strFormCode, m_strOrganizationSEQNo, m_strUserSEQNo, p_DBMacro_DB_Index, p_strDescription, p_ex);
                    CaD_TextLog.Static_Log_Logging_Text(p_KindID, 
                    p_CategoryID, 
                    p_nDetailID, 
                    m_strIPAddress, m_strSessionID, m_strUserID, m_strBrowserID, m_strFormCode, m_strOrganizationSEQNo, m_strUserSEQNo, p_DBMacro_DB_Index, p_strDescription, ex);
                }
                catch (Exception)
                {
                }
            }
        }
        public void Log_Logging_ConnectionString(DBMacro_DB_Index p_DBMacro_DB_Index)
        {
            // All three entries are written through p_DBMacro_DB_Index. The System, User and
            // Weldaria slots of the connection array only supply the masked strings.
            Log_Logging(p_DBMacro_DB_Index, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_CONNECT_INFO, CAD_DEFINE_M_Log_DETAILID.NOTHING, 
                "Connection String; EAPDB_System; " + m_DBMacro_ConnectionInfos[(int)DBMacro_DB_Index.System].ConnectionString_PasswordMask, null);
            Log_Logging(p_DBMacro_DB_Index, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_CONNECT_INFO, CAD_DEFINE_M_Log_DETAILID.NOTHING, 
                "Connection String; EAPDB_User;   " + m_DBMacro_ConnectionInfos[(int)DBMacro_DB_Index.User].ConnectionString_PasswordMask, null);
            Log_Logging(p_DBMacro_DB_Index, CAD_DEFINE_M_Log_KindID.INFO_IMPORTANT, CAD_DEFINE_M_Log_CategoryID.DB_CONNECT_INFO, CAD_DEFINE_M_Log_DETAILID.NOTHING, 
                "Connection String; EAPDB_Weldaria; " + m_DBMacro_ConnectionInfos[(int)DBMacro_DB_Index.Weldaria].ConnectionString_PasswordMask, null);
        }
        protected string EAPDB_System_GetConnectionString()
        {
            return m_htOrganizationScope["EAPDB_System_ConnectionString"].ToString();
        }
        protected string EAPDB_System_GetConnectionString_PasswordMask()
        {
            return m_htOrganizationScope["EAPDB_System_ConnectionString_PasswordMask"].ToString();
        }
    }
}
