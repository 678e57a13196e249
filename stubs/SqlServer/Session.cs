// Stand-in for SQL Server: one client connection. Pre-login (no encryption), login, SQL batches, RPC
// (sp_executesql and procedures by name) and transaction requests, run on the session's own PostgreSQL connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Npgsql;
using NpgsqlTypes;

sealed class Session {
	static int lastId = 50;
	static readonly Dictionary<string, Dictionary<string, string>> namesByDb = new Dictionary<string, Dictionary<string, string>>();
	static readonly bool trace = Environment.GetEnvironmentVariable( "WELDARIA_TDS_TRACE" ) == "1";
	readonly Stream s; readonly int spid = Interlocked.Increment( ref lastId );
	int packetSize = 4096; byte packetId; long txId;
	NpgsqlConnection pg; string db;
	bool fmtOnly, browse;
	TdsWriter w;

	public Session( TcpClient c ) { c.NoDelay = true; s = c.GetStream(); }

	public void Run() {
		try {
			for ( byte[] data; ( data = Read( out int type, out int status ) ) != null; ) {
				w = new TdsWriter();
				if ( type == 0x12 ) PreLogin();
				else if ( type == 0x10 ) { if ( !Login( data ) ) { Send(); break; } }
				else if ( type == 6 ) w.Done( 0xFD, 0x20, 0, 0 ); // attention: nothing runs any more
				else {
					try {
						if ( ( status & 0x08 ) != 0 ) Reset();
						var r = new TdsReader( data ); r.SkipAllHeaders();
						if ( type == 1 ) Batch( r.Str( ( data.Length - r.P ) / 2 ), null, 0xFD );
						else if ( type == 3 ) Rpc( r );
						else if ( type == 14 ) Transaction( r );
						else throw new Exception( "request type " + type + " is not supported by the SQL Server stand-in" );
					} catch ( Exception e ) { Error( e, 0xFD, null ); }
					w.Final();
				}
				Send();
			}
		} catch ( IOException ) {
		} catch ( Exception e ) { Console.Error.WriteLine( "[" + spid + "] " + e ); }
		finally { pg?.Dispose(); s.Dispose(); }
	}

	byte[] Read( out int type, out int status ) {
		var ms = new MemoryStream(); var h = new byte[8]; type = status = 0;
		for ( bool first = true; ; first = false ) {
			if ( !Fill( h ) ) return null;
			if ( first ) { type = h[0]; status = h[1]; }
			var body = new byte[( h[2] << 8 | h[3] ) - 8];
			if ( !Fill( body ) ) return null;
			ms.Write( body );
			if ( ( h[1] & 1 ) != 0 ) return ms.ToArray();
		}
	}

	bool Fill( byte[] b ) {
		for ( int n = 0, k; n < b.Length; n += k ) if ( ( k = s.Read( b, n, b.Length - n ) ) <= 0 ) return false;
		return true;
	}

	// The response goes out as packets of type 4 (tabular result) of the negotiated size.
	void Send() {
		var o = new MemoryStream(); var b = w.M.GetBuffer(); int len = (int)w.M.Length, off = 0;
		do {
			int n = Math.Min( packetSize - 8, len - off );
			o.Write( new byte[] { 4, (byte)( off + n >= len ? 1 : 0 ), (byte)( ( n + 8 ) >> 8 ), (byte)( n + 8 ), (byte)( spid >> 8 ), (byte)spid, ++packetId, 0 } );
			o.Write( b, off, n ); off += n;
		} while ( off < len );
		s.Write( o.GetBuffer(), 0, (int)o.Length ); s.Flush();
	}

	// Options: version, encryption not supported, instance ok, no MARS.
	void PreLogin() {
		var opts = new[] { ( 0, new byte[] { 12, 0, 0, 0, 0, 0 } ), ( 1, new byte[] { 2 } ), ( 2, new byte[] { 0 } ), ( 4, new byte[] { 0 } ) };
		int off = opts.Length * 5 + 1;
		foreach ( var (tok, val) in opts ) { w.U8( tok ); w.U8( off >> 8 ); w.U8( off ); w.U8( 0 ); w.U8( val.Length ); off += val.Length; }
		w.U8( 0xFF );
		foreach ( var (_, val) in opts ) w.Raw( val );
	}

	// LOGIN7: the login's user and password become the PostgreSQL credentials, the database selects the PostgreSQL database.
	bool Login( byte[] d ) {
		string F( int at ) => Encoding.Unicode.GetString( d, BitConverter.ToUInt16( d, at ), BitConverter.ToUInt16( d, at + 2 ) * 2 );
		packetSize = Math.Clamp( (int)BitConverter.ToUInt32( d, 8 ), 512, 32767 );
		var pw = new byte[BitConverter.ToUInt16( d, 46 ) * 2];
		for ( int i = 0, at = BitConverter.ToUInt16( d, 44 ); i < pw.Length; i++ ) { int b = d[at + i] ^ 0xA5; pw[i] = (byte)( b << 4 | b >> 4 ); }
		string user = F( 40 ); db = F( 68 ); if ( db == "" ) db = "postgres";
		try { pg = Program.Open( db, user, Encoding.Unicode.GetString( pw ) ); }
		catch ( Exception e ) {
			// SQL Server's message for a failed login says only that the login failed; this stub
			// appends the PostgreSQL connection error to the text the client sees.
			w.Error( 18456, 14, "Login failed for user '" + user + "'. " + e.Message ); w.Done( 0xFD, 2, 0, 0 );
			return false;
		}
		w.EnvChange( 1, db, "master" );
		w.EnvChange( 7, TdsWriter.Collation, new byte[0] );
		w.LoginAck();
		w.EnvChange( 4, packetSize.ToString(), "4096" );
		w.Done( 0xFD, 0, 0, 0 );
		return true;
	}

	// A pooled connection being reused: no open transaction and no options left from before.
	void Reset() {
		// Only an open transaction and the FMTONLY and BROWSE options are undone here, while SQL
		// Server's connection reset also drops the session's temporary tables and restores its
		// other SET options.
		if ( pg.FullState.HasFlag( ConnectionState.Open ) ) Exec( "ROLLBACK" );
		fmtOnly = browse = false;
	}

	void Exec( string sql ) { using var cmd = new NpgsqlCommand( sql, pg ); cmd.ExecuteNonQuery(); }

	Dictionary<string, string> Names( bool renew = false ) {
		lock ( namesByDb ) {
			if ( renew ) namesByDb.Remove( db );
			if ( !namesByDb.TryGetValue( db, out var n ) ) namesByDb[db] = n = Sql.Names( pg );
			return n;
		}
	}

	void Error( Exception e, int done, string sql ) {
		string msg = e is PostgresException p ? p.MessageText + " (" + p.SqlState + ")" : e.Message;
		Console.Error.WriteLine( "[" + spid + "] error: " + msg + ( sql == null ? "" : " | " + sql ) );
		// Every error reaches the client as number 50000 with class 16 and the PostgreSQL text.
		// SQL Server sends a distinct number for each kind of failure, so client code that
		// branches on SqlException.Number sees only 50000 here.
		w.Error( 50000, 16, msg ); w.Done( done, 3, 0, 0 );
	}

	// Runs the statements of a batch (or of sp_executesql); after an error only the SET options still apply.
	bool Batch( string text, List<NpgsqlParameter> ps, int done ) {
		bool ok = true;
		foreach ( var st in Sql.Split( text ) ) {
			if ( Sql.IsSetOption( st, out var opt, out bool on ) ) { if ( opt == "FMTONLY" ) fmtOnly = on; else browse = on; continue; }
			// Once a statement fails, the rest of the batch is skipped. In SQL Server, many
			// statement errors still let the following statements of the batch run.
			if ( !ok ) continue;
			string sql = Sql.Translate( st, Names(), out bool ddl );
			if ( trace ) Console.WriteLine( "[" + spid + "] " + sql );
			if ( sql.Length == 0 ) continue;
			try {
				using var cmd = new NpgsqlCommand( sql, pg );
				if ( ps != null ) foreach ( var p in ps ) cmd.Parameters.Add( p.Clone() );
				if ( fmtOnly && !sql.StartsWith( "select", StringComparison.OrdinalIgnoreCase ) ) { w.Done( done, 1, 0, 0 ); continue; }
				using ( var rd = Execute( cmd ) ) {
					if ( rd.FieldCount > 0 ) Result( rd, done, null );
					else w.Done( done, rd.RecordsAffected >= 0 ? 0x11 : 1, 0xC3, rd.RecordsAffected );
				}
				if ( ddl ) Names( true );
			} catch ( Exception e ) when ( e is NpgsqlException || e is InvalidCastException || e is OverflowException ) { Error( e, done, sql ); ok = false; }
		}
		return ok;
	}

	NpgsqlDataReader Execute( NpgsqlCommand cmd ) =>
		cmd.ExecuteReader( ( fmtOnly ? CommandBehavior.SchemaOnly : 0 ) | ( browse ? CommandBehavior.KeyInfo : 0 ) );

	// A result set: column metadata (with table and key information in browse mode), rows, done with the count.
	// A procedure's column named ReturnValue is not sent: its value is the procedure's return status.
	int Result( NpgsqlDataReader rd, int done, string returnColumn ) {
		var cols = rd.GetColumnSchema().Select( ColOf ).ToList();
		var rows = new List<object[]>();
		while ( rd.Read() ) { var v = new object[rd.FieldCount]; rd.GetValues( v ); rows.Add( v ); }
		int status = 0, rc = returnColumn == null ? -1 : cols.FindIndex( c => c.Name.Equals( returnColumn, StringComparison.OrdinalIgnoreCase ) );
		if ( rc >= 0 ) {
			if ( rows.Count > 0 && !( rows[0][rc] is DBNull ) ) status = Convert.ToInt32( rows[0][rc] );
			cols.RemoveAt( rc ); rows = rows.Select( r => r.Where( ( _, i ) => i != rc ).ToArray() ).ToList();
		}
		w.ColMetadata( cols );
		if ( browse ) w.KeyInfo( cols );
		foreach ( var r in rows ) w.Row( cols, r );
		w.Done( done, 0x11, 0xC1, rows.Count );
		return status;
	}

	Col ColOf( Npgsql.Schema.NpgsqlDbColumn d ) {
		var t = Nullable.GetUnderlyingType( d.DataType ?? typeof( string ) ) ?? d.DataType ?? typeof( string ); int size = d.ColumnSize ?? -1;
		var c = new Col { Name = d.ColumnName, Base = d.BaseColumnName, Table = browse ? d.BaseTableName : null, Key = d.IsKey == true };
		c.Flags = ( d.AllowDBNull == false ? 0 : 1 ) | ( d.IsReadOnly == true && browse ? 0 : 0x08 ) | ( d.IsIdentity == true || d.IsAutoIncrement == true ? 0x10 : 0 );
		if ( t == typeof( int ) || t == typeof( long ) || t == typeof( short ) ) { c.Type = 0x26; c.Max = t == typeof( int ) ? 4 : t == typeof( long ) ? 8 : 2; }
		else if ( t == typeof( bool ) ) { c.Type = 0x68; c.Max = 1; }
		else if ( t == typeof( double ) || t == typeof( float ) ) { c.Type = 0x6D; c.Max = t == typeof( double ) ? 8 : 4; }
		else if ( t == typeof( decimal ) ) { c.Type = 0x6A; c.Prec = (byte)Math.Min( d.NumericPrecision ?? 38, 38 ); c.Scale = (byte)Math.Min( d.NumericScale ?? 10, 28 ); }
		else if ( t == typeof( DateTime ) ) c.Type = 0x2A;
		else if ( t == typeof( byte[] ) ) { c.Type = 0xA5; c.Plp = !( size > 0 && size <= 8000 ); c.Max = size; }
		else { c.Type = 0xE7; c.Plp = !( size > 0 && size <= 4000 ); c.Max = size * 2; }
		return c;
	}

	// RPC: sp_executesql (procedure id 10) with its statement and typed parameters, or a procedure by name.
	void Rpc( TdsReader r ) {
		while ( r.More ) {
			int nameLen = r.U16(), procId = nameLen == 0xFFFF ? r.U16() : 0; string name = procId == 0 ? r.Str( nameLen ) : null;
			r.U16(); // option flags
			var ps = new List<NpgsqlParameter>();
			while ( r.More && r.B[r.P] != 0xFF && r.B[r.P] != 0x80 ) {
				// The byte after the name holds the parameter's status flags, which are ignored.
				// An output parameter is passed in, but its value is never sent back, unlike SQL
				// Server, which returns output parameter values after the call.
				string n = r.BStr().TrimStart( '@' ); r.U8();
				var v = r.Value( out var t );
				ps.Add( new NpgsqlParameter( n, t ) { Value = v ?? DBNull.Value } );
			}
			if ( r.More ) r.P++;
			bool ok = true; int status = 0;
			// SET options inside sp_executesql hold for that call only, as in SQL Server.
			if ( procId == 10 || "sp_executesql".Equals( name, StringComparison.OrdinalIgnoreCase ) ) {
				bool f = fmtOnly, b = browse;
				ok = Batch( (string)ps[0].Value, ps.Skip( 2 ).ToList(), 0xFF );
				fmtOnly = f; browse = b;
			}
			else if ( procId != 0 ) throw new Exception( "RPC procedure id " + procId + " is not supported by the SQL Server stand-in" );
			else {
				try { status = Procedure( name, ps ); }
				catch ( NpgsqlException e ) { Error( e, 0xFF, name ); ok = false; }
			}
			if ( ok ) w.ReturnStatus( status );
			w.Done( 0xFE, ok ? 1 : 3, 0xE0, 0 );
		}
	}

	// A stored procedure is the PostgreSQL function of that name, called with the parameters by name.
	// Its integer result, or the column ReturnValue of the rows it returns, is the return status.
	int Procedure( string name, List<NpgsqlParameter> ps ) {
		string fn = name.Split( '.' ).Last().Trim( '[', ']' );
		if ( !Regex.IsMatch( fn, @"^\w+$" ) || ps.Any( p => !Regex.IsMatch( p.ParameterName, @"^\w+$" ) ) ) throw new Exception( "bad procedure or parameter name: " + name );
		using var cmd = new NpgsqlCommand( "SELECT * FROM " + fn + "(" + string.Join( ", ", ps.Select( p => p.ParameterName + " => @" + p.ParameterName ) ) + ")", pg );
		cmd.Parameters.AddRange( ps.ToArray() );
		using var rd = Execute( cmd );
		if ( rd.FieldCount == 1 && rd.GetName( 0 ) == fn.ToLowerInvariant() && rd.GetFieldType( 0 ) == typeof( int ) )
			return rd.Read() && !rd.IsDBNull( 0 ) ? rd.GetInt32( 0 ) : 0;
		return Result( rd, 0xFF, "ReturnValue" );
	}

	// Transaction manager requests: begin (read committed; snapshot as repeatable read), commit, rollback.
	void Transaction( TdsReader r ) {
		int type = r.U16();
		if ( type == 5 ) Begin( r );
		else if ( type == 7 || type == 8 ) {
			// The transaction name is read and ignored, so a rollback always ends the whole
			// transaction, whereas SQL Server rolls back to a savepoint of that name.
			r.BStr(); int flags = r.More ? r.U8() : 0;
			Exec( type == 7 ? "COMMIT" : "ROLLBACK" );
			w.EnvChange( type == 7 ? 9 : 10, new byte[0], BitConverter.GetBytes( txId ) );
			if ( ( flags & 1 ) != 0 ) Begin( r );
		} else throw new Exception( "transaction request " + type + " is not supported by the SQL Server stand-in" );
		w.Done( 0xFD, 0, 0, 0 );
	}

	void Begin( TdsReader r ) {
		int iso = r.U8(); r.BStr();
		Exec( "BEGIN ISOLATION LEVEL " + ( iso == 1 ? "READ UNCOMMITTED" : iso == 3 || iso == 5 ? "REPEATABLE READ" : iso == 4 ? "SERIALIZABLE" : "READ COMMITTED" ) );
		w.EnvChange( 8, BitConverter.GetBytes( ++txId ), new byte[0] );
	}
}
