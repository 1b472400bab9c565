/*
 * Fills combo boxes with items that carry a hidden key and maps between keys and selections. Each
 * item is one string: the display text padded to 100 characters, a backspace character, then the
 * key. getKeyValue splits on that character to get the key back.
 */
using System;

using System.Windows.Forms;
using System.Collections;
using torrelio;

namespace torrelio
{
    public abstract class ComboUtil
    {
        // プログラムID
        private const string PRG_ID = "ComboUtil";

        // ####################################

        // キーの取得
        private static string getKeyValue(string dispValue)
        {
            string[] values = dispValue.Split("\b".ToCharArray());
            // An item without the separator makes this index throw.
            return values[1];
        }

        // アイテムの追加
        private static void addItem(ComboBox list, string keyValue, string dispValue)
        {
            // For example, key "01" with text "X" gives "X", then 99 spaces, then "\b01". Text
            // longer than 100 characters is not cut.
            string newItem = dispValue.PadRight(100) + "\b" + keyValue;

            list.Items.Add(newItem);

        }

        // ####################################

        // キーの値指定
    	public static void setValue(ComboBox list, string keyValue)
    	{
            int selectedIndex = -1;

            int index = 0;

            foreach (string key in list.Items)
            {
                if (keyValue.Equals(getKeyValue(key)))
                {
                    selectedIndex = index;
                    break;
                }
                index++;
            }

            // No match sets -1, which clears the selection; the first matching item wins.
            list.SelectedIndex = selectedIndex;
        }

        // キーの値取得
        public static string getValue(ComboBox list)
        {
            string ret = "";
            // No selection returns the empty string, which is also the blank item's key.
            if (list.SelectedIndex >= 0)
            {
                ret = getKeyValue(list.Items[list.SelectedIndex].ToString());
            }
            return ret;
        }

        // ####################################
        // 部門リスト用
        public static void bumonList(ComboBox list,bool isBlank,
            // アクセサが必要
            BaseLogic logic)
        {
            list.Items.Clear();


            // Rows come from the logic object's file query named by this class id and the list
            // name. When requested, the blank item goes first.
            ArrayList retList = logic.selectFile(
                PRG_ID,
                "bumonList",
                "");

            if (isBlank)
            {
                addItem(list, "", "");
            }

            foreach (Hashtable bean in retList)
            {
                addItem(list, bean["bumon_cd"].ToString(), bean["bumon_hyoji"].ToString());
            }

        }
        // 操作区分
        public static void opeList(ComboBox list, bool isBlank,
            // アクセサが必要
            BaseLogic logic)
        {
            list.Items.Clear();

            ArrayList retList = logic.selectFile(
                PRG_ID,
                "opeList",
                "");

            if (isBlank)
            {
                addItem(list, "", "");
            }

            foreach (Hashtable bean in retList)
            {
                addItem(list, bean["ope_kind"].ToString(), bean["ope_kind_nm"].ToString());
            }

        }

    }
}
