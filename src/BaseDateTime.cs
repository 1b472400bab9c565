/*
 * Masked date entry box that holds its value as eight digits and works with the BaseForm it sits
 * on. Enter stores the current text and registers the box as the form's last object. Leave can
 * fill a default, widens a six-digit entry, and calls the form's validatedObject and checkEvent
 * hooks only when the text changed since Enter. Validating then runs checkInput and keeps focus in
 * the box with a message when the check fails. The calendar dialog opens on Down or from a linked
 * CalendarButton and writes its pick through setString.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;

using torrelio;

namespace torrelio
{
    public class BaseDateTime : MaskedTextBox, IBaseControl, IFocusControl
    {
        #region プロパティ

        private bool _isDynamic = false;


        // コードくぶん
        private string _codeKbn = string.Empty;

        // Control関連付け
        private System.Windows.Forms.Control _nameObject = null;
        private System.Windows.Forms.Control _parentCode = null;

        // タイプ
        private ControlUtil.TextKinds _textKind = ControlUtil.TextKinds.FREE;

        // コントロールグループID
        private string _groupId = string.Empty;

        // 紐付け検索ID
        private string _searchId = string.Empty;

        // 保持背景色
        private int _keepBackColor = 0;

        #endregion

        #region キャッシュ項目
        /// <summary>
        /// Text stored on Enter and compared on Leave. Null means nothing is stored; Leave resets
        /// it to null so the next Enter takes a fresh copy. The null check in Enter keeps the first
        /// copy if Enter is raised again before Leave.
        /// </summary>
        private string saveValue = null;
        #endregion


        // 入力不可コードリスト
        private string _exceptValues = string.Empty;

        // デフォルト値
        private string _defaultValue = string.Empty;

        // マスタ取得値のフォーカスアウト時の自動設定
        private bool _autoDefaultMode = false;

        // 背景色切り替え処理の抑止
        private bool _backColorKeepFlg = false;

        private System.ComponentModel.IContainer components = null;

        public string ExceptValues
        {
            get { return _exceptValues; }
            set { _exceptValues = value; }
        }
        /// <summary>
        /// Used by Leave only when AutoDefaultMode is on and the box is empty; an empty default
        /// means today's date.
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }
        public bool AutoDefaultMode
        {
            get { return _autoDefaultMode; }
            set { _autoDefaultMode = value; }
        }


        public bool BackColorKeepFlg
        {
            get { return _backColorKeepFlg; }
            set { _backColorKeepFlg = value; }
        }
        #region BackColor更新禁止

        public int KeepBackColor
        {
            get { return _keepBackColor; }
            set { _keepBackColor = value; }
        }
        #endregion

        #region searchId

        public string SearchId
        {
            get { return _searchId; }
            set { _searchId = value; }
        }
        #endregion


        #region groupId

        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }
        #endregion

        #region isDynamic

        public bool IsDynamic
        {
            get { return _isDynamic; }
            set { _isDynamic = value; }
        }
        #endregion

        #region codeKbn
        public string CodeKbn
        {
            get { return _codeKbn; }
            set { _codeKbn = value; }
        }

        #endregion

        #region getString

        /// <summary>
        /// Expects digits only, e.g. "20240315", which the mask shows as 2024/03/15. getString
        /// returns the same digits because TextMaskFormat drops the slashes and prompt characters.
        /// </summary>
        public void setString(string yyyyMMdd)
        {
            this.Text = yyyyMMdd;
        }
        public string getString()
        {
            return this.Text;
        }


        #endregion

        // 連動先オブジェクト名
        public System.Windows.Forms.Control NameObject
        {
            get { return _nameObject; }
            set { _nameObject = value; }
        }
        public System.Windows.Forms.Control ParentCode
        {
            get { return _parentCode; }
            set { _parentCode = value; }
        }

        // タイプ
        public ControlUtil.TextKinds TextKind
        {
            get { return _textKind; }
            set { _textKind = value; }
        }

        #region 初期化
        public BaseDateTime()
        {
            InitializeComponent();
        
            // IMEをオフにしておく。
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The mask takes one digit in each position, and both Text and copied text leave out the
        /// literals and prompts. In WinForms, Leave runs before Validating, so the default fill and
        /// six-digit widening happen before checkInput sees the text.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseDateTime
            // 
            this.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.HidePromptOnLeave = true;
            this.Mask = "0000/00/00";
            this.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.ValidatingType = typeof(System.DateTime);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseDateTime_KeyDown);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.BaseDateTime_Validating);
            this.Leave += new System.EventHandler(this.BaseDateTime_Leave);
            this.Enter += new System.EventHandler(this.BaseDateTime_Enter);
            this.ResumeLayout(false);
        }
        #endregion

        #region イベント・メソッド

        //イベント処理

        //フォーカスが入ったら背景色を変更する
        private void BaseDateTime_Enter(object sender, EventArgs e)
        {
            try
            {
                ControlUtil.getFocusOperation(this);
                try
                {
                    // Wrapped on its own so that a failure here still lets the stored text and the
                    // last-object registration run.
                    this.Focus();
                    this.SelectAll();
                }
                catch
                {
                }

                if (saveValue == null) {
                    saveValue = this.Text;
                }

                // A form that is not a BaseForm makes the cast throw, and a box with no form makes
                // the call throw; either error is logged.
                BaseForm frm = (BaseForm) this.FindForm();
                frm.setLastObject(this);

            }
            catch (Exception exp)
            {
                Logger.errorLog(exp);
            }

        }
        //フォーカスが外れた時の処理

        private void BaseDateTime_Leave(object sender, EventArgs e)
        {
            try
            {
                // The stored copy is taken and cleared first, so a later throw still leaves the
                // next Enter to store a fresh value. If Leave runs without an Enter before it, the
                // copy is null and the text counts as changed.
                string cacheValue = saveValue;
                saveValue = null;

                // As in BaseTextBox, the default is filled before the change test, so a filled-in
                // default counts as a change.
                if (this.AutoDefaultMode)
                {
                    if ("".Equals(this.Text))
                    {
                        string addString = this.DefaultValue;
                        if ("".Equals(addString))
                        {
                            // With no default set, the fill is today's date, e.g. "20240315", in
                            // the digit form the mask expects.
                            addString = DateTime.Now.ToString("yyyyMMdd");
                        }
                        this.Text = addString;
                    }
                }

                // Conversion and the form's validation and check hooks run only when the text has
                // changed since Enter.
                if (!this.Text.Equals(cacheValue))
                {

                    // In six-digit mode a two-digit year is widened into the 2000s: "240315"
                    // becomes "20240315". Any other length is left for checkInput to judge.
                    if (GlobalInf.date6mode)
                    {
                        string text = this.Text.Trim();
                        if (text.Length == 6)
                        {
                            this.Text = "20" + text;
                        }
                    }

                    BaseForm frm = (BaseForm)this.FindForm();
                    frm.validatedObject(this);
                    frm.checkEvent(this);
                }

                ControlUtil.lostFocusOperation(this);
            }
            catch (Exception exp)
            {
                Logger.errorLog(exp);
            }
        }

        public void showCalendar()
        {
            try
            {
                CalendarForm calendarForm = new CalendarForm();
                calendarForm.ShowDialog();
                // isSelected is false when the dialog closes without a pick, and the text is then
                // kept. After a pick, TAB moves focus away, so Leave runs its change test on the
                // new value.
                if (calendarForm.isSelected)
                {
                    this.setString(calendarForm.selectedValue);
                    SendKeys.Send("{TAB}");
                }
                calendarForm.Dispose();
            }
            catch (Exception exp)
            {
                Logger.errorLog(exp);
            }
        }

        // 下キー押下時にカレンダーを表示する
        private void BaseDateTime_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Down alone opens the calendar unless the global cursor-move mode is on; in that
                // mode Shift+Down is needed.
                if (e.KeyCode == Keys.Down && (!GlobalInf.cursormovemode || e.Shift))
                {
                    showCalendar();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        // 入力チェック
        public bool checkInput()
        {
            // Spaces are removed before both checks.
            string useValue = this.Text.Replace(" ", "");

            // 入力不可チェック
            if (!string.IsNullOrEmpty(ExceptValues))
            {
                if (!string.IsNullOrEmpty(useValue))
                {
                    // Each excepted code must be bracketed in ExceptValues. The text "99999999"
                    // matches when ExceptValues contains "[99999999]", and the date check is then
                    // skipped.
                    string checkValue = "[" + useValue + "]";
                    if (ExceptValues.IndexOf(checkValue) >= 0)
                    {
                        return true;
                    }
                }
            }


            // 日付形式をチェック
            if (!ControlUtil.checkInput(useValue, ControlUtil.TextKinds.DATE, 0))
            {
                // Any value not excepted, including empty text, is judged by the shared DATE check
                // alone.
                return false;
            }

            return true;

        }

        private void BaseDateTime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Setting Cancel keeps focus in the box until the value passes. If checkInput
                // throws, the error is logged and focus is not held.
                if (!this.checkInput())
                {
                    MessageUtil.showMessage("HMSVCOMN_14");
                    e.Cancel = true;
                }
            }
            catch (Exception exp)
            {
                Logger.errorLog(exp);
            }

        }


    }
}
