/*
 * Holds string session values at two levels: a static global map shared by every instance, and a
 * local map owned by each instance. getString checks the local map first, so a local key hides a
 * global key of the same name, and a missing key gives an empty string. getVarString treats a
 * leading "$" as a variable reference and any other text as a literal.
 */
using System.Collections;

namespace torrelio
{
    /// <summary>
    /// セッション変数取扱クラス.
    /// </summary>
    public class SessionUtil
    {
        private Hashtable localMap = new Hashtable();

        /// <summary>
        /// Static, so one map is shared by all instances in the process.
        /// </summary>
        private static Hashtable globalMap = new Hashtable();

        private static void deleteSessionValue(Hashtable mapInfo, string keyId)
        {
            if (mapInfo.ContainsKey(keyId))
            {
                mapInfo.Remove(keyId);
            }
        }
        /// <summary>
        /// Removing before Add turns a set into an overwrite, because Hashtable.Add throws on a
        /// duplicate key.
        /// </summary>
        private static void setSessionValue(Hashtable mapInfo, string keyId, string setValue)
        {
            if (mapInfo.ContainsKey(keyId))
            {
                mapInfo.Remove(keyId);
            }
            mapInfo.Add(keyId, setValue);
        }

        /// <summary>
        /// グローバル変数の登録.
        /// </summary>
        public static void setGlobal(string keyId, string setValue)
        {
            setSessionValue(globalMap, keyId, setValue);
        }

        public static string getGlobal(string keyId)
        {
            string rtn = string.Empty;
            if (globalMap.ContainsKey(keyId))
            {
                rtn = globalMap[keyId].ToString();
            }
            return rtn;
        }

        /// <summary>
        /// Returns the live map, so changes made by callers affect later lookups.
        /// </summary>
        public Hashtable getLocalMap()
        {
            return localMap;
        }
        public void setLocal(string keyId, string setValue)
        {
            setSessionValue(localMap, keyId, setValue);
        }

        public void deleteLocal(string keyId)
        {
            deleteSessionValue(localMap, keyId);
        }

        /// <summary>
        /// 指定のキーからセッション変数を取得する.
        /// </summary>
        public string getString(string keyId)
        {
            string rtn = string.Empty;
            if (localMap.ContainsKey(keyId))
            {
                rtn = localMap[keyId].ToString();
            }
            else if (globalMap.ContainsKey(keyId))
            {
                rtn = globalMap[keyId].ToString();
            }
            return rtn;
        }

        /// <summary>
        /// 指定の変数のキーからセッション変数を取得する
        /// 先頭$なしは文字列扱い.
        /// </summary>
        public string getVarString(string varId)
        {
            // Example: "$user" reads the key "user", and "user" is returned as it is. A "$" alone
            // looks up the empty key.
            if (varId.IndexOf("$") == 0)
            {
                return getString(varId.Substring(1));
            }
            else
            {
                return varId;
            }
        }
    }
}
