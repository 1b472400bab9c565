/*
 * Text box that keeps a raw value behind a formatted display and checks, normalizes and reports
 * edits as focus moves. On focus entry it can send the user back to an empty required field, swaps
 * the display text for the raw value, and snapshots the text into saveValue and validatedValue. On
 * Leave it normalizes dates and zero padding, fills defaults, and compares the text with the
 * snapshot. If it changed, it notifies the BaseForm and reformats the text for display. Validating
 * then runs the format, code-name and custom FieldItemCheck checks and cancels the focus change on
 * failure, and Validated binds the code name. KeyPress filters characters and arms auto-advance,
 * TextChanged trims by bytes and advances, and the Down key opens a search, code list or calendar.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

namespace torrelio
{
    /// <summary>
    /// 基本テキストボックスクラス
    /// </summary>
    public class BaseTextBox : System.Windows.Forms.TextBox, IBaseControl, IFocusControl
    {

        #region メンバ

        /// <summary>
        /// ダイナミックコントロールフラグ
        /// </summary>
        private bool _isDynamic = false;

        /// <summary>
        /// 名称取得用区分
        /// </summary>
        private string _codeKbn = string.Empty;

        /// <summary>
        /// ハンドヘルド用コード検索モードフラグ
        /// </summary>
        private bool _codeHintMode = false;

        /// <summary>
        /// バイト数検索モードフラグ
        /// </summary>
        private bool _byteMode = false;

        /// <summary>
        /// 名称設定用オブジェクト
        /// </summary>
        private System.Windows.Forms.Control _nameObject = null;

        /// <summary>
        /// テキスト種類
        /// </summary>
        private ControlUtil.TextKinds _textKind = ControlUtil.TextKinds.FREE;

        /// <summary>
        /// グループＩＤ
        /// </summary>
        private string _groupId = string.Empty;

        /// <summary>
        /// 表示項目Ｉｄ
        /// </summary>
        private string _searchId = string.Empty;

        /// <summary>
        /// 背景色保管用
        /// </summary>
        private int _keepBackColor =   0;

        /// <summary>
        /// 親コードオブジェクト
        /// </summary>
        private System.Windows.Forms.Control _parentCode = null;

        /// <summary>
        /// 元データ保管用フィールド
        /// </summary>
        private string saveValue = null;
        /// <summary>
        /// Value the text had when focus first arrived since the last successful validation.
        /// Validating restores it while the form is in its no-check state, and Validated resets it
        /// to null so the next entry captures a fresh one.
        /// </summary>
        private string validatedValue = null;
        /// <summary>
        /// When true, Leave runs its change handling even if the text equals saveValue. It is
        /// cleared when entry takes a new snapshot and when Leave consumes it, and set from outside
        /// through setForceChangeFlg.
        /// </summary>
        private bool forceChangeFlg = false;

        /// <summary>
        /// 最小値
        /// </summary>
        private int _minValue = int.MinValue ;

        /// <summary>
        /// 最大値
        /// </summary>
        private int _maxValue = int.MaxValue;

        /// <summary>
        /// サーチ対象
        /// </summary>
        private bool _searchMode = true ;

        /// <summary>
        /// 状態でReadOnlyにするフラグ
        /// </summary>
        private bool _lockReadOnlyMode = false;

        /// <summary>
        /// Applied only in Leave, and only when a change is detected, so unchanged text keeps its
        /// case.
        /// </summary>
        private bool _toUpper = false;

        /// <summary>
        /// Set by KeyPress for any key it lets through and consumed by the next TextChanged. This
        /// way only typed input, not a programmatic Text set, can trigger auto-advance. Focus entry
        /// also clears it.
        /// </summary>
        private bool forwardCheckFlg = false;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region プロパティ

        /// <summary>
        /// After a changed Leave with non-empty text, ChildValue is written into this control.
        /// </summary>
        private System.Windows.Forms.Control _childObject = null;

        public System.Windows.Forms.Control ChildObject
        {
            get { return _childObject; }
            set { _childObject = value; }
        }

        private String _childValue = string.Empty;

        public String ChildValue
        {
            get { return _childValue; }
            set { _childValue = value; }
        }

        /// <summary>
        /// When true, doForward sends TAB once typed text reaches MaxLength characters.
        /// </summary>
        private bool _autoForwardMode = false ;

        public bool AutoForwardMode
        {
            get { return _autoForwardMode; }
            set { _autoForwardMode = value; }
        }

        private bool _staticMode = false ;

        public bool StaticMode
        {
            get { return _staticMode; }
            set { _staticMode = value; }
        }

        /// <summary>
        /// When true, Validating raises FieldItemCheck so a form can reject or replace the value.
        /// </summary>
        private bool _customInputCheck = false ;

        public bool CustomInputCheck
        {
            get { return _customInputCheck; }
            set { _customInputCheck = value; }
        }

        /// <summary>
        /// Passed negated to BaseForm.validatedObject on every changed Leave.
        /// </summary>
        private bool _exceptChanged = false ;

        public bool ExceptChanged
        {
            get { return _exceptChanged; }
            set { _exceptChanged = value; }
        }

        /// <summary>
        /// Used by AutoDefaultMode to fill an empty field on Leave. When it is empty, today's date
        /// as yyyyMMdd is used instead.
        /// </summary>
        private string _defaultValue = string.Empty ;

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// When true, Leave fills an empty field with DefaultValue before the change comparison, so
        /// the filled value counts as a change.
        /// </summary>
        private bool _autoDefaultMode = false ;

        public bool AutoDefaultMode
        {
            get { return _autoDefaultMode; }
            set { _autoDefaultMode = value; }
        }

        private bool _alignManualMode = false ;

        public bool AlignManualMode
        {
            get { return _alignManualMode; }
            set { _alignManualMode = value; }
        }


        private bool _imeManualMode = false;

        public bool ImeManualMode
        {
            get { return _imeManualMode; }
            set { _imeManualMode = value; }
        }


        private bool _enterKeyFlg = false ;
        // Leave で読んだ Enter フラグ（Validating が参照する）
        private bool leaveEnterKey = false;

        /// <summary>
        /// Set from outside; Leave copies it into leaveEnterKey and clears it, and focus entry also
        /// clears it.
        /// </summary>
        public bool EnterKeyFlg
        {
            get { return _enterKeyFlg; }
            set { _enterKeyFlg = value; }
        }

        /// <summary>
        /// With EnterValidateMode on, the form notifications in Leave and the custom check in
        /// Validating run only when leaveEnterKey is true.
        /// </summary>
        private bool _enterValidateMode = false;

        /// <summary>
        /// このテキストの検証をエンターキーで検証し、タブキーでは検証しないのを指定する
        /// </summary>
        public bool EnterValidateMode
        {
            get { return _enterValidateMode; }
            set { _enterValidateMode = value; }
        }

        /// <summary>
        /// Makes Leave treat every exit as a change, so the form notifications run even for
        /// unchanged text.
        /// </summary>
        private bool _alwaysValidateMode = false;

        /// <summary>
        /// 変更にかかわらず、常にValidateイベントを呼び出すかを指定する
        /// </summary>
        public bool AlwaysValidateMode
        {
            get { return _alwaysValidateMode; }
            set { _alwaysValidateMode = value; }
        }

        /// <summary>
        /// Passed to ControlUtil on every conversion between raw and display text, so the same
        /// prefix must be used both ways.
        /// </summary>
        private string _prefix = string.Empty;

        /// <summary>
        /// フォーカスを失った時示されるプレフィックス
        /// </summary>
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        private bool _backColorKeepFlg = false;

        /// <summary>
        /// 背景色てコントロールの状態を保持するかを指定する 
        /// </summary>
        public bool BackColorKeepFlg
        {
            get { return _backColorKeepFlg; }
            set { _backColorKeepFlg = value; }
        }

        /// <summary>
        /// コントロールの状態（使用可／不可/ReadOnly)を取得または設定します。
        /// </summary>

        public new bool Enabled
        {
            // With LockReadOnlyMode on, the control stays enabled and "disabled" means ReadOnly.
            // Every `this.Enabled` test in this class goes through this member, so a read-only
            // locked box reports itself disabled there.
            get { return !_lockReadOnlyMode ? base.Enabled : !this.ReadOnly; }
            set
            {
                try
                {
                    if (!_lockReadOnlyMode)
                    {
                        base.Enabled = value;
                    }
                    else
                    {
                        this.ReadOnly = !value;
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// 状態でReadOnlyにするフラグを取得または設定します。
        /// </summary>
        public bool LockReadOnlyMode
        {
            get { return _lockReadOnlyMode; }
            set { _lockReadOnlyMode = value; }
        }

        /// <summary>
        /// アルファベット時に強制的に大文字にするフラグを取得または設定します。
        /// </summary>

        public bool ToUpper
        {
            get { return _toUpper; }
            set { _toUpper = value; }
        }

        /// <summary>
        /// サーチ対象フラグを取得または設定します。
        /// </summary>
        public bool SearchMode
        {
            get { return _searchMode; }
            set { _searchMode = value; }
        }

        /// <summary>
        /// 最小値を取得または設定します。
        /// </summary>
        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        /// <summary>
        /// 最大値を取得または設定します。
        /// </summary>
        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// 背景色を取得または設定します。
        /// </summary>
        public int KeepBackColor
        {
            get { return _keepBackColor; }
            set { _keepBackColor = value; }
        }

        /// <summary>
        /// 表示項目ＩＤを取得または設定します。
        /// </summary>
        public string SearchId
        {
            get { return _searchId; }
            set { _searchId = value; }
        }

        /// <summary>
        /// グループＩＤを取得または設定します。
        /// </summary>
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        /// <summary>
        /// 動的モードを取得または設定します。
        /// </summary>
        public bool IsDynamic
        {
            get { return _isDynamic; }
            set { _isDynamic = value; }
        }

        /// <summary>
        /// コード名称取得用区分を取得または設定します。
        /// </summary>
        public string CodeKbn
        {
            get { return _codeKbn; }
            set { _codeKbn = value; }
        }

        /// <summary>
        /// ハンドヘルド用コード検索モードフラグを取得または設定します。
        /// </summary>
        public bool CodeHintMode
        {
            get { return _codeHintMode; }
            set { _codeHintMode = value; }
        }

        /// <summary>
        /// バイト数をチェックするを取得または設定します。
        /// </summary>
        public bool ByteMode
        {
            get { return _byteMode; }
            set { _byteMode = value; }
        }

        /// <summary>
        /// 名称設定先オブジェクトを取得または設定します。
        /// </summary>
        public System.Windows.Forms.Control NameObject
        {
            get { return _nameObject; }
            set { _nameObject = value; }
        }

        /// <summary>
        /// 親コードオブジェクトを取得または設定します。
        /// </summary>

        public System.Windows.Forms.Control ParentCode
        {
            get { return _parentCode; }
            set { _parentCode = value; }
        }

        /// <summary>
        /// テキスト種類を取得または設定します。
        /// </summary>
        public ControlUtil.TextKinds TextKind
        {
            get { return _textKind; }
            set { _textKind = value; }
        }

        /// <summary>
        /// Valueを取得または設定します。
        /// </summary>
        public string Value
        {
            // Strips the display formatting, so callers always see the raw value whatever the box
            // currently shows.
            get { return ControlUtil.getOriginalValue(Text, TextKind,Prefix); }
            set {
                try
                {
                    // Empty input is stored unformatted, and any other value goes through
                    // getDispValue. Exceptions from formatting or name lookup are swallowed,
                    // leaving whatever Text was reached.
                    if (!string.Empty.Equals(value))
                    {
                        Text = ControlUtil.getDispValue(value, TextKind, MaxLength,Prefix);
                    }
                    else
                    {
                        Text = value;
                    }
                    //コードからの名称取得
                    if (!string.Empty.Equals(CodeKbn) && NameObject != null)
                    {
                        // Keeps the name label in step when the value is set from code rather than
                        // typed.
                        bindName();
                    }
                }
                catch (Exception){}
            }
        }
        #endregion

        #region イベント

        //フィールドアイテムチェック（カスタムチェック用）
        public delegate void FieldItemCheckEventHandler(
            object                  sender,
            FieldItemCheckEventArgs e);

        /// <summary>
        /// Raised from OnFieldItemCheck during Validating. Handlers signal rejection with errorFlg
        /// and can replace the text via valueChanged and NewValue.
        /// </summary>
        public event FieldItemCheckEventHandler FieldItemCheck;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseTextBox()
        {
            // Wires every handler below; without this call none of the focus, key or text logic
            // runs.
            InitializeComponent();
        }

        /// <summary>
        /// コードから名称を検索し、名称を表示します
        /// </summary>
        public void bindName()
        {
            // NameObject must be non-null, because it is written unconditionally; each caller
            // checks it first. An empty value clears the name without a lookup.
            string result = string.Empty;

            string value = Value ;
            if (!string.Empty.Equals(value))
            {
                if (ParentCode != null)
                {
                    // A parent code's current text is passed as an extra key, so the same code can
                    // resolve to different names under different parents.
                    result = CodeUtil.getName(CodeKbn, value, ParentCode.Text);
                }
                else
                {
                    result = CodeUtil.getName(CodeKbn, value);
                }
            }

            BaseForm baseForm = (BaseForm)this.FindForm();
            NameObject.Text = result;

          
        }

        #region イベント

        private void BaseTextBox_Validated(object sender, EventArgs e)
        {
            try
            {
                // Records this box as the last validated field. The next field's entry uses this
                // to decide whether to run the required-field check on it.
                if (GlobalInf.checkInputNeed)
                {
                    BaseForm baseForm = (BaseForm)this.FindForm();
                    baseForm.setLastValidateObjectId(this.Name);
                }

                if (!this.Enabled)return;
                if (this.ReadOnly) return;
                // When checkInputCodelist is on, Validating has already bound the name before
                // checking, so it is not repeated here.
                if (!GlobalInf.checkInputCodelist)
                {
                    //コードからの名称取得
                    if (!string.Empty.Equals(CodeKbn) && NameObject != null)
                    {
                        bindName();
                    }
                }
                // Clearing lets the next focus entry capture the text as the new fallback value.
                validatedValue = null;
      
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        private void BaseTextBox_Enter(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }

            try
            {
                // Both flags start false for each visit, so an Enter press or keystroke from an
                // earlier visit is not carried over.
                _enterKeyFlg = false;
                forwardCheckFlg = false;
                // A null or non-BaseForm form makes a later call throw. The catch below logs it
                // and skips the rest of entry.
                BaseForm baseForm = (BaseForm)this.FindForm();

                if (GlobalInf.checkInputNeed)
                {
                    // Required-field check on the field before this one. It fires only if that
                    // field was the last validated one, is not a key field, is required and is
                    // empty. Focus then goes back to it with message HMSVCOMN_03, naming its
                    // column title or, failing that, its control name.
                    System.Windows.Forms.Control pcontrol = baseForm.getPrevField(this.Name);

                    if (pcontrol != null)
                    {
                        if (baseForm.getLastValidateObjectId().Equals(pcontrol.Name) &&
                            !baseForm.isFieldInKeys(pcontrol.Name) &&
                            baseForm.isFieldInNeeds(pcontrol.Name)
                        )
                        {
                            if (string.Empty.Equals(ControlUtil.getString(pcontrol)))
                            {
                                string colTitle = pcontrol.Name;
                                BindColumn fi = baseForm.getFieldInfo(pcontrol.Name);
                                if (fi != null)
                                {
                                    colTitle = fi.colTitle;
                                }

                                baseForm.focusObject(pcontrol.Name);
                                MessageUtil.showMessage("HMSVCOMN_03", new string[] { colTitle });
                                return;
                            }
                        }
                    }

                    // Clearing the id stops the same check from firing again on the next entry.
                    baseForm.setLastValidateObjectId("");
                   

                }

                //使用不可・読込専用の場合は以下の処理は行わない
                if (!this.Enabled) return;
                if (this.ReadOnly) return;

                //フォーカス取得時の共通処理を実行します。
                ControlUtil.getFocusOperation(this);

                // While editing, the box shows the raw value without display formatting or prefix.
                // FREE text has no formatting to strip.
                if (TextKind != ControlUtil.TextKinds.FREE)
                {
                    Text = ControlUtil.getOriginalValue(Text, TextKind, Prefix);
                }

                baseForm.checkRangeOperation(this.Name);

                // The snapshot is taken only when saveValue is null, which Leave restores every
                // time. clearSaveValue and refreshSaveValue preset it so that the next comparison
                // uses their value instead.
                if (saveValue == null)
                {
                    saveValue = Text;
                    forceChangeFlg = false;
                  
                }

                // Captured only when Validated has cleared it, so it survives a failed validation
                // that keeps focus here.
                if (validatedValue == null)
                {
                    validatedValue = Text;
                }

                this.SelectAll();

               

                // Lets a BaseButton click return focus here afterwards.
                baseForm.setLastObject(this);

            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        private void BaseTextBox_Leave(object sender, EventArgs e)
        {

            if (this.DesignMode)
            {
                return;
            }

            try
            {
                // Read and reset first, so a later Leave reached by another key never sees a stale
                // Enter press. Validating, which runs after Leave, reads the value kept here.
                leaveEnterKey = _enterKeyFlg;
                _enterKeyFlg = false;

                //保管データ退避
                string befValue = this.saveValue;
                //バッファを初期化
                saveValue = null;

                //共通処理
                ControlUtil.lostFocusOperation(this);


                //使用不可・読込専用の場合は以下の処理は行わない
                if (!this.Enabled) return;
                // The checks below run after the shared lost-focus work, but a disabled or
                // read-only box skips normalization and validation.
                if (this.ReadOnly) return;

                // Date entry is reduced to digits. With dateFmtMode, parseable text is first
                // rewritten as yyyy/MM/dd, and the slashes are removed in every case. Then a
                // 6-digit entry gets "20" prepended, a 4-digit entry the current year, and a
                // 2-digit entry the current year and month. For example, "0105" under date4mode
                // becomes the current year followed by "0105". Each rule lengthens the text to 8,
                // so at most one of them applies.
                if (TextKind == ControlUtil.TextKinds.DATE)
                {
                    if (!"".Equals(Text))
                    {
                        if (GlobalInf.dateFmtMode)
                        {
                            DateTime date = DateTime.Now;
                            // TryParse uses the current culture. Unparseable text is left as
                            // typed.
                            if (DateTime.TryParse(Text, out date))
                            {
                                Text = date.ToString("yyyy/MM/dd");
                            }
                        }
                        Text = Text.Replace("/", "");
                    }

                    if (GlobalInf.date6mode)
                    {
                        string str = Text.Trim();

                        if (str.Length == 6)
                        {
                            Text = "20" + str;
                        }


                    }

                    if (GlobalInf.date4mode)
                    {
                        string str = Text.Trim();

                        if (str.Length == 4)
                        {
                            Text = DateTime.Now.ToString("yyyy") + str;
                        }
                    }

                    if (GlobalInf.date2mode)
                    {
                        string str = Text.Trim();

                        if (str.Length == 2)
                        {
                            Text = DateTime.Now.ToString("yyyyMM") + str;
                        }
                    }
                }
                else if (TextKind == ControlUtil.TextKinds.ZEROPAD)
                {
                    // A number is left-padded with zeros to MaxLength, so with MaxLength 5, "42"
                    // becomes "00042" and "007" becomes "00007". Text that does not parse is left
                    // as typed.
                    double d = 0;

                    if (double.TryParse(Text, out d))
                    {
                        Text = d.ToString().PadLeft(MaxLength, '0');
                    }

                }

                if (AutoDefaultMode)
                {
                    if ("".Equals(Text))
                    {
                        string df = DefaultValue;
                        if ("".Equals(df))
                        {
                            df = System.DateTime.Now.ToString("yyyyMMdd");
                        }
                        Text = df;
                    }
                }

                //値が変更された場合は検証処理を行う
                if (!Text.Equals(befValue) || _alwaysValidateMode || forceChangeFlg)
                {
                    forceChangeFlg = false;

                    if (_toUpper)
                    {
                        Text = Text.ToUpper();
                    }

                    // leaveEnterKey was copied at the top of Leave; without EnterValidateMode any
                    // way of leaving counts.
                    if (!_enterValidateMode || leaveEnterKey)
                    {
                        BaseForm baseForm = (BaseForm)this.FindForm();

                        baseForm.validatedObject(this, !_exceptChanged);
                        // The form is told first that the field was validated, then asked to run
                        // its field event, both while the text is still raw.
                        baseForm.checkEvent(this);


                        if (_childObject != null)
                        {
                            // The child is set only when this box has text; clearing this box
                            // leaves the child untouched.
                            if (!string.IsNullOrEmpty(this.Text))
                            {
                                ControlUtil.setString(_childObject, _childValue);
                            }
                        }
                    }
                }

                // FREE text is never reformatted, so it stays exactly as typed.
                if (TextKind == ControlUtil.TextKinds.FREE)
                {
                    //何もしない
                    return;
                }

                if (!string.Empty.Equals(Text))
                {
                    // Display formatting is applied last. Validating, which runs next, reads the
                    // raw value back through Value.
                    Text = ControlUtil.getDispValue(Text, TextKind, MaxLength,Prefix);
                }

            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// Opens the code list as a modal dialog with the current text, code kind and hint mode,
        /// plus the parent code when there is one. A non-empty selected code replaces the text. A
        /// mouse selection also sends TAB so focus moves on and Leave processes the new code. The
        /// dialog is disposed afterwards.
        /// </summary>
        public void searchCode()
        {
            CodeListForm codeListForm = new CodeListForm();
            codeListForm.target = this;
            codeListForm.hanKbn = _codeKbn;
            codeListForm.hintMode = _codeHintMode;
            codeListForm.nowValue = Text;

            if (ParentCode != null)
            {
                codeListForm.parentMode = true;
                codeListForm.pHanCd = ParentCode.Text;
            }

            codeListForm.ShowDialog();

            if (!string.Empty.Equals(codeListForm.hanCd))
            {
                Text = codeListForm.hanCd;
                if (!codeListForm.isKeySelect)
                {
                    SendKeys.Send("{TAB}");
                }
            }
            codeListForm.Dispose();
        }


        private void BaseTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (!this.Enabled) return;
                if (this.ReadOnly) return;

                // The Down key opens a search only when searchdownkey is on and either
                // cursormovemode is off or Shift is held. The handler is chosen by priority: a
                // SearchId gives the form's item search, else a CodeKbn gives the code list, else
                // a DATE box gives the calendar.
                if (e.KeyCode == System.Windows.Forms.Keys.Down && 
                    (!GlobalInf.cursormovemode || e.Shift) &&
                    GlobalInf.searchdownkey
                    )
                {
                    if (SearchMode)
                    {
                        if (!string.Empty.Equals(SearchId))
                        {
                            BaseForm baseForm = (BaseForm)this.FindForm();
                            baseForm.createItemSearchEvent(this);
                        }
                        else if (!string.Empty.Equals(CodeKbn))
                        {

                            searchCode();                     
                            
                        }
                        else if (TextKind == ControlUtil.TextKinds.DATE)
                        {
                            this.showCalendar();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }

        }

        private bool isCtrlChar(char cValue)
        {
            // Backspace and carriage return.
            return cValue == '\b' || cValue == '\r';
        }

        private bool isCtrlC(char iKey)
        {
            // Ctrl+C arrives in KeyPress as character 3 and Ctrl+V as character 22, so these keep
            // copy and paste working under the KANA filter.
            return iKey == '\u0003';
        }

        private bool isCtrlV(char iKey)
        {
            return iKey == '\u0016';
        }

        private void BaseTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!this.Enabled) return;
            if (this.ReadOnly) return;

            // KANA boxes accept only these control keys, a few punctuation marks, ASCII digits and
            // letters, and the half-width katakana range. Any other character is blocked, and
            // carriage return is also swallowed.
            if (TextKind == ControlUtil.TextKinds.KANA)
            { 
                if (!(isCtrlC(e.KeyChar) || isCtrlV(e.KeyChar) ||isCtrlChar(e.KeyChar)  ||  e.KeyChar == ',' || e.KeyChar == '.' || e.KeyChar == ' ' || e.KeyChar == '&' || e.KeyChar == '(' || e.KeyChar == ')' ||
                (e.KeyChar >= '0' && e.KeyChar <= '9') ||
                (e.KeyChar >= 'A' && e.KeyChar <= 'Z') ||
                (e.KeyChar >= 'a' && e.KeyChar <= 'z') ||
                (e.KeyChar >= 'ｦ' && e.KeyChar <= 'ﾟ')))
                {
                    e.Handled = true;
                }
                else {

                    if (e.KeyChar == '\r')
                    {
                        e.Handled = true;
                    }
                }
             
            }
            else {
                if (e.KeyChar == '\r')
                {
                    // Carriage return is suppressed in single-line boxes; a multiline box keeps it
                    // as a newline.
                    if (!this.Multiline)
                    {
                        e.Handled = true;
                    }
                }
            }

            // Any key that reaches the text arms auto-advance for the TextChanged it causes.
            if (!e.Handled)
            {
                forwardCheckFlg = true;
            }

           
        }

        /// <summary>
        /// Runs the full check, including the code-name test.
        /// </summary>
        public bool checkInput()
        {
            return checkInput(true);
        }

        /// <summary>
        /// Fails on a format error from ControlUtil.checkInput, and, when needCodeCheck is set, on
        /// non-empty text whose NameObject shows no name. The second test relies on bindName having
        /// just run.
        /// </summary>
        public bool checkInput(bool needCodeCheck)
        {
            //まずはフォーマットチェック
            bool chkFmt = ControlUtil.checkInput(Value, TextKind, MaxLength,MinValue,MaxValue);

            if (!chkFmt)
            {
                return false;
            }

            if(needCodeCheck)
            {
                //名称が検索できなければエラー扱い
                if (!"".Equals(Text) )
                {
                    if (NameObject != null)
                    {
                        if ("".Equals(NameObject.Text))
                        {
                            return false;
                        }
                    }
                    
                }
               
            }

            return true;
 
        }

        protected virtual void OnFieldItemCheck(FieldItemCheckEventArgs e)
        {
            if (FieldItemCheck != null)
            {
                FieldItemCheck(this, e);
            }
        }

        /// <summary>
        /// バリデーティングイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseTextBox_Validating(object sender, CancelEventArgs e)
        {
            try
            {

                if (!this.Enabled) return;
                if (this.ReadOnly) return;

                BaseForm baseForm = (BaseForm)this.FindForm();

                // In the form's no-check state the value from focus entry is restored through
                // Value, which reformats it, and all checks are skipped.
                if (baseForm.isNoCheckState())
                {
                    if (validatedValue != null)
                    {
                        Value = validatedValue;
                    }
                    return;
                }

                if (GlobalInf.checkInputCodelist)
                {
                    //コードからの名称取得
                    if (!string.Empty.Equals(CodeKbn) && NameObject != null)
                    {
                        // Binding before checkInput means the code test below sees the name for
                        // the current text.
                        bindName();
                    }
                }

                
                // Failure shows HMSVCOMN_14 and cancels, so focus stays and Validated does not
                // run.
                if (!checkInput(GlobalInf.checkInputCodelist))
                {
                    MessageUtil.showMessage("HMSVCOMN_14");
                    e.Cancel = true;
                    return;
                }

                if (CustomInputCheck)
                {
                    if (!_enterValidateMode || leaveEnterKey)
                    {
                        FieldItemCheckEventArgs ea = new FieldItemCheckEventArgs();
                        ea.FieldId = this.Name;
                        ea.CheckedValue = Text;
                        ea.errorFlg = false;
                        ea.valueChanged = false;
                        OnFieldItemCheck(ea);
                        // errorFlg cancels without a message from here. Otherwise valueChanged
                        // lets the handler replace the text with NewValue.
                        if (ea.errorFlg)
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (ea.valueChanged)
                        {
                            Text = Convert.ToString(ea.NewValue);
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                // An exception is logged, and e.Cancel keeps whatever it was set to before the
                // exception.
                Logger.errorLog(ex);
            }


           

        }


        /// <summary>
        /// 余分な文字を除去します
        /// </summary>
        private void limitText()
        {
            // Only in byte mode: text over MaxLength bytes is cut, by whole characters, to at most
            // MaxLength bytes and the caret goes to the end. The Text set raises TextChanged again,
            // which then stops at the length test.
            if (!_byteMode) 
            {
                return;
            }

            if (string.IsNullOrEmpty(Text))
            {
                return;
            }

            if (BaseLogic.lenByte(Text) <= MaxLength)
            {
                return;
            }

            

            this.Text = BaseLogic.cutByte(Text, MaxLength);
            // Caret moves to the end of the shortened text.
            SelectionStart = this.Text.Length;
        }

        /// <summary>
        /// 自動的に進みます
        /// </summary>
        private void doForward()
        {
            // For example, with MaxLength 4, typing the fourth character sends TAB. A paste that
            // reaches the limit also advances, since it passes through KeyPress as Ctrl+V.
            if (_autoForwardMode)
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    if (Text.Length >= this.MaxLength)
                    {
                        SendKeys.Send("{TAB}");
                    }
                }
            }
        }


        private void BaseTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // A byte cut sets Text and raises this handler again before the flag below is
                // read. The nested call therefore consumes forwardCheckFlg and measures the
                // shortened text.
                limitText();
                if (forwardCheckFlg)
                {
                    forwardCheckFlg = false;
                    doForward();
                }

            }
            catch
            {
                
            }
        }

        private void BaseTextBox_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // A click in a date box selects all its text, so typing replaces the whole date.
                if (this._textKind == ControlUtil.TextKinds.DATE)
                {
                    this.SelectAll();
                }
            }
            catch
            {
            }
        }

        private void BaseTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (this._textKind == ControlUtil.TextKinds.DATE)
                {
                    // A double click puts the caret at the clicked character, without selecting
                    // text.
                    int place = this.GetCharIndexFromPosition(e.Location);
                    this.Select(place, 0);
                }
            }
            catch
            {
            }
        }

        #endregion

        public void clearSaveValue()
        {
            // An empty string, not null, so the next focus entry keeps it. Any non-empty text then
            // counts as changed on Leave.
            this.saveValue = "";
        }

        public void refreshSaveValue()
        {
            // Makes the current text the comparison base, so Leave sees no change unless the text
            // is edited afterwards.
            this.saveValue = Text;
        }

        public void showCalendar()
        { 
                      
            try {

                CalendarForm frm = new CalendarForm();
                // Modal; only a confirmed selection replaces the text. It then sends TAB so Leave
                // normalizes and validates the date.
                frm.ShowDialog();
                if (frm.isSelected)
                {
                    this.Text = frm.selectedValue;

                    SendKeys.Send("{TAB}");
                }
                frm.Dispose();

            }
            catch (Exception exp) { 
                Logger.errorLog(exp);
            }
        }

        public void setForceChangeFlg(bool bFlg)
        {
            this.forceChangeFlg = bFlg;
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
            // BaseTextBox
            // 
            this.TextChanged += new System.EventHandler(this.BaseTextBox_TextChanged);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseTextBox_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.BaseTextBox_MouseDoubleClick);
            this.Enter += new System.EventHandler(this.BaseTextBox_Enter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseTextBox_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BaseTextBox_KeyPress);
            this.Leave += new System.EventHandler(this.BaseTextBox_Leave);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.BaseTextBox_Validating);
            this.Validated += new System.EventHandler(this.BaseTextBox_Validated);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
