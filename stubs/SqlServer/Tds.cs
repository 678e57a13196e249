// Stand-in for SQL Server: the TDS 7.4 wire format (request reading, response tokens, typed values)
// that Mono's System.Data.SqlClient uses. The statements themselves run in PostgreSQL (Session.cs).
using System;
using System.IO;
using System.Numerics;
using System.Text;
using NpgsqlTypes;

// Reads a request payload: RPC parameters and LOGIN7 fields.
sealed class TdsReader {
	public readonly byte[] B; public int P;
	public TdsReader( byte[] b ) { B = b; }
	public bool More => P < B.Length;
	public int U8() => B[P++];
	public int U16() { P += 2; return BitConverter.ToUInt16( B, P - 2 ); }
	public uint U32() { P += 4; return BitConverter.ToUInt32( B, P - 4 ); }
	public ulong U64() { P += 8; return BitConverter.ToUInt64( B, P - 8 ); }
	public byte[] Bytes( int n ) { var r = new byte[n]; Array.Copy( B, P, r, 0, n ); P += n; return r; }
	public string Str( int chars ) => Encoding.Unicode.GetString( Bytes( chars * 2 ) );
	public string BStr() => Str( U8() );
	public void SkipAllHeaders() { int n = (int)U32(); P += n - 4; }

	byte[] Plp() {
		if ( U64() == ulong.MaxValue ) return null;
		var ms = new MemoryStream();
		for ( uint n; ( n = U32() ) != 0; ) ms.Write( Bytes( (int)n ) );
		return ms.ToArray();
	}

	// TYPE_INFO and value of one RPC parameter, as a .NET value (null for NULL) and its PostgreSQL type.
	public object Value( out NpgsqlDbType t ) {
		int ty = U8(), len;
		switch ( ty ) {
			case 0x26: { // INTN
				int m = U8(); t = m == 8 ? NpgsqlDbType.Bigint : m == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint;
				if ( ( len = U8() ) == 0 ) return null;
				long x = len == 1 ? U8() : len == 2 ? (short)U16() : len == 4 ? (int)U32() : (long)U64();
				return m == 8 ? x : m == 4 ? (object)(int)x : (short)x;
			}
			case 0x68: U8(); t = NpgsqlDbType.Boolean; return U8() == 0 ? null : U8() != 0; // BITN
			case 0x6D: { // FLTN
				U8(); len = U8(); t = len == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double;
				return len == 0 ? null : len == 4 ? BitConverter.ToSingle( Bytes( 4 ) ) : (object)BitConverter.ToDouble( Bytes( 8 ) );
			}
			case 0x6A: case 0x6C: { // DECIMALN, NUMERICN
				U8(); U8(); int sc = U8(); t = NpgsqlDbType.Numeric;
				if ( ( len = U8() ) == 0 ) return null;
				bool neg = U8() == 0; var b = Bytes( len - 1 );
				int I( int o ) => o + 4 <= b.Length ? BitConverter.ToInt32( b, o ) : 0;
				return new decimal( I( 0 ), I( 4 ), I( 8 ), neg, (byte)sc );
			}
			case 0x6F: { // DATETIMN
				U8(); t = NpgsqlDbType.Timestamp; var d0 = new DateTime( 1900, 1, 1 );
				if ( ( len = U8() ) == 0 ) return null;
				if ( len == 4 ) return d0.AddDays( U16() ).AddMinutes( U16() );
				int days = (int)U32(); uint tk = U32();
				return d0.AddDays( days ).AddMilliseconds( Math.Round( tk * 10 / 3.0 ) );
			}
			case 0x2A: { // DATETIME2N
				int sc = U8(); t = NpgsqlDbType.Timestamp;
				if ( ( len = U8() ) == 0 ) return null;
				var b = Bytes( len ); long tm = 0;
				for ( int i = len - 4; i >= 0; i-- ) tm = tm * 256 + b[i];
				for ( int i = sc; i < 7; i++ ) tm *= 10;
				int days = b[len - 3] | b[len - 2] << 8 | b[len - 1] << 16;
				return DateTime.MinValue.AddDays( days ).AddTicks( tm );
			}
			case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: { // N/VARCHAR, N/CHAR, VARBINARY, BINARY
				int m = U16(); bool bin = ty == 0xA5 || ty == 0xAD;
				if ( !bin ) P += 5; // collation
				t = bin ? NpgsqlDbType.Bytea : NpgsqlDbType.Unknown; // text of no type: converted where it is used, as SQL Server does
				byte[] d;
				if ( m == 0xFFFF ) d = Plp(); else { len = U16(); d = len == 0xFFFF ? null : Bytes( len ); }
				if ( d == null || bin ) return d;
				return ty == 0xE7 || ty == 0xEF ? Encoding.Unicode.GetString( d ) : Encoding.Latin1.GetString( d );
			}
			// Parameters of other types that SQL Server accepts, such as uniqueidentifier, date,
			// time or datetimeoffset, end the request with this error.
			default: throw new Exception( "parameter type 0x" + ty.ToString( "X2" ) + " is not supported by the SQL Server stand-in" );
		}
	}
}

// One result column as sent in COLMETADATA (and COLINFO for key information).
sealed class Col {
	public string Name, Base, Table;
	public int Type, Max, Flags; public byte Prec, Scale; public bool Plp, Key;
}

// Builds a response: tokens go into a buffer that Session sends as packets.
sealed class TdsWriter {
	/// <summary>
	/// The login and every string column report this one collation, whereas SQL Server sends the
	/// collation of the database or of each column.
	/// </summary>
	public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1, code page 1252
	public readonly MemoryStream M = new MemoryStream();
	int lastDone = -1;
	public void U8( int v ) => M.WriteByte( (byte)v );
	public void U16( int v ) { U8( v ); U8( v >> 8 ); }
	public void U32( long v ) { U16( (int)v ); U16( (int)( v >> 16 ) ); }
	public void U64( ulong v ) { U32( (long)( v & 0xFFFFFFFF ) ); U32( (long)( v >> 32 ) ); }
	public void Raw( byte[] b ) => M.Write( b );
	public void BStr( string s ) { U8( s.Length ); Raw( Encoding.Unicode.GetBytes( s ) ); }
	public void UsStr( string s ) { U16( s.Length ); Raw( Encoding.Unicode.GetBytes( s ) ); }
	int Begin( int token ) { U8( token ); U16( 0 ); return (int)M.Position; }
	void End( int at ) { int n = (int)M.Position - at; var b = M.GetBuffer(); b[at - 2] = (byte)n; b[at - 1] = (byte)( n >> 8 ); }

	// DONE (0xFD), DONEPROC (0xFE), DONEINPROC (0xFF); status 0x01 more, 0x02 error, 0x10 count.
	public void Done( int token, int status, int cmd, long count ) {
		U8( token ); lastDone = (int)M.Position; U16( status ); U16( cmd ); U64( (ulong)Math.Max( count, 0 ) );
	}
	// The last DONE of a response must not say that more follows.
	public void Final() {
		if ( lastDone < 0 ) Done( 0xFD, 0, 0, 0 ); else M.GetBuffer()[lastDone] &= 0xFE;
	}
	public void EnvChange( int type, string nv, string ov ) { int s = Begin( 0xE3 ); U8( type ); BStr( nv ); BStr( ov ); End( s ); }
	public void EnvChange( int type, byte[] nv, byte[] ov ) { int s = Begin( 0xE3 ); U8( type ); U8( nv.Length ); Raw( nv ); U8( ov.Length ); Raw( ov ); End( s ); }
	public void Error( int number, int cls, string msg ) {
		int s = Begin( 0xAA ); U32( number ); U8( 1 ); U8( cls );
		// The server name is fixed and the line number is always 1, while SQL Server reports its
		// own server name and the procedure and line where the error arose.
		UsStr( msg.Length > 4000 ? msg.Substring( 0, 4000 ) : msg ); BStr( "WELDARIA-STANDIN" ); BStr( "" ); U32( 1 ); End( s );
	}
	public void LoginAck() {
		// The product name and version here are the same on every login, rather than those of a
		// running server.
		int s = Begin( 0xAD ); U8( 1 ); Raw( new byte[] { 0x74, 0, 0, 4 } ); BStr( "Microsoft SQL Server" ); Raw( new byte[] { 12, 0, 0, 0 } ); End( s );
	}
	public void ReturnStatus( int v ) { U8( 0x79 ); U32( v ); }

	public void ColMetadata( System.Collections.Generic.List<Col> cols ) {
		U8( 0x81 ); U16( cols.Count );
		foreach ( var c in cols ) {
			U32( 0 ); U16( c.Flags ); U8( c.Type );
			switch ( c.Type ) {
				case 0x6A: U8( 17 ); U8( c.Prec ); U8( c.Scale ); break;
				case 0x2A: U8( 7 ); break;
				case 0xE7: U16( c.Plp ? 0xFFFF : c.Max ); Raw( Collation ); break;
				case 0xA5: U16( c.Plp ? 0xFFFF : c.Max ); break;
				default: U8( c.Max ); break;
			}
			BStr( c.Name );
		}
	}

	// TABNAME and COLINFO: the base table and key columns of each result column (browse mode).
	public void KeyInfo( System.Collections.Generic.List<Col> cols ) {
		var tables = new System.Collections.Generic.List<string>();
		foreach ( var c in cols ) if ( c.Table != null && !tables.Contains( c.Table ) ) tables.Add( c.Table );
		if ( tables.Count == 0 ) return;
		int s = Begin( 0xA4 );
		foreach ( var t in tables ) { U8( 1 ); UsStr( t ); }
		End( s );
		s = Begin( 0xA5 );
		for ( int i = 0; i < cols.Count; i++ ) {
			var c = cols[i]; int tn = tables.IndexOf( c.Table ) + 1; bool diff = tn > 0 && c.Base != null && c.Base != c.Name;
			U8( i + 1 ); U8( tn ); U8( ( tn == 0 ? 0x04 : 0 ) | ( c.Key ? 0x08 : 0 ) | ( diff ? 0x20 : 0 ) );
			if ( diff ) BStr( c.Base );
		}
		End( s );
	}

	public void Row( System.Collections.Generic.List<Col> cols, object[] vals ) {
		U8( 0xD1 );
		for ( int i = 0; i < cols.Count; i++ ) Value( cols[i], vals[i] );
	}

	void Data( Col c, byte[] b ) {
		if ( !c.Plp ) { U16( b.Length ); Raw( b ); return; }
		U64( (ulong)b.Length );
		if ( b.Length > 0 ) { U32( b.Length ); Raw( b ); }
		U32( 0 );
	}

	// The client reads int, bit and float columns that are not nullable as fixed-length types: no length byte.
	void Len( Col c, int n ) { if ( ( c.Flags & 1 ) != 0 ) U8( n ); }

	void Value( Col c, object v ) {
		if ( v == null || v is DBNull ) {
			if ( c.Plp ) U64( ulong.MaxValue ); else if ( c.Type == 0xE7 || c.Type == 0xA5 ) U16( 0xFFFF ); else U8( 0 );
			return;
		}
		switch ( c.Type ) {
			case 0x26: { long x = Convert.ToInt64( v ); Len( c, c.Max ); for ( int i = 0; i < c.Max; i++ ) U8( (int)( x >> 8 * i ) ); break; }
			case 0x68: Len( c, 1 ); U8( (bool)v ? 1 : 0 ); break;
			case 0x6D: Len( c, c.Max ); Raw( c.Max == 4 ? BitConverter.GetBytes( (float)v ) : BitConverter.GetBytes( Convert.ToDouble( v ) ) ); break;
			case 0x6A: {
				decimal d = Math.Round( (decimal)v, c.Scale ); int[] bits = decimal.GetBits( d );
				var mant = ( new BigInteger( (uint)bits[2] ) << 64 ) + ( new BigInteger( (uint)bits[1] ) << 32 ) + (uint)bits[0];
				mant *= BigInteger.Pow( 10, c.Scale - ( ( bits[3] >> 16 ) & 0xFF ) );
				var mb = new byte[16]; mant.ToByteArray( true, false ).CopyTo( mb, 0 );
				U8( 17 ); U8( d < 0 ? 0 : 1 ); Raw( mb ); break;
			}
			case 0x2A: {
				var dt = (DateTime)v; if ( dt.Kind == DateTimeKind.Utc ) dt = dt.ToLocalTime();
				long tk = dt.TimeOfDay.Ticks; int days = (int)( dt.Date.Ticks / TimeSpan.TicksPerDay );
				U8( 8 ); for ( int i = 0; i < 5; i++ ) U8( (int)( tk >> 8 * i ) );
				U8( days ); U8( days >> 8 ); U8( days >> 16 ); break;
			}
			case 0xA5: Data( c, (byte[])v ); break;
			default: Data( c, Encoding.Unicode.GetBytes( Convert.ToString( v, System.Globalization.CultureInfo.InvariantCulture ) ) ); break;
		}
	}
}
