/*
 * OLE DB implementation of BaseDbAccess that keeps one connection and at most one transaction per
 * instance. connect opens the connection once and then reuses it. beginTran starts a transaction
 * only if none is open, commitTrans and rollBackTrans end it and clear the field, and disconnect
 * closes and clears both. Every command runs on the current connection and transaction, passes
 * bindValues to addBindValues, and applies the timeout only when connect stored one of zero or
 * more. Queries return rows as hashtables keyed by lower-case column name, or fill a DataSet
 * table.
 */
using System;
using System.Collections;
using System.Data;

using System.Data.OleDb;

public class OleDbAccess : BaseDbAccess
{
    public override bool connect(string connStr, int timeOutValue)
    {
        try
        {
            // The timeout is stored before the null check. A second connect on an open instance
            // therefore changes the timeout but ignores its connStr, and still returns true.
            mintTimeOut = timeOutValue;
            if (mclsConn == null)
            {
                mclsConn = new OleDbConnection();

                if (debugMode)
                {
                    logoutput("connect string: " + connStr);
                }

                mclsConn.ConnectionString = connStr;

                mclsConn.Open();
            }
            return true;
        }
        catch (Exception e)
        {
            // A connection that failed to open is dropped, so the next connect opens a new one.
            mclsConn = null;
            logoutput(e.Message);
            // The error is logged, then rethrown as a plain Exception with the same message that
            // wraps the original.
            throw new Exception(e.Message, e);
        }
    }

    public override void disconnect()
    {
        try
        {
            mclsConn.Close();
            // Clearing the fields lets a later connect open a new connection with no transaction
            // (closing ends a pending one); calling disconnect before connect fails because
            // mclsConn is null.
            mclsConn = null;
            mclsTran = null;
            if (debugMode) logoutput("disconnect");
        }
        catch (Exception e)
        {
            throw new Exception(e.Message, e);
        }
    }

    public override bool beginTran()
    {
        try
        {
            if (mclsTran == null)
            {
                // When a transaction is already open it is kept and true is still returned. With
                // no connection, the null mclsConn makes this throw, and the error is rethrown
                // wrapped.
                mclsTran = mclsConn.BeginTransaction();

                if (debugMode)
                {
                    logoutput("beginTran");
                }
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message, e);
        }

        return true;
    }

    public override void commitTrans()
    {
        try
        {
            // With no open transaction, commit does nothing, but debug mode still logs
            // commitTrans. rollBackTrans behaves the same way.
            if (mclsTran != null)
            {
                mclsTran.Commit();
                // Clearing the field lets the next beginTran start afresh, and commands run until
                // then carry no transaction.
                mclsTran = null;
            }

            if (debugMode)
            {
                logoutput("commitTrans");
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message, e);
        }
    }

    public override void rollBackTrans()
    {
        try
        {
            if (mclsTran != null)
            {
                mclsTran.Rollback();
                mclsTran = null;
            }

            if (debugMode)
            {
                logoutput("rollBackTrans");
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message, e);
        }
    }

    public override ArrayList selectDb(string sql)
    {
        // Null column list and bind values mean no column names are collected and no parameters
        // are added.
        return selectDb(sql, null, null);
    }

    public override System.Collections.ArrayList selectDb(String sql, ArrayList colList, ArrayList bindValues)
    {
        OleDbCommand com = null;
        OleDbDataReader reader = null;
        try
        {
            if (debugMode)
            {
                logoutput("selectDb\n" + sql);
            }
            com = new OleDbCommand();
            com.Connection = mclsConn;
            // The pending transaction must be set on the command, because ADO.NET rejects a
            // command on a connection that has an open local transaction when Transaction is
            // unset.
            com.Transaction = mclsTran;
            com.CommandText = sql;
            com.CommandType = CommandType.Text;
            addBindValues(com, bindValues);
            // mintTimeOut stays -1 until connect runs, and the command then keeps its default
            // timeout. A 0 passed to connect means no limit in ADO.NET.
            if (mintTimeOut >= 0)
            {
                com.CommandTimeout = mintTimeOut;
            }
            reader = com.ExecuteReader();
            ArrayList recordArray = new ArrayList();
            System.Collections.Hashtable recordMap;
            // colList gets the original-case column names from the first row only. With zero rows
            // it stays as it was, even though the query has columns.
            Boolean isFirst = true;
            while (reader.Read())
            {
                recordMap = new Hashtable();
                for (int i = 0; i <= reader.FieldCount - 1; i++)
                {
                    // Keys are lower-cased, so lookups must use lower-case names; two columns
                    // whose names differ only in case make Add throw (the reader and command are
                    // still closed in finally).
                    recordMap.Add(reader.GetName(i).ToLower(), reader.GetValue(i));
                    if (isFirst && colList != null) colList.Add(reader.GetName(i));
                }
                // A Hashtable keeps no column order, so only colList records the reader's order.
                recordArray.Add(recordMap);
                isFirst = false;
            }
            // Closing and clearing here leaves finally with nothing to close on success. On error,
            // finally releases whatever was created.
            reader.Close();
            reader = null;
            com.Dispose();
            com = null;
            return recordArray;
        }
        catch (Exception e)
        {
            logoutput("ERROR selectDb\n" + sql + "\n" + e.Message);
            // throw e rethrows the same exception object but resets its stack trace to this point.
            throw e;
        }

        finally
        {
            if (reader != null) reader.Close();
            if (com != null) com.Dispose();
        }
    }

    /// <summary>
    /// Fills table srcTable of ds, which the adapter creates when it is absent. The command is set
    /// up the same way as in selectDb, and no column list is collected.
    /// </summary>
    public override void selectDbSet(String sql, DataSet ds, String srcTable, ArrayList bindValues)
    {
        OleDbCommand com = null;
        try
        {
            if (debugMode)
            {
                logoutput("selectDb\n" + sql);
            }
            com = new OleDbCommand();
            com.Connection = mclsConn;
            com.Transaction = mclsTran;
            com.CommandText = sql;
            com.CommandType = CommandType.Text;
            addBindValues(com, bindValues);
            if (mintTimeOut >= 0)
            {
                com.CommandTimeout = mintTimeOut;
            }
            OleDbDataAdapter adap = new OleDbDataAdapter();
            adap.SelectCommand = com;
            adap.Fill(ds, srcTable);
            // The adapter is disposed only on success. On failure, finally disposes just the
            // command.
            adap.Dispose();
            adap = null;
            com.Dispose();
            com = null;
            return;
        }
        catch (Exception e)
        {
            logoutput("ERROR selectDb\n" + sql + "\n" + e.Message);
            throw e;
        }
        finally
        {
            if (com != null) com.Dispose();
        }
    }

    public override bool execute(String sql)
    {
        return execute(sql, null, null);
    }

    /// <summary>
    /// binParamMap is never read; bindValues fill the ? markers of sql in order.
    /// </summary>
    public override bool execute(String sql, Hashtable binParamMap, ArrayList bindValues)
    {
        OleDbCommand com = null;
        try
        {
            if (debugMode)
            {
                logoutput("execute\n" + sql);
            }
            com = new OleDbCommand();
            com.Connection = mclsConn;
            com.Transaction = mclsTran;
            com.CommandText = sql;
            com.CommandType = CommandType.Text;
            addBindValues(com, bindValues);
            if (mintTimeOut >= 0)
            {
                com.CommandTimeout = mintTimeOut;
            }
            // The affected-row count is discarded, so true means only that no exception occurred.
            com.ExecuteNonQuery();
            com.Dispose();
            com = null;
        }
        catch (Exception e)
        {
            logoutput("ERROR execute\n" + sql + "\n" + e.Message);
            throw e;
        }
        finally
        {
            if (com != null) com.Dispose();
        }
        return true;
    }

    /// <summary>
    /// Shared by every method. It is null until connect succeeds, and null again after disconnect
    /// or a failed connect.
    /// </summary>
    OleDbConnection mclsConn = null;

    /// <summary>
    /// Set by beginTran and cleared by commit, rollback or disconnect. While it is null, commands
    /// run outside a transaction.
    /// </summary>
    OleDbTransaction mclsTran = null;

    /// <summary>
    /// -1 marks that no timeout has been stored. connect replaces it with its argument.
    /// </summary>
    Int32 mintTimeOut = -1;

    /// <summary>
    /// logPath is handed to BaseDbAccess, which also provides logoutput and debugMode used
    /// throughout.
    /// </summary>
    public OleDbAccess(String logPath)
        : base(logPath)
    {

    }
}
