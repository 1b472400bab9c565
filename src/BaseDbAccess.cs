using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
///     DBアクセスのベースクラス
/// </summary>
public abstract class BaseDbAccess
{
	//ログファイル名
	private const string LOGFILENAME = "database.log";

	private bool _debugMode = false;

	/// <summary>
	///  DBへ接続する。
	/// </summary>
	/// <param name="connStr">DB接続文字列</param>
	/// <param name="timeOutValue">処理タイムアウト</param>
	public abstract bool connect( string connStr, int timeOutValue );

	/// <summary>
	///  DBを切断する。
	/// </summary>
	public abstract void disconnect();

	/// <summary>
	///     トランザクションを開始する
	/// </summary>
	public abstract bool beginTran();

	/// <summary>
	///     コミットする
	/// </summary>
	public abstract void commitTrans();

	/// <summary>
	///     ロールバックする
	/// </summary>
	public abstract void rollBackTrans();

	/// <summary>
	///  DB問い合わせを実行する。
	/// </summary>
	/// <param name="sql">SQL文</param>
	/// <returns>問い合わせにより、取得したオブジェクト配列の配列リストを返す</returns>
	public abstract ArrayList selectDb( string sql );

	/// <summary>
	///  DB問い合わせを実行する。
	/// </summary>
	/// <param name="sql">SQL文</param>
	/// <param name="colList">カラム情報配列リスト</param>
	/// <param name="bindValues">SQL中の ? に順に渡す値（なければnull）</param>
	/// <returns>問い合わせにより、取得したオブジェクト配列の配列リストを返す</returns>
	public abstract ArrayList selectDb( string sql, ArrayList colList, ArrayList bindValues );

	/// <summary>
	///  DB問い合わせを実行する。
	/// </summary>
	/// <param name="sql">SQL文</param>
	/// <param name="ds">問い合わせにより、取得したデータセット</param>
	/// <param name="srcTable">問い合わせにより、取得したデータセットの対象テーブル名</param>
	/// <param name="bindValues">SQL中の ? に順に渡す値（なければnull）</param>
	public abstract void selectDbSet( string sql, DataSet ds, string srcTable, ArrayList bindValues );

	/// <summary>
	///  SQLを実行する。
	/// </summary>
	/// <param name="sql">SQL文</param>
	/// <returns>SQLの成否</returns>
	public abstract bool execute( string sql );

	/// <summary>
	///  バインディングつきのSQLを実行する。
	/// </summary>
	/// <param name="sql">SQL文</param>
	/// <param name="binParamMap">バインディングマップデータ</param>
	/// <param name="bindValues">SQL中の ? に順に渡す値（なければnull）</param>
	/// <returns>SQLの成否</returns>
	public abstract bool execute( string sql, Hashtable binParamMap, ArrayList bindValues );

	/// <summary>
	///  getSqlFromFileが集めたバインド値を、コマンドのパラメータに順に加える。
	/// </summary>
	protected static void addBindValues( OleDbCommand cmd, ArrayList bindValues ) {
		// OleDb binds by position, not by name, so the order of bindValues must match the order of
		// ? in the SQL. A null list adds nothing.
		if( bindValues != null ) {
			foreach( object value in bindValues ) {
				cmd.Parameters.AddWithValue( "?", value );
			}
		}
	}

	/// <summary>
	/// ログ出力
	/// </summary>
	protected void logoutput(string strMsg) {
		// An empty log path turns logging off.
		if (mstrLogFilename != String.Empty) {
			try {
				var logdir = Path.GetDirectoryName(mstrLogFilename);
				if (!Directory.Exists(logdir)) {
					Directory.CreateDirectory(logdir);
				}
			} catch (Exception e) {
				//--Dumyモジュール等、ログを出力しない場合はディレクトリを作成できないため、メッセージ等を出さずに突破する。
			}
			Encoding myEncoding = Encoding.GetEncoding("shift_jis");
			// Each message is appended after a separator line, with the local time, in Shift_JIS.
			File.AppendAllText(mstrLogFilename, "\n-------------------------------------------------------------------------------------\n"
												+ System.DateTime.Now.ToString() + " " + strMsg + "\n", myEncoding); 
		}
	}

	private string mstrLogFilename = String.Empty;

	private int mintTimeOut = -1;

	/// <summary>
	///     コンストラクタ
	/// </summary>
	public BaseDbAccess(string logPath) {
		if (logPath != String.Empty) {
			// The log file is always named database.log inside logPath.
			mstrLogFilename = logPath + "/" + LOGFILENAME;
		}
	}

	///<summary>
	/// SQLデバッグモード設定・取得
	///</summary>
	public bool debugMode
	{
		get {
			return _debugMode;
		}
		set {
			_debugMode = value;
		}
	}

	/// <summary>
	/// SQLファイルのある場所を設定・取得
	/// </summary>
	public string scriptDir
	{
		get {
			return lvstr_scriptdir;
		}

		set {
				lvstr_scriptdir = value;

		}
	}

	/// <summary>
	///  SQLファイルからSQLを取得し、DB問い合わせを実行する。
	/// </summary>
	/// <param name="vPstrFileName">SQLファイル名（先頭ディレクトリから書くこと)</param>
	/// <param name="vPstrID">セクション名</param>
	/// <param name="vPstrParam">置換文字列（デリミタは擬似タブ文字）</param>
	/// <param name="bindTbl">バインディング情報Table</param>
	/// <returns>問い合わせにより、取得したオブジェクト配列の配列リストを返す</returns>
	public ArrayList selectFile( string vPstrFileName, string vPstrID, string vPstrParam, Hashtable bindTbl ) {
		// カラム情報配列リストを取得せずに呼び出す
		return selectFile( vPstrFileName, vPstrID, vPstrParam, bindTbl, null );
	}

	/// <summary>
	///  SQLファイルからSQLを取得し、DB問い合わせを実行する。
	/// </summary>
	/// <param name="vPstrFileName">SQLファイル名（先頭ディレクトリから書くこと)</param>
	/// <param name="vPstrID">セクション名</param>
	/// <param name="vPstrParam">置換文字列（デリミタは擬似タブ文字）</param>
	/// <param name="bindTbl">バインディング情報Table</param>
	/// <param name="colList">カラム情報配列リスト</param>
	/// <returns>問い合わせにより、取得したオブジェクト配列の配列リストを返す</returns>
	public ArrayList selectFile( string vPstrFileName, string vPstrID, string vPstrParam, Hashtable bindTbl, ArrayList colList ) {

		// SQLファイルから取得したSQLの文字列で、DB問い合わせを実行し、結果を返す
		ArrayList bindValues = new ArrayList();
		// The argument is evaluated before selectDb runs, so bindValues is already filled when the
		// query is made.
		return selectDb( getSqlFromFile( vPstrFileName, vPstrID, vPstrParam, bindTbl, bindValues ), colList, bindValues );
	}

	/// <summary>
	///  SQLファイルからSQLを取得し、DB問い合わせを実行する。
	/// </summary>
	/// <param name="vPstrFileName">SQLファイル名（先頭ディレクトリから書くこと)</param>
	/// <param name="vPstrID">セクション名</param>
	/// <param name="vPstrParam">置換文字列（デリミタは擬似タブ文字）</param>
	/// <param name="bindTbl">バインディング情報Table</param>
	/// <param name="ds">問い合わせにより、取得したデータセット</param>
	/// <param name="srcTable">問い合わせにより、取得したデータセットの対象テーブル名</param>
	public void selectFileSet( string vPstrFileName, string vPstrID, string vPstrParam, Hashtable bindTbl, DataSet ds, string srcTable ) {

		// SQLファイルから取得したSQLの文字列で、DB問い合わせを実行し、結果を返す
		ArrayList bindValues = new ArrayList();
		selectDbSet( getSqlFromFile( vPstrFileName, vPstrID, vPstrParam, bindTbl, bindValues ), ds, srcTable, bindValues );
	}

	/// <summary>
	///  SQLファイルからSQLを取得し、DB問い合わせを実行する。
	/// </summary>
	/// <param name="vPstrFileName">SQLファイル名（先頭ディレクトリから書くこと)</param>
	/// <param name="vPstrID">セクション名</param>
	/// <param name="vPstrParam">置換文字列（デリミタは擬似タブ文字）</param>
	/// <param name="bindTbl">バインディング情報Table</param>
	/// <returns>SQLの成否</returns>
	public bool executeFile( string vPstrFileName, string vPstrID, string vPstrParam, Hashtable bindTbl ) {

		// SQLファイルから取得したSQLの文字列で、SQL文を実行し、結果を返す
		ArrayList bindValues = new ArrayList();
		// No binding map is passed; only the ? values gathered from the file are used.
		return execute( getSqlFromFile( vPstrFileName, vPstrID, vPstrParam, bindTbl, bindValues ), null, bindValues );
	}

	// SQLファイルのあるディレクトリ名
	private string lvstr_scriptdir = "";


	/// <summary>
	///  SQLファイルからSQLを抜き出す
	/// </summary>
	/// <param name="vPstrFileName">SQLファイル名（先頭ディレクトリから書くこと)</param>
	/// <param name="vPstrID">セクション名</param>
	/// <param name="vPstrParam">置換文字列（デリミタは擬似タブ文字）</param>
	/// <param name="bindTbl">バインディング情報Table</param>
	/// <param name="bindValues">:名前 を置き換えた ? の値を、出現順に受け取るリスト</param>
	/// <returns>設定したSQL</returns>
	public string getSqlFromFile( string vPstrFileName, string vPstrID, string vPstrParam, Hashtable bindTbl, ArrayList bindValues ){
		string wstrNewSQL	= "";		// 戻り値用 
		int wintCounter		= 0; 
		string wstrFilePath	= null;		// SQLファイルのファイルパス用
		StreamReader wsr	= null;		// ファイルリーダー用
		string wstr			= null;		// SQLファイルからの取得用
		string wstrLine		= null;		// (前処理後の)一行読み込み用
		bool wblnIDfound	= false;	// セクション名が見つかった時に真を返す
		string wstrWork		= string.Empty;
		bool wsw_wrap		= false;	// 複数行コメント継続中
		int index			= 0;
		int chr				= 0;
		int chrEnd			= 0;
		bool work			= false;
		string[] wstrtoken	= null;		//Split用

		try {
			// scriptDir is joined without a separator, so it must end with one: "sql/" + "A/B"
			// gives "sql/A/B.sql".
			wstrFilePath = scriptDir + vPstrFileName + ".sql";	// 引数からファイルパスを作成する。

			// パラメータを配列に分割
			if( 0 < vPstrParam.Length
					&& "\b".Equals( vPstrParam.Substring( (vPstrParam.Length -1))) ) {
					vPstrParam = vPstrParam.Substring( 0, vPstrParam.Length - 1 );
			}
			wstrtoken = vPstrParam.Split( new string[] { "\b" }, StringSplitOptions.None );

			//セクション指定なしの場合は全てを検出する
			if( string.IsNullOrEmpty( vPstrID.Trim() ) ) {
				wblnIDfound = true;
			}

			wsr = new StreamReader( wstrFilePath, Encoding.GetEncoding( "shift-jis" ) );

			// ファイルの終端まで読み込み
			while( wsr.Peek() > -1 ){
				// 一行取得
				wstr = wsr.ReadLine();

				// コメント行を削除（--以降を削除）
				index = wstr.IndexOf( "--" );
				// A "--" anywhere cuts the line, including one inside a quoted literal.
				if( 0 < index ) {
					wstr = wstr.Substring( 0, index );
				} else if( index == 0 ) {
					wstr = "";
				}

				// マルチコメント(/* ～ */)がないかチェック
				work = false;
				do {
					chr = wstr.IndexOf( "/*" );
					chrEnd = wstr.IndexOf( "*/" );
					if( 0 <= chr || 0 <= chrEnd ) {
						// コメントを見つけたとき（!=-1:見つけたとき ==-1:見つからなかった時）
						if( 0 <= chr & 0 <= chrEnd & chr < chrEnd | 0 <= chr & chrEnd < 0 ) {
							// 開始　＆ 終端 ＋ 開始　＆　終端無し
							if( 0 <= chrEnd ) {
								// 開始 ＆ 終端
								wstr = wstr.Substring( 0, chr ) + wstr.Substring( chrEnd + 2 );
								wsw_wrap = false;
							} else {
								// 開始 ＆ 終端無し
								wstr = wstr.Substring( 0, chr );
								wsw_wrap = true;
							}
						} else {
							// 終端のみ
							wstr = wstr.Substring( chrEnd + 2 );
							wsw_wrap = false;
						}
						work = true; // 検索済みの印
					}
				} while( 0 <= chr || 0 <= chrEnd ); // 全て検索（処理）して抜ける

				// タブを空白に置換えて前後の空白を削除
				wstrLine = wstr.Replace( "\t", " " ).Trim();

				// 空行はスキップ
				if( string.IsNullOrEmpty( wstrLine ) ) {
					continue;
				}
				// コメント行の場合はスキップ
				if( wsw_wrap & !work ) { // 繰り越しコメント、かつ未検索の場合はスキップ
					// Lines with no marker, inside a comment carried over from earlier lines, are
					// dropped.
					continue;
				}
				//セクション指定がある場合
				if( !string.IsNullOrEmpty( vPstrID.Trim() ) ) {
					// A [name] header matches case-insensitively. After the section is found, the
					// next header ends the read. With no section given, headers are not treated
					// specially.
					if( "[" == wstrLine.Substring( 0, 1 ) & "]" == wstrLine.Substring( wstrLine.Length - 1 ) ) {
						// 指定されたセクションを探す
						if( wstrLine.Substring( 1, wstrLine.Length - 2 ).Trim().ToUpper().Equals( vPstrID.ToUpper() ) ) {
							wblnIDfound = true;
							continue;
						} else if( wblnIDfound ) {
							// ブロックの最後に達したのでファイルを抜ける
							break;
						}
					}
					// 指定セクション内でなければ無処理で次の行へ
					if( !wblnIDfound ) {
						continue;
					}
				}

				// SQL文を取得できているか？
				if( !string.IsNullOrEmpty( wstrWork ) ) {
					wstrWork += "\n"; // 改行をつける
				}
				// Appends the line with comments removed but with its tabs and spacing kept, and
				// joins lines with "\n".
				wstrWork += wstr;
			} // 終端までループ

			// Thrown when the section name never appeared in the file.
			if( !wblnIDfound ) {
				throw new Exception( "SQLファイルに指定されたセクションが見つかりませんでした。\n\nファイル\t->" + wstrFilePath + "\nセクション\t->" + vPstrID );
			}

			if( !string.IsNullOrEmpty( wstrWork.Trim() ) ) {
				// 関数の引数を指定した分置換
				for( wintCounter = wstrtoken.Length - 1; 0 <= wintCounter; wintCounter-- ){
					wstrWork = wstrWork.Replace( "&" + ( wintCounter + 1 ), wstrtoken[wintCounter] );
				}
			}

			if( bindTbl != null ) {
				// :名前（':名前' も同じ）はパラメータ ? に置き換え、値は出現順に bindValues へ渡す
				wstrWork = Regex.Replace( wstrWork, "':(\\w+)'|:(\\w+)", m => {
					string key = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
					if( !bindTbl.ContainsKey( key ) ) {
						// Names missing from bindTbl stay as written and add no value.
						return m.Value;
					}
					bindValues.Add( bindTbl[key] );
					return "?";
				} );
			}

			// 関数に戻り値として、SQLの文字列を返す
			wstrNewSQL = wstrWork;

			// ファイルをCloseしておく
			if( wsr != null ) {
				try{
					wsr.Close();
					// Set to null so the finally block does not close the reader a second time.
					wsr = null;
				} catch( Exception e ){ }
			}
			return wstrNewSQL;
		}
		catch( Exception e ){
			throw e;
		}
		finally {
			// ファイルをCloseしておく
			if( wsr != null ) {
				try{
					wsr.Close();
					wsr = null;
				} catch( Exception e ){ }
			}
		}
	}

	/// <summary>
	/// 置換え用文字列追加
	/// </summary>
	/// <param name="vPstrParam">置換え用文字列</param>
	/// <param name="vPstrParamAdd">追加する文字列</param>
	/// <returns>置換え用文字列</returns>
	public static string addParam( string vPstrParam, string vPstrParamAdd ) {
		// Each value ends with the "\b" delimiter: addParam(addParam("", "A"), "B") gives
		// "A\bB\b".
		return vPstrParam + vPstrParamAdd + "\b";
	}
}
