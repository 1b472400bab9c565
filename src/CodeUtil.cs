/*
 * Looks up general-purpose code lists in a shared code view and caches them by category. The
 * static constructor maps logical column names to real ones from the "@CodeTable" database
 * configuration. getCodeMap runs the query and, when the global cache switch is on, keeps the
 * result in kbnMap; getObject and getName read single rows out of those maps. clearCash and
 * clearAll drop cached entries so the next lookup queries again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;

using torrelio;

namespace torrelio
{
    // 汎用コード関連のユーティリティクラス
    public abstract class CodeUtil
    {

        // 汎用コードリスト保持用
        static Hashtable kbnMap = new Hashtable();

        public static string id_v_hanyo_all = "v_hanyo_all";
        public static string id_han_kbn = "han_kbn";
        public static string id_han_cd = "han_cd";
        public static string id_p_han_cd = "p_han_cd";
        public static string id_c_han_cd = "c_han_cd";
        public static string id_han_nm = "han_nm";

        // オプション項目
        public static string id_sort_key = "";
        /// <summary>
        /// Optional names stay empty unless the configuration has the matching key.
        /// </summary>
        public static string id_mst_cd = "";
        public static string id_mst_size = "";
        public static string id_mst_height = "";
        public static string id_mst_font = "";
        public static string id_monitor_cd = "";
        public static string id_monitor_config = "";

        static CodeUtil()
        {
            try
            {
                SortedList tables = ConfigUtil.getDbConfig("@CodeTable"); ;

                if (tables == null) return; // 未設定の場合は何もしない

                // Required keys are read with no presence check, so a key missing from the
                // configuration sets that name to null. Any exception stops the assignments at
                // that point and is swallowed, and the names not yet reached keep their defaults.
                id_v_hanyo_all = (string)tables["v_hanyo_all"];
                id_han_kbn = (string)tables["han_kbn"];
                id_han_cd = (string)tables["han_cd"];
                id_p_han_cd = (string)tables["p_han_cd"];
                id_c_han_cd = (string)tables["c_han_cd"];
                id_han_nm = (string)tables["han_nm"];
                
                if (tables.ContainsKey("sort_key"))
                {
                    id_sort_key = (string)tables["sort_key"];
                }

                if (tables.ContainsKey("mst_cd"))
                {
                    id_mst_cd = (string)tables["mst_cd"];
                }

                if (tables.ContainsKey("mst_size"))
                {
                    id_mst_size = (string)tables["mst_size"];
                }

                if (tables.ContainsKey("mst_height"))
                {
                    id_mst_height = (string)tables["mst_height"];
                }

                if (tables.ContainsKey("mst_font"))
                {
                    id_mst_font = (string)tables["mst_font"];
                }

                if (tables.ContainsKey("monitor_cd"))
                {
                    id_monitor_cd = (string)tables["monitor_cd"];
                }

                if (tables.ContainsKey("monitor_config"))
                {
                    id_monitor_config = (string)tables["monitor_config"];
                }


            }
            catch (Exception)
            {
            }
        }

        public static void clearAll()
        {
            kbnMap.Clear();
        }
        /// <summary>
        /// Removes only the single-category entry. Entries cached by category and parent, keyed
        /// "category/parent", need the two-argument overload.
        /// </summary>
        public static void clearCash(string hanKbn)
        {
            if (kbnMap.ContainsKey(hanKbn))
            {
                kbnMap.Remove(hanKbn);
            }
        }

        public static void clearCash(string hanKbn, string pHanCd)
        {
            string code = getPairCode(hanKbn, pHanCd);
            if (kbnMap.ContainsKey(code))
            {
                kbnMap.Remove(code);
            }
        }

        // SQL文字列リテラル用のエスケープ
        private static string escapeSql(string value)
        {
            // Doubles each single quote so the value stays one literal: "a'b" becomes "a''b".
            return value == null ? null : value.Replace("'", "''");
        }

        // 汎用区分一覧を検索結果の連想配列で返す
        //（配列の要素は、汎用コード区分テーブルの１レコード分）
        public static SortedList getCodeMap(string hanKbn)
        {
            SortedList map = new SortedList();

            // Rows are keyed by their code column, and two rows with the same code make
            // SortedList.Add throw. With caching off, every call queries again and returns a new
            // list. With caching on, later calls return the same cached instance, so a change one
            // caller makes to it is seen by every later caller.
            if (!kbnMap.ContainsKey(hanKbn))
            {
                string sql = "select * from " + id_v_hanyo_all + " where "
                    + id_han_kbn + " = '" + escapeSql(hanKbn) + "'";

                ArrayList retList = DbUtil.selectDb(sql);

                foreach (Hashtable bean in retList)
                {
                    map.Add(bean[id_han_cd], bean);
                }

                if (GlobalInf.codelistCache)
                {
                    kbnMap.Add(hanKbn, map);
                }
            }
            else
            {
                map = (SortedList)kbnMap[hanKbn];
            }
            return map;
        }

        // 汎用区分一覧を検索結果の連想配列で返す（親指定バージョン）
        //（配列の要素は、汎用コード区分テーブルの１レコード分）
        public static SortedList getCodeMap(string hanKbn, string pHanCd)
        {
            SortedList map = new SortedList();

            string code = getPairCode(hanKbn, pHanCd);

            // Cached under getPairCode, so category "A" with parent "01" is stored as "A/01". Rows
            // here are keyed by the child code column instead of the code column.
            if (!kbnMap.ContainsKey(code))
            {
                string sql = "select * from " + id_v_hanyo_all + " where "
                    + id_han_kbn + " = '" + escapeSql(hanKbn) + "' and "
                    + id_p_han_cd + " = '" + escapeSql(pHanCd) + "'";

                ArrayList retList = DbUtil.selectDb(sql);

                foreach (Hashtable bean in retList)
                {
                    map.Add(bean[id_c_han_cd], bean);
                }

                if (GlobalInf.codelistCache)
                {
                    kbnMap.Add(code, map);
                }
            }
            else
            {
                map = (SortedList)kbnMap[code];
            }
            return map;
        }

        // 指定くぶん、指定IDの連想配列を取得（連想配列がなければnullを返す）
        public static Hashtable getObject(string hanKbn, string hanCd)
        {
            Hashtable ret = null;

            SortedList codeMap = null;

            // 一覧取得
            codeMap = getCodeMap(hanKbn);

            // Returns null both for an unknown code and for a category with no rows.
            if (codeMap.ContainsKey(hanCd))
            {
                ret = (Hashtable)codeMap[hanCd];
            }

            return ret;
        }

        private static string getPairCode(string hanKbn, string pHanCd)
        {
    		return hanKbn + "/" + pHanCd;
        }

        // 指定くぶん、指定ID、親IDの連想配列を取得（連想配列がなければnullを返す）
        public static Hashtable getObject(string hanKbn, string hanCd, string pHanCd)
        {
            Hashtable ret = null;

            SortedList codeMap = null;

            // 一覧取得
            codeMap = getCodeMap(hanKbn, pHanCd);

            // hanCd is matched against the child codes under pHanCd.
            if (codeMap.ContainsKey(hanCd))
            {
                ret = (Hashtable)codeMap[hanCd];
            }

            return ret;
        }

        // 指定くぶん、指定IDの名称取得
        public static string getName(string hanKbn, string hanCd)
        {
            string ret = String.Empty;

            Hashtable retObj = getObject(hanKbn, hanCd);
            
            // An unknown code gives an empty string rather than null.
            if (retObj != null)
            {
                ret = retObj[id_han_nm].ToString();
            }

            return ret;
        }

        // 指定くぶん、指定IDの名称取得（親指定バージョン）
        public static string getName(string hanKbn, string hanCd, string pHanCd)
        {
            string ret = String.Empty;

            Hashtable retObj = getObject(hanKbn, hanCd, pHanCd);

            if (retObj != null)
            {
                ret = retObj[id_han_nm].ToString();
            }

            return ret;
        }

    }
}
