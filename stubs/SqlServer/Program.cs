// Stand-in for SQL Server, which can't be had here: a small TDS server on 127.0.0.1 that runs the SQL it
// receives on SQLite (Microsoft.Data.Sqlite), creating the database from db/schema.sql when the file is new.
// It rewrites only what the module's SQL needs that SQLite lacks: "insert X(" and "delete X".
// Usage: SqlServer <port> <database file> <schema.sql>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

string connStr = "Data Source=" + args[1];
if (!File.Exists(args[1]))
{
    using var db = new SqliteConnection(connStr);
    db.Open();
    foreach (string batch in Regex.Split(File.ReadAllText(args[2]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        if (batch.Trim().Length > 0)
            new SqliteCommand(batch, db).ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    _ = Task.Run(() => Serve(client));
}

void Serve(TcpClient client)
{
    using var stream = client.GetStream();
    using var db = new SqliteConnection(connStr);
    db.Open();
    try
    {
        while (true)
        {
            var (type, msg) = ReadMessage(stream);
            var o = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            if (type == 0x12) // PRELOGIN: version, no encryption, no instance, no MARS
                o.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2, 0, 0 });
            else if (type == 0x10) // LOGIN7: database, collation and packet size, then LOGINACK
            {
                // The login message is not read, so any user and password are accepted and the
                // database is always reported as LT. SQL Server checks the credentials and refuses
                // a failed login.
                Token(o, 0xE3, w => { w.Write((byte)1); BVarChar(w, "LT"); BVarChar(w, ""); });
                Token(o, 0xE3, w => w.Write(new byte[] { 7, 5, 9, 4, 0xD0, 0, 0x34, 0 }));
                Token(o, 0xE3, w => { w.Write((byte)4); BVarChar(w, "4096"); BVarChar(w, "4096"); });
                Token(o, 0xAD, w => { w.Write(new byte[] { 1, 0x74, 0, 0, 4 }); BVarChar(w, "SqlServer stand-in"); w.Write(new byte[] { 16, 0, 0, 0 }); });
                Done(o, 0xFD, 0, 0, 0);
            }
            else if (type == 0x01) // SQL batch
                Execute(db, o, Encoding.Unicode.GetString(msg, BitConverter.ToInt32(msg, 0), msg.Length - BitConverter.ToInt32(msg, 0)), new Dictionary<string, object>(), 0xFD);
            else if (type == 0x03) // RPC: sp_executesql with statement, declarations, then the values
            {
                var r = new BinaryReader(new MemoryStream(msg), Encoding.Unicode);
                r.ReadBytes(r.ReadInt32() - 4);
                int nameLength = r.ReadUInt16();
                r.ReadBytes(nameLength == 0xFFFF ? 2 : nameLength * 2);
                r.ReadUInt16();
                var values = new Dictionary<string, object>();
                while (r.BaseStream.Position < msg.Length)
                {
                    string name = new string(r.ReadChars(r.ReadByte()));
                    r.ReadByte();
                    values[values.Count < 2 ? values.Count.ToString() : name] = ReadValue(r);
                }
                Execute(db, o, (string)values["0"], values, 0xFF);
                o.Write((byte)0x79);
                o.Write(0);
                Done(o, 0xFE, 0, 0, 0);
            }
            Send(stream, ((MemoryStream)o.BaseStream).ToArray());
        }
    }
    catch (EndOfStreamException) { }
    catch (IOException) { }
}

void Execute(SqliteConnection db, BinaryWriter o, string sql, Dictionary<string, object> values, byte done)
{
    sql = Regex.Replace(sql, @"^(\s*insert)\s+(?!into\b)", "$1 into ", RegexOptions.IgnoreCase);
    sql = Regex.Replace(sql, @"^(\s*delete)\s+(?!from\b)", "$1 from ", RegexOptions.IgnoreCase);
    try
    {
        var cmd = new SqliteCommand(sql, db);
        foreach (var value in values.Where(v => v.Key.StartsWith('@')))
            cmd.Parameters.AddWithValue(value.Key, value.Value ?? DBNull.Value);
        using var reader = cmd.ExecuteReader();
        if (reader.FieldCount == 0)
        {
            Done(o, done, 0x10, 0, Math.Max(0, reader.RecordsAffected));
            return;
        }
        // every column goes out as NVARCHAR(4000); the client converts from text
        o.Write((byte)0x81);
        o.Write((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            o.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0x40, 0x1F, 9, 4, 0xD0, 0, 0x34 });
            BVarChar(o, reader.GetName(i));
        }
        long rows = 0;
        for (; reader.Read(); rows++)
        {
            o.Write((byte)0xD1);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                byte[] text = reader.IsDBNull(i) ? null : Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                o.Write((ushort)(text == null ? 0xFFFF : text.Length));
                o.Write(text ?? []);
            }
        }
        Done(o, done, 0x10, 0xC1, rows);
    }
    catch (Exception ex)
    {
        // Every failure goes out as error 50000 at severity 16 with SQLite's message, whereas SQL
        // Server gives each error its own number and severity.
        Token(o, 0xAA, w => { w.Write(50000); w.Write((byte)1); w.Write((byte)16); w.Write((ushort)ex.Message.Length); w.Write(ex.Message.ToCharArray()); BVarChar(w, ""); BVarChar(w, ""); w.Write(1); });
        Done(o, 0xFD, 0x02, 0, 0);
    }
}

static object ReadValue(BinaryReader r)
{
    byte type = r.ReadByte();
    if (type == 0x26) // INTN
    {
        r.ReadByte();
        byte length = r.ReadByte();
        return length switch { 0 => null, 1 => r.ReadByte(), 2 => r.ReadInt16(), 4 => r.ReadInt32(), _ => r.ReadInt64() };
    }
    // Only integer and NVARCHAR parameters are read; other types, which SQL Server accepts, throw
    // NotSupportedException here.
    if (type != 0xE7 && type != 0xEF)
        throw new NotSupportedException("parameter type " + type);
    int max = r.ReadUInt16();
    r.ReadBytes(5);
    if (max != 0xFFFF) // NVARCHAR
    {
        int length = r.ReadUInt16();
        return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
    }
    if (r.ReadUInt64() == ulong.MaxValue) // PLP: chunks until a length of 0
        return null;
    var bytes = new MemoryStream();
    for (int chunk; (chunk = r.ReadInt32()) != 0; )
        bytes.Write(r.ReadBytes(chunk));
    return Encoding.Unicode.GetString(bytes.ToArray());
}

static (byte, byte[]) ReadMessage(Stream s)
{
    var msg = new MemoryStream();
    var header = new byte[8];
    while (true)
    {
        s.ReadExactly(header);
        var body = new byte[(header[2] << 8 | header[3]) - 8];
        s.ReadExactly(body);
        msg.Write(body);
        if ((header[1] & 1) != 0)
            return (header[0], msg.ToArray());
    }
}

static void Send(Stream s, byte[] data)
{
    for (int off = 0, id = 1; ; off += 4088, id++)
    {
        int n = Math.Min(4088, data.Length - off);
        bool last = off + n >= data.Length;
        s.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, (byte)id, 0 });
        s.Write(data, off, n);
        if (last)
            return;
    }
}

static void Token(BinaryWriter o, byte token, Action<BinaryWriter> body)
{
    var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
    body(w);
    byte[] bytes = ((MemoryStream)w.BaseStream).ToArray();
    o.Write(token);
    o.Write((ushort)bytes.Length);
    o.Write(bytes);
}

static void BVarChar(BinaryWriter w, string s)
{
    w.Write((byte)s.Length);
    w.Write(s.ToCharArray());
}

static void Done(BinaryWriter o, byte token, ushort status, ushort command, long rows)
{
    o.Write(token);
    o.Write(status);
    o.Write(command);
    o.Write(rows);
}
