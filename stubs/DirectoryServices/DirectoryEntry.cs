// Stand-in for System.DirectoryServices (DirectoryEntry and its property collections) over an LDAP
// server such as the slapd of stubs/ldap, through Novell.Directory.Ldap. Only what Weldaria calls.
// Paths: "LDAP://host:port/DN", "LDAP://DN" and "LDAP://RootDSE"; a serverless path goes to the server
// in the WELDARIA_LDAP_SERVER setting (default 127.0.0.1:3890). A user name that is not a DN is looked
// up by sAMAccountName (also DOMAIN\user and user@domain).
// A connection is never disconnected, neither by Dispose nor by its finalizer: Novell's Disconnect aborts
// its reader thread, and Mono 6.8 at times crashes on that abort or throws from Disconnect. Connections
// end with the process (their readers are background threads).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        readonly string path, server, user, password; // server: "host:port" as given, null when serverless
        readonly bool rootDse;
        string dn;
        LdapConnection conn;
        PropertyCollection props;

        public DirectoryEntry() : this("", null, null) { }
        public DirectoryEntry(string path) : this(path, null, null) { }
        public DirectoryEntry(string path, string username, string password)
        {
            this.path = path ?? "";
            user = username;
            this.password = password;
            string rest = this.path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? this.path.Substring(7) : this.path;
            int slash = rest.IndexOf('/');
            if (slash >= 0) { server = rest.Substring(0, slash); rest = rest.Substring(slash + 1); }
            else if (rest.IndexOf('=') < 0 && rest.Length > 0 && !rest.Equals("RootDSE", StringComparison.OrdinalIgnoreCase)) { server = rest; rest = ""; }
            rootDse = rest.Equals("RootDSE", StringComparison.OrdinalIgnoreCase);
            dn = rootDse ? "" : rest;
        }

        public string Path { get { return path; } }

        /// <summary>Binds (and reads the entry) as the bind check; throws when that fails.</summary>
        public object NativeObject { get { ReadEntry(new[] { "1.1" }); return this; } }

        public PropertyCollection Properties
        {
            get
            {
                if (props == null)
                {
                    props = new PropertyCollection();
                    // Every value is loaded as a string here, unlike System.DirectoryServices,
                    // which gives schema-typed values such as int for integer attributes and
                    // byte[] for binary ones.
                    foreach (LdapAttribute a in ReadEntry(new[] { "*", "+" }).getAttributeSet())
                        props[a.Name].Load(a.StringValueArray);
                }
                return props;
            }
        }

        /// <summary>Writes the changed properties as the directory's strings.</summary>
        public void CommitChanges()
        {
            if (props == null) return;
            List<LdapModification> mods = new List<LdapModification>();
            foreach (KeyValuePair<string, PropertyValueCollection> p in props.Map)
            {
                if (!p.Value.Changed) continue;
                LdapAttribute a = new LdapAttribute(p.Key);
                foreach (object v in p.Value) a.addValue(Convert.ToString(v, CultureInfo.InvariantCulture));
                mods.Add(new LdapModification(LdapModification.REPLACE, a));
            }
            if (mods.Count > 0) Connection().Modify(Dn, mods.ToArray());
            foreach (PropertyValueCollection v in props.Map.Values) v.Changed = false;
        }

        /// <summary>Only "SetPassword": replaces the entry's userPassword on the server.</summary>
        public object Invoke(string methodName, params object[] args)
        {
            if (!"SetPassword".Equals(methodName, StringComparison.OrdinalIgnoreCase) || args == null || args.Length != 1)
                throw new NotSupportedException("DirectoryEntry stand-in: only Invoke(\"SetPassword\", password)");
            Connection().Modify(Dn, new LdapModification(LdapModification.REPLACE, new LdapAttribute("userPassword", Convert.ToString(args[0]))));
            return null;
        }

        public void Dispose() { conn = null; }

        internal string Dn
        {
            get
            {
                if (dn == "" && !rootDse) dn = DefaultNamingContext(Connection());
                return dn;
            }
        }

        internal string PathPrefix { get { return server == null ? "LDAP://" : "LDAP://" + server + "/"; } }

        internal DirectoryEntry At(string childPath) { return new DirectoryEntry(childPath, user, password); }

        internal LdapConnection Connection()
        {
            if (conn != null) return conn;
            string s = server;
            if (s == null) s = Environment.GetEnvironmentVariable("WELDARIA_LDAP_SERVER");
            if (string.IsNullOrEmpty(s)) s = "127.0.0.1:3890";
            int colon = s.LastIndexOf(':');
            LdapConnection c = new LdapConnection();
            GC.SuppressFinalize(c);
            c.Connect(colon < 0 ? s : s.Substring(0, colon), colon < 0 ? 389 : int.Parse(s.Substring(colon + 1)));
            if (!string.IsNullOrEmpty(user))
            {
                if (string.IsNullOrEmpty(password)) throw new UnauthorizedAccessException("The user name or password is incorrect.");
                c.Bind(LdapConnection.Ldap_V3, user.IndexOf('=') >= 0 ? user : FindAccount(c, user), password);
            }
            return conn = c;
        }

        LdapEntry ReadEntry(string[] attrs)
        {
            LdapSearchResults r = Connection().Search(Dn, LdapConnection.SCOPE_BASE, "(objectClass=*)", attrs, false);
            return r.next();
        }

        static string DefaultNamingContext(LdapConnection c)
        {
            LdapEntry e = c.Search("", LdapConnection.SCOPE_BASE, "(objectClass=*)", new[] { "defaultNamingContext" }, false).next();
            return e.getAttribute("defaultNamingContext").StringValue;
        }

        static string FindAccount(LdapConnection c, string name)
        {
            name = name.Substring(name.IndexOf('\\') + 1);
            if (name.IndexOf('@') >= 0) name = name.Substring(0, name.IndexOf('@'));
            string filter = "(sAMAccountName=" + Regex.Replace(name, @"[\\*()\0]", m => "\\" + ((int)m.Value[0]).ToString("x2")) + ")";
            LdapSearchResults r = c.Search(DefaultNamingContext(c), LdapConnection.SCOPE_SUB, filter, new[] { "1.1" }, false);
            List<string> found = new List<string>();
            while (r.hasMore()) found.Add(r.next().DN);
            if (found.Count != 1) throw new UnauthorizedAccessException("The user name or password is incorrect.");
            return found[0];
        }

        /// <summary>AD writes DNs with upper-case attribute names (CN=..,OU=..,DC=..).</summary>
        internal static string AdDn(string dn)
        {
            return Regex.Replace(dn, @"(^|(?<!\\),)\s*([A-Za-z][A-Za-z0-9-]*)=", m => m.Groups[1].Value + m.Groups[2].Value.ToUpperInvariant() + "=");
        }
    }

    public class PropertyCollection
    {
        internal readonly Dictionary<string, PropertyValueCollection> Map =
            new Dictionary<string, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

        public PropertyValueCollection this[string propertyName]
        {
            get
            {
                PropertyValueCollection v;
                if (!Map.TryGetValue(propertyName, out v)) Map[propertyName] = v = new PropertyValueCollection();
                return v;
            }
        }
    }

    public class PropertyValueCollection : CollectionBase
    {
        internal bool Changed;

        internal void Load(string[] values) { InnerList.AddRange(values); }

        public object Value
        {
            get { return Count == 0 ? null : Count == 1 ? InnerList[0] : InnerList.ToArray(); }
            set
            {
                InnerList.Clear();
                if (value is object[]) InnerList.AddRange((object[])value);
                else if (value != null) InnerList.Add(value);
                Changed = true;
            }
        }

        public object this[int index] { get { return InnerList[index]; } }
    }
}
