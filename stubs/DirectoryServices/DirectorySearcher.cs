// Stand-in for System.DirectoryServices (DirectorySearcher, SearchResult and their collections) over an
// LDAP server such as the slapd of stubs/ldap, through Novell.Directory.Ldap. Only what Weldaria calls.
// Like AD's SearchResult, property names come back lower-case and "adspath" is always there.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public enum SearchScope { Base = 0, OneLevel = 1, Subtree = 2 }

    public class DirectorySearcher : IDisposable
    {
        readonly DirectoryEntry root;
        readonly StringCollection propertiesToLoad = new StringCollection();

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            root = searchRoot;
            SearchScope = SearchScope.Subtree;
            Filter = "(objectClass=*)";
            CacheResults = true;
        }

        public SearchScope SearchScope { get; set; }
        /// <summary>
        /// Asynchronous and CacheResults are stored but never read by the search, unlike
        /// System.DirectoryServices, where they change how the search runs and how its results are
        /// kept.
        /// </summary>
        public bool Asynchronous { get; set; }
        public bool CacheResults { get; set; }
        public StringCollection PropertiesToLoad { get { return propertiesToLoad; } }
        public string Filter { get; set; }
        public int SizeLimit { get; set; }
        /// <summary>Kept only: results come in one search, without the paging control.</summary>
        public int PageSize { get; set; }

        public SearchResult FindOne()
        {
            List<SearchResult> found = Find(1);
            return found.Count == 0 ? null : found[0];
        }

        public SearchResultCollection FindAll() { return new SearchResultCollection(Find(SizeLimit)); }

        public void Dispose() { }

        List<SearchResult> Find(int limit)
        {
            List<string> attrs = new List<string>();
            foreach (string p in propertiesToLoad)
                if (!string.IsNullOrEmpty(p) && !p.Equals("adspath", StringComparison.OrdinalIgnoreCase)) attrs.Add(p);
            string[] load = propertiesToLoad.Count == 0 ? null : attrs.Count == 0 ? new[] { "1.1" } : attrs.ToArray();
            LdapSearchConstraints cons = new LdapSearchConstraints();
            cons.MaxResults = limit;
            LdapSearchResults r = root.Connection().Search(root.Dn, (int)SearchScope, Filter, load, false, cons);
            List<SearchResult> found = new List<SearchResult>();
            try
            {
                while (r.hasMore()) found.Add(new SearchResult(root, r.next()));
            }
            catch (LdapException e) when (e.ResultCode == LdapException.SIZE_LIMIT_EXCEEDED) { }
            return found;
        }
    }

    public class SearchResult
    {
        readonly DirectoryEntry root;
        readonly string path;
        readonly ResultPropertyCollection properties = new ResultPropertyCollection();

        internal SearchResult(DirectoryEntry root, LdapEntry e)
        {
            this.root = root;
            path = root.PathPrefix + DirectoryEntry.AdDn(e.DN);
            // Values come back as strings only, unlike System.DirectoryServices, which types them
            // by schema, for example byte[] for binary attributes and int or long for numbers.
            foreach (LdapAttribute a in e.getAttributeSet()) properties.Add(a.Name, a.StringValueArray);
            properties.Add("adspath", new[] { path });
        }

        public ResultPropertyCollection Properties { get { return properties; } }

        /// <summary>The entry, bound with the searcher's credentials.</summary>
        public DirectoryEntry GetDirectoryEntry() { return root.At(path); }
    }

    public class SearchResultCollection : ReadOnlyCollectionBase, IDisposable
    {
        internal SearchResultCollection(List<SearchResult> results) { InnerList.AddRange(results); }
        public SearchResult this[int index] { get { return (SearchResult)InnerList[index]; } }
        public void Dispose() { }
    }

    public class ResultPropertyCollection
    {
        readonly Dictionary<string, ResultPropertyValueCollection> map = new Dictionary<string, ResultPropertyValueCollection>();
        readonly List<string> names = new List<string>();

        internal void Add(string name, string[] values)
        {
            name = name.ToLowerInvariant();
            if (!map.ContainsKey(name)) names.Add(name);
            map[name] = new ResultPropertyValueCollection(values);
        }

        /// <summary>An attribute the entry lacks gives an empty collection, so [0] throws.</summary>
        public ResultPropertyValueCollection this[string name]
        {
            get
            {
                ResultPropertyValueCollection v;
                return map.TryGetValue(name.ToLowerInvariant(), out v) ? v : new ResultPropertyValueCollection(new string[0]);
            }
        }

        public ICollection PropertyNames { get { return names; } }
    }

    public class ResultPropertyValueCollection : ReadOnlyCollectionBase
    {
        internal ResultPropertyValueCollection(string[] values) { InnerList.AddRange(values); }
        public object this[int index] { get { return InnerList[index]; } }
    }
}
