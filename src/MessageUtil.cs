/*
 * Shows dialog messages defined in the "Message" config section, which the static constructor
 * loads into a SortedList keyed by message id. showMessage reads an entry of the form
 * "type,text[,defaultButton]" and picks buttons and icon from the type letter. It fills {n}
 * placeholders from the parameters and returns the user's DialogResult. An id with no entry still
 * shows a warning box, whose text is var_dump's reflection listing of the parameters. Both paths
 * title the box with GlobalInf.CONST_SYSTEM_NAME followed by the id in brackets.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.Text;

namespace torrelio
{
    /// <summary>
    /// メッセージ表示に使用するクラス
    /// </summary>
    public abstract class MessageUtil
    {

        /// <summary>
        /// Builds a text listing of obj's public properties by reflection, one "Name = value" line
        /// each, recursing into each non-null value. Padding grows with depth: level 0 has none,
        /// level 1 gets "|..." and level 2 "|   |...". String values are shown in quotes, and any
        /// property whose getter throws is skipped.
        /// </summary>
        public static String var_dump(Object obj, int recursion)
        {
            StringBuilder result = new StringBuilder();

            // Beyond depth 4 an empty string is returned, which also ends cycles between objects
            // that point back at each other. A null object, such as no parameters, dumps nothing.
            if (recursion < 5 && obj != null) // protects against excessive recursion
            {
                Type t   = obj.GetType();
                PropertyInfo[] properties = t.GetProperties();

                foreach (PropertyInfo prop in properties)
                {
                    try
                    {
                        Object propValue = prop.GetValue(obj, null);
                        String padding = String.Empty;
                        String singleIndent = "|   ";    // single level indent
                        String singlePadding = "|...";  // will join with singleIndent and += to become padding
                        if (recursion > 0) {
                            padding = new StringBuilder(singlePadding).Insert(0, singleIndent, recursion - 1).ToString();
                        }

                        // write top property information
                        if (propValue != null)
                        {
                            string propValueStr = propValue.ToString();
                            if (propValue is String) propValueStr = '"' + propValueStr + '"';
                            result.AppendFormat("{0}{1} = {2}\n", padding, prop.Name, propValueStr);

                            // if this property has any sub-properties, iterate them
                            try
                            {
                                // A non-collection value is dumped one level deeper. A collection
                                // first lists each item as "Name[i] = item" and dumps that item
                                // two levels down, then dumps the collection's own properties.
                                if (!(propValue is System.Collections.ICollection))
                                {
                                    result.Append(var_dump(propValue, recursion + 1));
                                }
                                else
                                {
                                    // this is enumerable and can contain multiple child objects, which we cast as a collection
                                    System.Collections.ICollection enumerable = (System.Collections.ICollection)propValue;
                                    int count = 0;

                                    // iterate each and add its child properties, incrementing the loop counter afterward
                                    foreach (var item in enumerable)
                                    {
                                        String keyname = String.Format("{0}[{1}]", prop.Name, count);
                                        padding = new StringBuilder(singlePadding).Insert(0, singleIndent, recursion).ToString();
                                        // A null item throws here, and the surrounding catch
                                        // absorbs it, dropping the remaining items and the
                                        // collection's own properties.
                                        result.AppendFormat("{0}{1} = {2}\n", padding, keyname, item.ToString());
                                        result.Append(var_dump(item, recursion + 2));
                                        count++;
                                    }
                                    result.Append(var_dump(propValue, recursion + 1));
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            result.AppendFormat("{0}{1} = {2}\n", padding, prop.Name, "null");
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// メッセージテーブルを保持するハッシュ
        /// </summary>
        private static SortedList messageTable = null;

        /// <summary>
        /// If loading fails the table stays null, and every id then takes the fallback path in
        /// showMessage.
        /// </summary>
        static MessageUtil()
        {
            messageTable = null;
            try
            {
                messageTable = ConfigUtil.getGlobalConfig("Message");
            }
            catch(Exception)
            {
            }

        }

        /// <summary>
        /// Returns null both when the table is missing and when the id has no entry.
        /// </summary>
        private static String getItem(String msgId)
        {
            String ret = null;
            if (messageTable != null)
            {
                if(messageTable.ContainsKey(msgId))
                {
                    ret = (String)messageTable[msgId];
                }
            }
            return ret;
        }

        /// <summary>
        /// Replaces each "{i}" with the i-th parameter, so "Code {0} in {1}" with ["A","B"] becomes
        /// "Code A in B"; placeholders beyond the array's length stay as written.
        /// </summary>
        private static String setParams(String msgStr, String[] msgParams)
        {
            if (msgParams != null)
            {
                for (int i = 0; i < msgParams.Length; i++)
                {
                    //{n}を、i番目のパラメータに変換する
                    msgStr = msgStr.Replace("{" + i.ToString() + "}", msgParams[i]);
                }
            }
            return msgStr;
        }

        public static DialogResult showMessage(String msgId, String[] msgParams)
        {

            String msgInfo = getItem(msgId);
            if(msgInfo == null)
            {
                // For an unknown id the text comes from var_dump, which for a string array lists
                // the array's public properties, such as Length, rather than a formatted message;
                // null parameters give an empty text.
                return  System.Windows.Forms.MessageBox.Show(var_dump(msgParams, 0), GlobalInf.CONST_SYSTEM_NAME + " [" + msgId + "]", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MessageBoxButtons btn = MessageBoxButtons.OK;       //ボタンの種類
            MessageBoxIcon icon = MessageBoxIcon.Information;   //アイコンの種類
            MessageBoxDefaultButton defBtn = MessageBoxDefaultButton.Button1;  //デフォルトボタン

            // The entry is split on every comma, so the message text itself cannot contain one;
            // "E,Bad value {0},2" yields type E, the text, and default button 2.
            String[] list = msgInfo.Split(",".ToCharArray());
            // A type letter other than E, I, Q or Y keeps an OK button with the Information icon.
            switch (list[0])
            {
                case "E":
                    //エラーIDの場合
                    btn = MessageBoxButtons.OK;
                    icon = MessageBoxIcon.Warning;
                    break;
                case "I":
                    //情報IDの場合
                    btn = MessageBoxButtons.OK;
                    icon = MessageBoxIcon.Information;
                    break;
                case "Q":
                    //確認IDの場合
                    btn = MessageBoxButtons.OKCancel;
                    icon = MessageBoxIcon.Question;
                    break;
                case "Y":
                    //確認IDの場合
                    btn = MessageBoxButtons.YesNo;
                    icon = MessageBoxIcon.Question;
                    break;
            }

            //Messageのパラメータを編集する
            // "\n"を改行コードに変更する
            list[1] = list[1].Replace("\\n", "\n");

            //ここでパラメータを編集する
            msgInfo = setParams(list[1], msgParams);

            //デフォルトボタンが指定されていた場合
            if (list.Length > 2)
            {
                // Only "1" to "3" change the default button; any other value keeps Button1.
                switch (list[2])
                {
                    case "1":
                        defBtn = MessageBoxDefaultButton.Button1;
                        break;
                    case "2":
                        defBtn = MessageBoxDefaultButton.Button2;
                        break;
                    case "3":
                        defBtn = MessageBoxDefaultButton.Button3;
                        break;
                }
            }

            // With no configured system name, the title is just " [id]".
            String title = GlobalInf.CONST_SYSTEM_NAME + " [" + msgId + "]";

            DialogResult result = System.Windows.Forms.MessageBox.Show(msgInfo, title, btn, icon, defBtn);

            // For Q and Y messages, callers compare this with OK or Yes to tell confirmation from
            // cancellation.
            return result;
        }
        public static DialogResult showMessage(String msgId)
        {
            // Shorthand for a message without placeholders; setParams then leaves the text
            // unchanged, and an unknown id gives an empty warning box.
            return showMessage(msgId, null);
        }

    }
}
