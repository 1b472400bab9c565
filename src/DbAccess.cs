/*
 * Runs SQL through one OLE DB connection and at most one transaction, both held in fields. connect
 * opens the connection once. beginTran starts a transaction that every later selectDb, selectDbSet
 * and execute command joins until commitTrans or rollBackTrans clears it, and disconnect closes
 * and forgets both. connect must come first, because every other call uses the stored connection.
 * Debug mode logs each step, and failures are logged with their SQL and rethrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

// データベースアクセスクラス
public class DbAccess : BaseDbAccess
{
    // 接続情報ごと

    private OleDbConnection mclsConn = null;
    private OleDbTransaction mclsTran = null;

    /// <summary>
    /// -1 leaves each command with the provider's default timeout; connect replaces it with the
    /// caller's value, where 0 means no limit.
    /// </summary>
    private int mintTimeOut = -1;


    public DbAccess(string logPath)
        : base(logPath)
    {
    }

    /// <summary>データベースオブジェクトを接続状態にする</summary>
    /// <param name="connStr">Connection文字列</param>
    /// <param name="timeOutValue">タイムアウトを秒数単位で指定する。0：無制限　1以上：秒指定</param>
    /// <returns>(正常時)true</returns>
    /// <exception cref="Exception">例外エラー</exception>
    public override bool connect(string connStr, int timeOutValue)
    {
        try
        {

            mintTimeOut = timeOutValue;

            // A second connect keeps the open connection and ignores the new connection string;
            // only the timeout changes.
            if (mclsConn == null)
            {
                mclsConn = new OleDbConnection();
                if (debugMode)
                {
                    logoutput("connect");
                }
                mclsConn.ConnectionString = connStr;

                mclsConn.Open();
            }

            return true;
        }
        catch (Exception exc)
        {
            // 開けなかった接続は残さず、次のconnectで開き直す
            mclsConn = null;
            logoutput(exc.Message);
            // The original exception is kept as the inner exception.
            throw new Exception(exc.Message, exc);
        }
    }

    /// <summary>データベースオブジェクトを未接続状態にする</summary>
    public override void disconnect()
    {
        try
        {
            // Throws if the connection was never opened. Closing ends any open transaction with
            // the connection, so the next connect starts without one.
            mclsConn.Close();
            mclsConn = null;
            mclsTran = null;
            if (debugMode)
            {
                logoutput("disconnect");
            }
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
            // There is no nesting: while a transaction is open, this returns true without starting
            // another.
            if (mclsTran == null)
            {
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
            // With no open transaction, commit and rollback do nothing but still log in debug
            // mode.
            if (mclsTran != null)
            {
                mclsTran.Commit();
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

    /// <summary>SQL文を実行し、結果を格納した構造化配列へのハンドルを返す</summary>
    /// <param name="sql">SQL文</param>
    /// <returns>構造化配列へのハンドル</returns>
    /// <exception cref="Exception">例外エラー</exception>
    public override ArrayList selectDb(string sql)
    {
        return selectDb(sql,null,null);
    }

    public override ArrayList selectDb(string sql, ArrayList colList, ArrayList bindValues)
    {
        OleDbCommand clsCmd = null;
        OleDbDataReader clsDataReader = null;
        try
        {
            if (debugMode)
            {
                logoutput("selectDb\n" + sql);
            }

            clsCmd = new OleDbCommand();
            // The connection must already be open; before connect it is null.
            clsCmd.Connection = mclsConn;

            // トランザクションをセットする
            clsCmd.Transaction = mclsTran;

            clsCmd.CommandText = sql;
            clsCmd.CommandType = CommandType.Text;
            addBindValues(clsCmd, bindValues);

            // タイムアウトを設定 
            if (mintTimeOut >= 0)
            {
                clsCmd.CommandTimeout = mintTimeOut;
            }
            clsDataReader = clsCmd.ExecuteReader();

            // Each row becomes its own Hashtable, and no rows gives an empty list, not null.
            ArrayList retList = new ArrayList();
            bool first = true;

            while (clsDataReader.Read())
            {
                Hashtable dict = new Hashtable();
                for (int i = 0; i <= clsDataReader.FieldCount - 1; i++)
                {
                    // Column names are lower-cased as keys, so callers look up lower-case names.
                    // Two columns whose names differ only in case make Add throw; the reader and
                    // command are closed below all the same.
                    dict.Add(clsDataReader.GetName(i).ToLower(), clsDataReader.GetValue(i));
                    // colList, when given, gets the column names in their original case from the
                    // first row only, and stays as passed when there are no rows. For example,
                    // columns HAN_CD and Han_Nm give keys "han_cd" and "han_nm" and list entries
                    // "HAN_CD" and "Han_Nm".
                    if (first && colList != null)
                    {
                        colList.Add(clsDataReader.GetName(i));
                    }
                }

                retList.Add(dict);
                first = false;
            }
            clsDataReader.Close();
            // Set to null after closing so that the finally block, which is there for the failure
            // path, does not close it a second time.
            clsDataReader = null;

            clsCmd.Dispose();
            clsCmd = null;

            return retList;
        }
        catch (Exception exc)
        {
            logoutput("ERROR selectDb\n" + sql + "\n" + exc.Message);
            throw exc;
        }
        finally
        {
            if (clsDataReader != null)
            {
                clsDataReader.Close();
            }
            if (clsCmd != null)
            {
                clsCmd.Dispose();
            }
        }

    }

	// DataSetを返す
	public override void selectDbSet(
		string sql,
		DataSet ds,
		string srcTable,
		ArrayList bindValues)
	{
		OleDbCommand clsCmd = null;
		try
		{
			if (debugMode) 
			{
				logoutput("selectDb\n" + sql);
			}

			clsCmd = new OleDbCommand();
			clsCmd.Connection = mclsConn;
			
			// トランザクションをセットする
			clsCmd.Transaction = mclsTran;

			clsCmd.CommandText = sql;
			clsCmd.CommandType = CommandType.Text;
			addBindValues(clsCmd, bindValues);

			// タイムアウトを設定 
			if (mintTimeOut >= 0) 
			{
				clsCmd.CommandTimeout = mintTimeOut;
			}
			OleDbDataAdapter clsAdapter = new OleDbDataAdapter();
			clsAdapter.SelectCommand = clsCmd;
			// Fill adds rows to the srcTable table of the caller's DataSet and creates that table
			// if it is absent.
			clsAdapter.Fill(ds, srcTable);
			clsAdapter.Dispose();

			clsCmd.Dispose();
			clsCmd = null;

			return;
		}
		catch (Exception exc)
		{
			logoutput("ERROR selectDb\n" + sql + "\n" + exc.Message);
			throw exc;
		}
		finally
		{
			if (clsCmd != null)
			{
				clsCmd.Dispose();
			}
		}

	}


    /// <summary>SQL文を実行する</summary>
    /// <param name="sql">SQL文</param>
    /// <returns>(正常時)true</returns>
    /// <exception cref="Exception">例外エラー</exception>
    public override bool execute(string sql)
    {
        return execute(sql,null,null);
    }


    public override bool execute(string sql, Hashtable binParamMap, ArrayList bindValues)
    {

        OleDbCommand clsCmd = null;
        try
        {
            if (debugMode)
            {
                logoutput("execute\n" + sql);
            }

            clsCmd = new OleDbCommand();
            clsCmd.Connection = mclsConn;
            // トランザクションをセットする
            clsCmd.Transaction = mclsTran;


            clsCmd.CommandText = sql;
            clsCmd.CommandType = CommandType.Text;
            addBindValues(clsCmd, bindValues);


            if (mintTimeOut >= 0)
            {
                clsCmd.CommandTimeout = mintTimeOut;
            }


            // The affected-row count is discarded; the method either returns true or throws.
            clsCmd.ExecuteNonQuery();

            clsCmd.Dispose();
            clsCmd = null;
        }
        catch (Exception exc)
        {
            logoutput("ERROR execute\n" + sql + "\n" + exc.Message);
            throw exc;
        }
        finally
        {
            if (clsCmd != null)
            {
                clsCmd.Dispose();
            }
        }
        return true;
    }
}
