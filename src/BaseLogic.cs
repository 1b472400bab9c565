/*
 * Shared base for logic classes. It reads app settings, opens database connections, runs queries
 * and SQL files, checks form input, slices Shift_JIS text, handles dates, exports a grid to CSV
 * and writes log entries. Each database helper runs either on the connection of a transaction
 * opened by beginTran and kept in activeDb, or on a connection opened and closed within that one
 * call. commitTran or rollbackTran ends the transaction and clears activeDb. executeDb and
 * executeFile read activeDb directly, so beginTran has to come first. The input checks focus the
 * offending TextBox and show a message id through MessageUtil.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace torrelio
{
	/// <summary>
	/// 共通ロジック
	/// </summary>
	public abstract class BaseLogic
	{
		/** プログラムID */
		private const string PRG_ID = "BaseLogic";
		/** バッチ通番 */
		protected int nowBatchNo;
		/// <summary>
		/// Connection of the transaction opened by beginTran, or null when none is open. The query
		/// and execute helpers test this field to choose between sharing the connection and opening
		/// their own.
		/// </summary>
		private BaseDbAccess activeDb = null;
		private UserProfile profile = UserProfile.instance;

		/**
		 * OLEDBモード
		 */
		protected virtual bool isOleDbMode()
		{
			// An override returning true makes connectDb build an OleDbAccess and read the
			// "ole."-prefixed setting keys.
			return false;
		}
		
		/**
		 * 設定ファイルから文字列の値を取得します
		 */
		protected string getConfigString(string key)
		{
			// Any failure in GetValue, including a missing key, is swallowed, so callers get ""
			// instead of an exception.
			AppSettingsReader ar = new AppSettingsReader();
			string result = "";
			try
			{
				result = (string)ar.GetValue(key, typeof(string));
			}catch(Exception)
			{
			}
			return result;
		}
		
		/**
		 * データベースへ接続します
		 */
		protected BaseDbAccess connectDb()
		{
			BaseDbAccess db = null;
			// 接続パラメータを取得
			string pref = "";
			// The prefix selects the key set. In OLE DB mode the keys are "ole.dbDebugMode",
			// "ole.dbScriptPath" and "ole.dbConnect"; otherwise the same names without the prefix
			// are used.
			if(isOleDbMode())
			{
				// OLE DBモードの場合
				pref = "ole.";
				db = new OleDbAccess(getConfigString(pref + "dbLogPath"));
			}
			else
			{
				// 通常モードの場合
				db = new DbAccess(getConfigString("dbLogPath"));
			}
			// The comparison is ordinal and case-sensitive, so only the exact text "true" turns
			// debug mode on; "True" leaves it off.
			if ("true".Equals(getConfigString(pref + "dbDebugMode")))
			{
				db.debugMode = true;
			}
			db.scriptDir = getConfigString(pref + "dbScriptPath");
			// データベースへ接続
			db.connect(getConfigString(pref + "dbConnect"), 0);
			
			// The connection is returned open, and the caller must disconnect it.
			return db;
		}
		
		/**
		 * 検索を行います
		 */
		public ArrayList selectDb(string sql)
		{
			// Connection rule shared by the query and commit helpers: with a transaction open,
			// activeDb is reused and left connected; otherwise a connection is opened for this one
			// call and closed before returning, also when the call throws.
			BaseDbAccess db = activeDb;
			bool autoCommit = false;
			if(db == null)
			{
				db = connectDb();
				autoCommit = true;
			}
			try
			{
				return db.selectDb(sql);
			}
			finally
			{
				if(autoCommit)
				{
					db.disconnect();
				}
			}
		}
		
		/**
		 * SQLファイルから検索を行います。
		 */
		public ArrayList selectFile(string programId, string sectionId, string param, Hashtable bindTbl, ArrayList colList)
		{
			// Uses the same connection rule as selectDb: a per-call connection when no transaction
			// is open.
			BaseDbAccess db = activeDb;
			bool autoCommit = false;
			if(db == null)
			{
				db = connectDb();
				autoCommit = true;
			}
			try
			{
				return db.selectFile(programId, sectionId, param, bindTbl, colList);
			}
			finally
			{
				if(autoCommit)
				{
					db.disconnect();
				}
			}
		}
		
		/**
		 * SQLファイルから検索を行います。
		 */
		public ArrayList selectFile(string programId, string sectionId, string param, Hashtable bindTbl)
		{
			return selectFile(programId, sectionId, param, bindTbl, null);
		}
		
		/**
		 * SQLファイルから検索を行います。
		 */
		public ArrayList selectFile(string programId, string sectionId, string param)
		{
			return selectFile(programId, sectionId, param, null, null);
		}

		/**
		 * SQLファイルから検索を行い、結果をDataSetに設定します。
		 */
		public void selectFileSet(string programId, string sectionId, string param, Hashtable bindTbl, DataSet ds,
		                          string srcTable)
		{
			// The result goes into the srcTable table of the caller's DataSet instead of being
			// returned.
			BaseDbAccess db = activeDb;
			bool autoCommit = false;
			if(db == null)
			{
				db = connectDb();
				autoCommit = true;
			}
			try
			{
				db.selectFileSet(programId, sectionId, param, bindTbl, ds, srcTable);
			}
			finally
			{
				if(autoCommit)
				{
					db.disconnect();
				}
			}
		}
		
		/**
		 * トランザクションを開始します。
		 * @return trueならば成功
		 */
		public bool beginTran()
		{
			// Each call opens a new connection and stores it, so all later helpers share it until
			// commitTran or rollbackTran. The return value is that connection's own beginTran
			// result.
			activeDb = connectDb();
			return activeDb.beginTran();
		}
		
		/**
		 * コミットを行います。
		 */
		public void commitTran()
		{
			if(activeDb != null)
			{
				// Commit comes before disconnect, and clearing the field afterwards makes later
				// helpers open their own connections again.
				activeDb.commitTrans();
				activeDb.disconnect();
				activeDb = null;
			}
		}
		
		/**
		 * ロールバックを行います。
		 */
		public void rollbackTran()
		{
			if(activeDb != null)
			{
				// Same order as commitTran: roll back, disconnect, then clear activeDb.
				activeDb.rollBackTrans();
				activeDb.disconnect();
				activeDb = null;
			}
		}
		
		/**
		 * SQL文を実行します
		 */
		public bool executeDb(string sql)
		{
			return executeDb(sql, null);
		}
		
		/**
		 * SQL文を実行します
		 */
		public bool executeDb(string sql, Hashtable binParamMap)
		{
			// Runs on activeDb without opening a connection, so beginTran must already have been
			// called.
			return activeDb.execute(sql, binParamMap, null);
		}
		
		/**
		 * SQLファイルを実行します。
		 */
		public bool executeFile(string programId, string sectionId, string param, Hashtable bindTbl)
		{
			// Like executeDb, this requires an open transaction in activeDb.
			return activeDb.executeFile(programId, sectionId, param, bindTbl);
		}

        /**
         * SQLファイルを実行します。
         */
        public bool executeFile(string programId, string sectionId, string param)
        {
            return executeFile(programId, sectionId, param, null);
        }
		
		/**
		 * SQL文を実行し、自動的にコミットを行ないます
		 */
		public bool executeCommit(string sql)
		{
			return executeCommit(sql, null);
		}
		
		/**
		 * SQL文を実行し、自動的にコミットを行ないます
		 */
		public bool executeCommit(string sql, Hashtable binParamMap)
		{
			// Unlike executeFileCommit, no beginTran or commitTrans is called here. The statement
			// runs on whichever connection is chosen, and within an open transaction it joins that
			// transaction.
			BaseDbAccess db = activeDb;
			bool autoCommit = false;
			if(db == null)
			{
				db = connectDb();
				autoCommit = true;
			}
			// SQLを実行
			try
			{
				return db.execute(sql, binParamMap, null);
			}
			finally
			{
				if(autoCommit)
				{
					db.disconnect();
				}
			}
		}
		
		/**
		 * SQLファイルを実行し、自動的にコミットを行ないます。
		 */
		public bool executeFileCommit(string programId, string sectionId, string param, Hashtable bindTbl)
		{
			BaseDbAccess db = activeDb;
			bool autoCommit = false;
			if(db == null)
			{
				db = connectDb();
				autoCommit = true;
			}
			// SQLを実行（beginTranで開いた呼び出し元のトランザクションは、その commitTran / rollbackTran に任せる）
			try
			{
				// An explicit transaction wraps only the per-call connection.
				if(autoCommit)
				{
					db.beginTran();
				}
				bool result = db.executeFile(programId, sectionId, param, bindTbl);
				if(autoCommit)
				{
					// Commit runs whenever executeFile returns, even when it returns false. Only
					// an exception skips the commit.
					db.commitTrans();
				}
				return result;
			}
			finally
			{
				if(autoCommit)
				{
					// 失敗してコミットしなかった分は、接続を閉じるとロールバックされる
					db.disconnect();
				}
			}
		}
		
		/**
		 * SQLファイルを実行し、自動的にコミットを行ないます。
		 */
		public bool executeFileCommit(string programId, string sectionId, string param)
		{
			return executeFileCommit(programId, sectionId, param, null);
		}
		
		/**
		 * 文字列double型へ変換します
		 */
		protected double str2double(string sValue)
		{
			double result = 0;
			// If parsing fails, result ends as 0, so null, "" and "abc" all give 0. Parsing
			// follows the current culture.
			double.TryParse(sValue, out result);
			return result;
		}
		
		/**
		 * 実行日(システム日付)を取得します。
		 * @return yyyyMMdd 形式の文字列
		 */
		protected string getNowDate()
		{
			return DateTime.Now.ToString("yyyyMMdd");
		}

		/**
		 * SQLへ渡すパラメータ群を文字列に追加します
		 */
		public string addSqlParam(string param, string addValue)
		{
			return BaseDbAccess.addParam(param, addValue);
		}

		/**
		 * Sqlで、シングルクォートを2つ重ねます
		 */
		public string sqlString(string value)
		{
			// Doubles each quote for use inside an SQL literal: "it's" becomes "it''s". A null
			// value throws.
			return value.Replace("'", "''");
		}
		
		/**
		 * Sqlで、nullが指定された場合の処理を行います。
		 * 入力値がnull又は空文字列の場合、
		 * 「null」を返します。
		 */
		public string sqlNullValue(string value)
		{
			// Other values pass through unchanged and unquoted, so the caller adds quotes where
			// needed.
			if(value == null || "".Equals(value))
			{
				value = "null";
			}
			return value;
		}

		/**
		 * yyyy/MM/dd形式の文字列が正しい日付形式かどうかをチェックします
		 */
		public bool isDate(string yyyy_MM_dd)
		{
			DateTime result;
			// TryParse accepts any form the current culture can parse, not only yyyy/MM/dd.
			return DateTime.TryParse(yyyy_MM_dd, out result);
		}
		
		/**
		 * 入力された文字列が数値かどうかをチェックします
		 */
		public bool isNumeric(string nValue)
		{
			double result;
			return double.TryParse(nValue, out result);
		}
		
		/**
		 * 西暦・月・日付を分割した小領域の入力チェック
		 * 各領域は4桁、2桁、2桁にて設定される。
		 * @param party 年
		 * @param partm 月
		 * @param partd 日
		 * @return true:正常、false:エラー
		 */
	   public bool checkDateParts(TextBox party, TextBox partm, TextBox partd)
		{
			// 入力値チェック
			string errMsg = null;
			TextBox errTextBox = null;
			// 何も入力されていなければ入力の必要はない
			if(party.Text.Length == 0 && partm.Text.Length == 0 && partd.Text.Length == 0)
			{
				return true;
			}
			// 年
			if(party.Text.Length == 0)
			{
				// Only the first empty part, checked in year, month, day order, gets focus and the
				// message.
				errMsg = "KMSVCOMN_02";
				errTextBox = party;
			}
			// 月
			else if(partm.Text.Length == 0)
			{
				errMsg = "KMSVCOMN_02";
				errTextBox = partm;
			}
			// 日
			else if(partd.Text.Length == 0)
			{
				errMsg = "KMSVCOMN_02";
				errTextBox = partd;
			}
			if(errMsg != null)
			{
				if(errTextBox != null)
				{
					errTextBox.Focus();
					MessageUtil.showMessage(errMsg, null);
					return false;
				}
			}
			// 年月日の桁数チェック
			if(party.Text.Length < 4)
			{
				// Padding is written back into the boxes, so the user sees it. A year of "998"
				// becomes "0998", and a month of "5" becomes "05", before the combined date is
				// checked.
				party.Text = party.Text.PadLeft(4, '0');
			}
			if(partm.Text.Length < 2)
			{
				partm.Text = partm.Text.PadLeft(2, '0');
			}
			if(partd.Text.Length < 2)
			{
				partd.Text = partd.Text.PadLeft(2, '0');
			}
			if(!isDate(party.Text + "/" + partm.Text + "/" + partd.Text))
			{
				// Focus goes to the year box whichever part made the date invalid.
				party.Focus();
				MessageUtil.showMessage("HMSVCOMN_02", null);
				return false;
			}
			return true;
		}
		
		/**
		 * 入力されているかどうかをチェックします
		 * @param entry 入力欄
		 * @param caption 入力項目の名前(エラーメッセージに使用)
		 * @return true:正常、false:エラー
		 */
		public bool checkHissu(TextBox entry, string caption)
		{
			if(entry.Text.Length == 0)
			{
				entry.Focus();
				string[] param = {caption};
				MessageUtil.showMessage("HMSVCOMN_03", param);
				return false;
			}
			return true;
		}
		
		/**
		 * 入力が数値かどうかをチェックします
		 * 未入力の場合は、OKを返します。
		 * @param entry 入力欄
		 * @param caption 入力項目の名前(エラーメッセージに使用)
		 * @return true:正常、false:エラー
		 */
		public bool checkNumber(TextBox entry, string caption)
		{
			// Empty input passes here; checkHissu is the check for required input.
			if(entry.Text.Length == 0)
			{
				return true;
			}
			if(!isNumeric(entry.Text))
			{
				entry.Focus();
				string[] param = {caption};
				MessageUtil.showMessage("HMSVCOMN_06", param);
				return false;
			}
			return true;
		}

		/**
		 * 入力が数値かどうかをチェックします
		 * 未入力の場合は、OKを返します。
		 * @param entry 入力欄
		 * @param caption 入力項目の名前(エラーメッセージに使用)
		 * @return true:正常、false:エラー
		 */
		public bool checkKingaku(TextBox entry, string caption)
		{
			// Same logic and message as checkNumber.
			if(entry.Text.Length == 0)
			{
				return true;
			}
			if(!isNumeric(entry.Text))
			{
				entry.Focus();
				string[] param = {caption};
				MessageUtil.showMessage("HMSVCOMN_06", param);
				return false;
			}
			return true;
		}

		/**
		 * 全体にWAITカーソルを設定する
		 */
		public void cursorWait(Form thisForm)
		{
			thisForm.Cursor = Cursors.WaitCursor;
		}
		
		/**
		 * 全体にWAITを解除する
		 */
		public void cursorNormal(Form thisForm)
		{
			thisForm.Cursor = Cursors.Default;
		}

		/**
		 * byte数カウント（バイト数取得） 
		 */
		public static int lenByte(string target)
		{
			// Counts Shift_JIS bytes, where ASCII takes 1 byte and full-width kana or kanji take
			// 2, so "あA" gives 3.
			return Encoding.GetEncoding("Shift_JIS").GetByteCount(target);
		}

		/**
		 * byte数に収まるまで末尾の文字を除く（2バイト文字を分断しない）
		 */
		public static string cutByte(string stTarget, int iByteSize)
		{
			// Characters are removed from the end one at a time until the byte count fits. An
			// empty result is possible.
			string sub = stTarget;
			// "あいう" with a limit of 5 is 6 bytes, so one character goes and "あい" at 4 bytes is
			// returned. Removing whole characters keeps double-byte characters intact.
			while(sub.Length > 0 && lenByte(sub) > iByteSize)
			{
				sub = sub.Substring(0, sub.Length - 1);
			}
			return sub;
		}

		/**
		 * byte単位の切り出し（LEFT) 
		 */
		 public static string LeftB(string stTarget, int iByteSize)
		 {
			 // Takes iByteSize bytes from the first byte (start position 1).
			 return MidB(stTarget, 1, iByteSize);
		 }
		 
		 /**
		  * byte単位の切り出し（MID)文字数 
		  */
		 public static string MidB(string stTarget, int iStart)
		 {
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			byte[] bs = enc.GetBytes(stTarget);
			// iStart is 1-based. "abcde" with iStart 2 reads from byte index 1 for 4 bytes and
			// gives "bcde".
			return enc.GetString(bs, iStart - 1, bs.Length - iStart + 1);
		}
		
		/**
		 * byte単位の切り出し（MID)
		 */
		public static string MidB(string stTarget, int iStart, int iByteSize)
		{
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			byte[] bs = enc.GetBytes(stTarget);
			// "abcde" with iStart 2 and iByteSize 3 gives "bcd". A range past the end makes
			// GetString throw ArgumentOutOfRangeException.
			return enc.GetString(bs, iStart - 1, iByteSize);
		}
		
		/**
		 * byte単位の切り出し（RIGHT)
		 */
		 public static string RightB(string stTarget, int iByteSize)
		 {
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			byte[] bs = enc.GetBytes(stTarget);
			// Takes the last iByteSize bytes, so "abcde" with 2 gives "de".
			return enc.GetString(bs, bs.Length - iByteSize, iByteSize);
		}

		/**
		 * 自分自身のバージョン情報を取得します
		 */
		public string getVersion()
		{
			FileInfo fi = new FileInfo(Application.ExecutablePath);
			// The version text is the executable's last write time in the culture's short date and
			// time formats, as " (ver.<date> <time>)".
			return " (ver." + fi.LastWriteTime.ToShortDateString() + " " + fi.LastWriteTime.ToShortTimeString() + ")";
		}

        /**
         * YYYYMMDD形式をYYYY/MM/DD形式に修正
         */
		public string dateFormat(String yyyyMMdd)
		{
			string newDt = yyyyMMdd;
			// Only the length is checked. Any 8-character string gets slashes after its 4th and
			// 6th characters, and other lengths come back unchanged.
			if(yyyyMMdd.Length == 8)
			{
				newDt = yyyyMMdd.Substring(0, 4) + "/" + yyyyMMdd.Substring(4, 2) + "/" + yyyyMMdd.Substring(6, 2);
			}
			return newDt;
		}

		/**
		 * DataGridViewのデータをCSVに出力する
		 */
		protected void outputCsv(DataGridView grdList)
		{
			// ファイル名の取得（拡張子が無い場合はCSVとする）
			string fileName = FileUtil.getCsvFilename();
			// An empty name means the user cancelled the file choice.
			if (String.Empty.Equals(fileName))
			{
				// 取消処理
				return;
			}

			StreamWriter outStrm = null;
			string outStr = "";
			string cell = "";
			try
			{
				//CSV出力用）
				outStrm = new StreamWriter(fileName, false, Encoding.GetEncoding("shift-jis"));

				//タイトル
				int i;
				// The header row is written first, then one line per grid row. Every field goes
				// through FileUtil.csvField and fields are joined with commas.
				for (i = 0; i < grdList.ColumnCount; i++)
				{
					cell = "";
					if(grdList.Columns[i].HeaderText != null)
					{
						cell = grdList.Columns[i].HeaderText;
					}
					if(i > 0)
					{
						outStr += ",";
					}
					outStr += FileUtil.csvField(cell);
				}
				outStrm.WriteLine(outStr);
				//データ
				foreach (DataGridViewRow row in grdList.Rows)
				{
					outStr = "";
					for (i = 0; i < grdList.ColumnCount; i++)
					{
						cell = "";
						if (row.Cells[i].Value != null)
						{
						   // A null cell becomes an empty field, which keeps the column positions
						   // aligned.
						   cell = row.Cells[i].Value.ToString();
						}
						if(i > 0)
						{
							outStr += ",";
						}
						outStr += FileUtil.csvField(cell);
					}
					outStrm.WriteLine(outStr);
				}
				outStrm.Flush();
				// Closing here and nulling the field stops finally from closing the stream again.
				// The completion message appears only after every row has been written.
				outStrm.Close();
				outStrm = null;
				MessageUtil.showMessage("ROSVCOMN_15", new string[] {"CSV出力"});
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				 //Close
				if (outStrm != null) 
				{
				   outStrm.Close();
				   outStrm = null ;
				}
			}
		}

		/**
		 * 指定された文字列をログ出力に出力します。
		 */
		public void logOutput(string detail)
		{
			// The full text goes to the Logger, while the database copy may be shortened.
			Logger.outputLog(detail);

			string dbDetail = detail;
			// Texts longer than 256 characters are cut to their first 256 characters for the
			// database row.
			if(dbDetail.Length > 256)
			{
				dbDetail = dbDetail.Substring(0, 256);
			}
			
			string param = "";
			// The parameter order, batch number first and then detail, must match the logOutput
			// section that is run under the BaseLogic program id.
			param = addSqlParam(param, nowBatchNo.ToString()); // バッチ通番
			param = addSqlParam(param, dbDetail); // 明細
			// With a transaction open, this insert runs on activeDb without committing, so
			// rollbackTran also discards the log row.
			executeFileCommit(PRG_ID, "logOutput", param);
		}

		/**
		 * DSN名を取得する
		 */
		public string getDsnName()
		{
			string dsnName = "";
			// Looks up the host name of each local address and joins them with no separator.
			IPHostEntry entry = Dns.Resolve(Dns.GetHostName());
			IPAddress[] adrList = entry.AddressList;
			foreach(IPAddress address in adrList)
			{
				dsnName += Dns.GetHostByAddress(address).HostName.ToString();
			}
			return dsnName;
		}
		
		/**
		 * 日付・月の加減算を行ないます
		 */
		public string getAddDate(string yyyyMMdd, int addValue)
		{
			// Parse throws FormatException on an input that cannot be parsed. Added days that
			// cross a month or year end roll over into the following period.
			return DateTime.Parse(dateFormat(yyyyMMdd)).AddDays(addValue).ToString("yyyyMMdd");
		}

		public string getAddMonth(string yyyyMMdd, int addValue)
		{
			// AddMonths clamps the day to the target month's length, so day 31 moved into a 30-day
			// month becomes day 30.
			return DateTime.Parse(dateFormat(yyyyMMdd)).AddMonths(addValue).ToString("yyyyMMdd");
		}
		
		public string getNullString(object oValue)
		{
			string ans = "";
			// A null value gives "" instead of throwing.
			if (oValue != null) {
				ans = oValue.ToString();
			}
			return ans;
		}
	}
}
