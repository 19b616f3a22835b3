// Stand-in for SQL Server, for development and tests on machines without it.
// It listens on 127.0.0.1 and speaks the part of TDS 7.4 that System.Data.SqlClient uses for
// stored-procedure calls (PRELOGIN without encryption, LOGIN7, RPC), and hands each RPC on to
// the PostgreSQL function of the same name (lower-cased), its input parameters passed by name as
// Npgsql parameters. Rows come back as a result set, output parameters as RETURNVALUE tokens
// taken from the returned row's column of the same name, PostgreSQL errors as ERROR tokens.
// SQL batches are answered with a plain DONE and run nothing.
// Usage: SqlServerStandIn PORT [POSTGRES_CONNECTION_STRING]  (or env PA_PG_CONNECTION)
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
string pg = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("PA_PG_CONNECTION")
    ?? throw new ArgumentException("PostgreSQL connection string missing (argument 2 or PA_PG_CONNECTION)");
var db = NpgsqlDataSource.Create(pg);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new Tds(client, db).Serve());
}

class Tds(TcpClient client, NpgsqlDataSource db)
{
    const int PacketSize = 4096;
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // Latin1_General_CI_AS, code page 1252
    static readonly Encoding Uni = Encoding.Unicode, Cp1252 = Encoding.GetEncoding(1252);
    static readonly DateTime Epoch = new(1900, 1, 1);
    readonly NetworkStream net = client.GetStream();
    readonly MemoryStream outBuf = new();
    byte[] msg; int pos;

    public async Task Serve()
    {
        try
        {
            using (client)
                while (await ReadMessage() is byte type)
                {
                    outBuf.SetLength(0);
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(); break;
                        case 0x03: await Rpc(); break;
                        case 0x01: Done(0xFD, 0, 0, 0); break;       // SQL batch: nothing to run
                        case 0x06: Done(0xFD, 0x20, 0, 0); break;    // attention: acknowledge
                        default: return;
                    }
                    await Send();
                }
        }
        catch (Exception e) when (e is IOException or SocketException or EndOfStreamException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
    }

    // ---- packets ----
    async Task<byte?> ReadMessage()
    {
        var body = new MemoryStream(); var head = new byte[8]; byte type = 0;
        while (true)
        {
            if (!await ReadFull(head)) return null;
            type = head[0];
            var data = new byte[BinaryPrimitives.ReadUInt16BigEndian(head.AsSpan(2)) - 8];
            if (!await ReadFull(data)) return null;
            body.Write(data);
            if ((head[1] & 0x01) != 0) break; // end of message
        }
        msg = body.ToArray(); pos = 0;
        return type;
    }

    async Task<bool> ReadFull(byte[] b)
    {
        for (int n = 0; n < b.Length;)
        {
            int r = await net.ReadAsync(b.AsMemory(n));
            if (r == 0) return false;
            n += r;
        }
        return true;
    }

    async Task Send()
    {
        var all = outBuf.ToArray(); byte id = 1; int off = 0;
        do
        {
            int len = Math.Min(PacketSize - 8, all.Length - off);
            var p = new byte[len + 8];
            p[0] = 0x04; p[1] = (byte)(off + len == all.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(len + 8));
            p[6] = id++;
            Array.Copy(all, off, p, 8, len);
            await net.WriteAsync(p);
            off += len;
        } while (off < all.Length);
    }

    // ---- reading the request ----
    byte U8() => msg[pos++];
    ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(msg.AsSpan(pos)); pos += 2; return v; }
    uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(pos)); pos += 4; return v; }
    ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(msg.AsSpan(pos)); pos += 8; return v; }
    string Str(Encoding enc, int bytes) { var s = enc.GetString(msg, pos, bytes); pos += bytes; return s; }

    // ---- writing the reply ----
    void W(params byte[] b) => outBuf.Write(b);
    void W16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); outBuf.Write(b); }
    void W32(uint v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, v); outBuf.Write(b); }
    void W64(ulong v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(b, v); outBuf.Write(b); }
    void BVarChar(string s) { W((byte)s.Length); W(Uni.GetBytes(s)); }
    void UsVarChar(string s) { W16(s.Length); W(Uni.GetBytes(s)); }
    void Done(byte token, int status, int curCmd, long rows) { W(token); W16(status); W16(curCmd); W64((ulong)rows); }

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        W(0xE3); W16(1 + newValue.Length + oldValue.Length); W(type); W(newValue); W(oldValue);
    }
    static byte[] BStr(string s) => [(byte)s.Length, .. Uni.GetBytes(s)];

    void PreLogin()
    {
        // options: VERSION, ENCRYPTION = not supported, INSTOPT, THREADID, MARS = off
        (byte token, byte[] data)[] opts = [(0, [16, 0, 0x03, 0xE8, 0, 0]), (1, [2]), (2, [0]), (3, [0, 0, 0, 0]), (4, [0])];
        int off = opts.Length * 5 + 1;
        foreach (var (token, data) in opts) { W(token); W((byte)(off >> 8), (byte)off, 0, (byte)data.Length); off += data.Length; }
        W(0xFF);
        foreach (var (_, data) in opts) W(data);
    }

    /// <summary>
    /// Never reads the LOGIN7 message, so any user name and password are accepted and the database
    /// is always reported as PhotoAlbum; SQL Server checks the login and answers a bad one with a
    /// login error.
    /// </summary>
    void Login()
    {
        EnvChange(1, BStr("PhotoAlbum"), BStr("master"));
        EnvChange(7, [5, .. Collation], [0]);
        // The packet size is fixed at 4096 whatever the client asks for in LOGIN7, whereas SQL
        // Server confirms the size the client requested.
        EnvChange(4, BStr(PacketSize.ToString()), BStr(PacketSize.ToString()));
        var prog = "Microsoft SQL Server";
        W(0xAD); W16(1 + 4 + 1 + prog.Length * 2 + 4);
        W(1, 0x74, 0x00, 0x00, 0x04); BVarChar(prog); W(16, 0, 0x03, 0xE8);
        Done(0xFD, 0, 0, 0);
    }

    // ---- RPC ----
    enum Kind { Int, Bit, DateTime, NVarChar, Text }
    record Param(string Name, bool Output, Kind Kind, int Len, object Value);

    async Task Rpc()
    {
        pos = (int)BinaryPrimitives.ReadUInt32LittleEndian(msg); // skip ALL_HEADERS
        int nameLen = U16();
        // A call by procedure id runs nothing and ends with a bare DONE, while SQL Server runs the
        // system procedure that the id names.
        if (nameLen == 0xFFFF) { U16(); Done(0xFE, 0, 0, 0); return; } // procedure by id: not used here
        string proc = Str(Uni, nameLen * 2);
        U16(); // option flags
        var ps = new List<Param>();
        try
        {
            while (pos < msg.Length) ps.Add(ReadParam());
            await using var conn = await db.OpenConnectionAsync();
            await using var cmd = conn.CreateCommand();
            var inputs = ps.Where(p => !p.Output).ToList();
            foreach (var p in ps)
                if (!Regex.IsMatch(p.Name, "^@[A-Za-z_][A-Za-z0-9_]*$")) throw new ArgumentException($"bad parameter name {p.Name}");
            cmd.CommandText = $"SELECT * FROM \"{proc.ToLowerInvariant().Replace("\"", "\"\"")}\"("
                + string.Join(", ", inputs.Select(p => $"\"{PgName(p)}\" => @{PgName(p)}")) + ")";
            foreach (var p in inputs)
                cmd.Parameters.Add(new NpgsqlParameter(PgName(p), p.Kind switch
                {
                    Kind.Int => p.Len == 8 ? NpgsqlDbType.Bigint : p.Len == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint,
                    Kind.DateTime => NpgsqlDbType.Timestamp,
                    _ => NpgsqlDbType.Text,
                }) { Value = p.Value ?? DBNull.Value });

            var outputs = new Dictionary<Param, object>();
            await using (var rd = await cmd.ExecuteReaderAsync())
            {
                bool isVoid = rd.FieldCount == 1 && rd.GetDataTypeName(0) == "void";
                if (!isVoid && rd.FieldCount > 0)
                {
                    var cols = Enumerable.Range(0, rd.FieldCount).Select(i => ColumnKind(rd.GetDataTypeName(i))).ToArray();
                    W(0x81); W16(cols.Length);
                    for (int i = 0; i < cols.Length; i++) { W32(0); W16(0x0001); TypeInfo(cols[i].kind, cols[i].len); BVarChar(rd.GetName(i)); }
                    long rows = 0;
                    while (await rd.ReadAsync())
                    {
                        rows++;
                        W(0xD1);
                        for (int i = 0; i < cols.Length; i++) Value(cols[i].kind, cols[i].len, rd.IsDBNull(i) ? null : rd.GetValue(i));
                        if (rows == 1)
                            foreach (var p in ps.Where(p => p.Output))
                                for (int i = 0; i < rd.FieldCount; i++)
                                    if (string.Equals(rd.GetName(i), p.Name[1..], StringComparison.OrdinalIgnoreCase))
                                        outputs[p] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                    }
                    Done(0xFF, 0x0011, 0xC1, rows); // DONEINPROC: more | count
                }
            }
            for (int i = 0; i < ps.Count; i++)
            {
                if (!ps[i].Output) continue;
                var p = ps[i];
                var kind = p.Kind == Kind.Text ? Kind.NVarChar : p.Kind;
                int len = p.Kind == Kind.Text ? 0xFFFF : p.Len;
                W(0xAC); W16(i); BVarChar(p.Name); W(0x01); W32(0); W16(0x0001);
                TypeInfo(kind, len); Value(kind, len, outputs.GetValueOrDefault(p));
            }
            // Always reports return status 0; SQL Server sends the value the procedure returned.
            W(0x79); W32(0); // RETURNSTATUS 0
            Done(0xFE, 0, 0, 0);
        }
        catch (Exception e)
        {
            outBuf.SetLength(0);
            string text = e is PostgresException pe ? pe.MessageText : e.Message;
            if (text.Length > 4000) text = text[..4000];
            int len = 4 + 1 + 1 + 2 + text.Length * 2 + 1 + 1 + proc.Length * 2 + 4;
            W(0xAA); W16(len); W32(50000); W(1, 16); UsVarChar(text); BVarChar(""); BVarChar(proc); W32(1);
            Done(0xFE, 0x0002, 0, 0); // DONEPROC with the error bit
        }
    }

    static string PgName(Param p) => p.Name[1..].ToLowerInvariant();

    Param ReadParam()
    {
        string name = Str(Uni, U8() * 2);
        bool output = (U8() & 0x01) != 0;
        byte type = U8();
        switch (type)
        {
            case 0x26: // INTN
            {
                int max = U8(), len = U8();
                object v = len switch
                {
                    0 => null, 1 => (short)msg[pos], 2 => BinaryPrimitives.ReadInt16LittleEndian(msg.AsSpan(pos)),
                    4 => BinaryPrimitives.ReadInt32LittleEndian(msg.AsSpan(pos)), _ => (object)BinaryPrimitives.ReadInt64LittleEndian(msg.AsSpan(pos)),
                };
                pos += len;
                return new Param(name, output, Kind.Int, max, v);
            }
            case 0x6F: // DATETIMN: days since 1900-01-01, 1/300 s ticks
            {
                U8();
                if (U8() == 0) return new Param(name, output, Kind.DateTime, 8, null);
                int days = (int)U32(); uint ticks = U32();
                return new Param(name, output, Kind.DateTime, 8, Epoch.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)));
            }
            case 0xE7: // NVARCHAR, sized or PLP
            {
                int max = U16(); pos += 5;
                if (max != 0xFFFF)
                {
                    int len = U16();
                    return new Param(name, output, Kind.NVarChar, max, len == 0xFFFF ? null : Str(Uni, len));
                }
                if (U64() == ulong.MaxValue) return new Param(name, output, Kind.NVarChar, max, null);
                var bytes = new MemoryStream();
                for (uint chunk; (chunk = U32()) != 0; pos += (int)chunk) bytes.Write(msg, pos, (int)chunk);
                return new Param(name, output, Kind.NVarChar, max, Uni.GetString(bytes.ToArray()));
            }
            case 0x23: // TEXT, single-byte characters
            {
                U32(); pos += 5;
                uint len = U32();
                return new Param(name, output, Kind.Text, 0, len == uint.MaxValue ? null : Str(Cp1252, (int)len));
            }
            default: throw new NotSupportedException($"parameter {name}: TDS type 0x{type:X2}");
        }
    }

    static (Kind kind, int len) ColumnKind(string pgType) => pgType switch
    {
        "bigint" => (Kind.Int, 8), "integer" => (Kind.Int, 4), "smallint" => (Kind.Int, 2),
        "boolean" => (Kind.Bit, 1),
        "timestamp without time zone" or "timestamp with time zone" or "date" => (Kind.DateTime, 8),
        _ => (Kind.NVarChar, 0xFFFF),
    };

    void TypeInfo(Kind kind, int len)
    {
        switch (kind)
        {
            case Kind.Bit: W(0x68, 1); break;
            case Kind.Int: W(0x26, (byte)len); break;
            case Kind.DateTime: W(0x6F, 8); break;
            default: W(0xE7); W16(len); W(Collation); break;
        }
    }

    void Value(Kind kind, int len, object v)
    {
        switch (kind)
        {
            case Kind.Int or Kind.Bit or Kind.DateTime when v == null: W(0); break;
            case Kind.Bit: W(1, Convert.ToBoolean(v) ? (byte)1 : (byte)0); break;
            case Kind.Int:
                W((byte)len);
                long n = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                for (int i = 0; i < len; i++) W((byte)(n >> (8 * i)));
                break;
            case Kind.DateTime:
            {
                var d = v is DateOnly o ? o.ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
                long ticks = (long)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                int days = (d.Date - Epoch).Days;
                if (ticks >= 300L * 86400) { ticks = 0; days++; }
                W(8); W32((uint)days); W32((uint)ticks);
                break;
            }
            default:
            {
                string s = v == null ? null : v is DateTime dt ? dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                    : Convert.ToString(v, CultureInfo.InvariantCulture);
                if (len != 0xFFFF) { if (s == null) W16(0xFFFF); else { W16(s.Length * 2); W(Uni.GetBytes(s)); } break; }
                if (s == null) { W64(ulong.MaxValue); break; }
                W64((ulong)s.Length * 2);
                if (s.Length > 0) { W32((uint)s.Length * 2); W(Uni.GetBytes(s)); }
                W32(0);
                break;
            }
        }
    }
}
