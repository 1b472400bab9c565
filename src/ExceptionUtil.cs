/*
 * Flattens an exception chain into one string: the message and stack trace of each exception,
 * outer first, following InnerException to the end. A null argument gives "".
 */
using System;

namespace torrelio
{
    /// <summary>
    /// 例外処理のユーティリティ.
    /// </summary>
    public abstract class ExceptionUtil
    {
        public static string parseError(Exception ex)
        {
            string rtn = "";
            Exception wrkEx = ex;
            while (wrkEx != null)
            {
                rtn = rtn + wrkEx.Message + "\n" + wrkEx.StackTrace + "\n";
                wrkEx = wrkEx.InnerException;
            }
            return rtn;
        }

    }
}
