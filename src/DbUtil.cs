/*
 * Static helpers around DbAccess. They open a connection from app.config settings, run a single
 * query and close the connection, turn column values into strings, and build SQL fragments with
 * single quotes doubled. getMultiWorkCondition splits a space-separated search into words and
 * joins one copy of a condition template per word with "and".
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// Ｄｂアクセスユーティリティクラス.
    /// </summary>
    public abstract class DbUtil
    {
        /// <summary>
        /// ＤＢ接続し、セッターにはDbAccessオブジェクトを返します.
        /// </summary>
        private static DbAccess connectDb()
        {
            // Each call creates a new DbAccess. The log path, script folder and connection string
            // all come from app.config, and debug mode is on only when dbDebugMode is exactly
            // "true".
            DbAccess myAccess = new DbAccess(ConfigUtil.getAppConfig("dbLogPath"));
            if ("true".Equals(ConfigUtil.getAppConfig("dbDebugMode")))
            {
                myAccess.debugMode = true;
            }
            myAccess.scriptDir = ConfigUtil.getAppConfig("dbScriptPath");
            myAccess.connect(ConfigUtil.getAppConfig("dbConnect"), 0);
            return myAccess;
        }

        /// <summary>
        /// DB問合せを行い、結果ArrayListをセットします.
        /// </summary>
        /// <param name="sql"></param>
        public static ArrayList selectDb(string sql)
        {
            // connectDb runs outside the try, so a failed connect throws before there is a
            // connection to close.
            DbAccess myAccess = connectDb();

            try
            {
                return myAccess.selectDb(sql);
            }
            finally
            {
                // The connection is closed also when selectDb throws.
                myAccess.disconnect();
            }
        }

        /// <summary>
        /// DbStringオブジェクト変換TRIM付き.
        /// </summary>
        public static string getDbString(object iValue)
        {
            string rtn = string.Empty;
            if(iValue!=null){
                // Only trailing whitespace is removed; for example, "AB  " becomes "AB". Null
                // gives an empty string.
                rtn = iValue.ToString().TrimEnd();
            }
            return rtn;
        }

        /// <summary>
        /// DbStringオブジェクト変換.
        /// </summary>
        public static string getDbStringNoTrim(object iValue)
        {
            string rtn = string.Empty;
            if (iValue != null)
            {
                rtn = iValue.ToString();
            }
            return rtn;
        }

        /// <summary>
        /// ＳＱＬ分のシングルクォート.
        /// </summary>
        public static string sqlString(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, it's becomes it''s. A null value throws.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 複数文字列検索文字列生成.
        /// </summary>
        public static string getMultiWorkCondition(string state, string sWords)
        {
            return getMultiWorkCondition(state,sWords,"%KEY%");
        }

        /// <summary>
        /// 複数文字列検索文字列生成(キーワード置換指定あり).
        /// </summary>
        public static string getMultiWorkCondition(string state,string sWords,string replaceKey)
        {
            string rtn = "";
            string inputValue = sWords;
            // The input is split on single spaces, so runs of spaces produce empty words, which
            // are skipped. Example: template "col = '%KEY%'" with "ab  c" gives "col = 'ab' and
            // col = 'c'". Input that is empty or only spaces gives "".
            foreach (string word in inputValue.Split(' '))
            {
                if (string.Empty.Equals(word))
                {
                    continue;
                }
                if (!string.Empty.Equals(rtn))
                {
                    rtn = rtn + " and ";
                }
                rtn = rtn + state.Replace(replaceKey, sqlString(word));
            }
            return rtn;
        }
    }
}
