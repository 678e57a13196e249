/*
 * Gathers small general-purpose helpers and constant tables: a net present value over dated cash
 * flows, an Active Directory search wrapper, 1-based substring and file-name helpers, a default
 * date-range filler, access-control and workgroup checks, an ARGB string parser, and static values
 * for arrays, databases, errors, SQL prefixes and paths. Static_XNPV and Static_GetColorFromARGB
 * read their bounds from CAD_DEFINE_ARRAY. CaD_DirectoryManager is the only class holding instance
 * state: every constructor calls Init to build one DirectoryEntry and a DirectorySearcher over it.
 * Callers then set a filter and optionally the property list, call FindOne or FindAll, and finally
 * Dispose, which releases both objects. The other classes are stateless or hold only static
 * fields.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.DirectoryServices;
using System.ComponentModel;
using System.Drawing.Printing;



namespace Weldaria.Common.Object
{
	#region "CaD_MATH.class（CaD_MATH算出関数 -> CaD_MATH）"

	/// <summary>
	/// CaD_MATH算出関数 -> CaD_MATH
	/// </summary>
	/// <remarks>
	/// 
	/// <para>
	///		<strong>
	///         WeldaRia Common Object -> ＣａＤ＿ＭＡＴＨ算出関数 -> ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2008/09/15">ver 1.00 develop start</revision>
	/// </revisions>
	public class CaD_MATH
	{
		/// <summary>
		/// 一年間の日数
		/// </summary>
		const double CONST_dYear = 365d;                 //  一年間の日数

		/// <summary>
		/// --------------------------------------
		///	 XNPV関数              2008/09/17
		/// --------------------------------------
		/// </summary>
		public static double Static_XNPV( double p_Rate, double[ ] p_Value, string[ ] p_Date)
		{
			// Running sum of the discounted flows; it starts at zero, so an empty value array
			// returns 0.
			double dRet = 0 ;                     //  XNPV
			// Whole days between the first date and the date of the current flow; it is recomputed
			// on every pass.
			double dbl_Days ;                     //  異なった日数
			//  XNPV値を計算する
			for(int i =CAD_DEFINE_ARRAY.ARRAY_COUNT_ZERO;i<p_Value.Length;i++)
			{ 
				// Every flow is measured from p_Date[0], so the first flow is discounted over zero
				// days and counts at full value. p_Date must have at least as many entries as
				// p_Value, or indexing throws.
				dbl_Days     = Static_GetTimeSpanDays(p_Date[CAD_DEFINE_ARRAY.ARRAY_COUNT_ZERO],p_Date[i]);
				// Each term is value / (1 + rate)^(days / 365). With rate 0.1, -1000 on day 0 and
				// 1100 on day 365, the sum is -1000 + 1100 / 1.1 = 0. A date earlier than the
				// first gives negative days, so that flow is grown instead of discounted.
				dRet     = dRet + p_Value[i]/(Math.Pow(1+p_Rate,dbl_Days/CONST_dYear));
			}
			// The result is in the same units as p_Value; a result of 0 means p_Rate is the
			// internal rate of return of these flows.
			return dRet;
		}         // Static_XNPV

		/// <summary>
		/// Get TimeSpan Days function
		/// </summary>
		/// <param name="p_dtFrom"></param>
		/// <param name="p_dtTo"></param>
		/// <returns></returns>
		private static double Static_GetTimeSpanDays(string p_dtFrom,string p_dtTo)
		{
			// Convert.ToDateTime parses with the current thread culture, so which date strings are
			// accepted depends on that culture. Unparseable text throws FormatException.
			DateTime dtFrom = Convert.ToDateTime(p_dtFrom);
			DateTime dtTo   = Convert.ToDateTime(p_dtTo);
			// TimeSpan.Days truncates toward zero, so a gap of 36 hours counts as 1 day. The int
			// result is widened to double for the exponent in Static_XNPV.
			return dtTo.Subtract(dtFrom).Days;
		}//Static_GetTimeSpanDays

	}

	#endregion

	#region "CaD_ThreadParam.class（CaD_ThreadParamクラス -> ＣａＤ＿ＭＡＴＨ）"
	/// <summary>
	/// スレッドParamクラス <- ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// 
	/// <para>
	///		<strong>
	///         WeldaRia Common Object -> スレッドParamクラス <- ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2008/09/15">ver 1.00 develop start</revision>
	/// </revisions>
	public class CaD_ThreadParam
	{
		/// <summary>
		/// 実行プロセスNo
		/// </summary>
        public int ProcedureNo = -1;


	}
	#endregion

	#region "CaD_DirectoryManager.class（CaD_DirectoryManagerクラス -> ＣａＤ＿ＭＡＴＨ）"
	/// <summary>
	/// CaD_DirectoryManagerクラス -> ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	///         WeldaRia Common Object -> CaD_DirectoryManagerクラス -> ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2009/10/23">新規作成</revision>
	/// </revisions>
	public class CaD_DirectoryManager : IDisposable
	{
		#region 定数
		/// <summary>
		/// LDAP 制限
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public const string LDAPCOLONSLASHSLASH = "LDAP://";
		/// <summary>
		/// CNEQ = "CN=";
		/// </summary>
		public const string CNEQ = "CN=";
		/// <summary>
		/// OUEQ = "OU=";
		/// </summary>
		public const string OUEQ = "OU=";
		/// <summary>
		///  COMMA + DCEQ = ",DC=";
		/// </summary>
		public const string COMMADCEQ = ",DC=";
		/// <summary>
		/// USER_MAX = 1000000
		/// </summary>
		const int USER_MAX = 1000000;
		/// <summary>
		/// PAGESIZELIMIT = 1000
		/// </summary>
		const int PAGESIZELIMIT = 1000;

		/// <summary>
		/// Active Directory　自動的に付く属性
		/// samaccounttype = 0.  The account is a SAM_DOMAIN_OBJECT.
		/// </summary>
		const long SAM_DOMAIN_OBJECT = 0x00000000;
		/// <summary>
		/// The samaccounttype values used by GetADCondition and SetFilterUserAccounts are written
		/// into filters as decimal text: group 268435456, alias 536870912, user 805306368 and
		/// machine account 805306369. The remaining constants are declared but never read here.
		/// </summary>
		const long SAM_GROUP_OBJECT = 0x10000000;
		const long SAM_NON_SECURITY_GROUP_OBJECT = 0x10000001;
		const long SAM_ALIAS_OBJECT = 0x20000000;
		const long SAM_NON_SECURITY_ALIAS_OBJECT = 0x20000001;
		const long SAM_USER_OBJECT = 0x30000000;
		const long SAM_MACHINE_ACCOUNT = 0x30000001;			// computer object
		const long SAM_TRUST_ACCOUNT = 0x30000002;				// internal trust account
		const long SAM_APP_BASIC_GROUP = 0x40000000;
		const long SAM_APP_QUERY_GROUP = 0x40000001;
		#endregion


		#region パブリック静的メソッド NTAuthentication

		/// <summary>
		/// パブリック静的メソッド
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public static bool NTAuthentication( string strDomainName, string strNTAccount, string strNTPassword )
		{
			// Starts false so that every failing path reports rejected credentials.
			bool blnValid = false;
			try
			{
				// Bind to the native AdsObject to force authentication.
				using (DirectoryEntry dirEntry = new DirectoryEntry( LDAPCOLONSLASHSLASH + strDomainName, strNTAccount, strNTPassword ))
				{
					// Reading NativeObject forces the entry to bind to the server with the given
					// account and password. The object itself is discarded; only whether the bind
					// throws matters.
					object obj = dirEntry.NativeObject;
					// Reached only when the bind succeeded.
					blnValid = true;
				}
			}
			catch (System.Exception)
			{
				// Every exception is reported as false, whether it comes from a wrong password, an
				// unreachable domain or a malformed domain name.
				blnValid = false;
				return blnValid;
			}
			// The using block has already disposed the entry on both the success and failure
			// paths.
			return blnValid;			// User account is OK
		}

		/// <summary>
		/// パブリック静的メソッド （LDAP://DC=xxx,DC=xxx）
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public static string GetLDAPRootDSE()
		{
			string strADPath = "";
			try
			{
				// RootDSE is bound with the process's own identity and the default server; no
				// credentials are passed.
				using (DirectoryEntry objADPath = new DirectoryEntry( "LDAP://RootDSE" ))
				{
					// defaultNamingContext holds the domain's distinguished name, for example
					// "DC=example,DC=com". Index [0] throws when the property is missing, and the
					// 'as' cast yields null for a non-string value.
					string strdefaultNamingContext = objADPath.Properties[ "defaultNamingContext" ][ 0 ] as string;
					strADPath = LDAPCOLONSLASHSLASH + strdefaultNamingContext;
				}
			}
			catch (System.Exception expNTAuthentication)
			{
				// Errors from binding or reading RootDSE reach the caller with their original
				// exception type, so the empty default is never returned.
				throw expNTAuthentication;
			}
			return strADPath;
		}
		#endregion



		#region データメンバー
		/// <summary>
		/// Result cap applied by FindAll; it is set once by Init.
		/// </summary>
		int m_nMaxRow = 0;
		/// <summary>
		/// Root of every search. Init creates it and this object owns it; GetDirectoryEntry hands
		/// out the same instance, and Dispose releases it.
		/// </summary>
		protected DirectoryEntry m_directoryEntry = null;
		/// <summary>
		/// Built over m_directoryEntry. Its filter, property list and limits persist between calls,
		/// so each SetFilter or SetPropertiesToLoad call affects every later FindOne or FindAll.
		/// </summary>
		protected DirectorySearcher m_directorySearcher = null;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public CaD_DirectoryManager()
		{
			// A null path makes Init create a DirectoryEntry without a path, using the process
			// identity, with the cap USER_MAX (1,000,000).
			Init(null, USER_MAX, null, null);
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="strLDAPPath"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2010/12/01">新規作成</revision>
		/// </revisions>
		public CaD_DirectoryManager( string strLDAPPath, int nMaxRow )
		{
			// Passing null credentials makes Init bind with the process identity.
			Init(strLDAPPath, nMaxRow, null, null);
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="strLDAPPath"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public CaD_DirectoryManager( string strLDAPPath )
		{
			// Uses the process identity and the default cap of 1,000,000 results.
			Init(strLDAPPath, USER_MAX, null, null);
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="strLDAPPath"></param>
		/// <param name="strNTAccount"></param>
		/// <param name="strNTPassword"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public CaD_DirectoryManager( string strLDAPPath, int nMaxRow, string strNTAccount, string strNTPassword )
		{
			// A null strNTAccount makes Init ignore strNTPassword and bind with the process
			// identity.
			Init(strLDAPPath, nMaxRow, strNTAccount, strNTPassword);
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="strNTAccount"></param>
		/// <param name="strNTPassword"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public CaD_DirectoryManager( string strLDAPPath, string strNTAccount, string strNTPassword )
		{
			// Explicit credentials with the default cap of 1,000,000 results.
			Init(strLDAPPath, USER_MAX, strNTAccount, strNTPassword);
		}
		#endregion

		#region  Dispose
		/// <summary>
		/// Dispose
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public void Dispose()
		{
			// Disposes the searcher before the entry it was built on. Both are always assigned by
			// Init, and every constructor calls Init.
			m_directorySearcher.Dispose();
			// After this, any entry obtained earlier through GetDirectoryEntry is disposed as
			// well, because it is the same object.
			m_directoryEntry.Dispose();
		}
		#endregion

		#region  パブリック　SetPropertiesToLoad
		/// <summary>
		/// パブリック　SetPropertiesToLoad
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public void SetPropertiesToLoad( string[ ] strPropertiesToLoad )
		{
			// A null array leaves the current list untouched; an empty array clears it, and
			// DirectorySearcher then loads all properties.
			if (!(strPropertiesToLoad == null))
			{
				// Clearing first makes the new list replace earlier calls instead of adding to
				// them.
				m_directorySearcher.PropertiesToLoad.Clear();
				foreach(string strProp in strPropertiesToLoad )
				{
					// Names are added exactly as given, and duplicates are not removed.
					m_directorySearcher.PropertiesToLoad.Add(strProp);
				}
			}
		}
		/// <summary>
		/// パブリック　SetPropertiesToLoad_NotUsed
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public void SetPropertiesToLoad_NotUsed()
		{
			m_directorySearcher.PropertiesToLoad.Clear();
			// A single empty name keeps the list non-empty, so the load-all behaviour of an empty
			// PropertiesToLoad does not apply.
			m_directorySearcher.PropertiesToLoad.Add("");
		}
		#endregion

		#region  public FindOne
		/// <summary>
		/// public FindOne
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public SearchResult FindOne()
		{
			// These limits stay on the shared searcher after the call. FindAll resets both, but
			// any other use of the searcher sees 1.
			m_directorySearcher.SizeLimit = 1;
			m_directorySearcher.PageSize = 1;
			// DirectorySearcher.FindOne returns null when nothing matches, so callers must check
			// for null.
			return m_directorySearcher.FindOne();
		}
		#endregion

		#region  public FindAll
		/// <summary>
		/// public FindAll
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public SearchResultCollection FindAll()
		{
			// The cap comes from the constructor and defaults to 1,000,000.
			m_directorySearcher.SizeLimit = m_nMaxRow;
			int nPageSize = PAGESIZELIMIT;
			// The page size is 1000 but never larger than the size limit. With nMaxRow 50, pages
			// hold 50; with the default cap, pages hold 1000. A cap of 0 sets both to 0, which
			// means the server's default limit and no paging.
			if (nPageSize > m_directorySearcher.SizeLimit)
			{
				nPageSize = m_directorySearcher.SizeLimit;
			}
			m_directorySearcher.PageSize = nPageSize;
			// The returned SearchResultCollection holds unmanaged resources, and disposing it is
			// the caller's job.
			return m_directorySearcher.FindAll();
		}
		#endregion

		#region 　private Init
		/// <summary>
		/// Init
		/// </summary>
		/// <param name="strLDAPPath"></param>
		/// <param name="strNTAccount"></param>
		/// <param name="strNTPassword"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		private void Init( string strLDAPPath, int nMaxRow, string strNTAccount, string strNTPassword )
		{
			// Stored only for FindAll; FindOne always uses a limit of 1.
			m_nMaxRow = nMaxRow;

			// An empty string is not null, so it takes the path branch. Only a null path gives the
			// pathless entry.
			if (strLDAPPath == null)
			{
				m_directoryEntry = new DirectoryEntry();
			}
			else
			{
				// With a path, a null account selects the process identity. A non-null account
				// uses the explicit credentials even when the password is null.
				if (strNTAccount == null)
				{
					m_directoryEntry = new DirectoryEntry( strLDAPPath );
				}
				else
				{
					m_directoryEntry = new DirectoryEntry( strLDAPPath, strNTAccount, strNTPassword );
				}
			}
			
			// No filter is set here, so until a SetFilter method runs the searcher uses its
			// default of (objectClass=*).
			m_directorySearcher = new DirectorySearcher( m_directoryEntry );
			// Subtree searches the root entry and every descendant.
			m_directorySearcher.SearchScope = SearchScope.Subtree;
			m_directorySearcher.Asynchronous = true;
			// Cached results let a returned collection be enumerated again without querying the
			// server again.
			m_directorySearcher.CacheResults = true;			
		}
		#endregion

		#region  public GetDirectoryEntry
		/// <summary>
		/// public GetDirectoryEntry
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public DirectoryEntry GetDirectoryEntry()
		{
			// The returned entry is the shared instance, not a copy; disposing it breaks this
			// manager.
			return m_directoryEntry;
		}
		#endregion

		#region  public GetDirectoryPath
		/// <summary>
		/// public GetDirectoryPath
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public string GetDirectoryPath()
		{
			// Returns the path as passed to the constructor; it is empty for the parameterless
			// constructor.
			return m_directoryEntry.Path;
		}
		#endregion
		#region　パブリック　GetFormatDirectoryPath
		/// <summary>
		/// パブリック　GetFormatDirectoryPath
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		public string GetFormatDirectoryPath()
		{
			return m_directoryEntry.Path.Substring( LDAPCOLONSLASHSLASH.Length );
		}
		#endregion
		#region private GetADCondition
		/// <summary>
		/// private 条件文
		/// </summary>
		/// <param name="IsContainComputer"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/11">新規作成</revision>
		/// </revisions>
		private string GetADCondition( bool IsContainComputer )
		{
			// Builds an OR of samaccounttype tests. With true it also matches machine accounts,
			// giving
			// (|(samaccounttype=268435456)(samaccounttype=536870912)(samaccounttype=805306368)(samaccounttype=805306369)).
			if (IsContainComputer)
			{
				return "(|(samaccounttype=" + SAM_GROUP_OBJECT.ToString() + ")(samaccounttype=" + SAM_ALIAS_OBJECT.ToString() + ")(samaccounttype=" + SAM_USER_OBJECT.ToString() + ")(samaccounttype=" + SAM_MACHINE_ACCOUNT.ToString() + "))";
			}
			else
			{
				// The same OR without the machine account term, so computers are excluded.
				return "(|(samaccounttype=" + SAM_GROUP_OBJECT.ToString() + ")(samaccounttype=" + SAM_ALIAS_OBJECT.ToString() + ")(samaccounttype=" + SAM_USER_OBJECT.ToString() + "))";
			}
		}
		#endregion

		#region private EscapeLdapFilterValue
		/// <summary>
		/// private LDAPフィルタ値のエスケープ
		/// </summary>
		/// <param name="strValue"></param>
		/// <returns></returns>
		private static string EscapeLdapFilterValue( string strValue )
		{
			// Null and empty input come back unchanged; when null is concatenated into a filter it
			// contributes no text.
			if (string.IsNullOrEmpty( strValue ))
			{
				return strValue;
			}
			StringBuilder sbValue = new StringBuilder();
			// Each input character is handled once and the output is never rescanned, so the
			// backslashes added for one character are not escaped again by the backslash case.
			foreach (char chValue in strValue)
			{
				switch (chValue)
				{
					// Each filter metacharacter becomes a backslash plus two hex digits of its
					// code, so "a*(b)" becomes "a\2a\28b\29" and matches literally.
					case '\\':
						sbValue.Append( "\\5c" );
						break;
					case '*':
						sbValue.Append( "\\2a" );
						break;
					case '(':
						sbValue.Append( "\\28" );
						break;
					case ')':
						sbValue.Append( "\\29" );
						break;
					case '\0':
						sbValue.Append( "\\00" );
						break;
					default:
						// All other characters, including non-ASCII ones, are copied unchanged.
						sbValue.Append( chValue );
						break;
				}
			}
			return sbValue.ToString();
		}
		#endregion

		#region public SetFilterFolderAndOUs
		/// <summary>
		/// public SetFilterFolderAndOUs　Folders & OUs
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/13">新規作成</revision>
		/// </revisions>
		public void SetFilterFolderAndOUs()
		{
			// Matches organizational units, the Users and Computers containers, and any object
			// named Builtin. The filter takes no input, so nothing is escaped.
			m_directorySearcher.Filter = "(|(ObjectCategory=organizationalUnit)(&(ObjectCategory=Container)(cn=Users))(&(ObjectCategory=Container)(cn=Computers))(cn=Builtin))";
		}
		#endregion

		#region public SetFilterUserAccountName
		/// <summary>
		/// public SetFilterUserAccountName　Relation of SearchAD In Login function
		/// </summary>
		/// <param name="strAccountName"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/13">新規作成</revision>
		/// </revisions>
		public void SetFilterUserAccountName( string strAccountName )
		{
			// The name is escaped, so input such as "j*" searches for the literal name "j*" rather
			// than a prefix.
			m_directorySearcher.Filter = "(&(ObjectCategory=User)(ObjectClass=Person)(samAccountName=" + EscapeLdapFilterValue( strAccountName ) + "))";
		}
		#endregion

		#region public SetFilterUserAccounts
		/// <summary>
		/// public SetFilterUserAccounts　User Accounts
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/13">新規作成</revision>
		/// </revisions>
		public void SetFilterUserAccounts()
		{
			// Matches only ordinary user accounts (samaccounttype 805306368), so machine accounts
			// are left out even though they are person-like objects.
			m_directorySearcher.Filter = "(&(ObjectCategory=User)(ObjectClass=Person)(samaccounttype=" + SAM_USER_OBJECT.ToString() + "))";
		}
		#endregion

		#region public SetFilterSamAccountName
		/// <summary>
		/// public SetFilterSamAccountName　Object Inforamtion Of Person
		/// </summary>
		/// <param name="IsContainComputer"></param>
		/// <param name="strAccountName"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/13">新規作成</revision>
		/// </revisions>
		public void SetFilterSamAccountName( bool IsContainComputer, string strAccountName )
		{
			// ANDs the type condition from GetADCondition with an exact, escaped account-name
			// match.
			m_directorySearcher.Filter = "(&" +
				this.GetADCondition( IsContainComputer ) +
				"(samAccountName=" +
				EscapeLdapFilterValue( strAccountName ) +
				"))";
		}
		#endregion

		#region public SetFilterSamAccountNamePrifix
		/// <summary>
		/// public SetFilterSamAccountNamePrifix
		/// </summary>
		/// <param name="IsContainComputer"></param>
		/// <param name="strSearchWord"></param>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/13">新規作成</revision>
		/// </revisions>
		public void SetFilterSamAccountNamePrifix( bool IsContainComputer, string strSearchWord )
		{
			// Only the empty string takes the else branch. A null word goes through this branch,
			// escapes to null and yields (samAccountName=*), which matches any account name.
			if (strSearchWord != "")
			{
				// The wildcard is appended after escaping, so it stays a real wildcard and "ab"
				// matches every name starting with "ab".
				m_directorySearcher.Filter = "(&" +
					this.GetADCondition( IsContainComputer ) +
					"(samAccountName=" +
					EscapeLdapFilterValue( strSearchWord ) + "*))";
			}
			else
			{
				// An empty word drops the name clause and returns every object of the selected
				// types.
				m_directorySearcher.Filter = this.GetADCondition( IsContainComputer );
			}
		}
		#endregion
		#region 　パブリック　静的メソッド　DivideDirectoryPath
		/// <summary>
		/// パブリック　静的メソッド　DivideDirectoryPath
		/// </summary>
		/// <param name="strADPath"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/13">新規作成</revision>
		/// </revisions>
		public static string[ ] DivideDirectoryPath( string strADPath )
		{
			try
			{
				// Cuts at the first ",DC=", so "CN=x,OU=Sales,DC=ex,DC=com" becomes
				// "CN=x,OU=Sales". The match is case-sensitive, so ",dc=" is not cut.
				int ndcPos = strADPath.IndexOf(CaD_DirectoryManager.COMMADCEQ);
				if (ndcPos >= 0 )
				{
					strADPath = strADPath.Substring( 0, ndcPos );
				}
				// Splits on every comma, including a comma escaped inside a name.
				string[ ] strDivide = strADPath.Split( ',' );
				for (int i = 0; i < strDivide.Length; i++ )
				{
					int nPos = strDivide[ i ].IndexOf( CaD_DirectoryManager.CNEQ );
					if (nPos >= 0 )
					{
						strDivide[ i ] = strDivide[ i ].Substring( nPos + CaD_DirectoryManager.CNEQ.Length );
					}
					else
					{
						nPos = strDivide[ i ].IndexOf( CaD_DirectoryManager.OUEQ );
						if (nPos >= 0 )
						{
							strDivide[ i ] = strDivide[ i ].Substring( nPos + CaD_DirectoryManager.OUEQ.Length );
						}
					}
				}
				// Elements stay in distinguished-name order, leaf first and outermost container
				// last.
				return strDivide;
			}
			catch (Exception expGetLDAPRootDSE)
			{
				// A null strADPath ends up here as a NullReferenceException and is rethrown to the
				// caller.
				throw expGetLDAPRootDSE;
			}
			finally
			{
			}
		}
		#endregion

		#region 　パブリック　静的メソッド　FormatDirectoryPath
		/// <summary>
		/// static FormatDirectoryPath
		/// </summary>
		/// <param name="strADPath"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/08/13">新規作成</revision>
		/// </revisions>
		public static string FormatDirectoryPath( string strADPath )
		{	
			// Walks the parts from the outermost container inward and stops before element 0, the
			// leaf. "CN=x,OU=Sales,OU=Tokyo,DC=ex" gives ["x","Sales","Tokyo"] and then
			// "/Tokyo/Sales". A path with a single part returns "".
			string[] strDivide = DivideDirectoryPath( strADPath );
			string strFormat = "";
			for ( int i = strDivide.Length - 1; i > 0; i-- )
			{
				strFormat = strFormat + "/" + strDivide[ i ];
			}
			return strFormat;
		}
		#endregion
	}
	#endregion

	#region "CADTOOLSTRING クラス定義（文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ）"
	/// <summary>
	/// 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// 
	/// <para>
	///		<strong>
	///         WeldaRia Common Object -> 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2008/07/30">新規作成</revision>
	/// </revisions>
	public class CaD_ToolString
	{
		/// <summary>
		/// Doc:文字列の指定位置から指定文字数を取得（String.Substring）
		/// </summary>
		/// <param name="p_strTarget">処理対象の文字列</param>
		/// <param name="p_nLength">処理対象の文字列の指定位置</param>
		/// <returns>指定位置から指定文字数を含んだ文字列</returns>
		public static string Left( string p_strTarget, int p_nLength )
		{
			// A length past the end returns the whole string, so Left("abc", 5) is "abc" and
			// Left("abcdef", 3) is "abc". A negative length makes Substring throw.
			if (p_nLength > p_strTarget.Length)
			{ return p_strTarget; }

			return p_strTarget.Substring(0, p_nLength);

		}

		/// <summary>
		/// 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		/// <param name="p_strTarget">処理対象の文字列</param>
		/// <param name="p_nStart">開始位置</param>
		/// <returns>Doc:・指定位置から処理対象の文字列全量文字数を取得列</returns>
		public static string Mid( string p_strTarget, int p_nStart )
		{
			// The start is 1-based: Mid("abcdef", 3) is "cdef", and a start equal to the length
			// returns the last character. One past the length returns "", and 0 or less makes
			// Substring throw.
			if (p_nStart > p_strTarget.Length)
			{ return String.Empty; }

			return p_strTarget.Substring(p_nStart - 1);
			
		}

		/// <summary>
		/// 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		/// <param name="p_strTarget">処理対象の文字列</param>
		/// <param name="p_nStart">開始位置</param>
		/// <param name="p_nLength">指定文字数</param>
		/// <returns>Doc:指定位置から指定文字数を取得</returns>
		public static string Mid( string p_strTarget, int p_nStart, int p_nLength )
		{
			if (p_nStart > p_strTarget.Length)
			{ return String.Empty; }

			// If the window runs past the end, the rest of the string is returned: Mid("abcdef",
			// 5, 4) checks 5+4-1 = 8 > 6 and gives "ef". Mid("abcdef", 2, 3) gives "bcd".
			if ((p_nStart + p_nLength - 1) > p_strTarget.Length)
			{
				return p_strTarget.Substring(p_nStart - 1);
			}
			return p_strTarget.Substring(p_nStart - 1, p_nLength);
		}
		/// <summary>
		/// 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		/// <param name="p_strTarget">処理対象の文字列</param>
		/// <param name="p_nLength">開始位置</param>
		/// <returns>Doc:Left と反対側から指定文字数を取得</returns>
		public static string Right(string p_strTarget, int p_nLength)
		{

			// Right("abcdef", 2) takes Substring(4) and gives "ef". A length larger than the
			// string returns the whole string.
			if (p_nLength > p_strTarget.Length)
			{return p_strTarget;}

			return p_strTarget.Substring(p_strTarget.Length - p_nLength);
		}

		/// <summary>
		/// 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		/// <param name="p_strTarget">処理対象の文字列</param>
		/// <returns>Doc:SQLステートメントを作成する場合などにシングルクオーテーションを置き換える</returns>
		public static string ReplaceChar_ForSQLDatabaseItem(string p_strTarget)
		{

			// Null passes through unchanged, so callers can apply this to nullable column values.
			if (p_strTarget == null)
			{
				return null;
			}
			else
			{
				// Doubles each single quote so the text can sit inside a SQL string literal:
				// "it's" becomes "it''s".
				return p_strTarget.Replace("'", "''");
			}
		}
		
		/// <summary>
		/// 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		/// <param name="p_strFIleName"></param>
		/// <param name="p_suffix"></param>
		/// <returns>
		/// 作成されたファイル名
		/// 戻り値の例
		/// 引数　p_strFIleName = Test.txt
		///       p_suffix = "Add"
		/// 戻り値 = "Test" & "Add" & ".txt"
		/// </returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/09/12">新規作成</revision>
		/// </revisions>
		public static string MakeFileNameAddSufix( string p_strFIleName, string p_suffix )
		{
			// Any directory part is dropped and only the last extension is kept: "dir/a.tar.gz"
			// with "_1" gives "a.tar_1.gz".
			return System.IO.Path.GetFileNameWithoutExtension( p_strFIleName ) +
								  p_suffix + System.IO.Path.GetExtension( p_strFIleName );
		}
		
		/// <summary>
		/// 文字列を加工して返すクラス -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		/// <returns>アプリケーションパスを返す</returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2008/09/12">新規作成</revision>
		/// </revisions>
		public static string GetAppPath()
		{
			// Returns the folder of the assembly that contains this class, which may differ from
			// the folder of the running executable.
			return System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location );
		}
	}

	#endregion

    #region "CADTOOLDATETIME クラス定義（「日付」及び「時刻」に関する処理 -> ＣａＤ＿ＭＡＴＨ）"
    /// <summary>
    /// 「日付」及び「時刻」に関する処理 -> ＣａＤ＿ＭＡＴＨ
    /// </summary>
    /// <remarks>
    /// 
    /// <para>
    ///		<strong>
    ///         WeldaRia Common Object -> 「日付」及び「時刻」に関する処理 -> ＣａＤ＿ＭＡＴＨ
    /// </strong>
    /// </para>
    /// <p>
    /// Version: 3.5
    ///</p>
    /// </remarks>
    /// <revisions>
    /// <revision date="2008/07/30">新規作成</revision>
    /// </revisions>
    public class CaD_ToolDateTime
    {
        /// <summary>
        /// 定数　開始年月日
        /// </summary>
        private const string CONST_strDefault_DateFrom = "1900/01/01";

        /// <summary>
        /// 定数　終了年月日
        /// </summary>
        private const string CONST_strDefault_DateTo = "2999/12/31";
        
        /// <summary>
        /// 日付チェックの種類
        /// </summary>
        public enum CaD_CheckDateKind
        {
            /// <summary>
            /// 開始年月日
            /// </summary>
            From,
            /// <summary>
            /// 終了年月日
            /// </summary>
            To
        }

        /// <summary>
        /// 「日付」及び「時刻」に関する処理 -＞ＣａＤ＿ＭＡＴＨ
        /// </summary>
        /// <param name="p_strDateValue"></param>
        /// <param name="p_CaD_CheckDataKind"></param>
        /// <returns></returns>
        public static string GetDateCondition(string p_strDateValue, CaD_CheckDateKind p_CaD_CheckDataKind)
        {
            string strRet = "";


            // Null or "" is replaced by a fixed bound so that a date range always has both ends.
            // Whitespace counts as a value and is returned unchanged.
            if (p_strDateValue == null || p_strDateValue == "" )
            {
                switch (p_CaD_CheckDataKind)
                {
                    case CaD_CheckDateKind.From:
                        strRet = CONST_strDefault_DateFrom;
                        break;
                    case CaD_CheckDateKind.To:
                        strRet = CONST_strDefault_DateTo;
                        break;
                    // Reached only for a value cast outside the enum, which leaves the result "".
                    default:
                        break;
                }
            }
            else
            {
                // A non-empty value is returned without any validation or reformatting.
                strRet = p_strDateValue;
            }
            return strRet;
        }

    }

    #endregion

	#region "CaD_FileRights クラス定義（ファイルアクセス権限設定クラス -> ＣａＤ＿ＭＡＴＨ）"
	/// <summary>
	/// ファイルアクセス権限設定クラス -> ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// 
	/// <para>
	///		<strong>
	///         WeldaRia Common Object ファイルアクセス権限設定クラス -> ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	static public class CaD_FileRights
	{
		#region データメンバー
		/// <summary>
		/// 適応対象アイテムStrings
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2009/10/20">新規作成</revision>
		/// </revisions>
		public static string[ ] strApplyOntoItems = new string[ ] {
				// INDEX = 0
				"このフォルダのみ",
				// INDEX = 1
				"このフォルダ、サブフォルダ及びファイル",
				// INDEX = 2
				"このフォルダとサブフォルダ",
				// INDEX = 3
				 "このフォルダとファイル",
				// INDEX = 4
				 "サブフォルダとファイルのみ",
				// INDEX = 5
				"サブフォルダのみ",
				// INDEX = 6
				"ファイルのみ",
				// INDEX = 7
				"このオブジェクトのみ"
			};
		/// <summary>
		/// アクセスコントロールタイプStrings
		/// </summary>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2009/10/20">新規作成</revision>
		/// </revisions>
		public static string[ ] strAccessContorolTypeItems = new string[ ] {
				// INDEX = 0
				"許可",
				// INDEX = 1
				"不許可"
			};
		#endregion
		#region Public メソッド
		/// <summary>
		/// アクセスコントロールタイプ文字列を、
		/// システムのセキュリティ タイプに変換する
		/// </summary>
		/// <param name="nIndex">アクセスコントロールタイプのインダックスー</param>
		/// <returns>システムのセキュリティ タイプ</returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2010/01/08">新規作成</revision>
		/// </revisions>
		public static System.Security.AccessControl.AccessControlType GetAccessControlType( int nIndex )
		{
			// Index 0 maps to Allow; every other index, including negatives, maps to Deny. This
			// follows the order of strAccessContorolTypeItems.
			switch (nIndex)
			{
				// INDEX = 0
				case 0:
					return System.Security.AccessControl.AccessControlType.Allow;
				// INDEX = 1
				default:
					return System.Security.AccessControl.AccessControlType.Deny;
			}
		}
		#endregion
		#region Public プロパティ
		/// <summary>
		/// WORKGROUP環境かの状態
		/// </summary>
		/// <value></value>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2010/01/22">新規作成</revision>
		/// </revisions>
		public static bool IsWorkgroup
		{
			get
			{
				// On a machine outside a domain, the user's domain name equals the machine name.
				// The == comparison is ordinal and case-sensitive.
				if (System.Environment.UserDomainName == System.Environment.MachineName )
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		#endregion
	}
	#endregion

	#region "CaD_Color クラス定義（色操作クラス -> ＣａＤ＿ＭＡＴＨ）"

	/// <summary>
	/// 色操作クラス -> ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// WeldaRia Common Object 色操作クラス -> ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2009/09/15">ver 1.00 develop start</revision>
	/// </revisions>
	public class CaD_Color
	{
		/// <summary>
		/// ■システムカラーをStringに変換する関数／Colorの各階調をStringで返す
		/// </summary>
		/// <param name="strARGB"> 系の指定する分だけString</param>
		/// <returns> 系の指定する分だけカラー</returns>
		/// <remarks></remarks>
		/// <revisions>
		/// <revision date="2009/09/15">新規作成</revision>
		/// </revisions>
		public static System.Drawing.Color Static_GetColorFromARGB(string strARGB)
		{
			try
			{
				// Null and "" both return Color.Empty instead of throwing.
				if (strARGB == null)
				{
					return Color.Empty;
				}
				else
				{
					if (strARGB == "")
					{
						return Color.Empty;
					}
					else
					{
						// Splitting "255,0,128,64" gives four parts, read as alpha, red, green and
						// blue in that order. Fewer than four parts throws, and any extra parts
						// are ignored.
						string[] strColor = System.Text.RegularExpressions.Regex.Split(strARGB, ",");
						if (strColor.Length < CAD_DEFINE_ARRAY.ARRAY_COUNT_4) {
							throw new Exception("Error; Static_GetColorFromARGB; xxx,xxx,xxx,xxxx の書式で引数が指定されませんでした。;strARGB=" + strARGB);
                        }

						// Convert.ToInt16 accepts trimmed numbers from -32768 to 32767. FromArgb
						// then throws for any component outside 0 to 255, and non-numeric text
						// throws FormatException.
						return System.Drawing.Color.FromArgb(Convert.ToInt16(strColor[0].Trim()), Convert.ToInt16(strColor[1].Trim()), Convert.ToInt16(strColor[2].Trim()), Convert.ToInt16(strColor[3].Trim()));
					}
				}
			}
			catch (Exception e)
			{
                // Parse and range errors are passed on to the caller.
                throw e;
			}
		}
	}

	#endregion

	#region "CAD_DB_MACRO クラス定義（  -> ＣａＤ＿ＭＡＴＨ）"
	/// <summary>
	///  -> ＣａＤ＿ＭＡＴＨ 
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// ＣａＤ＿ＭＡＴＨ CAD_DB_MACRO クラス定義
	///  -> ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2009/09/01">ver 1.00 develop start</revision>
	/// </revisions>
	public class CAD_DB_MACRO
	{
		/// <summary>
		/// define DB index use data count
		/// </summary>
		public static readonly int DB_INDEX_MAXCOUNT = 4;
	}
	#endregion

	#region "CAD_DEFINE_SQLID クラス定義（  -> ＣａＤ＿ＭＡＴＨ）"
	/// <summary>
	///  -> ＣａＤ＿ＭＡＴＨ 
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// ＣａＤ＿ＭＡＴＨ CAD_DEFINE_SQLID クラス定義
	///  -> ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2009/09/01">ver 1.00 develop start</revision>
	/// </revisions>
	public class CAD_DEFINE_SQLID
	{

		/// <summary>
		/// 直接入力
		/// </summary>
		public static readonly int SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING = -1;

        // 管理系 / マスタ / 退避系

        #region 管理系 / マスタ / 退避系 SQLID
        // 管理系_採番管理  260200001

        /// <summary>
        /// TABLE名＝管理系_採番管理/列名→TableName
        /// definition SQLID Path =管理系/M_SequenceManagement/No001_M_SequenceManagement
        /// </summary>
        public static readonly int SQLID_260200001_999_M_SequenceManagement = 260200001;
        #endregion
	}
	#endregion

	#region "CAD_DEFINE_SQL クラス定義（SQL文定義データ）-> ＣａＤ＿ＭＡＴＨ   "	
	/// <summary>
	/// SQL文定義データクラス -> ＣａＤ＿ＭＡＴＨ  
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// ＣａＤ＿ＭＡＴＨ CAD_DEFINE_SQL クラス定義
	///  -> ＣａＤ＿ＭＡＴＨ 
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2009/07/28">新規作成</revision>
	/// </revisions>
	public class CAD_DEFINE_SQL
	{

        #region SQL define
		/// <summary>
		/// データクラス SQL　データクラスＳＱＬ  -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
        public static readonly string SQL_M_Environment = "SELECT * FROM M_Environment WHERE DeleteFlg = 'false' AND OrganizationSEQNo = ";
		/// <summary>
		/// データクラス SQL　管理系データベースをＳＱＬ  -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		public static readonly string SQL_M_User = "SELECT SEQNo, UserName, Password FROM M_User WHERE DeleteFlg = 'false' AND UserID = '";
		/// <summary>
		/// データクラス SQL　管理系データベースをＳＱＬ  -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		public static readonly string SQL_M_UserGroup = "SELECT GroupSEQNo, OrganizationSEQNo FROM M_UserGroup WHERE DeleteFlg = 'false' AND  UserSEQNo = '";
		/// <summary>
		/// データクラス SQL　管理系データベースをＳＱＬ  -> ＣａＤ＿ＭＡＴＨ
		/// </summary>
		public static readonly string SQL_M_Color = "SELECT * FROM M_Color WHERE DeleteFlg = 'false' AND SEQNo=";
		
		#endregion
	}
	#endregion

	#region "CAD_DEFINE_DB クラス定義 （データベース用数値定数クラス -> ＣａＤ＿ＭＡＴＨ）  "
	/// <summary>
	/// データベース用定数クラス -- > ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// Ｃａｄｒｅｅ＿Ｃｏｍｍｏｎ＿Ｏｂｊｅｃｔ
	/// データベース用定数クラス -- > ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2004/05/11">新規作成</revision>
	/// </revisions>
	public class CAD_DEFINE_DB
	{
		#region データベース用数値定数

		/// <summary>
		/// マイナス１
		/// </summary>
		public readonly static int DB_POSITION_MINUS_1 = -1;

		/// <summary>
		/// 0
		/// </summary>
		public readonly static int DB_POSITION_ZERO = 0;

		/// <summary>
		/// 1
		/// </summary>
		public readonly static int DB_POSITION_1 = 1;

		/// <summary>
		/// 2
		/// </summary>
		public readonly static int DB_POSITION_2 = 2;

		/// <summary>
		/// 3
		/// </summary>
		public readonly static int DB_POSITION_3 = 3;

		/// <summary>
		/// 4
		/// </summary>
		public readonly static int DB_POSITION_4 = 4;

		/// <summary>
		/// 5
		/// </summary>
		public readonly static int DB_POSITION_5 = 5;



		/// <summary>
		/// 0桁
		/// </summary>
		public readonly static int DB_COUNT_ZERO = 0;

		/// <summary>
		/// 1桁
		/// </summary>
		public readonly static int DB_COUNT_1 = 1;

		/// <summary>
		/// 2桁
		/// </summary>
		public readonly static int DB_COUNT_2 = 2;

		/// <summary>
		/// 3桁
		/// </summary>
		public readonly static int DB_COUNT_3 = 3;

		/// <summary>
		/// 4桁
		/// </summary>
		public readonly static int DB_COUNT_4 = 4;

		/// <summary>
		/// 5桁
		/// </summary>
		public readonly static int DB_COUNT_5 = 5;

		/// <summary>
		/// 100桁
		/// </summary>
		public readonly static int DB_COUNT_100 = 100;

		/// <summary>
		/// 500桁
		/// </summary>
		public readonly static int DB_COUNT_500 = 500;

		/// <summary>
		/// 1000桁
		/// </summary>
		public readonly static int DB_COUNT_1000 = 1000;
		#endregion
	}
	#endregion

	#region "CAD_DEFINE_ARRAY クラス定義 （配列用数値定数クラス -> ＣａＤ＿ＭＡＴＨ）  "
	/// <summary>
	/// 配列用定数クラス -- > ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// Ｃａｄｒｅｅ＿Ｃｏｍｍｏｎ＿Ｏｂｊｅｃｔ
	/// 配列用定数クラス -- > ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2004/05/11">新規作成</revision>
	/// </revisions>
	public class CAD_DEFINE_ARRAY
	{
		#region 配列用数値定数

		/// <summary>
		/// マイナス１
		/// </summary>
		public readonly static int ARRAY_POSITION_MINUS_1 = -1;

		/// <summary>
		/// 0
		/// </summary>
		public readonly static int ARRAY_POSITION_ZERO = 0;

		/// <summary>
		/// 1
		/// </summary>
		public readonly static int ARRAY_POSITION_1 = 1;

		/// <summary>
		/// 2
		/// </summary>
		public readonly static int ARRAY_POSITION_2 = 2;

		/// <summary>
		/// 3
		/// </summary>
		public readonly static int ARRAY_POSITION_3 = 3;

		/// <summary>
		/// 4
		/// </summary>
		public readonly static int ARRAY_POSITION_4 = 4;

		/// <summary>
		/// 5
		/// </summary>
		public readonly static int ARRAY_POSITION_5 = 5;



		/// <summary>
		/// 0
		/// </summary>
		public readonly static int ARRAY_COUNT_ZERO = 0;

		/// <summary>
		/// 1
		/// </summary>
		public readonly static int ARRAY_COUNT_1 = 1;

		/// <summary>
		/// 2
		/// </summary>
		public readonly static int ARRAY_COUNT_2 = 2;

		/// <summary>
		/// 3
		/// </summary>
		public readonly static int ARRAY_COUNT_3 = 3;

		/// <summary>
		/// 4
		/// </summary>
		public readonly static int ARRAY_COUNT_4 = 4;

		/// <summary>
		/// 5
		/// </summary>
		public readonly static int ARRAY_COUNT_5 = 5;
		#endregion
	}
	#endregion

	#region "CAD_DEFINE_ERROR クラス定義 （エラー用数値定数クラス -> ＣａＤ＿ＭＡＴＨ）  "
	/// <summary>
	/// エラー用数値定数クラス
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// Ｃａｄｒｅｅ＿Ｃｏｍｍｏｎ＿Ｏｂｊｅｃｔ
	/// エラー用数値定数クラス
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2009/07/28">新規作成</revision>
	/// </revisions>
	public static class CAD_DEFINE_ERROR
	{
		#region エラー用数値定数

		/// <summary>
		/// 定数　ノーエラー
		/// </summary>
		public readonly static int NOT_ERROR = 0;

		/// <summary>
		/// 定数　データベース リーゼント　ＺＥＲＯ　エラー
		/// </summary>
		public readonly static int DB_EXCEPTION = -1;

		/// <summary>
		/// 定数　スレッド事実表はＺＥＲＯエラー
		/// </summary>
		public readonly static int THREAD_EXCEPTION = -1;
		#endregion
	}
	#endregion

	#region "CAD_DEFINE_M_Enviroment （ 管理系マスタ 環境情報 定数クラス）  "
	/// <summary>
	/// 管理系マスタ 環境情報 定数
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// 管理系マスタ 環境情報 定数
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	/// <revisions>
	/// <revision date="2009/08/04">新規作成</revision>
	/// </revisions>
	public class CAD_DEFINE_M_Enviroment
	{
		/// <summary>
		/// PASSWORDのＭＡＳＫ
		/// </summary>
		public static String PASSWORDMASK = "*****";

		/// <summary>
		/// OrganizationSEQNo
		/// </summary>
		public static String ORGANIZATIONSEQNO = "OrganizationSEQNo";
		/// <summary>
		/// UserSEQNo
		/// </summary>
		public static String USERSEQNO = "UserSEQNo";
	}
	#endregion

    #region "CAD_DEFINE_ENVIROMENT クラス定義 （システム環境定数::CONST_定数＠Ｓｔａｔｉｃ）  "
    /// <summary>
    /// 共通環境名定義エクセル
    /// </summary>
    /// <remarks>
    /// <para>
    ///		<strong>
    ///         共通環境名定義エクセル
    /// </strong>
    /// </para>
    /// <p>
    /// Version: 3.5
    ///</p>
    /// </remarks>
    /// <revisions>
    /// <revision date="2009/07/28">新規作成</revision>
    /// </revisions>
    public class CAD_DEFINE_ENVIROMENT
    {
     
        #region "0.共通.システム環境.環境定義ファイルのフォルダパス-----------------------------＠"
        /// <summary>
        /// C: スラッシュ
        /// </summary>
        public readonly static string C_DrivePath = "C:" + "/";
        /// <summary>
        /// EAP_System: スラッシュ
        /// </summary>
        public readonly static string EAPDB_SystemPath = "EAP_System" + "/";
        /// <summary>
        /// Private: スラッシュ
        /// </summary>
        public readonly static string PrivatePath = "Private" + "/";
        /// <summary>
        /// Public
        /// </summary>
        public readonly static string PublicPath = "Public" + "/";
        /// <summary>
        /// Enviroment: スラッシュ
        /// </summary>
        public readonly static string EnviromentPath = "Enviroment" + "/";
        /// <summary>
        /// Log: スラッシュ
        /// </summary>
        public readonly static string LogPath = "Log" + "/";

        /// <summary>
        /// EAP_Program_Ver0000100.xml
        /// </summary>
        public readonly static string EAP_Program_Ver0000100_XML = "EAP_Program_Ver0000100.xml";
        /// <summary>
        /// EAP_System_Ver0000100.xml
        /// </summary>
        public readonly static string EAP_System_Ver0000100_XML = "EAP_System_Ver0000100.xml";

        #endregion
    }

    #endregion

	#region "CAD_DEFINE_ENVIROMENT_EXCEL クラス定義 （システム環境定数::CONST_定数＠Ｓｔａｔｉｃ）  "
	/// <summary>
	/// 共通環境名定義エクセル -- > ＣａＤ＿ＭＡＴＨ
	/// </summary>
	/// <remarks>
	/// <para>
	///		<strong>
	/// Ｃａｄｒｅｅ＿Ｃｏｍｍｏｎ＿Ｏｂｊｅｃｔ
	/// 共通環境名定義エクセル -- > ＣａＤ＿ＭＡＴＨ
	/// </strong>
	/// </para>
	/// <p>
	/// Version: 3.5
	///</p>
	/// </remarks>
	public class CAD_DEFINE_ENVIROMENT_EXCEL
	{
		#region "1.Excel. セキュリティ関連-------------------------------------------------＠"
		/// <summary>
		/// Excelシート保護パスワード
		/// </summary>
		public readonly static string EXCEL_SHEET_PASSWORD = "<EXCEL_SHEET_PASSWORD>";
		#endregion
	}

	#endregion
}
