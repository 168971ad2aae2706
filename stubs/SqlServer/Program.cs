// A stand-in for Microsoft SQL Server, so that GearsProduction runs on this machine: no SQL Server
// is to be had here. It listens on 127.0.0.1 and speaks just enough TDS 7.4 for
// System.Data.SqlClient: PRELOGIN (no TLS), LOGIN7 (any user and password) and SQL batches. The SQL
// goes to one in-memory SQLite database for the server's life. Stored procedures are its own small
// part: `CREATE PROCEDURE name AS body` keeps the body, `EXECUTE name 'a',-1` runs it with the
// arguments bound as @p1, @p2, ... Every procedure, table and row comes from what a run loads.
//
// Start: dotnet run --project stubs/SqlServer -- PORT [SCRIPT.sql]
// The script runs at start as batches separated by lines GO.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Program
    {
        public static void Main(string[] args)
        {
            StandInServer server = new StandInServer(int.Parse(args[0]));
            if (args.Length > 1)
            {
                server.RunScript(File.ReadAllText(args[1]));
            }
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class StandInServer
    {
        private static readonly Regex BatchSeparator = new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        private static readonly Regex CreateProcedure = new Regex(@"^\s*CREATE\s+PROC(?:EDURE)?\s+([\w.]+)\s+AS\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex ExecuteProcedure = new Regex(@"^\s*EXEC(?:UTE)?\s+([\w.]+)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Argument = new Regex(@"\G\s*('(?:[^']|'')*'|[-+]?\d+(?:\.\d+)?)\s*(?:,(?=.)|$)", RegexOptions.Singleline);

        private readonly object gate = new object();
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private readonly Dictionary<string, string> procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly TcpListener listener;

        /// <summary>
        /// Opens the database and starts listening on 127.0.0.1 at the port (0: any free one).
        /// </summary>
        public StandInServer(int port)
        {
            db.Open();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Runs a script of batches separated by lines GO; an error stops it with an exception.
        /// </summary>
        public void RunScript(string script)
        {
            foreach (string batch in BatchSeparator.Split(script))
            {
                if (batch.Trim().Length > 0)
                {
                    Execute(batch);
                }
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    while (true)
                    {
                        byte type;
                        byte[] message = ReadMessage(stream, out type);
                        if (type == 0x12)
                        {
                            // VERSION, ENCRYPTION (2: not supported, so no TLS), INSTOPT, THREADID, MARS.
                            Send(stream, new byte[] { 0x00, 0x00, 0x1A, 0x00, 0x06, 0x01, 0x00, 0x20, 0x00, 0x01,
                                0x02, 0x00, 0x21, 0x00, 0x01, 0x03, 0x00, 0x22, 0x00, 0x04, 0x04, 0x00, 0x26, 0x00, 0x01, 0xFF,
                                0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                        }
                        else if (type == 0x10)
                        {
                            Send(stream, LoginReply());
                        }
                        else if (type == 0x01)
                        {
                            int headers = BitConverter.ToInt32(message, 0);
                            Send(stream, BatchReply(Encoding.Unicode.GetString(message, headers, message.Length - headers)));
                        }
                        else
                        {
                            // Any other packet type, such as an RPC request or an attention,
                            // closes the connection here, where SQL Server would answer it.
                            return;
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            while (true)
            {
                stream.ReadExactly(header);
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        private static void Send(Stream stream, byte[] payload)
        {
            const int room = 4096 - 8;
            byte packetId = 1;
            int at = 0;
            do
            {
                int length = Math.Min(room, payload.Length - at);
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(at + length == payload.Length ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, at, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                at += length;
            }
            while (at < payload.Length);
        }

        private static byte[] LoginReply()
        {
            const string program = "SqlServerStandIn";
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The login reply carries only LOGINACK and DONE. SQL Server also sends ENVCHANGE
            // tokens, such as the database and the packet size.
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + 2 * program.Length + 4));
            w.Write((byte)0x01);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(w, program);
            w.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
            WriteDone(w, 0x00, 0);
            return ms.ToArray();
        }

        /// <summary>
        /// Runs one batch and answers every result set it gives as NVARCHAR columns, or the error
        /// it raised as an ERROR token, which the client throws as SqlException.
        /// </summary>
        private byte[] BatchReply(string sql)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            List<ResultSet> results;
            try
            {
                results = Execute(sql);
            }
            catch (Exception e)
            {
                const string server = "SqlServerStandIn";
                string text = e.Message;
                w.Write((byte)0xAA);
                w.Write((ushort)(4 + 1 + 1 + 2 + 2 * text.Length + 1 + 2 * server.Length + 1 + 4));
                // Every error goes out as number 50000, severity 16, whatever raised it. SQL
                // Server gives each error its own number, such as 2812 for a missing stored
                // procedure.
                w.Write(50000);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)text.Length);
                w.Write(Encoding.Unicode.GetBytes(text));
                WriteBVarChar(w, server);
                WriteBVarChar(w, "");
                w.Write(1);
                WriteDone(w, 0x02, 0);
                return ms.ToArray();
            }

            for (int i = 0; i < results.Count; i++)
            {
                ResultSet result = results[i];
                w.Write((byte)0x81);
                w.Write((ushort)result.Columns.Length);
                foreach (string column in result.Columns)
                {
                    w.Write(0);
                    w.Write((ushort)0x0009);
                    // Every column is declared NVARCHAR whatever SQLite holds, unlike SQL Server,
                    // which sends each column's own type. The client therefore reads every value,
                    // numbers included, as a string.
                    w.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                    WriteBVarChar(w, column);
                }
                foreach (string[] row in result.Rows)
                {
                    w.Write((byte)0xD1);
                    foreach (string value in row)
                    {
                        if (value == null)
                        {
                            w.Write((ushort)0xFFFF);
                        }
                        else
                        {
                            w.Write((ushort)(2 * value.Length));
                            w.Write(Encoding.Unicode.GetBytes(value));
                        }
                    }
                }
                // DONE_COUNT, and DONE_MORE while another result set follows.
                WriteDone(w, (ushort)(i < results.Count - 1 ? 0x11 : 0x10), result.Rows.Count);
            }
            if (results.Count == 0)
            {
                WriteDone(w, 0x00, 0);
            }
            return ms.ToArray();
        }

        private static void WriteBVarChar(BinaryWriter w, string text)
        {
            text = text.Length > 255 ? text.Substring(0, 255) : text;
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        private static void WriteDone(BinaryWriter w, ushort status, long rows)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(rows);
        }

        /// <summary>
        /// Keeps a CREATE PROCEDURE body, runs an EXECUTE of a kept body with its arguments as
        /// @p1, @p2, ..., and hands any other batch to SQLite as it is.
        /// </summary>
        private List<ResultSet> Execute(string sql)
        {
            lock (gate)
            {
                Match create = CreateProcedure.Match(sql);
                if (create.Success)
                {
                    // Creating a procedure under a kept name silently replaces its body. SQL
                    // Server refuses with an error while an object of that name exists.
                    procedures[create.Groups[1].Value] = create.Groups[2].Value;
                    return new List<ResultSet>();
                }

                Match execute = ExecuteProcedure.Match(sql);
                if (!execute.Success)
                {
                    return Run(sql, new List<object>());
                }

                string name = execute.Groups[1].Value;
                string body;
                if (!procedures.TryGetValue(name, out body))
                {
                    throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
                }

                List<object> values = new List<object>();
                string arguments = execute.Groups[2].Value.Trim();
                int at = 0;
                while (at < arguments.Length)
                {
                    Match argument = Argument.Match(arguments, at);
                    if (!argument.Success)
                    {
                        // Only quoted strings and plain numbers are taken as arguments. NULL, a
                        // variable or a name = value argument, which SQL Server accepts, stop here
                        // with a syntax error.
                        throw new InvalidOperationException("Incorrect syntax near '" + arguments.Substring(at) + "'.");
                    }
                    string literal = argument.Groups[1].Value;
                    if (literal.StartsWith("'"))
                    {
                        values.Add(literal.Substring(1, literal.Length - 2).Replace("''", "'"));
                    }
                    else if (literal.Contains("."))
                    {
                        values.Add(double.Parse(literal, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        values.Add(long.Parse(literal, CultureInfo.InvariantCulture));
                    }
                    at += argument.Length;
                }
                return Run(body, values);
            }
        }

        private List<ResultSet> Run(string sql, List<object> values)
        {
            List<ResultSet> results = new List<ResultSet>();
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i < values.Count; i++)
                {
                    command.Parameters.AddWithValue("@p" + (i + 1), values[i]);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount == 0)
                        {
                            continue;
                        }
                        ResultSet result = new ResultSet();
                        result.Columns = new string[reader.FieldCount];
                        for (int c = 0; c < reader.FieldCount; c++)
                        {
                            result.Columns[c] = reader.GetName(c);
                        }
                        while (reader.Read())
                        {
                            string[] row = new string[reader.FieldCount];
                            for (int c = 0; c < reader.FieldCount; c++)
                            {
                                row[c] = reader.IsDBNull(c) ? null : Convert.ToString(reader.GetValue(c), CultureInfo.InvariantCulture);
                            }
                            result.Rows.Add(row);
                        }
                        results.Add(result);
                    }
                    while (reader.NextResult());
                }
            }
            return results;
        }

        private class ResultSet
        {
            public string[] Columns;
            public List<string[]> Rows = new List<string[]>();
        }
    }
}
