//// Stand-in for SQL Server, which no registry serves and these machines do not run: a plain TDS
//// listener on 127.0.0.1 that lets System.Data.SqlClient run this library's statements on SQLite
//// (Microsoft.Data.Sqlite). It speaks only the part of TDS (MS-TDS) that this code uses.
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

#endregion

namespace SqlServer
{
    /// <summary>
    /// Console start: the port, then the .sql files to run at start.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(int.Parse(args[0]), args.Skip(1).ToArray());
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// The server: a thread and a SQLite connection for each client session, all on one new database file.
    /// </summary>
    public class TdsServer : IDisposable
    {
        #region 宣告區
        private const int PacketSize = 4096;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private const ushort CmdSelect = 0xC1, CmdChange = 0xC3;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        private readonly TcpListener _listener;
        private readonly string _databaseFile;
        private long _lastTransactionId;

        public int Port { get; private set; }
        #endregion

        #region 建構子
        /// <summary>
        /// Creates the database file, runs each .sql file on it and listens on 127.0.0.1:pPort (0: a free port).
        /// </summary>
        public TdsServer(int pPort, params string[] pSqlFiles)
        {
            _databaseFile = Path.Combine(Path.GetTempPath(), "sqlserver-standin-" + Guid.NewGuid().ToString("N") + ".db");
            using (SqliteConnection connection = OpenDatabase())
            {
                foreach (string file in pSqlFiles)
                {
                    using (SqliteCommand command = new SqliteCommand(ToSqlite(File.ReadAllText(file)), connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            _listener = new TcpListener(IPAddress.Loopback, pPort);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }
        #endregion

        public void Dispose()
        {
            _listener.Stop();
            SqliteConnection.ClearAllPools();
            File.Delete(_databaseFile);
        }

        #region 連線
        private SqliteConnection OpenDatabase()
        {
            // Every session opens its own SQLite connection on this one file, so a write
            // transaction left open in one session locks the whole file, where SQL Server locks at
            // row or page level.
            SqliteConnection connection = new SqliteConnection("Data Source=" + _databaseFile);
            connection.Open();
            return connection;
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                //// The listener was stopped.
            }
        }

        /// <summary>
        /// One client session: each request message gets one response message.
        /// </summary>
        private void Serve(TcpClient pClient)
        {
            long transactionId = 0;
            using (pClient)
            using (NetworkStream stream = pClient.GetStream())
            using (SqliteConnection database = OpenDatabase())
            {
                try
                {
                    while (true)
                    {
                        byte type, status;
                        byte[] request = ReadMessage(stream, out type, out status);
                        MemoryStream response = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(response);
                        // SQL Server's reset also clears the rest of the session state, such as
                        // temporary tables and SET options; this stub only rolls back an open
                        // transaction.
                        if ((status & 0x08) != 0 && transactionId != 0)
                        {
                            //// Reset connection: a transaction left open is rolled back.
                            Run(database, "ROLLBACK");
                            transactionId = 0;
                        }
                        switch (type)
                        {
                            case 0x12:
                                //// PRELOGIN: VERSION, ENCRYPTION (not supported), INSTOPT.
                                w.Write(new byte[] { 0x00, 0, 16, 0, 6, 0x01, 0, 22, 0, 1, 0x02, 0, 23, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02, 0x00 });
                                break;
                            case 0x10:
                                //// LOGIN7: any login is taken.
                                WriteToken(w, 0xAD, t =>
                                {
                                    t.Write((byte)1);
                                    t.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                                    WriteBVarChar(t, "SQL Server stand-in");
                                    t.Write(new byte[] { 16, 0, 0, 0 });
                                });
                                // Only the collation ENVCHANGE is sent here; after a login SQL
                                // Server also reports the database, the language and the packet
                                // size.
                                WriteEnvChange(w, 7, Collation, new byte[0]);
                                WriteDone(w, 0xFD, 0, 0, 0);
                                break;
                            case 0x01:
                                {
                                    int start = BitConverter.ToInt32(request, 0);
                                    Execute(w, database, Encoding.Unicode.GetString(request, start, request.Length - start), new Dictionary<string, object>(), false);
                                }
                                break;
                            case 0x03:
                                ExecuteRpc(w, database, request);
                                break;
                            case 0x0E:
                                transactionId = TransactionRequest(w, database, request, transactionId);
                                break;
                            case 0x06:
                                WriteDone(w, 0xFD, DoneAttention, 0, 0);
                                break;
                            default:
                                WriteError(w, 0xFD, 50000, "TDS message type 0x" + type.ToString("X2") + " is not supported by this stand-in.");
                                break;
                        }
                        Send(stream, response.ToArray());
                    }
                }
                catch (Exception)
                {
                    //// The client closed the connection, or sent what this stand-in cannot answer: the session ends.
                }
            }
        }

        private static byte[] ReadMessage(Stream pStream, out byte pType, out byte pStatus)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            pStream.ReadExactly(header);
            pType = header[0];
            pStatus = header[1];
            while (true)
            {
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                pStream.ReadExactly(body);
                message.Write(body);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
                pStream.ReadExactly(header);
            }
        }

        private static void Send(Stream pStream, byte[] pData)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                // Packets are at most 4096 bytes, because the packet size the client asks for at
                // login is never read, unlike SQL Server, which sends with the agreed size.
                int size = Math.Min(PacketSize - 8, pData.Length - offset);
                bool last = offset + size == pData.Length;
                pStream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, packetId++, 0 });
                pStream.Write(pData, offset, size);
                offset += size;
            } while (offset < pData.Length);
        }
        #endregion

        #region 請求
        /// <summary>
        /// Transaction manager request: begin (5), commit (7) or rollback (8), each answered with its ENVCHANGE.
        /// </summary>
        private long TransactionRequest(BinaryWriter w, SqliteConnection pDatabase, byte[] pRequest, long pTransactionId)
        {
            ushort requestType = BitConverter.ToUInt16(pRequest, BitConverter.ToInt32(pRequest, 0));
            long transactionId = pTransactionId;
            switch (requestType)
            {
                case 5:
                    // The isolation level and transaction name carried by the request are ignored
                    // and SQLite's plain BEGIN is run, where SQL Server applies the requested
                    // level.
                    Run(pDatabase, "BEGIN");
                    transactionId = Interlocked.Increment(ref _lastTransactionId);
                    WriteEnvChange(w, 8, BitConverter.GetBytes(transactionId), new byte[0]);
                    break;
                case 7:
                case 8:
                    Run(pDatabase, requestType == 7 ? "COMMIT" : "ROLLBACK");
                    WriteEnvChange(w, (byte)(requestType == 7 ? 9 : 10), new byte[0], BitConverter.GetBytes(pTransactionId));
                    transactionId = 0;
                    break;
                default:
                    WriteError(w, 0xFD, 50000, "Transaction manager request " + requestType + " is not supported by this stand-in.");
                    return transactionId;
            }
            WriteDone(w, 0xFD, 0, 0, 0);
            return transactionId;
        }

        /// <summary>
        /// RPC: sp_executesql (proc id 10) with its statement, its parameter list and the named values.
        /// </summary>
        private static void ExecuteRpc(BinaryWriter w, SqliteConnection pDatabase, byte[] pRequest)
        {
            int pos = BitConverter.ToInt32(pRequest, 0);
            ushort nameLength = BitConverter.ToUInt16(pRequest, pos);
            ushort procId = nameLength == 0xFFFF ? BitConverter.ToUInt16(pRequest, pos + 2) : (ushort)0;
            pos += nameLength == 0xFFFF ? 6 : 4 + nameLength * 2;
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            try
            {
                while (pos < pRequest.Length)
                {
                    string name = Encoding.Unicode.GetString(pRequest, pos + 1, pRequest[pos] * 2);
                    pos += 2 + pRequest[pos] * 2;
                    parameters.Add(new KeyValuePair<string, object>(name, ReadValue(pRequest, ref pos)));
                }
                if (procId != 10)
                {
                    throw new NotSupportedException("Only sp_executesql is supported by this stand-in.");
                }
            }
            catch (NotSupportedException e)
            {
                WriteError(w, 0xFE, 50000, e.Message);
                return;
            }
            // The second parameter, the declaration list, is skipped, so each value is bound with
            // the SQLite type of its .NET value rather than the SQL type declared for it, as SQL
            // Server would do.
            Execute(w, pDatabase, (string)parameters[0].Value, parameters.Skip(2).ToDictionary(p => p.Key, p => p.Value), true);
        }

        private static object ReadValue(byte[] p, ref int pos)
        {
            byte type = p[pos++];
            int length;
            switch (type)
            {
                case 0x26:
                    //// INTN
                    length = p[pos + 1];
                    pos += 2 + length;
                    return length == 0 ? null : length == 8 ? BitConverter.ToInt64(p, pos - 8) : (object)(length == 4 ? BitConverter.ToInt32(p, pos - 4) : length == 2 ? BitConverter.ToInt16(p, pos - 2) : p[pos - 1]);
                case 0x6F:
                    //// DATETIMN: days since 1900-01-01, then 1/300 seconds
                    length = p[pos + 1];
                    pos += 2 + length;
                    return length == 0 ? null : (object)Epoch.AddDays(BitConverter.ToInt32(p, pos - 8)).AddTicks(BitConverter.ToUInt32(p, pos - 4) * 100000L / 3);
                case 0xE7:
                    //// NVARCHAR, or NVARCHAR(max) as PLP chunks
                    bool plp = BitConverter.ToUInt16(p, pos) == 0xFFFF;
                    pos += 7;
                    if (!plp)
                    {
                        length = BitConverter.ToUInt16(p, pos);
                        pos += 2;
                        if (length == 0xFFFF)
                        {
                            return null;
                        }
                        pos += length;
                        return Encoding.Unicode.GetString(p, pos - length, length);
                    }
                    ulong total = BitConverter.ToUInt64(p, pos);
                    pos += 8;
                    if (total == ulong.MaxValue)
                    {
                        return null;
                    }
                    MemoryStream text = new MemoryStream();
                    while ((length = BitConverter.ToInt32(p, pos)) != 0)
                    {
                        text.Write(p, pos + 4, length);
                        pos += 4 + length;
                    }
                    pos += 4;
                    return Encoding.Unicode.GetString(text.ToArray());
                default:
                    throw new NotSupportedException("TDS type 0x" + type.ToString("X2") + " is not supported by this stand-in.");
            }
        }

        /// <summary>
        /// Runs a batch on SQLite: each result set as COLMETADATA, ROWs and a DONE with its count, then
        /// the rows changed; a failure as ERROR with the database's message.
        /// </summary>
        private static void Execute(BinaryWriter w, SqliteConnection pDatabase, string pSQL, Dictionary<string, object> pParameters, bool pRpc)
        {
            byte doneToken = (byte)(pRpc ? 0xFF : 0xFD);
            try
            {
                // Apart from the three forms ToSqlite rewrites, the statement runs under SQLite's
                // rules; text compared with = is case-sensitive there, while SQL Server's usual
                // collations ignore case.
                using (SqliteCommand command = new SqliteCommand(ToSqlite(pSQL), pDatabase))
                {
                    foreach (KeyValuePair<string, object> parameter in pParameters)
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                WriteDone(w, doneToken, DoneMore | DoneCount, CmdSelect, WriteRows(w, reader));
                            }
                        } while (reader.NextResult());
                        if (reader.RecordsAffected >= 0)
                        {
                            WriteDone(w, doneToken, DoneMore | DoneCount, CmdChange, reader.RecordsAffected);
                        }
                    }
                }
                // No RETURNSTATUS token comes before the final DONEPROC of an RPC, though SQL
                // Server sends one for sp_executesql.
                WriteDone(w, (byte)(pRpc ? 0xFE : 0xFD), 0, 0, 0);
            }
            catch (Exception e)
            {
                // The error number is SQLite's own error code, or 50000 for other failures, not a
                // SQL Server number, so a client that tests SqlException.Number for a SQL Server
                // value such as 2627 for a duplicate key sees a different number.
                WriteError(w, (byte)(pRpc ? 0xFE : 0xFD), e is SqliteException ? ((SqliteException)e).SqliteErrorCode : 50000, e.Message);
            }
        }

        /// <summary>
        /// Column types by declared type: INT as INTN 4, DATE or TIME as DATETIMN 8, the rest NVARCHAR.
        /// </summary>
        private static long WriteRows(BinaryWriter w, SqliteDataReader pReader)
        {
            char[] kinds = new char[pReader.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)kinds.Length);
            for (int i = 0; i < kinds.Length; i++)
            {
                string declared = pReader.GetDataTypeName(i).ToUpperInvariant();
                // Any declared type that contains INT, BIGINT and SMALLINT included, is described
                // as a 4-byte INTN; DATE, TIME and DATETIME2 all become the 8-byte datetime with
                // its 1/300-second steps; decimals, floats and everything else are sent as
                // NVARCHAR text, whereas SQL Server describes each type with its own token and
                // size.
                kinds[i] = declared.Contains("INT") ? 'I' : declared.Contains("DATE") || declared.Contains("TIME") ? 'D' : 'S';
                w.Write(0u);
                w.Write((ushort)0x0001);
                switch (kinds[i])
                {
                    case 'I': w.Write(new byte[] { 0x26, 4 }); break;
                    case 'D': w.Write(new byte[] { 0x6F, 8 }); break;
                    default: w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); break;
                }
                WriteBVarChar(w, pReader.GetName(i));
            }
            long rows = 0;
            while (pReader.Read())
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < kinds.Length; i++)
                {
                    bool isNull = pReader.IsDBNull(i);
                    switch (kinds[i])
                    {
                        case 'I':
                            w.Write((byte)(isNull ? 0 : 4));
                            if (!isNull) w.Write((int)pReader.GetInt64(i));
                            break;
                        case 'D':
                            w.Write((byte)(isNull ? 0 : 8));
                            if (isNull) break;
                            DateTime value = pReader.GetDateTime(i);
                            w.Write((value.Date - Epoch).Days);
                            w.Write((uint)Math.Round((value - value.Date).Ticks * 3 / 100000.0));
                            break;
                        default:
                            byte[] text = isNull ? null : Encoding.Unicode.GetBytes(pReader.GetString(i));
                            w.Write((ushort)(isNull ? 0xFFFF : text.Length));
                            if (!isNull) w.Write(text);
                            break;
                    }
                }
                rows++;
            }
            return rows;
        }

        private static void Run(SqliteConnection pDatabase, string pSQL)
        {
            using (SqliteCommand command = new SqliteCommand(pSQL, pDatabase))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rewrites the T-SQL forms this code sends that SQLite reads otherwise: TOP 100 PERCENT,
        /// DELETE A FROM t A and UPDATE A SET … FROM t A.
        /// </summary>
        public static string ToSqlite(string pSQL)
        {
            string SQL = Regex.Replace(pSQL, @"\bTOP\s+100\s+PERCENT\b", "", RegexOptions.IgnoreCase);
            SQL = Regex.Replace(SQL, @"\bDELETE\s+(\w+)\s+FROM\s+(\w+)\s+\1\b", "DELETE FROM $2 AS $1", RegexOptions.IgnoreCase);
            return Regex.Replace(SQL, @"\bUPDATE\s+(\w+)(\s+SET\b.*?)\bFROM\s+(\w+)\s+\1\b", "UPDATE $3 AS $1$2", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
        #endregion

        #region 權杖
        private static void WriteBVarChar(BinaryWriter w, string pText)
        {
            w.Write((byte)pText.Length);
            w.Write(Encoding.Unicode.GetBytes(pText));
        }

        private static void WriteToken(BinaryWriter w, byte pToken, Action<BinaryWriter> pBody)
        {
            MemoryStream body = new MemoryStream();
            pBody(new BinaryWriter(body));
            w.Write(pToken);
            w.Write((ushort)body.Length);
            w.Write(body.ToArray());
        }

        private static void WriteEnvChange(BinaryWriter w, byte pType, byte[] pNewValue, byte[] pOldValue)
        {
            WriteToken(w, 0xE3, t =>
            {
                t.Write(pType);
                t.Write((byte)pNewValue.Length);
                t.Write(pNewValue);
                t.Write((byte)pOldValue.Length);
                t.Write(pOldValue);
            });
        }

        /// <summary>
        /// ERROR with the message, then the final DONE (pDoneToken) marked as an error.
        /// </summary>
        private static void WriteError(BinaryWriter w, byte pDoneToken, int pNumber, string pMessage)
        {
            WriteToken(w, 0xAA, t =>
            {
                t.Write(pNumber);
                t.Write((byte)1);
                t.Write((byte)16);
                t.Write((ushort)pMessage.Length);
                t.Write(Encoding.Unicode.GetBytes(pMessage));
                WriteBVarChar(t, "SQL Server stand-in");
                WriteBVarChar(t, "");
                t.Write(1);
            });
            WriteDone(w, pDoneToken, DoneError, 0, 0);
        }

        private static void WriteDone(BinaryWriter w, byte pToken, ushort pStatus, ushort pCurCmd, long pRowCount)
        {
            w.Write(pToken);
            w.Write(pStatus);
            w.Write(pCurCmd);
            w.Write(pRowCount);
        }
        #endregion
    }
}
