// Stand-in for SQL Server: listens on 127.0.0.1 at WELDARIA_TDS_PORT (default 14330) and hands every
// statement to PostgreSQL (127.0.0.1, WELDARIA_PG_PORT, default 5432), which does the real work.
//   SqlServerStandIn                       serve TDS
//   SqlServerStandIn --load <db> <file>    run a T-SQL file (schema and seed) into PostgreSQL database <db>,
//                                          creating it if missing (as WELDARIA_PG_USER / WELDARIA_PG_PASSWORD)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Npgsql;

static class Program {
	static string Env( string name, string dflt ) => Environment.GetEnvironmentVariable( name ) ?? dflt;

	public static NpgsqlConnection Open( string db, string user, string password ) {
		var b = new NpgsqlConnectionStringBuilder {
			Host = "127.0.0.1", Port = int.Parse( Env( "WELDARIA_PG_PORT", "5432" ) ), Database = db, Username = user, Password = password,
		};
		if ( TimeZoneInfo.Local.Id != "Local" ) b.Timezone = TimeZoneInfo.Local.Id; // getdate() gives this machine's local time
		var c = new NpgsqlConnection( b.ConnectionString ); c.Open();
		return c;
	}

	static int Load( string db, string file ) {
		string user = Env( "WELDARIA_PG_USER", "eapuser" ), pass = Env( "WELDARIA_PG_PASSWORD", "eappass" );
		using ( var c = Open( "postgres", user, pass ) ) {
			using var q = new NpgsqlCommand( "SELECT 1 FROM pg_database WHERE datname = @n", c );
			q.Parameters.AddWithValue( "n", db );
			if ( q.ExecuteScalar() == null ) new NpgsqlCommand( "CREATE DATABASE \"" + db.Replace( "\"", "\"\"" ) + "\"", c ).ExecuteNonQuery();
		}
		using var pg = Open( db, user, pass );
		var names = Sql.Names( pg );
		foreach ( var st in Sql.Split( File.ReadAllText( file ) ) ) {
			string sql = Sql.Translate( st, names, out bool ddl );
			try { new NpgsqlCommand( sql, pg ).ExecuteNonQuery(); }
			catch ( PostgresException e ) { Console.Error.WriteLine( file + ": " + e.MessageText + "\n  " + sql ); return 1; }
			if ( ddl ) names = Sql.Names( pg );
		}
		return 0;
	}

	static int Main( string[] a ) {
		if ( a.Length == 3 && a[0] == "--load" ) return Load( a[1], a[2] );
		int port = int.Parse( Env( "WELDARIA_TDS_PORT", "14330" ) );
		var l = new TcpListener( IPAddress.Loopback, port );
		l.Start();
		Console.WriteLine( "SQL Server stand-in listening on 127.0.0.1:" + port );
		while ( true ) {
			var c = l.AcceptTcpClient();
			new Thread( new Session( c ).Run ) { IsBackground = true }.Start();
		}
	}
}
