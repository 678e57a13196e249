using System;
using System.Security.Principal;

namespace Weldaria.Common.Object
{
	/// <summary>
	/// アカウントに関するクラス
	/// </summary>
	public static class CaD_Account
	{
		#region ConvertAccountNameDisplay
		/// <summary>
		/// ConvertAccountNameDisplay
		/// </summary>
		/// <param name="strAccountName">アカウント</param>
		/// <returns>表示用アカウント名</returns>
		public static string ConvertAccountNameDisplay(string strAccountName)
		{
			int		nDelimiter;
			string		strDomain;
			string		strUserName;
			string		strAccountNameDisplay;

			nDelimiter	= strAccountName.IndexOf(@"\");

			if (nDelimiter >= 0) 
			{
				strDomain								= strAccountName.Substring(0, nDelimiter);
				strUserName								= strAccountName.Substring(nDelimiter + 1);

				strAccountNameDisplay		= strUserName;
				if (strDomain == "NT AUTHORITY") 
				{
					strAccountNameDisplay	= strAccountNameDisplay + " (" + strAccountName + ")";
				}
				else if (strDomain == "BUILTIN")
				{
					strAccountNameDisplay	= strAccountNameDisplay + " (" + strAccountName + ")";
				}
				else
				{
					strAccountNameDisplay	= strAccountNameDisplay + " (" + strUserName + "@" + strDomain + ")";
				}

				return strAccountNameDisplay;
			}
			else 
			{ 
				// A name with no backslash comes back unchanged, with no bracketed part.
				return strAccountName; 
			}
		}
		#endregion ConvertAccountNameDisplay

		#region GetIdentityReference
		/// <summary>
		/// GetIdentityReference
		/// </summary>
		/// <param name="strAccountName">アカウント:\ 付き</param>
		/// <returns>IdentityReference</returns>
		public static IdentityReference GetIdentityReference(string strAccountName)
		{
			NTAccount	ntAccount;

			// The name is only stored here. It is not mapped to a security identifier unless a
			// caller translates the returned reference, so an unknown account is not rejected by
			// this call.
			ntAccount		= new NTAccount(strAccountName);

			return ntAccount;
		}
		#endregion GetIdentityReference
	}
}
