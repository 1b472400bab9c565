/*
 * Holds application-wide display and input settings as static fields, filled once by the static
 * constructor from the "System" section returned by ConfigUtil.getGlobalConfig. Each field keeps
 * its declared default unless its key is present, and boolean keys are read with Boolean.Parse.
 * Named colors and custom masks listed in the config are collected into two hashtables.
 * getSystemColor and getCustomMask read those tables by lower-cased id and show message
 * HMSVCOMN_99 through MessageUtil when a lookup throws.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using torrelio;
using System.Collections;

public class GlobalInf
{
  //システム名を格納する変数
  public static String CONST_SYSTEM_NAME = "";
  //日付６桁モード
  public static bool date6mode = false;
  //日付４桁モード
  public static bool date4mode = false;
  //日付２桁モード
  public static bool date2mode = false;
  //日付フォーマットモード
  public static bool dateFmtMode = false;
  //グリッド罫線の色
  public static bool gridBorderColorFlg = false;
  //グリッドフォーカスできないセルの色
  public static bool gridLockColorFlg = false;
  //グリッドの列幅調整
  public static bool gridColumnResize = true;
  //グリッドフォーカスできないセルの色の初期値
  public static String gridDefaultLockColor = "";
  //カーソルの移動方法
  public static bool cursormovemode = false;
  //検索方法
  public static bool searchdownkey = true;
  //項目変更タイトル
  public static String changedtitledisp = "";
  //複数行の編集
  public static bool multilineblock = false;
  //グリッドの罫線（行）の色
  public static Color gridBorderColor = SystemColors.ControlLight;
  //グリッドのロック（フォーカスが当たらない行）の色
  public static Color gridLockColor = SystemColors.ControlLight;
  //手動でのデータ変更モード
  public static bool manualchangemode = false;
  //画面の表示方法
  public static bool formfixedmode = false;
  //マルチモニター制御
  public static bool multimonitorControl = false;
  //コードリストをキャッシュする
  public static bool codelistCache = true;
  //子コントロールの変更操作のみ監視する
  public static bool bindChildrenChangeOnly = false;
  //すべての数値入力チェックを厳密にする
  public static bool numberStrict = false;
  //必須入力チェック
  public static bool checkInputNeed = false;
  //コードリスト入力チェック
  public static bool checkInputCodelist = false;
  //formViewDB
  public static bool formviewdb = false;
  /// <summary>
  /// Stays empty unless form.view.db is true and the "Server/Database" pair from the dbConnect
  /// setting differs from db.release.key; it then holds that pair in brackets, such as
  /// "[srv1/app]".
  /// </summary>
  public static String dbconninfo = "";
  /// <summary>
  /// ユーザデフォルトカラーテーブルを保持するハッシュ
  /// </summary>
  private static Hashtable colorMap = null;
  /// <summary>
  /// カスタムマスクテーブルを保持するハッシュ
  /// </summary>
  private static Hashtable maskMap = null;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  static GlobalInf()
  {
    // Any exception here ends loading, such as Boolean.Parse given text other than true or false;
    // fields already assigned keep their values and the rest keep their defaults.
    try
    {
      SortedList list = ConfigUtil.getGlobalConfig("System");
      if (list == null)
      {
        // With no System section every field keeps its declared default, including an empty
        // CONST_SYSTEM_NAME.
        return;
      }
      // Without a "name" key the SortedList indexer yields null, so the name becomes null.
      CONST_SYSTEM_NAME = (String)list["name"];
      if (list.ContainsKey("date6mode"))
      {
        date6mode = Boolean.Parse((String)list["date6mode"]);
      }
      if (list.ContainsKey("date4mode"))
      {
        date4mode = Boolean.Parse((String)list["date4mode"]);
      }
      if (list.ContainsKey("date2mode"))
      {
        date2mode = Boolean.Parse((String)list["date2mode"]);
      }
      if (list.ContainsKey("datefmtmode"))
      {
        dateFmtMode = Boolean.Parse((String)list["datefmtmode"]);
      }
      if (list.ContainsKey("cursormovemode"))
      {
        cursormovemode = Boolean.Parse((String)list["cursormovemode"]);
      }
      if (list.ContainsKey("searchdownkey"))
      {
        searchdownkey = Boolean.Parse((String)list["searchdownkey"]);
      }
      if (list.ContainsKey("changedtitledisp"))
      {
        changedtitledisp = (String)list["changedtitledisp"];
      }
      if (list.ContainsKey("multilineblock"))
      {
        multilineblock = Boolean.Parse((String)list["multilineblock"]);
      }
      if (list.ContainsKey("grid.border"))
      {
        String val = (String)list["grid.border"];
        // The value is "R,G,B" in decimal, so "220,220,220" gives Color.FromArgb(220, 220, 220);
        // fewer than three parts throws and ends loading.
        String[] colval = val.Split(",".ToCharArray());
        gridBorderColorFlg = true;
        gridBorderColor = Color.FromArgb(Int32.Parse(colval[0]), Int32.Parse(colval[1]), Int32.Parse(colval[2]));
      }
      if (list.ContainsKey("grid.default.lock"))
      {
        String val = (String)list["grid.default.lock"];
        String[] colval = val.Split(",".ToCharArray());
        gridLockColorFlg = true;
        gridLockColor = Color.FromArgb(Int32.Parse(colval[0]), Int32.Parse(colval[1]), Int32.Parse(colval[2]));
      }
      if (list.ContainsKey("manualchangemode"))
      {
        manualchangemode = Boolean.Parse((String)list["manualchangemode"]);
      }
      if (list.ContainsKey("grid.column.resize"))
      {
        gridColumnResize = Boolean.Parse((String)list["grid.column.resize"]);
      }
      if (list.ContainsKey("formfixedmode"))
      {
        formfixedmode = Boolean.Parse((String)list["formfixedmode"]);
      }
      if (list.ContainsKey("colortable"))
      {
        // colortable lists table names separated by commas, such as "header,error"; each name is
        // resolved through a "color.header" or "color.error" key, and names without such a key are
        // skipped.
        String colorTblStr = (String)list["colortable"];
        if (!String.IsNullOrEmpty(colorTblStr))
        {
          String[] colorTblList = colorTblStr.Split(",".ToCharArray());
          foreach (String colorTbl in colorTblList)
          {
            String colorTblKey = "color." + colorTbl;
            if(!list.ContainsKey(colorTblKey))
            {
              continue;
            }
            String val = (String)list[colorTblKey];
            String[] colval = val.Split(",".ToCharArray());
            if (colorMap == null)
            {
              // The map is created only when at least one color entry exists; otherwise it stays
              // null and getSystemColor throws for every id.
              colorMap = new Hashtable();
            }
            // Hashtable.Add throws on a name listed twice, which ends loading at that point.
            colorMap.Add(colorTbl, Color.FromArgb(Int32.Parse(colval[0]), Int32.Parse(colval[1]), Int32.Parse(colval[2])));
          }
        }
      }
      if (list.ContainsKey("multimonitor.control"))
      {
        multimonitorControl = Boolean.Parse((String)list["multimonitor.control"]);
      }
      if (list.ContainsKey("codelist.cache"))
      {
        codelistCache = Boolean.Parse((String)list["codelist.cache"]);
      }
      if (list.ContainsKey("bind.children.change.only"))
      {
        bindChildrenChangeOnly = Boolean.Parse((String)list["bind.children.change.only"]);
      }
      if (list.ContainsKey("number.strict"))
      {
        numberStrict = Boolean.Parse((String)list["number.strict"]);
      }
      if (list.ContainsKey("check.input.need"))
      {
        checkInputNeed = Boolean.Parse((String)list["check.input.need"]);
      }
      if (list.ContainsKey("check.input.codelist"))
      {
        checkInputCodelist = Boolean.Parse((String)list["check.input.codelist"]);
      }
      if (list.ContainsKey("form.view.db"))
      {
        formviewdb = Boolean.Parse((String)list["form.view.db"]);
        if (formviewdb)
        {
          // A dbConnect value of "Server=srv1;Database=app" yields "srv1/app", which is then
          // compared with db.release.key.
          String connInfo = getDbConnKey(ConfigUtil.getAppConfig("dbConnect"));
          if (!connInfo.Equals((String)list["db.release.key"]))
          {
            dbconninfo = "[" + connInfo + "]";
          }
        }
      }
      if (list.ContainsKey("masktable"))
      {
        //カスタムマスクテーブル定義取得
        String msktblval = (String)list["masktable"];
        if (!String.IsNullOrEmpty(msktblval))
        {
          String[] msktblList = msktblval.Split(",".ToCharArray());
          // Follows the colortable pattern: each name in masktable is resolved through a
          // "mask.custom." key and stored with its raw string value.
          foreach (String msktbl in msktblList)
          {
            String msktblKey = "mask.custom." + msktbl;
            if (!list.ContainsKey(msktblKey))
            {
              continue;
            }
            String val = (String)list[msktblKey];
            if (maskMap == null)
            {
              maskMap = new Hashtable();
            }
            maskMap.Add(msktbl, val);
          }
        }
      }
    }
    catch (Exception)
    {
    }
  }

  /// <summary>
  /// Splits the connection string on ';' and each part on '=', matching the exact, case-sensitive
  /// names Server and Database, with a later match overwriting an earlier one. Any error stops the
  /// scan, and the result is "Server/Database" with empty halves for names not found, so "/" when
  /// neither is found.
  /// </summary>
  private static String getDbConnKey(String sValue)
  {
    String sDataSource = "";
    String sInitialCatalog = "";
    try
    {
      //サーバ名のみ取得
      String[] values = sValue.Split(';');
      foreach (String value in values)
      {
        String[] pair = value.Split('=');
        if ("Server".Equals(pair[0]))
        {
          sDataSource = pair[1];
        }
        else if ("Database".Equals(pair[0]))
        {
          sInitialCatalog = pair[1];
        }
      }
    }
    catch
    {
    }
    return sDataSource + "/" + sInitialCatalog;
  }

  public static Color getSystemColor(String id)
  {
    try
    {
      // A missing id makes the indexer return null, and unboxing null to Color throws, as does a
      // null colorMap; both reach the catch.
      return (Color)colorMap[id.ToLower()];
    }
    catch
    {
      // Shows the undefined id in lower case, then rethrows so the caller still receives the
      // original exception.
      MessageUtil.showMessage("HMSVCOMN_99", new string[] { "未定義[" + id.ToLower() + "]" });
      throw;
    }
  }

  public static String getCustomMask(String id)
  {
    try
    {
      // Unlike colors, a missing mask id returns null without throwing; a null maskMap does throw
      // and reaches the catch.
      return (String)maskMap[id.ToLower()];
    }
    catch
    {
      MessageUtil.showMessage("HMSVCOMN_99", new string[] { "未定義[" + id.ToLower() + "]" });
      throw;
    }
  }
}
