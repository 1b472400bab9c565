/*
 * A combo box that maps between codes and display names and feeds the owning BaseForm's validation
 * and check hooks. With a code division (CodeKbn), initControl binds an empty code/name DataTable
 * and refreshList fills it from CodeUtil, ordered by sort key and code; without one, items are
 * plain strings. Enter remembers the current Value. On Leave, typed text is resolved to a code,
 * and if the value moved the form's validatedObject and checkEvent run; ChangeEventMode moves that
 * notification to SelectedValueChanged instead. Validating rejects unknown text in strict mode,
 * and Down or searchCode open search dialogs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace torrelio
{
    /// <summary>
    /// コンボボックスクラス.
    /// </summary>
    public class BaseComboBox : System.Windows.Forms.ComboBox,IBaseControl,IFocusControl
    {
        private System.ComponentModel.IContainer components = null;

        private bool _isDynamic = false;
        private string _codeKbn = string.Empty;
        private bool _codeHintMode = false;
        private string _groupId = string.Empty;

        private string _searchId = string.Empty;

        private int _keepBackColor = 0;

        /// <summary>
        /// When set, its text selects a child code list in refreshList and searchCode.
        /// </summary>
        private Control _parentCode = null;

        /// <summary>
        /// Receives this combo's display text through bindName after Value is set and after
        /// validation.
        /// </summary>
        private Control _nameObject = null;
        
        /// <summary>
        /// The Value captured on Enter for Leave's change test. Null means nothing is captured, so
        /// a second Enter before Leave keeps the first value.
        /// </summary>
        private string saveValue=null;

        /// <summary>
        /// The Down key opens the item search only while this is true and SearchId is non-empty.
        /// </summary>
        private bool _searchMode = true;
        
        /// <summary>
        /// When true, Validating shows a message and cancels the focus change for typed text that
        /// is not in the list.
        /// </summary>
        private bool _strictMode = false;
        
        /// <summary>
        /// Chooses where form notifications fire. When false, they fire on Leave when the value
        /// changed; when true, they fire on every SelectedValueChanged.
        /// </summary>
        private bool _changeEventMode = false;
        
        private bool _backColorKeepFlg = false;

        private bool _staticMode = false;

        // ****************************** プロパティ *****************************

        public bool StaticMode
        {
            get
            {
                return _staticMode;
            }
            set
            {
                _staticMode = value;
            }
        }
        public bool ChangeEventMode
        {
            get
            {
                return _changeEventMode;
            }
            set
            {
                _changeEventMode = value;
            }
        }

        public bool StrictMode
        {
            get
            {
                return _strictMode;
            }
            set
            {
                _strictMode = value;
            }
        }

        public bool BackColorKeepFlg
        {
            get
            {
                return _backColorKeepFlg;
            }
            set
            {
                _backColorKeepFlg = value;
            }
        }

        public bool SearchMode
        {
            get
            {
                return _searchMode;
            }
            set
            {
                _searchMode = value;
            }
        }

        public int KeepBackColor
        {
            get
            {
                return _keepBackColor;
            }
            set
            {
                _keepBackColor = value;
            }
        }

        public string SearchId
        {
            get
            {
                return _searchId;
            }
            set
            {
                _searchId = value;
            }
        }

        public string GroupId
        {
            get
            {
                return _groupId;
            }
            set
            {
                _groupId = value;
            }
        }
        public bool IsDynamic
        {
            get
            {
                return _isDynamic;
            }
            set
            {
                _isDynamic = value;
            }
        }

        public string CodeKbn
        {
            get
            {
                return _codeKbn;
            }
            set
            {
                _codeKbn = value;
            }
        }

        public bool CodeHintMode
        {
            get
            {
                return _codeHintMode;
            }
            set
            {
                _codeHintMode = value;
            }
        }

        public Control ParentCode
        {
            get
            {
                return _parentCode;
            }
            set
            {
                _parentCode = value;
            }
        }

        public Control NameObject
        {
            get
            {
                return _nameObject;
            }
            set
            {
                _nameObject = value;
            }
        }

        //テキストボックスとの互換性対応
        public string Value
        {
            get
            {
                string rtn = "";
                // No selection yields an empty string. Example: CodeKbn is set and row
                // ("01","Tokyo") is selected, so the result is "01"; with nothing selected it is
                // "".
                if (this.SelectedIndex >= 0)
                {
                    if (string.IsNullOrEmpty(CodeKbn))
                    {
                        rtn = (string)this.SelectedItem;
                    }
                    else
                    {
                        rtn = (string)this.SelectedValue;
                    }
                }
                return rtn;
            }
            set
            {
                {
                    try
                    {
                        // An empty string clears the selection instead of looking up a code. An
                        // unknown code or a failed cast is swallowed by the catch below. Without a
                        // code division the items are plain strings, so the item itself is selected.
                        if (!string.Empty.Equals(value))
                        {
                            if (string.IsNullOrEmpty(CodeKbn))
                            {
                                this.SelectedItem = value;
                            }
                            else
                            {
                                this.SelectedValue = value;
                            }
                        }
                        else
                        {
                            this.SelectedIndex = -1;
                        }
                        // The name field is refreshed after every selection change that succeeds,
                        // including a clear, so it shows the new display text.
                        if (NameObject != null)
                        {
                            bindName();
                        }
                    }
                    catch (Exception)
                    {
                    	
                    }
                }
            }
        }

        // ****************************** メソッド *****************************

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the displayed text, which is the name and not the code. Callers check NameObject
        /// for null first.
        /// </summary>
        public void bindName()
        {
            NameObject.Text = this.Text;
        }

        /// <summary>
        /// Linear search of the bound DataTable for the first row whose "name" equals sName. It
        /// returns an empty string when nothing matches. A combo with no bound table (no code
        /// division) holds plain items, and the matching item is its own value.
        /// </summary>
        public string getMatchValue(string sName){
            string rtn = "";
            DataTable dt = this.DataSource as DataTable;
            if (dt == null)
            {
                return Items.Contains(sName) ? sName : rtn;
            }
            foreach (DataRow dr in dt.Rows)
            {
                if(sName.Equals(dr["name"].ToString())){
                    // The first match wins, so a name that appears twice maps to the code of the
                    // earlier row.
                    rtn = dr["code"].ToString();
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Treats the current text as a name. For example, text "Tokyo" with row ("01","Tokyo")
        /// gives "01", and text not in the list gives "".
        /// </summary>
        public string getNowMatchValue()
        {
            return getMatchValue(this.Text);
        }


        //***********************************
        // フォーカス喪失の後の処理.

        private void BaseComboBox_Validated(object sender, System.EventArgs e)
        {
            try
            {
                // A disabled combo skips resolution, so a value set by code is left untouched.
                if (!this.Enabled)
                {
                    return;
                }
                    if (DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        // In an editable combo the typed text is resolved to its code again. It is
                        // reselected only when the code differs from the current SelectedValue,
                        // which avoids a redundant SelectedValueChanged.
                        string key = getNowMatchValue();
                        if (!key.Equals(this.SelectedValue))
                        {
                            this.SelectedValue = key;
                        }
                    }
                if (NameObject != null)
                {
                    bindName();
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        //***********************************
        // フォーカス獲得時の処理.
        private void BaseComboBox_Enter(object sender, EventArgs e)
        {
            // Skipped in the designer, so no focus handling and no form lookup run there.
            if(this.DesignMode){
                return;
            }
            BaseForm nowFrm;
            try
            {
                if (!this.Enabled)
                {
                    return;
                }
                ControlUtil.getFocusOperation(this);
                if (saveValue == null)
                {
                    saveValue = Value;
                }
                // Selects the whole text so that typing replaces it.
                this.SelectAll();
                nowFrm = (BaseForm)this.FindForm();
                // Tells the form that this control was the last one entered. The cast throws if
                // the owner is not a BaseForm, and the error is only logged.
                nowFrm.setLastObject(this);                
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        //***********************************
        // フォーカス喪失の後の処理.
        private void BaseComboBox_Leave(object sender, EventArgs e)
        {
            string sBefStr;
            BaseForm nowFrm;
            if (this.DesignMode)
            {
                return;
            }
            try
            {
                // The saved value is taken and cleared first. This way the next Enter captures a
                // fresh value even when the code below returns early or throws.
                sBefStr = saveValue;
                saveValue = null;

                // Focus-loss handling runs before the Enabled check, so it runs for disabled
                // combos too.
                ControlUtil.lostFocusOperation(this);

                if (!this.Enabled)
                {
                    return;
                }

                // Leave comes before Validated, so a list name typed into an editable combo is
                // taken as its code here for the change test; unknown text is left for Validating.
                if (DropDownStyle == ComboBoxStyle.DropDown)
                {
                    string key = getNowMatchValue();
                    // An empty key (text not in the list) or an unchanged value skips the
                    // assignment. Example: text "Tokyo" with Value "" gives key "01", and Value
                    // becomes "01".
                    if (!"".Equals(key) && !key.Equals(Value))
                    {
                        Value = key;
                    }
                }

                // The test compares against the value captured on Enter. When no value was
                // captured, sBefStr is null and a non-null Value compares unequal, so the change
                // path runs.
                if (!Value.Equals(sBefStr))
                {
                    // In ChangeEventMode the notifications already fired from
                    // SelectedValueChanged, so Leave does not send them again.
                    if (!_changeEventMode)
                    {
                        nowFrm = (BaseForm)this.FindForm();
                        nowFrm.validatedObject(this);
                        nowFrm.checkEvent(this);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        //***********************************
        // コード検索.
        public void searchCode()
        {
            // Opens a modal code list seeded with this combo's code division, hint mode and
            // current value. When ParentCode is set, the list is limited to the children of the
            // parent's code.
            CodeListForm frm = new CodeListForm();
            frm.target = this;
            frm.hanKbn = _codeKbn;
            frm.hintMode = _codeHintMode;
            frm.nowValue = this.Value;
            if (ParentCode != null)
            {
                frm.parentMode = true;
                frm.pHanCd = ControlUtil.getString(this.ParentCode);
            }
            frm.ShowDialog();

            // An empty hanCd means the dialog closed without a choice, and the value stays as it
            // was. A choice sets Value, and if it was not made with a key, a Tab is sent to move
            // focus on.
            if (!string.Empty.Equals(frm.hanCd))
            {
                this.Value = frm.hanCd;
                if (!frm.isKeySelect)
                {
                    //tabキー押下
                    SendKeys.Send("{TAB}");
                } 
            }
            // The dialog is disposed only after hanCd and isKeySelect are read, because ShowDialog
            // does not dispose the form.
            frm.Dispose();
        }

        /// <summary>
        /// キー押下時処理.
        /// </summary>
        private void BaseComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            BaseForm nowFrm;
            try
            {
                if (!this.Enabled)
                {
                    return;
                }
                // Down opens the form's item search when cursormovemode is off, or with Shift held
                // when it is on. Without Shift in cursor-move mode, Down keeps its normal
                // behaviour.
                if (e.KeyCode == Keys.Down && (!GlobalInf.cursormovemode || e.Shift))
                {
                    if (SearchMode)
                    {
                        if(!string.Empty.Equals(SearchId)){
                            nowFrm = (BaseForm)this.FindForm();
                            nowFrm.createItemSearchEvent(this);
                        }
                    }
                }
                else if (e.Control && e.KeyCode == Keys.C)
                {
                    // Ctrl+C copies the displayed text only in DropDownList style.
                    if (DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        Clipboard.SetText(this.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        //***********************************
        // 入力チェック.(空以外のチェックあり)
        public bool checkInput()
        {
            return checkInput(true);
        }
        //***********************************
        // 入力チェック.(空以外のチェックなし)
        public bool checkInput(bool needCodeCheck)
        {
            // The check fails only when code checking is asked for, the text is non-empty, the
            // style is DropDown and the text matches no name in the list. Empty text and the
            // DropDownList style both pass.
            if (needCodeCheck)
            {
                if (!"".Equals(this.Text))
                {
                    if (DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        if (string.IsNullOrEmpty(getNowMatchValue()))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 入力チェック（メッセージボックス表示）.
        /// </summary>
        private void BaseComboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (!this.Enabled)
                {
                    return;
                }
                // Empty text and the DropDownList style are accepted. Only typed text that names
                // no list entry fails, and only in strict mode.
                if (!"".Equals(this.Text))
                {
                    if (DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        if (_strictMode)
                        {
                            if (string.IsNullOrEmpty(getNowMatchValue()))
                            {
                                MessageUtil.showMessage("HMSVCOMN_14");
                                // Cancel keeps focus on the combo, so Validated does not run until
                                // the text is corrected.
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }


        //*********************************
        // containerControlからコードリスト作成
        public void initControl()
        {
            if (this.DesignMode) return;
            // Without a code division nothing is bound. The table is created only here, and
            // refreshList returns at once when no table is bound, so initControl must run before
            // refreshList can fill the list.
            if (!string.Empty.Equals(_codeKbn))
            {
                DataTable dt = new DataTable("DataSource");
                dt.Columns.Add("code", typeof(String));
                dt.Columns.Add("name", typeof(String));
                this.DataSource = dt;
                this.ValueMember = "code";
                this.DisplayMember = "name";
                refreshList();
                return;
            }
        }

        //*********************************
        // コンボボックスの作成
        public void refreshList()
        {
            if (!string.Empty.Equals(_codeKbn))
            {
                //リストボックス作成
                DataTable dt = (DataTable)this.DataSource;
                if (dt == null)
                {
                    return;
                }
                // DataSource is detached while the rows are rebuilt and attached again below with
                // the same members.
                this.DataSource = null;
                dt.Rows.Clear();

                SortedList sl;
                if (ParentCode != null)
                {
                    sl = CodeUtil.getCodeMap(_codeKbn,ControlUtil.getString(ParentCode));
                }
                else
                {
                    sl = CodeUtil.getCodeMap(_codeKbn);
                }

                // Each key is the sort key, a "/", then the code, so entries are ordered by sort
                // key and then by code. For example, sort "2" with code "10" gives "2/10", which
                // comes before "3/01". A duplicate key makes Add throw.
                SortedList sortList = new SortedList();
                foreach (System.Collections.Hashtable item in sl.Values)
                {
                    string hanKey;
                    // Child lists read the code from a different field than top-level lists do.
                    if (ParentCode != null)
                    {
                        hanKey = item[CodeUtil.id_c_han_cd].ToString();
                    }
                    else
                    {
                        hanKey = item[CodeUtil.id_han_cd].ToString();
                    }
                    // When CodeUtil.id_sort_key is an empty string, the key is the code alone.
                    if (!"".Equals(CodeUtil.id_sort_key))
                    {
                        hanKey = item[CodeUtil.id_sort_key].ToString() + "/" + hanKey;
                    }
                    sortList.Add(hanKey, item);
                }
                foreach (System.Collections.Hashtable item in sortList.Values)
                {
                    string hanCd;
                    if (ParentCode != null)
                    {
                        hanCd = item[CodeUtil.id_c_han_cd].ToString();
                    }
                    else
                    {
                        hanCd = item[CodeUtil.id_han_cd].ToString();
                    }
                    dt.Rows.Add(new object[] { hanCd, item[CodeUtil.id_han_nm].ToString() });
                }
                
                this.DataSource = dt;
                this.ValueMember = "code";
                this.DisplayMember = "name";
                // Binding a table selects a row; setting -1 leaves the combo empty after a
                // refresh.
                this.SelectedIndex = -1;

            }
        }

        private void BaseComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.Enabled)
                {
                    return;
                }
                // Acts only in ChangeEventMode; the default mode notifies from Leave instead.
                // Exceptions here are swallowed without being logged.
                if (_changeEventMode)
                {
                    BaseForm nowFrm;

                    nowFrm = (BaseForm)this.FindForm();
                    nowFrm.validatedObject(this);
                    nowFrm.checkEvent(this);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseComboBox
            // 
            this.SelectedValueChanged += new System.EventHandler(this.BaseComboBox_SelectedValueChanged);
            this.Enter += new System.EventHandler(this.BaseComboBox_Enter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseComboBox_KeyDown);
            this.Leave += new System.EventHandler(this.BaseComboBox_Leave);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.BaseComboBox_Validating);
            this.Validated += new System.EventHandler(this.BaseComboBox_Validated);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
