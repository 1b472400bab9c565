/*
 * Appends timestamped lines to a Shift_JIS log file whose path comes from the logFile app setting,
 * and shows exceptions to the user as a message. outputLog reads the setting again on every call
 * and does nothing when it is missing or empty. GetConfigString turns any failure to read a key
 * into an empty string. Appends are serialized by locking on the Logger type.
 */
using System;
using System.Text;
using System.IO;
using System.Configuration;

namespace torrelio
{
    /// <summary>
    /// ログ出力機能を提供します。
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// アプリケーション設定情報から文字列情報を取得します
        /// </summary>
        /// <param name="app">設定情報リーダ</param>
        /// <param name="key">取得対象キー情報</param>
        /// <returns>設定情報文字列</returns>
        private static string GetConfigString(AppSettingsReader app, string key)
        {
            String result = "";
            try
            {
                // A missing key or a value that cannot be read as a string is swallowed, leaving
                // the empty default.
                result = (String)app.GetValue(key, typeof(String));
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 指定された文字列をログファイルに出力します
        /// </summary>
        /// <param name="strMsg">出力対象文字列</param>
        public static void outputLog(String strMsg)
        {
            AppSettingsReader ap = new AppSettingsReader();

            string logPath = GetConfigString(ap, "logFile");

            //ログファイルが指定されていない場合処理を抜ける
            if (logPath == "") return;
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("shift_jis");

            try
            {
                // Locking on the type serializes appends from threads in this process, and finally
                // releases the lock even when the append fails.
                System.Threading.Monitor.Enter(typeof(Logger));
                // Each line holds local time in the current culture's format, a comma and the
                // message, and it ends with a bare \n rather than CRLF.
                File.AppendAllText(logPath, System.DateTime.Now.ToString() + "," + strMsg + "\n", enc);
            }
            finally
            {
                System.Threading.Monitor.Exit(typeof(Logger));
            }
        }

        /// <summary>
        /// エラーメッセージを表示します
        /// </summary>
        /// <param name="ex">エクセプション</param>
        public static void errorLog(Exception ex)
        {
          // Nothing is written to the file here. The exception is formatted into the single
          // parameter of this message ID and shown.
          String msgId = "HMSVCOMN_99";
          String[] msgParams = new String[1];
          msgParams[0] = ExceptionUtil.parseError(ex);
          MessageUtil.showMessage(msgId, msgParams);
        }
    }
}
