/*
 * Defines the integer codes shared by the data-access, file and logging classes: log category,
 * detail and kind codes, the index that picks which database a call targets, and the choices of
 * SQL execution and fill mode. The text logger writes both the numeric value and the member name
 * of these enums, so renaming a member changes log text and renumbering changes the codes that are
 * recorded.
 */
using System;

namespace Weldaria.Common.Object
{
    /// <summary>ログ分類コード
    /// </summary>
    public enum CAD_DEFINE_M_Log_CategoryID : int
    {
        /// <summary>
        /// Category codes group by leading digit: 1xxx for page events, 2xxx for database work,
        /// 3xxx for file work and 4xxx for application lifecycle, with 8xxx and 9xxx for the rest.
        /// </summary>
        PAGE_LOGIN = 1101,
        PAGE_LOGOUT = 1102,
        PAGE_INIT_START = 1211,
        PAGE_INIT_END = 1212,
        PAGE_LOAD_START = 1221,
        PAGE_LOAD_END = 1222,
        PAGE_BUTTON_EVENT = 1300,
        PAGE_BUTTON_EVENT_Start = 1301,
        PAGE_BUTTON_EVENT_End = 1302,
        PAGE_DATA_READ = 1410,
        PAGE_DATA_READ_START = 1411,
        PAGE_DATA_READ_END = 1412,
        PAGE_DATA_WRITE = 1420,
        PAGE_DATA_WRITE_START = 1421,
        PAGE_DATA_WRITE_END = 1422,
        PAGE_OTHER = 1901,
        PAGE_ONERROR = 1902,
        DB_CONNECT_INFO = 2001,
        DB_OPEN = 2002,
        DB_SQL_Fill = 2111,
        DB_SQL_Fill_CACHE = 2112,
        DB_SQL_UPDATE = 2121,
        DB_SQL_EXECUTE = 2131,
        DB_SQL_TRAN_BEGIN = 2201,
        DB_SQL_TRAN_COMMIT = 2202,
        DB_SQL_TRAN_ROLLBACK = 2203,
        DB_VERSION_CHECK = 2301,
        DB_SQL_OTHER = 2901,
        FILE_DOWNLOAD = 3101,
        FILE_UPLOAD = 3102,
        FILE_CREATE = 3201,
        FILE_CREATE_SPREAD = 3202,
        FILE_UPDATE = 3211,
        FILE_DELETE = 3221,
        FILE_CHECK_FOLDER = 3301,
        FILE_CHECK_FILE = 3302,
        FILE_OTHER = 3901,
        CaD_Global_ASAX_Application_Start = 4101,
        CaD_Global_ASAX_Application_End = 4102,
        CaD_Global_ASAX_Application_Error = 4103,
        AUTOCOMPLETEDATA = 8002,
        OTHER = 9001,
        AUTODB_BETA_READ = 9501,
        AUTODB_BETA_WRITE = 9502,
        AUTODB_BETA_FORMAT = 9503,
    }

    /// <summary>ログディテールコード
    /// </summary>
    public enum CAD_DEFINE_M_Log_DETAILID : int
    {
        NOTHING = 0,
        /// <summary>
        /// The two login details extend category 1101 with a three-digit suffix, so 1101001 reads
        /// as PAGE_LOGIN plus detail 001.
        /// </summary>
        PAGE_LOGIN_SUCCESS = 1101001,
        PAGE_LOGIN_DENIED = 1101002,
        FILL_CAD_M_SQL_SELECT = 2101001,
    }

    /// <summary>ログ種類コード
    /// </summary>
    public enum CAD_DEFINE_M_Log_KindID : int
    {
        ALL_LOG = 0,
        INFO = 101,
        INFO_IMPORTANT = 102,
        WARNING = 201,
        ERROR = 301,
    }

    /// <summary>DB操作対象のINDEX番号
    /// </summary>
    public enum DBMacro_DB_Index : int
    {
        /// <summary>
        /// The two negative members are not database positions; real database targets start at
        /// System = 0.
        /// </summary>
        Nothing = -2,
        SelectedByCAD_M_SQL = -1,
        System = 0,
        Weldaria = 1,
        User = 2,
        User_Key = 3,
    }

    /// <summary>SQLの実行種類
    /// </summary>
    public enum ExcecuteType : int
    {
        Execute = 0,
        StoredProcedure = 1,
    }

    /// <summary>Fillの種類
    /// </summary>
    public enum FillType : int
    {
        Fill = 0,
        Schema = 1,
        StoredProcedure = 2,
    }
}
