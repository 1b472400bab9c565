/*
 * Static file helpers: a save dialog that returns a CSV path, quoting of a single CSV field,
 * running a program from the application's folder and waiting for its exit code, and deleting
 * files older than a given number of days from one folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
/// <summary>
/// 外部ファイルアクセスユーティリティ
/// </summary>
///
namespace torrelio
{
    /**
     * ファイルアクセスユーティリティ
     */
    public abstract class FileUtil
    {

        /**
         * CSVの保存ファイル名指定
         * <returns>保存ファイル名</returns>
         */
        public static string getCsvFilename()
        {
            // Uses the default dialog title, which asks the user to choose the file to create.
            return getCsvFilename("作成するファイルを指定してください");
        }

        /**
         * CSVの保存ファイル名指定
         * <param name="sTitle">保存ダイアログのタイトル</param>
         * <returns>保存ファイル名</returns>
         */
        public static string getCsvFilename(string sTitle)
        {
            string csvPath = "";
            //保存ファイルダイアログのインスタンスを生成
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                //[ファイルの種類]ボックスに表示される選択肢を指定
                sfd.Filter = "CSV形式(*.csv)|*.csv|すべてのファイル(*.*)|*.*";
                //デフォルトになるファイルの種類を指定
                sfd.FilterIndex = 1;
                //タイトルを設定する
                sfd.Title = sTitle;
                //ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする
                sfd.RestoreDirectory = true;
                //既に存在するファイル名を指定したとき警告する
                //既定値はtrueなので指定する必要はない
                sfd.OverwritePrompt = true;
                //存在しないパスが指定されたとき警告を表示する
                //既定値はtrueなので指定する必要はない
                sfd.CheckPathExists = true;

                //ダイアログを表示する
                DialogResult result = sfd.ShowDialog();
                // Cancel or close returns "", so callers must treat an empty path as no file
                // chosen.
                if (result != DialogResult.OK)
                {
                    //キャンセルされたら、処理終了
                    return csvPath;
                }
                else
                {
                    //保存ファイルパスを取得
                    csvPath = sfd.FileName;
                    //拡張子が入力されていない場合は、.csv追加
                    if (Path.GetFileName(csvPath).IndexOf('.') < 0)
                    {
                        // Only the file name is checked, so C:\data.v1\out becomes C:\data.v1\out.csv.
                        csvPath += ".csv";
                    }
                    return csvPath;
                }
            }
        }

        /**
         * CSVの1項目: カンマ、ダブルクォーテーション、改行を含む値はダブルクォーテーションで囲み、中のダブルクォーテーションは重ねる
         * <param name="value">項目の値</param>
         * <returns>CSVに書く文字列</returns>
         */
        public static string csvField(string value)
        {
            // Values without a comma, quote or line break come back as they are. Otherwise the
            // value is quoted and inner quotes doubled: a,b becomes "a,b", and say "hi" becomes
            // "say ""hi""".
            if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /**
         * プロセスを実行する
         * <param name="execFilename">実行するファイル名</param>
         * <param name="execArguments">引数</param>
         * <returns>終了コード</returns>
         */
        public static int execProcess(string execFilename, string execArguments)
        {
            //プロセス起動
            // 実行中のアセンブリのディレクトリを得る
            string runPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // 起動するアプリケーションのパスを指定
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
            // The program is looked up in the folder of the executing assembly, not the current
            // directory.
            psi.FileName = runPath + "\\" + execFilename;
            psi.Arguments = execArguments;
            // アプリケーションを起動する
            // WaitForExit blocks the calling thread until the program ends, so a call from a UI
            // event freezes the window for that time.
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi))
            {
                //終了を待つ
                p.WaitForExit();

                // ExitCode is read only after WaitForExit, once the process has ended.
                return p.ExitCode;
            }
        }

        /**
         * 指定日時以降でない古いファイルを削除する
         * <param name="delPath">削除するパス</param>
         * <param name="iTerm">何日分残すか</param>
         * <returns>処理が正常に行われたかどうか</returns>
         */
        public static int deleteOldFiles(string delPath, int iTerm)
        {
            // 1 is returned only when the whole scan finishes. Any exception, even after some
            // files were deleted, returns 0. Only files directly in delPath are checked;
            // subfolders are left alone.
            int iRet = 0;
            try
            {
                //指定したパスに対するDirectoryInfoオブジェクトを作成
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(delPath);
                //現在の日付時刻より数えて指定日数前を算出を求める
                DateTime dt = DateTime.Now;
                // With iTerm 7 the cutoff is now minus 7 days, and a file last written at or
                // before that moment is deleted.
                dt = dt.AddDays(-1 * iTerm);

                //フォルダに存在するファイルを調べる
                foreach (System.IO.FileInfo fi in di.GetFiles())
                {
                    //ファイルの最終更新日時を取得
                    System.DateTime lastDay = fi.LastWriteTime;

                    //dt日以降ではない時
                    if(lastDay.CompareTo(dt) <= 0)
                    {
                        //古いファイルを削除する
                        fi.Delete();
                    }
                }
                iRet = 1;
            }
            catch (Exception)
            {
            }
            return iRet;
        }

    }

}
