// Stand-in for System.Data.OleDb, which Mono does not implement ("OleDb is not implemented").
// It holds only the members DbAccess and OleDbAccess call and hands each call on to the
// MySqlConnector package, so the framework's SQL runs on the MariaDB stand-in server.
// Built into the framework where Mono runs it; these source types shadow System.Data's (CS0436).
using System.Data;
using MySqlConnector;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal MySqlConnection conn = new MySqlConnection();

        public string ConnectionString
        {
            get { return conn.ConnectionString; }
            set { conn.ConnectionString = value; }
        }

        public void Open() { conn.Open(); }

        public void Close() { conn.Close(); }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(conn.BeginTransaction());
        }
    }

    public class OleDbTransaction
    {
        internal MySqlTransaction tran;

        internal OleDbTransaction(MySqlTransaction tran) { this.tran = tran; }

        public void Commit() { tran.Commit(); }

        public void Rollback() { tran.Rollback(); }
    }

    public class OleDbCommand : IDisposable
    {
        internal MySqlCommand cmd = new MySqlCommand();
        private OleDbConnection connection;
        private OleDbTransaction transaction;

        public OleDbConnection Connection
        {
            get { return connection; }
            set { connection = value; cmd.Connection = value == null ? null : value.conn; }
        }

        public OleDbTransaction Transaction
        {
            get { return transaction; }
            set { transaction = value; cmd.Transaction = value == null ? null : value.tran; }
        }

        public string CommandText { get { return cmd.CommandText; } set { cmd.CommandText = value; } }

        public CommandType CommandType { get { return cmd.CommandType; } set { cmd.CommandType = value; } }

        public int CommandTimeout { get { return cmd.CommandTimeout; } set { cmd.CommandTimeout = value; } }

        public OleDbParameterCollection Parameters { get { return new OleDbParameterCollection(cmd); } }

        public OleDbDataReader ExecuteReader() { return new OleDbDataReader(cmd.ExecuteReader()); }

        public int ExecuteNonQuery() { return cmd.ExecuteNonQuery(); }

        public void Dispose() { cmd.Dispose(); }
    }

    public class OleDbParameterCollection
    {
        private MySqlCommand cmd;

        internal OleDbParameterCollection(MySqlCommand cmd) { this.cmd = cmd; }

        // OLE DB binds by position: each value fills the next ? of the command text.
        public void AddWithValue(string name, object value) { cmd.Parameters.Add(new MySqlParameter { Value = value }); }
    }

    public class OleDbDataReader
    {
        private MySqlDataReader reader;

        internal OleDbDataReader(MySqlDataReader reader) { this.reader = reader; }

        public bool Read() { return reader.Read(); }

        public int FieldCount { get { return reader.FieldCount; } }

        public string GetName(int i) { return reader.GetName(i); }

        public object GetValue(int i) { return reader.GetValue(i); }

        public void Close() { reader.Close(); }
    }

    public class OleDbDataAdapter : IDisposable
    {
        public OleDbCommand SelectCommand;

        public int Fill(DataSet ds, string srcTable)
        {
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(SelectCommand.cmd))
            {
                return adapter.Fill(ds, srcTable);
            }
        }

        public void Dispose() { }
    }
}
