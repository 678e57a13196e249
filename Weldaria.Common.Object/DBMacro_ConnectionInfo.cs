/*
 * Holds one database slot's settings: the log level, the command timeout, the real connection
 * string, a password-masked copy for display and the connection string used for logging.
 */
using System;

namespace Weldaria.Common.Object
{
	#region class　DBMacro_ConnectionInfo
	/// <summary>
	/// DBMacro利用時の設定情報セット
	/// </summary>
	[Serializable()]
	public class DBMacro_ConnectionInfo
	{
		public	int			nLogKind_Level;
		public	int			nCommandTimeOut;
		public	string		ConnectionString;
		public	string		ConnectionString_PasswordMask;
		public	string		ConnectionString_Log;
	}
	#endregion class　DBMacro_ConnectionInfo
}
