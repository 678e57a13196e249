/*
 * Keeps a list of named SqlDataAdapter entries. Each entry is created once, on the first Add of
 * its name, and callers then reuse that adapter through a stable integer index. Add remembers the
 * last name and index, so repeated calls with the same name skip the linear scan in GetAdpIndex. A
 * per-entry flag, set by InitializedSchema and read by IsInitializedSchema, records whether a
 * schema has been applied. Indexes are list positions, and no member removes entries, so an index
 * stays valid once issued.
 */
#region Using Directives
using System;
using System.Data.SqlClient;
using System.Collections;
#endregion

namespace Weldaria.Common.Object
{
	/// <summary>
	/// メモリを占めすぎないように、容量不足の場合はひとつのデータアダプタを他に使いまわす
	/// </summary>
	public class CaD_DataAdapters
	{
		//構造体を継承するとハッシュテーブルでは立ち上がらない
		private ArrayList m_ArrayList = null;

		/// <summary>
		/// These two fields cache the name passed to, and the index returned by, the most recent
		/// Add.
		/// </summary>
		private string m_dAdpName = "";
		private int m_AdpIndex = -1; 

		public CaD_DataAdapters()
		{
			m_ArrayList = new ArrayList();
		}

		public int Add(string dAdpName)
		{
            int	nAdpIndex;
			//Hashtable と ArrayListの使い分けにより、高速化
			//メインDBと同じAdapterを使う場合に、DB込んでいくと
			//Hashitable探索では、優位性が高くないと感じている
			if(m_dAdpName == dAdpName) return m_AdpIndex;

			// A name not yet listed is appended, so its index is Count - 1; for example, the third
			// distinct name gets index 2.
			nAdpIndex = GetAdpIndex(dAdpName);
			if (nAdpIndex < 0) 
			{
				m_ArrayList.Add(new CaD_DataAdapters.AdapterEntry(dAdpName));
				nAdpIndex = m_ArrayList.Count - 1;
			}
			m_dAdpName = dAdpName;
			m_AdpIndex = nAdpIndex;     

			return nAdpIndex;
		}

		/// <summary>
		/// IsInitializedSchema
		/// 
		/// HISTORY 2008/11/11
		/// In case of error, it returns false
		/// </summary>
		public bool IsInitializedSchema(int dAdpIndex)
		{
			// Negative indexes, such as -1 from a lookup miss, give false. An index at or past the
			// list's count makes ArrayList throw ArgumentOutOfRangeException.
			if (dAdpIndex >= 0) 
			{
				return ((CaD_DataAdapters.AdapterEntry)m_ArrayList[dAdpIndex]).m_bInitSchma;
			}
			else 
			{
				return false;
			}
		}

		/// <summary>
		/// DataAdaptersにスキーマ設定後に booleanに記録しておく
		/// </summary>
		public void InitializedSchema(int dAdpIndex)
		{
			if (dAdpIndex >= 0) 
			{
				((CaD_DataAdapters.AdapterEntry)m_ArrayList[dAdpIndex]).m_bInitSchma = true;
			}
		}

		/// <summary>
		/// 名前をキーにしたADapterのIndexの取得
		/// ハッシュ使うよりも、高速にリストを持っていて考えた残骸
		/// </summary>
		/// <param name="dAdpName">Dapterの名前</param>
		private int GetAdpIndex(string dAdpName)
		{
			// Scans in insertion order and returns the first position whose name matches by string
			// equality, or -1.
			int nAdpIndex = 0;
			foreach(CaD_DataAdapters.AdapterEntry cList in m_ArrayList)
			{
				if(cList.m_dAdpName == dAdpName)
				{
					return nAdpIndex;
				}
				nAdpIndex++; 
			}

			return -1;
		}
	
		public SqlDataAdapter this[string dAdpName]
		{
			// A missing name yields -1, which the int indexer turns into null rather than an
			// exception.
			get{return this[GetAdpIndex(dAdpName)];}
		}

		public SqlDataAdapter this[int dAdpIndex]  
		{
			get
			{
				if (dAdpIndex>=0) return ((CaD_DataAdapters.AdapterEntry)m_ArrayList[dAdpIndex]).m_dAdpObj;
				else return null;
			}
		}

		/// <summary>
		/// Each entry owns the SqlDataAdapter it creates in its constructor, along with the schema
		/// flag for that adapter.
		/// </summary>
		private class AdapterEntry
		{
			public SqlDataAdapter m_dAdpObj = null;
			public string  m_dAdpName = null;
			public bool	  m_bInitSchma = false;
			public AdapterEntry(string dAdpName)
			{
				m_dAdpName		= dAdpName;
				m_dAdpObj		= new SqlDataAdapter();
			}

			~AdapterEntry()
			{
				m_dAdpObj.Dispose();
			}
		}
	}
}
