/*
 * Reads settings from app.config and from INI-style .conf files in the configPath folder, caching
 * each parsed file by name. loadFile turns a Shift-JIS file into sections of key/value
 * SortedLists. getConfigList loads a file on first use, keeps it in globalMap or formMap, and
 * returns one section, or null when the section is absent. Global and database settings come from
 * global.conf and database.conf; form settings come from a file named after the form id. clearAll
 * empties both caches, so the next request reads the files again.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Configuration;  

namespace torrelio
{
	/// <summary>
	/// 各種設定ファイル値を取得する.
	/// </summary>
	public abstract class ConfigUtil
	{
		/// <summary>
	    /// カテゴリ：画面.
	    /// </summary>
		public const string CONFIG_FORM = "Form";
        /// <summary>
        /// Keyed by file id; each value is that file's map of section names to key/value lists.
        /// </summary>
        private static Hashtable globalMap = new Hashtable();
        private static Hashtable formMap = new Hashtable();

        public static void clearAll()
        {
            globalMap.Clear();
            formMap.Clear();
        }

        /// <summary>
        /// NET連携のappConfigから値を取得する.
        /// </summary>
        public static string getAppConfig(string key)
        {
            AppSettingsReader appReader = new AppSettingsReader();  
            
            // A missing key or a failed conversion makes GetValue throw, which is swallowed, so
            // the result is an empty string.
            string rtn = "";
            try
            {
                rtn = (string)appReader.GetValue(key, typeof(string));
            }
            catch (Exception)
            {
            	
            }

            return rtn;
        }
        private static SortedList loadFile(string fileName)
        {
            SortedList wrkMap = new SortedList();
            string sectionName = string.Empty;

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(fileName, Encoding.GetEncoding("shift-jis"));
                while (sr.Peek() > -1)
                {
                    // Lines are trimmed, so indentation does not matter. Blank lines and lines
                    // beginning with # are skipped.
                    string line = sr.ReadLine().Trim();
                    if (string.Empty.Equals(line))
                    {
                        continue;
                    }
                    if (line.IndexOf("#") == 0)
                    {
                        continue;
                    }
                    // A section header is a whole line in brackets; for example, "[Form]" opens
                    // section "Form". Lines before the first header are ignored. A repeated header
                    // makes Add throw, and the catch rethrows it.
                    if (line.IndexOf("[") == 0 &&
                        line.IndexOf("]") == line.Length - 1)
                    {
                        sectionName = line.Substring(1, line.Length - 2);
                        wrkMap.Add(sectionName, new SortedList());
                    }
                    else if (!string.Empty.Equals(sectionName))
                    {
                        //キーと値取得
                        SortedList wrkConfMap = (SortedList)wrkMap[sectionName];
                        // Only the first "=" splits, so a value may hold "=" itself (a connection string).
                        string[] temp = line.Split("=".ToCharArray(), 2);
                        // The first occurrence of a key is kept; later duplicates are reported in
                        // a message box and dropped. A line without "=" is stored with an empty
                        // value after a warning. Example: "a = b=c" stores key "a" with the value
                        // "b=c".
                        if (!wrkConfMap.ContainsKey(temp[0].Trim()))
                        {
                            if (temp.Length < 2)
                            {
                                MessageBox.Show(fileName + ":" + sectionName + ":右辺なし " + temp[0].Trim());
                                wrkConfMap.Add(temp[0].Trim(), "");
                            }
                            else
                            {
                                wrkConfMap.Add(temp[0].Trim(), temp[1].Trim());
                            }
                        }
                        else
                        {
                            MessageBox.Show(fileName + ":" + sectionName + ":重複 " + temp[0].Trim());
                        }
                    }
                }
                // Closes the reader on the normal path; finally closes it again only if this step
                // did not.
                if (sr != null)
                {
                    try
                    {
                        sr.Close();
                        sr = null;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception cle)
            {
                throw cle;
            }
            finally
            {
                if (sr != null)
                {
                    try
                    {
                        sr.Close();
                        sr = null;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return wrkMap;
        }

        private static SortedList getConfigList(Hashtable mapInfo, string mapId, string sectionId)
        {
            SortedList rtn = null;
            SortedList wrkMap = null;
            if (mapInfo.ContainsKey(mapId))
            {
                wrkMap = (SortedList)mapInfo[mapId];
            }
            else
            {
                // configPath is joined directly to the id, so it must end with a path separator.
                // For example, "conf\" plus "global" gives "conf\global.conf".
                string fileName = getAppConfig("configPath") + mapId + ".conf";
                wrkMap = loadFile(fileName);
                // The file is cached only after a successful load. A failed load throws and is
                // tried again on the next call.
                mapInfo.Add(mapId, wrkMap);
            }

            if (wrkMap.ContainsKey(sectionId))
            {
                rtn = (SortedList)wrkMap[sectionId];
            }
            return rtn;
        }

        public static SortedList getGlobalConfig(string catId)
        {
            return getConfigList(globalMap, "global", catId);
        }

        /// <summary>
        /// DB初期セット値取得.
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public static SortedList getDbConfig(string tableId)
        {
            // Database settings share globalMap with global settings and are kept apart by the
            // "database" file id.
            return getConfigList(globalMap, "database", tableId);
        }

        public static SortedList getFormConfig(string formId, string objectId)
        {
            return getConfigList(formMap, formId, objectId);
        }
	}
}
