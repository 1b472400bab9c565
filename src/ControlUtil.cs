/*
 * Converts between the stored form of an input value and the text shown on screen, and checks
 * typed input against an input kind. It also reads, writes, clears, locks and colors the program's
 * custom Windows Forms controls through one set of static calls. getDispValue adds prefixes,
 * commas and separators for display, and getOriginalValue strips them again. checkInput validates
 * the raw text, relying on wa2sei to turn an era-coded date into an eight-digit year-month-day
 * string. getFocusOperation and lostFocusOperation work as a pair: the first saves the control's
 * back color in the control itself and paints the highlight, and the second restores it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace torrelio
{
    /// <summary>
    /// Holds only static members; being abstract, it cannot be instantiated directly and is used
    /// through the type name.
    /// </summary>
    public abstract class ControlUtil
    {
        /// <summary>
        /// 入力の種類を定義するEnum
        /// </summary>
        public enum TextKinds
        {
            /// <summary>
            /// 自由
            /// </summary>
            FREE,
            /// <summary>
            /// 数値
            /// </summary>
            NUMBER,
            /// <summary>
            /// ゼロ埋め
            /// </summary>
            ZEROPAD,
            /// <summary>
            /// 日付
            /// </summary>
            DATE,
            /// <summary>
            /// 年月
            /// </summary>
            MONTH,
            /// <summary>
            /// カナ
            /// </summary>
            KANA,
            /// <summary>
            /// 漢字
            /// </summary>
            KANJI,
            /// <summary>
            /// 半角英数
            /// </summary>
            HANKAKU,
            /// <summary>
            /// 年
            /// </summary>
            YEAR,
            /// <summary>
            /// 時刻
            /// </summary>
            TIME,
            /// <summary>
            /// 和暦
            /// </summary>
            WAREKI,
            /// <summary>
            /// 和暦
            /// </summary>
            WAREKI6,
            /// <summary>
            /// 小数点付き数値（小数点以下1衔）
            /// </summary>
            DOUBLE1,
            /// <summary>
            /// 小数点付き数値（小数点以下2衔）
            /// </summary>
            DOUBLE2,
            /// <summary>
            /// 小数点付き数値（小数点以下3衔）
            /// </summary>
            DOUBLE3,
            /// <summary>
            /// 小数点付き数値（小数点以下任意衔学）
            /// </summary>
            DECIMAL,
           
            /// <summary>
            /// 小数点付き数値（小数点以下1衔,カンマなし）
            /// </summary>
            DOUBLE1NC,
            /// <summary>
            /// 小数点付き数値（小数点以下2衔,カンマなし）
            /// </summary>
            DOUBLE2NC,
            /// <summary>
            /// 小数点付き数値（小数点以下3衔,カンマなし）
            /// </summary>
            DOUBLE3NC,

            /// <summary>
            /// 郵便番号
            /// </summary>
            ZIP_NO,
        }

        /// <summary>
        /// フォーカスを受け取ったときに、変更しているバックカラーの値
        /// </summary>
        private static int MC_BCOLOR_FOCUS = Color.FromArgb(255, 255, 223, 255).ToArgb();

        /// <summary>
        /// 表示値から重複値・マスク値を除外した値を返す
        /// </summary>
        /// <param name="resultValue">表示値</param>
        /// <param name="_textKind">変換タイプ</param>
        /// <returns>表示値から重複値・マスク値を除外した値</returns>
        public static string getOriginalValue(string resultValue, TextKinds _textKind, string sPrefix)
        {
            //  数字カンマ変換の数字の場合
            if (_textKind == TextKinds.NUMBER || 
                _textKind == TextKinds.DECIMAL ||
                _textKind == TextKinds.DOUBLE1 ||
                _textKind == TextKinds.DOUBLE2 ||
                _textKind == TextKinds.DOUBLE3 ||
                _textKind == TextKinds.DOUBLE1NC ||
                _textKind == TextKinds.DOUBLE2NC ||
                _textKind == TextKinds.DOUBLE3NC)
            {
                // The prefix is removed before the commas, so a value shown as prefix plus "1,234"
                // comes back as "1234". Every occurrence of the prefix is removed, not only a
                // leading one.
                if (!String.IsNullOrEmpty(sPrefix))
                {
                    resultValue = resultValue.Replace(sPrefix, "");
                }
                // Only commas are stripped; the decimal point and a minus sign stay, so
                // "-1,234.50" becomes "-1234.50".
                resultValue = resultValue.Replace(",", "");

                //  日付の場合
            }
            else if (_textKind == TextKinds.DATE || _textKind == TextKinds.MONTH)
            {
                // Both DATE and MONTH drop every slash, so "1234/56/78" becomes "12345678" and
                // "1234/56" becomes "123456".
                resultValue = resultValue.Replace("/", "");
                //  和暦の場合
            }
            else if (_textKind == TextKinds.WAREKI || _textKind == TextKinds.WAREKI6)
            {
                // Era dates also lose the space that getDispValue puts after the era digit, so "4
                // 12/34/56" becomes "4123456".
                resultValue = resultValue.Replace("/", "");
                resultValue = resultValue.Replace(" ", "");
                //  時刻の場合
            }
            else if (_textKind == TextKinds.TIME)
            {
                // "12:34" becomes "1234".
                resultValue = resultValue.Replace(":", "");
                //  郵便番号の場合
            }
            else if (_textKind == TextKinds.ZIP_NO)
            {
                // The hyphen inserted after the third digit is removed, so "123-4567" returns to
                // "1234567".
                resultValue = resultValue.Replace("-", "");
            }

            // Kinds matched by no branch above (FREE, ZEROPAD, KANA, KANJI, HANKAKU, YEAR) come
            // back exactly as given.
            return resultValue;
        }
        /// <summary>
        /// 値を適正な画面表示値に置きかえる
        /// </summary>
        /// <param name="nValue">元の値</param>
        /// <param name="_textKind">変換タイプ</param>
        /// <param name="iMaxLength">最大文字数</param>
        /// <returns>画面の表示値</returns>
        public static string getDispValue(string nValue, TextKinds _textKind, int iMaxLength, string sPrefix)
        {
            // Any exception from the reformatting below, typically Substring on a value shorter
            // than the layout expects, is swallowed. The method then returns nValue in whatever
            // state it had reached: for DATE, an input of "12345" has already lost its slashes and
            // is returned as "12345" without separators.
            try
            {
                //--------------------------------------
                //  区分に応じて値を修正
                //--------------------------------------
                if (_textKind == TextKinds.NUMBER || 
                    _textKind == TextKinds.DECIMAL ||
                    _textKind == TextKinds.DOUBLE1 ||
                    _textKind == TextKinds.DOUBLE2 ||
                    _textKind == TextKinds.DOUBLE3 ||
                    _textKind == TextKinds.DOUBLE1NC ||
                    _textKind == TextKinds.DOUBLE2NC ||
                    _textKind == TextKinds.DOUBLE3NC)
                {
                    double   nVal;
                    // Text that does not parse as a double is returned as is and without the
                    // prefix, so partly typed or invalid input survives unchanged.
                    if (double.TryParse(nValue, out nVal))
                    {
                        // NUMBER keeps this default pattern, which shows no decimals: 1234567
                        // becomes "1,234,567", and any fraction is rounded away by the format.
                        string sForm = "#,##0";
                        // DECIMAL has no comma and no fixed decimal places: its digits are
                        // shown as entered, so 12.5 stays "12.5".
                        if (_textKind == TextKinds.DOUBLE1) sForm = "#,##0.0";
                        // The comma kinds pad or round to a fixed number of decimals using the
                        // current culture's separators, e.g. DOUBLE2 turns 1234.5 into "1,234.50".
                        if (_textKind == TextKinds.DOUBLE2) sForm = "#,##0.00";
                        if (_textKind == TextKinds.DOUBLE3) sForm = "#,##0.000";
                        // The NC kinds use the same decimal counts without digit grouping, so
                        // DOUBLE1NC turns 1234.56 into "1234.6".
                        if (_textKind == TextKinds.DOUBLE1NC) sForm = "#0.0";
                        if (_textKind == TextKinds.DOUBLE2NC) sForm = "#0.00";
                        if (_textKind == TextKinds.DOUBLE3NC) sForm = "#0.000";

                        // The prefix is put in front of the formatted number; getOriginalValue
                        // strips it again, so both calls need the same prefix for a round trip.
                        nValue = sPrefix + (_textKind == TextKinds.DECIMAL ? nValue.Replace(",", "") : nVal.ToString(sForm));
                    }
                }else if (_textKind == TextKinds.DATE)
                {
                    //  日付の場合
                    nValue = nValue.Replace("/", "");
                    // Expects at least eight digits once slashes are gone: "12345678" becomes
                    // "1234/56/78", and any digits past the eighth are dropped.
                    nValue = nValue.Substring(0, 4) + "/" + nValue.Substring(4, 2) + "/" + nValue.Substring(6, 2);
                }
                else if (_textKind == TextKinds.MONTH)
                {
                    //  年月の場合
                    nValue = nValue.Replace("/", "");
                    // Six digits give year and month: "123456" becomes "1234/56".
                    nValue = nValue.Substring(0, 4) + "/" + nValue.Substring(4, 2);
                }
                else if (_textKind == TextKinds.TIME)
                {
                    //  時刻の場合
                    nValue = nValue.Replace(":", "");
                    // Four digits give hours and minutes: "1234" becomes "12:34". No range check
                    // is done here; checkInput does that.
                    nValue = nValue.Substring(0, 2) + ":" + nValue.Substring(2, 2);
                }
                else if (_textKind == TextKinds.WAREKI)
                {
                    //  和暦の場合
                    nValue = nValue.Replace("/", "");
                    nValue = nValue.Replace(" ", "");
                    // The seven-digit era form is one era digit, two year digits, then month and
                    // day: "4123456" becomes "4 12/34/56".
                    nValue = nValue.Substring(0, 1) + " " + nValue.Substring(1, 2) + "/" + nValue.Substring(3, 2) + "/" + nValue.Substring(5, 2);
                }
                else if (_textKind == TextKinds.WAREKI6)
                {
                    //  和暦の場合
                    nValue = nValue.Replace("/", "");
                    nValue = nValue.Replace(" ", "");
                    // The six-digit form has no era digit: "123456" becomes "12/34/56".
                    nValue = nValue.Substring(0, 2) + "/" + nValue.Substring(2, 2) + "/" + nValue.Substring(4, 2);
                }
                else if (_textKind == TextKinds.ZIP_NO)
                {
                    //  郵便番号の場合
                    nValue = nValue.Replace("-", "");
                    // Three digits or fewer get no hyphen, so a partly typed code such as "123"
                    // stays as it is.
                    if (nValue.Length > 3)
                    {
                        // The hyphen goes after the third digit and everything after it is kept:
                        // "1234567" becomes "123-4567".
                        nValue = nValue.Substring(0,3) + "-" + nValue.Substring(3);
                    }
                }
            }
            catch
            {
                //  何もしない
            }

            // Kinds with no branch, such as FREE or ZEROPAD, return the input unchanged.
            return nValue;
        }

        /// <summary>
        /// コントロールに値をセットする
        /// </summary>
        /// <param name="cItem">コントロール</param>
        /// <param name="sValue">値</param>
        public static void setString(Control cItem, string sValue)
        {
            // Each branch tests one control type in turn and uses that type's own value accessor,
            // so the first matching type wins.
            if (cItem is BaseTextBox)
            {
                BaseTextBox cTextItem = (BaseTextBox)cItem;
                cTextItem.Value = sValue;
                //-----------------------------------------------------------
                //  フォーカスがあった状態で値をセットした場合の為
                //-----------------------------------------------------------
                try
                {
                    // If the box already has focus, its text is selected again after the new value
                    // arrives, so the next keystroke replaces the whole value. Any exception from
                    // the selection is ignored and the value stays set.
                    if (cTextItem.Focused == true) cTextItem.SelectAll();
                }
                catch
                { }
            }
            else if (cItem is BaseComboBox)
            {
                BaseComboBox cTextItem = (BaseComboBox)cItem;
                cTextItem.Value = sValue;
            }
            else if (cItem is BaseDateTime)
            {
                BaseDateTime cTextItem = (BaseDateTime)cItem;
                // The date-time control takes its value through its own setString rather than a
                // Value property.
                cTextItem.setString(sValue);
            }
            else if (cItem is BaseLabel)
            {
                BaseLabel cTextItem = (BaseLabel)cItem;
                cTextItem.Value = sValue;
            }
            else if (cItem is System.Windows.Forms.CheckBox)
            {
                System.Windows.Forms.CheckBox cTextItem = (System.Windows.Forms.CheckBox)cItem;
                // Only the exact string "1" checks the box; "0", an empty string, null or any
                // other text clears it. This matches getString, which returns "1" or "0".
                cTextItem.Checked = "1".Equals(sValue);
            }
            else if (cItem is System.Windows.Forms.RadioButton)
            {
                System.Windows.Forms.RadioButton cTextItem = (System.Windows.Forms.RadioButton)cItem;
                cTextItem.Checked = "1".Equals(sValue);
            }
            else
            {
                // An unsupported control type is not written. Instead, a message with the
                // control's name and type name is shown, and the call otherwise returns normally.
                MessageUtil.showMessage("HMSVCOMN_99", new string[] { cItem.Name + " " + cItem.GetType().Name });
            }
        }

        /// <summary>
        /// コントロールから値を取得する
        /// </summary>
        /// <param name="cItem">コントロール</param>
        /// <returns>値</returns>
        public static string getString(Control cItem)
        {
            // Starts empty, so an unsupported control, which only triggers the message below,
            // yields an empty string.
            string sValue = string.Empty;
            if (cItem is BaseTextBox)
            {
                BaseTextBox cTextItem = (BaseTextBox)cItem;
                sValue = cTextItem.Value;
            }
            else if (cItem is BaseComboBox)
            {
                BaseComboBox cTextItem = (BaseComboBox)cItem;
                sValue = cTextItem.Value;
            }
            else if (cItem is BaseDateTime)
            {
                BaseDateTime cTextItem = (BaseDateTime)cItem;
                sValue = cTextItem.getString();
            }
            else if (cItem is BaseLabel)
            {
                BaseLabel cTextItem = (BaseLabel)cItem;
                sValue = cTextItem.Value;
            }
            else if (cItem is System.Windows.Forms.CheckBox)
            {
                System.Windows.Forms.CheckBox cTextItem = (System.Windows.Forms.CheckBox)cItem;
                // The checked state is encoded as "1" or "0", the same codes setString accepts.
                sValue = (cTextItem.Checked) ? "1" : "0";
            }
            else if (cItem is System.Windows.Forms.RadioButton)
            {
                System.Windows.Forms.RadioButton cTextItem = (System.Windows.Forms.RadioButton)cItem;
                sValue = (cTextItem.Checked) ? "1" : "0";
            }
            else
            {
                MessageUtil.showMessage("HMSVCOMN_99", new string[] { cItem.Name + " " + cItem.GetType().Name });
            }
            return sValue;
        }

        /// <summary>
        /// コントロールの属性を設定する
        /// </summary>
        /// <param name="cItem">コントロール</param>
        /// <param name="colInfo">バインドカラム情報</param>
        public static void setAttribute(Control cItem, BindColumn colInfo)
        {
            if (cItem is BaseTextBox)
            {
                BaseTextBox cTextItem = (BaseTextBox)cItem;
                // The maximum input length always comes from the bound column's inputSize, before
                // either manual-mode flag is consulted.
                cTextItem.MaxLength = colInfo.inputSize;

                //  alignが手動入力でない場合
                if (cTextItem.AlignManualMode == false)
                {
                    //  数字の場合
                    if ("n".Equals(colInfo.colType) 
                    || "d".Equals(colInfo.colType) 
                    || "f1".Equals(colInfo.colType) 
                    || "f2".Equals(colInfo.colType) 
                    || "f3".Equals(colInfo.colType) 
                    || "g1".Equals(colInfo.colType) 
                    || "g2".Equals(colInfo.colType) 
                    || "sr".Equals(colInfo.colType) )
                    {
                        // Numeric column types and "sr" are right-aligned, "sc" is centered and
                        // all other types are left-aligned. Alignment changes only while
                        // AlignManualMode is false.
                        cTextItem.TextAlign = HorizontalAlignment.Right;

                    }
                    else if ("sc".Equals(colInfo.colType))
                    {
                        cTextItem.TextAlign = HorizontalAlignment.Center;
                    }
                    else
                    {
                        cTextItem.TextAlign = HorizontalAlignment.Left;
                    }
                }

                //  imeが手動入力でなく、コード区分・検索区分をもつ場合
                if (!(cTextItem.ImeManualMode == true || (string.Empty.Equals(cTextItem.CodeKbn) && string.Empty.Equals(cTextItem.SearchId))))
                {
                    // Reached when ImeManualMode is false and the box has a CodeKbn or SearchId
                    // that is not the empty string; such code fields get the IME turned off
                    // whatever their TextKind. A null CodeKbn or SearchId also counts as present
                    // here, since string.Empty.Equals(null) is false.
                    cTextItem.ImeMode = ImeMode.Disable;
                }
                // 手動入力の場合は、設定されたimeモードのまま
                else if (!cTextItem.ImeManualMode)
                {
                    // Without manual mode and without a code or search id, the IME follows the
                    // text kind. With manual mode on, neither branch runs and the IME mode set on
                    // the control is kept.
                    switch (cTextItem.TextKind)
                    {
                        //  数字の場合
                        case TextKinds.NUMBER:
                        //  ゼロ埋めの場合
                        case TextKinds.ZEROPAD:
                        //  日付の場合
                        case TextKinds.DATE:
                        //  月の場合
                        case TextKinds.MONTH:
                        //  半角の場合
                        case TextKinds.HANKAKU:
                        //  時刻の場合
                        case TextKinds.TIME:
                        //  和暦の場合
                        case TextKinds.WAREKI:
                        //  和暦の場合
                        case TextKinds.WAREKI6:
                        case TextKinds.DOUBLE1:
                        case TextKinds.DOUBLE2:
                        case TextKinds.DOUBLE3:
                        case TextKinds.DECIMAL:
                        case TextKinds.DOUBLE1NC:
                        case TextKinds.DOUBLE2NC:
                        case TextKinds.DOUBLE3NC:
                        case TextKinds.ZIP_NO:
                            // Every kind that expects digits or ASCII symbols has the IME turned
                            // off.
                            cTextItem.ImeMode = ImeMode.Disable;
                            break;
                        //  カナの場合
                        case TextKinds.KANA:
                            // KANA switches input to half-width katakana.
                            cTextItem.ImeMode = ImeMode.KatakanaHalf;
                            break;
                        //  漢字の場合
                        case TextKinds.KANJI:
                            // KANJI switches input to hiragana, so conversion to kanji is
                            // available.
                            cTextItem.ImeMode = ImeMode.Hiragana;
                            break;
                        // FREE and YEAR are not listed, so they leave the IME mode as it was.
                        default:
                            //どのケースにも合致していない場合は何もしない。
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// コントロールの値をクリアする
        /// </summary>
        /// <param name="cItem">コントロール</param>
        public static void clearValue(Control cItem)
        {
            if (cItem is BaseTextBox)
            {
                BaseTextBox cTextItem = (BaseTextBox)cItem;
                // Each supported type is reset to its own empty state; types not listed, including
                // RadioButton, are left untouched.
                cTextItem.Value = string.Empty;
            }
            else if (cItem is BaseComboBox)
            {
                BaseComboBox cTextItem = (BaseComboBox)cItem;
                // A combo box is cleared by removing the selection rather than by setting Value.
                cTextItem.SelectedIndex = -1;
            }
            else if (cItem is BaseDateTime)
            {
                BaseDateTime cTextItem = (BaseDateTime)cItem;
                // The date-time control is cleared through its Text property.
                cTextItem.Text = string.Empty;
            }
            else if (cItem is BaseLabel)
            {
                BaseLabel cTextItem = (BaseLabel)cItem;
                // Only labels flagged as dynamic are cleared, so fixed caption labels keep their
                // text.
                if (cTextItem.IsDynamic)
                {
                    cTextItem.Value = string.Empty;
                }
            }
            else if (cItem is System.Windows.Forms.CheckBox)
            {
                System.Windows.Forms.CheckBox cTextItem = (System.Windows.Forms.CheckBox)cItem;
                cTextItem.Checked = false;
            }
            else if (cItem is BaseGrid)
            {
                BaseGrid cTextItem = (BaseGrid)cItem;
                // A grid is emptied by removing all of its rows.
                cTextItem.Rows.Clear();
            }
        }

        /// <summary>
        /// フォーカスを受け取ったときの操作
        /// </summary>
        /// <param name="cItem">コントロール</param>
        public static void getFocusOperation(Control cItem)
        {
            // Only controls implementing IFocusControl can hold a saved color, so other controls
            // are ignored.
            if (!(cItem is IFocusControl)) return;
            if (cItem is BaseCheckBox)
            {
                BaseCheckBox cTextItem = (BaseCheckBox)cItem;
                // Check boxes with any appearance other than Normal, such as a button look, are
                // not highlighted.
                if (!(cTextItem.Appearance == Appearance.Normal)) return;
            }

            IFocusControl focusItem = (IFocusControl)cItem;
            // The original color is saved only while none is held, so a second focus event before
            // lostFocusOperation does not overwrite it with the highlight color.
            if (!focusItem.BackColorKeepFlg)
            {
                focusItem.KeepBackColor = cItem.BackColor.ToArgb();
                focusItem.BackColorKeepFlg = true;
            }
            // The highlight is the stored ARGB value of an opaque color with red 255, green 223
            // and blue 255.
            cItem.BackColor = Color.FromArgb(MC_BCOLOR_FOCUS);
        }
        /// <summary>
        /// フォーカスを失ったときの操作
        /// </summary>
        /// <param name="cItem">コントロール</param>
        public static void lostFocusOperation(Control cItem)
        {
            if (!(cItem is IFocusControl)) return;
            IFocusControl cTextItem = (IFocusControl)cItem;
            // A color is restored only when one was saved, so a lost-focus event with no matching
            // highlight (including a check box skipped above) leaves the back color alone.
            // Clearing the flag lets the next focus save a fresh color.
            if (cTextItem.BackColorKeepFlg)
            {
                cItem.BackColor = Color.FromArgb(cTextItem.KeepBackColor);
                cTextItem.BackColorKeepFlg = false;
            }
        }

        /// <summary>
        /// 値が文字の種類にあるかどうかを確認する
        /// </summary>
        /// <param name="nValue">入力値</param>
        /// <param name="textKind">文字の種類</param>
        /// <param name="iMaxLength">最大桁数</param>
        /// <returns>true:入力可、false:入力超過</returns>
        public static bool checkInput(string nValue, TextKinds _textKind, int iMaxLength)
        {
            // int.MinValue and int.MaxValue act as markers meaning no lower and no upper bound in
            // the five-argument overload.
            return checkInput(nValue, _textKind, iMaxLength, int.MinValue, int.MaxValue);
        }

        /// <summary>
        /// 値が文字の種類にあるかどうかを確認する
        /// </summary>
        /// <param name="nValue">入力値</param>
        /// <param name="textKind">文字の種類</param>
        /// <param name="iMaxLength">最大桁数</param>
        /// <param name="iMinValue">最小値</param>
        /// <param name="iMaxValue">最大値</param>
        /// <returns>true:入力可、false:入力超過</returns>
        public static bool checkInput(string nValue, TextKinds _textKind, int iMaxLength, int iMinValue, int iMaxValue)
        {
            // Stays false unless every check below finishes without returning early or throwing.
            // Most failures surface as exceptions from parsing or Substring, which the catch turns
            // into false.
            bool bRet = false;
            try
            {
                if (string.Empty.Equals(nValue))
                {
                    // An empty value is accepted for every kind, so a blank field passes. Null is
                    // not treated as empty here.
                    return true;
                }
                //  数字の場合
                if (_textKind == TextKinds.NUMBER 
                || _textKind == TextKinds.ZEROPAD 
                || _textKind == TextKinds.DECIMAL 
                || _textKind == TextKinds.DOUBLE1 
                || _textKind == TextKinds.DOUBLE2 
                || _textKind == TextKinds.DOUBLE3 
                || _textKind == TextKinds.DOUBLE1NC 
                || _textKind == TextKinds.DOUBLE2NC 
                || _textKind == TextKinds.DOUBLE3NC )
                {
                    // double.Parse uses the current culture, so grouped text such as "1,234" is
                    // accepted, while text that does not parse throws and yields false. ZEROPAD is
                    // validated as a number here too.
                    double dDec = double.Parse(nValue);
                    // Each bound is checked only when it differs from its marker value; with
                    // iMaxValue 100, the input "100.5" returns false.
                    if (iMinValue != int.MinValue)
                    {
                        if (dDec < iMinValue)
                        {
                            return false;
                        }
                    }
                    if (iMaxValue != int.MaxValue)
                    {
                        if (dDec > iMaxValue)
                        {
                            return false;
                        }
                    }
                }
                //  日付の場合
                else if (_textKind == TextKinds.DATE)
                {
                    //  日付の場合
                    nValue = nValue.Replace("/", "");
                    // The rebuilt "yyyy/MM/dd" text is parsed only to see whether it is a real
                    // date, and the result is discarded. Fewer than eight digits make Substring
                    // throw, and an out-of-range month or day makes Parse throw; both give false.
                    nValue = nValue.Substring(0, 4) + "/" + nValue.Substring(4, 2) + "/" + nValue.Substring(6, 2);
                    DateTime dt = DateTime.Parse(nValue);
                }
                //  月の場合
                else if (_textKind == TextKinds.MONTH)
                {
                    //  年月の場合
                    nValue = nValue.Replace("/", "");
                    // Appending day 01 lets the year and month be validated as a full date.
                    nValue = nValue.Substring(0, 4) + "/" + nValue.Substring(4, 2) + "/01";
                    DateTime dt = DateTime.Parse(nValue);
                }
                //  年の場合
                else if (_textKind == TextKinds.YEAR)
                {
                    //  年の場合
                    nValue = nValue.Replace("/", "");
                    // Only the first four characters are used, checked as the first day of that
                    // year.
                    nValue = nValue.Substring(0, 4) + "/01/01";
                    DateTime dt = DateTime.Parse(nValue);
                }
                //  時刻の場合
                else if (_textKind == TextKinds.TIME)
                {
                    //  時刻の場合
                    nValue = nValue.Replace(":", "");
                    nValue = nValue.Substring(0, 2) + ":" + nValue.Substring(2, 2);
                    // ParseExact with "HH:mm" rejects hours above 23 and minutes above 59, so
                    // "2460" fails.
                    DateTime dt = DateTime.ParseExact(nValue, "HH:mm", null);
                }
                //  和暦の場合
                else if (_textKind == TextKinds.WAREKI)
                {
                    //  和暦の場合
                    nValue = nValue.Replace("/", "");
                    nValue = nValue.Replace(" ", "");
                    // Once slashes and spaces are removed, the era date must be exactly seven
                    // characters: era digit, two-digit year, month and day.
                    if (nValue.Length != 7) return false;
                    // wa2sei returns eight Western-calendar digits, which are then split and
                    // validated as for DATE.
                    nValue = wa2sei(nValue);
                    nValue = nValue.Substring(0, 4) + "/" + nValue.Substring(4, 2) + "/" + nValue.Substring(6, 2);
                    DateTime dt = DateTime.Parse(nValue);
                }
                //  和暦６の場合
                else if (_textKind == TextKinds.WAREKI6)
                {
                    //  和暦の場合
                    nValue = nValue.Replace("/", "");
                    // Only slashes are removed here, so a value that still contains a space fails
                    // the length check.
                    if (nValue.Length != 6) return false;
                    // The six digits carry no era, so era code "4" is put in front before
                    // conversion: "123456" becomes "4123456".
                    nValue = wa2sei("4" + nValue);
                    nValue = nValue.Substring(0, 4) + "/" + nValue.Substring(4, 2) + "/" + nValue.Substring(6, 2);
                    DateTime dt = DateTime.Parse(nValue);
                }
                else if (_textKind == TextKinds.ZIP_NO)
                {
                    //  郵便番号の場合
                    nValue = nValue.Replace("-", "");
                    // A postal code must have exactly seven characters once the hyphen is gone;
                    // the characters themselves are not checked.
                    if (nValue.Length != 7)
                    {
                        return false;
                    }
                }
                // Kinds without a branch (FREE, KANA, KANJI, HANKAKU) arrive here directly, so any
                // non-empty value is accepted for them.
                bRet = true;
            }
            catch (Exception)
            {
                //NOP
            }
            return bRet;
        }

        /// <summary>
        /// コントロールにRead Only属性を設定する
        /// </summary>
        /// <param name="cItem">コントロール</param>
        /// <param name="lockFlg">ロックフラグ</param>
        public static void setReadOnly(Control cItem, bool lockFlg)
        {
            if (cItem is BaseTextBox)
            {
                BaseTextBox cTextItem = (BaseTextBox)cItem;
                // Text boxes stay enabled and only become read-only, while combo boxes, date-time
                // controls and check boxes are disabled instead. Other types, including labels and
                // radio buttons, are not changed.
                cTextItem.ReadOnly = lockFlg;
            }
            else if (cItem is BaseComboBox)
            {
                BaseComboBox cTextItem = (BaseComboBox)cItem;
                cTextItem.Enabled = !lockFlg;
            }
            else if (cItem is BaseDateTime)
            {
                BaseDateTime cTextItem = (BaseDateTime)cItem;
                cTextItem.Enabled = !lockFlg;
            }
            else if (cItem is System.Windows.Forms.CheckBox)
            {
                System.Windows.Forms.CheckBox cTextItem = (System.Windows.Forms.CheckBox)cItem;
                cTextItem.Enabled = !lockFlg;
            }
        }

        /// <summary>
        /// 和暦を西暦に変換
        /// </summary>
        /// <param name="waValue"></param>
        /// <returns></returns>
        private static string wa2sei(string waValue)
        {
            // An empty input returns an empty string without further processing.
            string sValue = string.Empty;
            int iaddValue = 0;
            if (!string.Empty.Equals(waValue)) {
                string ngv = waValue.Substring(0, 1);
                // The first character is an era code that picks the number added to the two-digit
                // era year. A code other than 1 to 4 leaves the offset at 0, so "9123456" gives
                // "00123456".
                switch (ngv)
                {
                    case "4":
                        iaddValue = 1988;
                        break;
                    case "3":
                        iaddValue = 1925;
                        break;
                    case "2":
                        iaddValue = 1911;
                        break;
                    case "1":
                        iaddValue = 1867;
                        break;
                }
                // For example, "4123456" gives 1988 + 12 = 2000, formatted as "2000", and the
                // remaining four characters "3456" are appended to give "20003456". The input
                // needs at least seven characters, otherwise Substring throws to the caller.
                string syear = (iaddValue + int.Parse(waValue.Substring(1, 2))).ToString("0000");
                sValue = syear + waValue.Substring(3, 4);
            }
            return sValue;

        }
    }
}
