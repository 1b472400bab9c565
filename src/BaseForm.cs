/*
 * Provides a base Windows Forms window that, once loaded, indexes its child controls by name and
 * tab order and then drives them from text configuration: reading and writing values, grouping,
 * locking, required and format checks, and building select, insert, update and delete statements
 * for one bound table. BaseForm_Load registers the controls and must run before anything that
 * looks controls up. configure must run after it to fill the column, key, entry and event maps
 * that the bind, check and lock methods read. Values move between the controls and a per-form
 * SessionUtil, and SQL text goes to a BaseLogic for execution. The form previews key presses to
 * turn Enter and arrows into tab moves and F1 to F12 into button clicks, and callers hook the
 * KeyCreating, KeyValidated, ItemSearch and Dispatch events.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace torrelio
{
    public partial class BaseForm : Form
    {
        /// <summary>
        /// Maps control Name to Control for every named control found under the form, at any depth,
        /// and the first control seen with a name keeps it. It stays null until BaseForm_Load runs,
        /// so every lookup through it needs Load to have run first.
        /// </summary>
        private Hashtable _all_controls = null;			// すべてのコントロール
        /// <summary>
        /// Maps a control's own TabIndex to the first registered input control with that index. The
        /// key is an int, so entries sort numerically, and focusFirstObject and focusNextObject
        /// walk it in ascending order.
        /// </summary>
        private SortedList tabIndexList = null;			// TABindexをキーにする
        /// <summary>
        /// Holds only BaseTextBox controls, keyed by container path plus tab index and name, so
        /// getPrevField can step backwards through text entries in on-screen tab order.
        /// </summary>
        private SortedList entryTabIndexList = null;
        /// <summary>
        /// コンストラクター
        /// </summary>
        public BaseForm()
        {
            // Builds the designer layout, which also hooks BaseForm_Load and BaseForm_KeyDown to
            // the form's events.
            InitializeComponent();
        }

        public ICollection AllControls
        {
            // Exposes the live value collection of the name map. The clear, group and bind loops
            // iterate it in Hashtable order, which is neither tab order nor screen order.
            get { return _all_controls.Values; }
        }

        public Control getControl(string objectId)
        {
            // Returns null for unknown or unnamed controls instead of throwing, so callers such as
            // BaseForm_KeyDown can test the result with an is check.
            if (_all_controls.ContainsKey(objectId))
            {
                return (Control)_all_controls[objectId];
            }
            return null;
        }

        /// <summary>
        /// TabIndexからコントロールを取得するHashtableに登録する
        /// </summary>
        /// <param name="newCtrl"></param>
        private void registTabIndexControl(Control newCtrl, string prefix)
        {
            // 部品以外であれば対象外
            if (!(newCtrl is BaseTextBox || newCtrl is BaseDateTime
            || newCtrl is BaseGrid || newCtrl is ComboBox || newCtrl is CheckBox || newCtrl is RadioButton))
            {
                // Controls of any other type, such as labels, buttons and panels, leave both tab
                // lists untouched.
                return;
            }
            // TabからのINであれば対象外
            if (!newCtrl.TabStop)
            {
                // Controls with TabStop off cannot be reached by Tab, so they are kept out of the
                // focus lists as well.
                return;
            }
            // When two controls share a TabIndex, such as a top-level field and a field inside a
            // panel that both use 3, only the one registered first is kept here, because this key
            // is the control's own index and not its container path.
            int iTabIndex = newCtrl.TabIndex;
            // 既に登録されている場合はそのままにしておく
            if (!tabIndexList.ContainsKey(iTabIndex))
            {
                tabIndexList.Add(iTabIndex, newCtrl);
            }
            try
            {
                if (newCtrl is BaseTextBox)
                {
                    // The key is the prefix, the zero-padded index, a colon and the name. A text
                    // box with TabIndex 3 named txtCode inside a form-level panel with TabIndex 2
                    // gives "00002-00003:txtCode". Padding to five digits makes index 10 sort
                    // after 9, and the name keeps keys distinct when indexes repeat.
                    string indexId = prefix + iTabIndex.ToString("00000") + ":" + newCtrl.Name;
                    // SortedList.Add throws on a key that is already present. The empty catch
                    // below drops that second control, so the first one stays.
                    entryTabIndexList.Add(indexId, newCtrl);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks a control collection depth-first, adding every named control to the name map and
        /// sending leaf input controls and grids to registTabIndexControl. prefix gathers each
        /// enclosing container's padded TabIndex followed by a hyphen, so controls inside nested
        /// panels get keys built from the path of tab indexes that leads to them.
        /// </summary>
        private void registControls(Control.ControlCollection cCol, string prefix)
        {
            foreach (Object cItem in cCol)
            {
                if (cItem is Control)
                {
                    Control baseItem = (Control)cItem;
                    if (!String.Empty.Equals(baseItem.Name))
                    {
                        // A later control whose name is already in the map is not added, so
                        // getControl and the other lookups resolve to the first one found in this
                        // walk.
                        if (!_all_controls.ContainsKey(baseItem.Name))
                        {
                            _all_controls.Add(baseItem.Name, baseItem);
                        }
                    }
                    // A grid is treated as a single tab stop. Its child controls are not walked
                    // and never reach either map.
                    if (baseItem is BaseGrid)
                    {
                        // グリッドの場合はGridにTABが移る為、何もしない
                        registTabIndexControl(baseItem, prefix);
                    }
                    else if (baseItem.HasChildren)
                    {
                        // 子供がいるのならば、一番階層が深くなるまで探索を続ける
                        registControls(baseItem.Controls, prefix + baseItem.TabIndex.ToString("00000") + "-");
                    }
                    else if (!String.Empty.Equals(baseItem.Name))
                    {
                        // 登録が可能であれば登録する
                        registTabIndexControl(baseItem, prefix);
                    }
                }
            }
        }

        /// <summary>
        /// Runs from the Load event hooked in InitializeComponent, and the order of its steps
        /// matters. The maps are created and filled before initControls and setTitle read them, and
        /// the monitor placement runs after registration. Any exception inside is reported through
        /// parseError and does not escape the event.
        /// </summary>
        private void BaseForm_Load(object sender, EventArgs e)
        {
            try
            {
                // With KeyPreview on, the form's KeyDown fires before the focused control's own
                // handler. This is what lets BaseForm_KeyDown turn Enter, the arrow keys and
                // function keys into form-level actions.
                this.KeyPreview = true;                                 // F1-F12 keyブロック用
                if (GlobalInf.formfixedmode)
                {
                    try
                    {
                        // A fixed border with no maximize box stops the user from resizing the
                        // window. The inner catch keeps a failure here from skipping the control
                        // registration further down.
                        FormBorderStyle = FormBorderStyle.Fixed3D;
                        MaximizeBox = false;
                    }
                    catch
                    {
                        // 何もせず
                    }
                }
                // An empty iconPath setting keeps the default icon. A path to a file that does not
                // exist is skipped, so the Icon constructor is never given a missing file.
                string iconPath = ConfigUtil.getAppConfig("iconPath");
                if (!iconPath.Equals(""))
                {
                    if (System.IO.File.Exists(iconPath))
                    {
                        this.Icon = new System.Drawing.Icon(iconPath);
                    }
                }
                // The three maps are rebuilt on each Load, so controls added after this point are
                // unknown to every name-based method.
                _all_controls = new Hashtable();
                tabIndexList = new SortedList();
                entryTabIndexList = new SortedList();
                registControls(this.Controls, "");
                initControls();
                // A modal window skips placement here because ShowDialog already called
                // setMonitor(true) before showing it.
                if (GlobalInf.multimonitorControl)
                {
                    if (!this.Modal)
                    {
                        setMonitor(false);
                    }
                }
                // The first setTitle call stores the designer Text as orgTitle. Later title
                // updates build on that stored text and not on an already decorated title.
                setTitle();
            }
            catch (Exception ex)
            {
                parseError(ex);
            }
        }

        #region ChangeFlg

        /// <summary>
        /// Set through inputChanged. The title shows the change marker only while both this flag
        /// and ShowChange are true.
        /// </summary>
        private bool _changeFlg = false;

        private bool _showChange     = false;       // 変更中メッセージを有効にする
        /// <summary>
        /// When true, validatedObject leaves the change flag alone, just as the global
        /// manualchangemode setting does, so the caller has to set it through inputChanged.
        /// </summary>
        private bool _manualChangeMode = false;     // 強制的に変更中に制御する場合
        /// <summary>
        /// When true, the Up and Down arrow keys stop moving focus in BaseForm_KeyDown even if
        /// cursormovemode is on; Enter still moves focus.
        /// </summary>
        private bool _cursorMoveInvalid = false;

        public bool ChangeFlg
        {
            get
            {
                return _changeFlg;
            }
            set
            {
                _changeFlg = value;
            }
        }

        public bool ShowChange
        {
            get
            {
                return _showChange;
            }
            set
            {
                _showChange = value;
            }
        }

        public bool ManualChangeMode
        {
            get
            {
                return _manualChangeMode;
            }
            set
            {
                _manualChangeMode = value;
            }
        }

        public bool CursorMoveInvalid
        {
            get
            {
                return _cursorMoveInvalid;
            }
            set
            {
                _cursorMoveInvalid = value;
            }
        }

        /// <summary>
        /// Stores the flag and redraws the title at once, so the marker appears or disappears as
        /// soon as a field reports a change.
        /// </summary>
        public void inputChanged(bool chgFlg)
        {
            ChangeFlg = chgFlg;
            setTitle();
        }

        private string orgTitle = null;

        /// <summary>
        /// Rebuilds Text from orgTitle, the form Name in 【】 brackets, and an optional change
        /// marker. With Text "Order", Name "frmOrder", formviewdb off, ShowChange and ChangeFlg
        /// both true, and changedtitledisp empty, the title becomes "Order【frmOrder】(変更)". With
        /// formviewdb on, dbconninfo is put in front of that text.
        /// </summary>
        private void setTitle()
        {
            if (orgTitle == null)
            {
                orgTitle = this.Text;
            }
            string changeMsg = "(変更)";
            // A non-empty changedtitledisp setting replaces the default marker text.
            if (!GlobalInf.changedtitledisp.Equals(""))
            {
                changeMsg = GlobalInf.changedtitledisp;
            }
            if (GlobalInf.formviewdb)
            {
                this.Text = GlobalInf.dbconninfo + orgTitle
                    + "【" + this.Name + "】"
                    + ((ShowChange && ChangeFlg) ? changeMsg : "");
            }
            else
            {
                this.Text = orgTitle
                    + "【" + this.Name + "】"
                    + ((ShowChange && ChangeFlg) ? changeMsg : "");
            }
        }

        /// <summary>
        /// Replaces the base title and redraws it, so the bracketed name and the change marker are
        /// kept. A value written straight to Text would be overwritten by the next setTitle call.
        /// </summary>
        public void setFormTitle(string sValue)
        {
            orgTitle = sValue;
            setTitle();
        }

        #endregion

        /// <summary>
        /// This method hides Form.ShowDialog and does not override it. Monitor placement therefore
        /// runs only when the call is made through a BaseForm or derived reference; a call through
        /// a plain Form reference reaches the base method directly.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            if (GlobalInf.multimonitorControl)
            {
                setMonitor(true);
            }
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Same placement step as the owner overload, for a dialog shown without an owner.
        /// </summary>
        public DialogResult ShowDialog()
        {
            if (GlobalInf.multimonitorControl)
            {
                setMonitor(true);
            }
            return base.ShowDialog();
        }

        /// <summary>
        /// Puts the window in the middle of the screen's working area, measured from the screen's
        /// Bounds origin. A screen at X 1920 with a working area 1920 wide and a form 800 wide
        /// gives x = 1920 + (1920 - 800) / 2 = 2480. A form as wide or tall as the working area
        /// stays at that edge and gets no negative offset.
        /// </summary>
        private void centeringWindow(Screen s)
        {
            int x = s.Bounds.X;
            int y = s.Bounds.Y;

            if (this.Width < s.WorkingArea.Width)
            {
                x += (s.WorkingArea.Width - this.Width) / 2;
            }
            if (this.Height < s.WorkingArea.Height)
            {
                y += (s.WorkingArea.Height - this.Height) / 2;
            }
            Point monitorCenter = new Point(x, y);
            // A Manual start position is needed so that showing the form keeps this Location and
            // does not apply the designer's start position.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = monitorCenter;
        }

        /// <summary>
        /// Chooses the screen for this window. With fewer than two screens it centres the window on
        /// the current one. Otherwise it reads a monitor number configured for this machine and
        /// form and centres the window there. The catch absorbs every failure, including a bad
        /// number or a missing code table, and leaves the window where it is.
        /// </summary>
        private void setMonitor(bool modalMode)
        {
            try
            {
                if (!GlobalInf.multimonitorControl)
                {
                    return;
                }
                // With a single monitor, any configured number is ignored.
                if (Screen.AllScreens.Length < 2)
                {
                    try
                    {
                        Screen s = Screen.FromControl(this);
                        centeringWindow(s);
                    }
                    catch
                    {
                    }
                    return;
                }
                string config_key = "";
                // The lookup key is the upper-case machine name, a colon and the lower-case form
                // name, for example "PC01:frmorder".
                string program_id = this.Name.ToLower();
                string machine_id = Environment.MachineName.ToUpper();
                string machineConfig = machine_id + ":" + program_id;
                // まず、モニタ設定を取得する、プログラム単位のコードを取得、なければ、プログラムIDで取得する
                Hashtable monitorCfg = CodeUtil.getObject(CodeUtil.id_monitor_cd, machineConfig);
                if (monitorCfg != null)
                {
                    config_key = monitorCfg[CodeUtil.id_monitor_config].ToString();
                }
                // A missing code entry or an empty setting leaves 0, which means no screen is
                // configured. int.Parse throws on non-numeric text, and the outer catch absorbs
                // it.
                int monitorNumber = 0;
                if (!String.IsNullOrEmpty(config_key))
                {
                    monitorNumber = int.Parse(config_key);
                }
                // モニタ番号指定は１から始まる
                if (monitorNumber > 0)
                {
                    // The configured number starts at 1, so 2 selects AllScreens[1]. A number
                    // above the screen count throws, and the window is left unmoved.
                    Screen s = Screen.AllScreens[monitorNumber - 1];
                    centeringWindow(s);
                }
                else
                {
                    // モードウィンドウならば、親ウィンドウを探しに行く
                    if (modalMode)
                    {
                        // A dialog with no configured monitor keeps its default placement.
                        return;
                    }
                    // 自身のウィンドウアクティブならば、自身のモニタを探して画面中心に移動する
                    Screen s = Screen.FromControl(this);
                    // Screen.FromControl picks the screen that holds the largest part of the
                    // window, so a modeless form is centred on the monitor it mostly sits on at
                    // that moment.
                    centeringWindow(s);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows any exception through the common message mechanism. The fixed message ID takes one
        /// argument, which is the text ExceptionUtil builds from the exception.
        /// </summary>
        public void parseError(Exception ex)
        {
            string msgId = "HMSVCOMN_99";
            string[] opts = new string[1];
            opts[0] = ExceptionUtil.parseError(ex);
            MessageUtil.showMessage(msgId, opts);
        }

        #region 画面を制御する

        // 画面状態にする
        public void clearAll()
        {
            // Controls marked StaticMode keep their content. Combo boxes are reset through
            // setObjectString instead of ControlUtil.clearValue, so any controls whose ParentCode
            // is that combo are also cleared and refreshed. Every other control, including
            // controls that are not Base types, is passed to ControlUtil.clearValue.
            foreach (Control cItem in AllControls)
            {
                if (cItem is BaseTextBox)
                {
                    BaseTextBox tmpItem = (BaseTextBox)cItem;
                    if (tmpItem.StaticMode) continue;
                }
                else if (cItem is BaseComboBox)
                {
                    BaseComboBox tmpItem = (BaseComboBox)cItem;
                    if (tmpItem.StaticMode) continue;
                    //動的に変更する場合があるため、COMBO初期化は必要
                    setObjectString(cItem.Name, "");
                    continue;
                }
                else if (cItem is BaseGrid)
                {
                    BaseGrid tmpItem = (BaseGrid)cItem;
                    if (tmpItem.StaticMode) continue;
                }
                ControlUtil.clearValue(cItem);
            }
        }

        /// <summary>
        /// Clears only IBaseControl controls whose GroupId equals sGroupId. Unlike clearAll, this
        /// method does not check StaticMode. A null sGroupId makes the Equals call throw.
        /// </summary>
        public void clearGroup(string sGroupId)
        {
            foreach (Control cItem in AllControls)
            {
                // グループ化されたアクセス
                if (!(cItem is IBaseControl))
                {
                    continue;
                }
                IBaseControl iItem = (IBaseControl)cItem;
                if (!sGroupId.Equals(iItem.GroupId))
                {
                    continue;
                }
                // コンボは動的なのでINITする
                if (cItem is BaseComboBox)
                {
                    setObjectString(cItem.Name, "");
                }
                else
                {
                    ControlUtil.clearValue(cItem);
                }
            }
        }

        /// <summary>
        /// Enables or disables every IBaseControl in the group. isEnabled is the new Enabled value,
        /// so passing false locks the group.
        /// </summary>
        public void lockGroup(string sGroupId, bool isEnabled)
        {
            foreach (Control cItem in AllControls)
            {
                // グループ化されたアクセス
                if (!(cItem is IBaseControl))
                {
                    continue;
                }
                IBaseControl iItem = (IBaseControl)cItem;
                if (!sGroupId.Equals(iItem.GroupId))
                {
                    continue;
                }
                if (cItem is BaseTextBox)
                {
                    // The cast makes the assignment use BaseTextBox's own Enabled if that type
                    // hides the property with a new member; otherwise both paths set the same
                    // property.
                    BaseTextBox wkItem = (BaseTextBox)cItem;
                    wkItem.Enabled = isEnabled;
                    continue;
                }
                cItem.Enabled = isEnabled;
            }
        }

        public void showGroup(string sGroupId, bool isVisible)
        {
            foreach (Control cItem in AllControls)
            {
                // グループ化されたアクセス
                if (!(cItem is IBaseControl))
                {
                    continue;
                }
                IBaseControl iItem = (IBaseControl)cItem;
                if (!sGroupId.Equals(iItem.GroupId))
                {
                    continue;
                }
                if (cItem is BaseTextBox)
                {
                    // As in lockGroup, the cast reaches a Visible member that BaseTextBox may
                    // declare itself; otherwise both paths set the same property.
                    BaseTextBox wkItem = (BaseTextBox)cItem;
                    wkItem.Visible = isVisible;
                    continue;
                }
                cItem.Visible = isVisible;
            }
        }

        /// <summary>
        /// excepts holds control Names to leave alone. When it is null, every registered control is
        /// passed to ControlUtil.setReadOnly.
        /// </summary>
        public void setAllReadOnly(bool lockFlg, ArrayList excepts)
        {
            foreach (Control cItem in AllControls)
            {
                if (excepts != null)
                {
                    if (excepts.Contains(cItem.Name))
                    {
                        continue;
                    }
                }
                ControlUtil.setReadOnly(cItem, lockFlg);
            }
        }

        public void focusObject(string objectId)
        {
            // Focuses the control without clearing the text box's saved value.
            focusObject(objectId, false);
        }

        /// <summary>
        /// Unknown ids are ignored. With resetFlg true, a BaseTextBox also has clearSaveValue
        /// called after it takes focus.
        /// </summary>
        public void focusObject(string objectId, bool resetFlg)
        {
            if (_all_controls.ContainsKey(objectId))
            {
                Control cItem = (Control)_all_controls[objectId];
                cItem.Focus();
                if (resetFlg)
                {
                    if (cItem is BaseTextBox)
                    {
                        ((BaseTextBox)cItem).clearSaveValue();
                    }
                }
            }
        }

        // オブジェクトの値を取得する
        public string getObjectString(string objectId)
        {
            // An unknown id returns the empty string, the same result as a blank control, so
            // callers cannot tell the two cases apart.
            String setValue = String.Empty;
            if (_all_controls.ContainsKey(objectId))
            {
                Control cItem = (Control)_all_controls[objectId];
                setValue = ControlUtil.getString(cItem);
            }
            return setValue;
        }

        // オブジェクトに値をセットする
        public void setObjectString(string objectId, String setValue)
        {
            // Unknown ids are ignored. After the write, controls whose ParentCode is this control
            // are cleared through bindChildren, so setting a parent code also resets the fields
            // that depend on it.
            if (_all_controls.ContainsKey(objectId))
            {
                Control cItem = (Control)_all_controls[objectId];

                // 変更が発生した場合のみ
                if (GlobalInf.bindChildrenChangeOnly)
                {
                    // With bindChildrenChangeOnly on, the value is read before the write, and
                    // dependent fields are cleared only when the text actually changes; writing
                    // "A01" over "A01" leaves them as they are. setValue must not be null in this
                    // mode, because Equals is called on it.
                    string currValue = ControlUtil.getString(cItem);
                    ControlUtil.setString(cItem, setValue);
                    if (!setValue.Equals(currValue))
                    {
                        bindChildren(cItem);
                    }
                    // 変更がない場合に、子供のBindすらしないのは、問題かもしれないが...
                }
                else
                {
                    ControlUtil.setString(cItem, setValue);
                    // 親のチェックを行う IEといったキー変更する場合を想定
                    // 再validated
                    bindChildren(cItem);
                }
            }
        }

        // Columnの設定情報を再設定---colIdならばOK、fieldIdならばだめだね　もう遅いかもしれぬ
        private void setObjectAttr(BindColumn colInfo)
        {
            // The match is by colId, the name the control was registered under.
            // ControlUtil.setAttribute applies that column's configured settings to the control.
            if (_all_controls.ContainsKey(colInfo.colId))
            {
                Control cItem = (Control)_all_controls[colInfo.colId];
                ControlUtil.setAttribute(cItem, colInfo);
            }
        }

        // オブジェクトの表示を制御する
        public void showObject(string objectId, bool isVisible)
        {
            // Unknown ids do nothing.
            if (!_all_controls.ContainsKey(objectId))
            {
                return;
            }
            Control cItem = (Control)_all_controls[objectId];
            cItem.Visible = isVisible;
        }

        // オブジェクトの入力を制御する
        public void lockObject(string objectId, bool isEnabled)
        {
            // isEnabled is the new Enabled value. Unknown ids do nothing.
            if (!_all_controls.ContainsKey(objectId))
            {
                return;
            }
            Control cItem = (Control)_all_controls[objectId];
            if (cItem is BaseTextBox)
            {
                ((BaseTextBox)cItem).Enabled = isEnabled;
            }
            else
            {
                cItem.Enabled = isEnabled;
            }
        }

        // オブジェクトの入力を判定する
        public bool getObjectLocked(string objectId)
        {
            // Returns the Enabled state, so true means the field accepts input. An unknown id
            // gives false.
            if (!_all_controls.ContainsKey(objectId))
            {
                return false;
            }
            Control cItem = (Control)_all_controls[objectId];
            if (cItem is BaseTextBox)
            {
                return ((BaseTextBox)cItem).Enabled;
            }
            else
            {
                return cItem.Enabled;
            }
        }

        // オブジェクトの表示を判定する
        public bool getObjectVisible(string objectId)
        {
            // An unknown id gives false, so checkNeed treats fields that are not on the form as
            // hidden and skips them.
            if (!_all_controls.ContainsKey(objectId))
            {
                return false;
            }
            Control cItem = (Control)_all_controls[objectId];
            if (cItem is BaseTextBox)
            {
                return ((BaseTextBox)cItem).Visible;
            }
            else
            {
                return cItem.Visible;
            }
        }

        #endregion

        #region 画面部品からオペレーションを制御する

        /// <summary>
        /// Runs once from BaseForm_Load after registration, so every grid and BaseComboBox found
        /// under the form is initialised; other control types are left as they are.
        /// </summary>
        private void initControls() {
            foreach (Control cItem in AllControls)
            {
                if (cItem is BaseGrid)
                {
                    BaseGrid tmpGrid = (BaseGrid)cItem;
                    tmpGrid.initControl();
                    continue;
                }
                if (cItem is BaseComboBox)
                {
                    BaseComboBox wkCombo = (BaseComboBox)cItem;
                    wkCombo.initControl();
                }
            }
        }

        /// <summary>
        /// Holds the key ids from configure as a list so that Contains can be used on them. It is
        /// null until configure runs, so the methods that loop over it need configure first.
        /// </summary>
        private ArrayList keyList = null;               // KEYの配列

        // 画面を再構成する場合に GroupId Loaded後のみ値を取得
        public void configure()
        {
            // グローバルの属性情報
            SortedList globalCfg = ConfigUtil.getGlobalConfig("Attr");
            // 画面別の属性情報
            SortedList formCfg = ConfigUtil.getFormConfig(Name, ConfigUtil.CONFIG_FORM);
            // TABLE
            if (formCfg.ContainsKey("_table"))
            {
                // The table name gates the default-value step at the end of this method. Without a
                // _table setting no table is bound and defValues stays null.
                bindTable = (string)formCfg["_table"];
            }
            // COLUMN
            if (formCfg.ContainsKey("_columns"))
            {
                // Each list setting is split on commas without trimming. "CD,NAME" gives the ids
                // CD and NAME, while "CD, NAME" gives a second id with a leading space that
                // matches no control. A missing setting gives an empty array, never null.
                colIds = ((string)formCfg["_columns"]).Split(",".ToCharArray());
            }
            else
            {
                colIds = new string[0];
            }
            if (formCfg.ContainsKey("_keys"))
            {
                keyIds = ((string)formCfg["_keys"]).Split(",".ToCharArray());
            }
            else
            {
                keyIds = new string[0];
            }
            if (formCfg.ContainsKey("_entries"))
            {
                entryIds = ((string)formCfg["_entries"]).Split(",".ToCharArray());
            }
            else
            {
                entryIds = new string[0];
            }
            // keyList mirrors keyIds so that the bind and validation methods can test membership
            // with Contains.
            keyList = new ArrayList();
            foreach (string keyId in keyIds)
            {
                keyList.Add(keyId);
            }
            // 必須チェック項目
            if (formCfg.ContainsKey("_needs"))
            {
                needIds = ((string)formCfg["_needs"]).Split(",".ToCharArray());
            }
            else
            {
                needIds = new string[0];
            }
            // COLUMN Config
            foreach (string colId in colIds)
            {
                BindColumn colInfo = new BindColumn();
                // setParams fills the column from both the form settings and the global attribute
                // settings. The resulting colInfo drives SQL building, the checks, and the titles
                // shown in messages.
                colInfo.setParams(colId, formCfg, globalCfg);
                // 要素に強制表示属性を付加する
                setObjectAttr(colInfo);
                // colMap is a field that is never cleared. Calling configure a second time, or
                // listing a column twice, makes Hashtable.Add throw on the duplicate id.
                colMap.Add(colId, colInfo);
            }

            foreach (string keyItem in formCfg.Keys)
            {
                // Only keys that begin with "event." are taken. The rest of the key is the event
                // id, and its comma-separated value becomes the action list that
                // EventSystem.action later receives; event.save=a,b stores ["a","b"] under "save".
                if (keyItem.IndexOf("event.") != 0)
                {
                    continue;
                }
                string eventId = keyItem.Substring("event.".Length);
                eventMap.Add(eventId, ((string)formCfg[keyItem]).Split(",".ToCharArray()));
            }

            foreach (string keyItem in formCfg.Keys)
            {
                if (keyItem.IndexOf("handle.") != 0)
                {
                    continue;
                }
                // Keys that begin with "handle." map a control name, or an underscore plus a
                // form-level id, to the event ids run by checkEvent and checkFormEvent. Items for
                // the same id are appended, so handle.btnSave=save,reload gives btnSave the list
                // save, reload.
                string handleId = keyItem.Substring("handle.".Length);
                if (!handleMap.ContainsKey(handleId))
                {
                    handleMap.Add(handleId, new ArrayList());
                }
                ArrayList wkAry = (ArrayList)handleMap[handleId];
                foreach (string wkItem in ((string)formCfg[keyItem]).Split(","[0]))
                {
                    wkAry.Add(wkItem);
                }
            }

            // テーブルのデフォルト値
            if (bindTable != null)
            {
                // defValues collects the table's required columns that the form does not bind
                // itself. insertBind and updateBind fill these columns from session variables
                // through getDbDefaultValue, so both need configure to have run with a table set.
                defValues = new Hashtable();
                SortedList dbCfg = ConfigUtil.getDbConfig(bindTable);
                if (dbCfg == null)
                {
                    // When the table has no database configuration, a message names the table and
                    // defValues stays empty, so inserts and updates write only the form's own
                    // columns.
                    string msgId = "HMSVDEBG_01";
                    string[] opts = new string[1];
                    opts[0] = bindTable;
                    MessageUtil.showMessage(msgId, opts);
                }
                else
                {
                    // _need is read as a comma list and each name is trimmed. Columns already in
                    // colMap are skipped, so no column appears twice in an insert. The stored
                    // value is the table setting for that column, in the type,variable form that
                    // getDbDefaultValue expects.
                    string[] needCols = ((string)dbCfg["_need"]).Split(",".ToCharArray());
                    foreach (string needCol in needCols)
                    {
                        string colName = needCol.Trim();
                        if (colMap.ContainsKey(colName))
                        {
                            continue;
                        }
                        defValues.Add(colName, (string)dbCfg[colName]);
                    }
                    // saveAutoList limits which default columns updateBind rewrites. Without an
                    // _auto setting, every _need column is rewritten on update.
                    saveAutoList = new ArrayList();
                    if (dbCfg.ContainsKey("_auto"))
                    {
                        saveAutoList.AddRange(((string)dbCfg["_auto"]).Split(",".ToCharArray()));
                    }
                    else
                    {
                        saveAutoList.AddRange(needCols);
                    }
                }
            }
        }

        #endregion

        #region バインド機能

        /// <summary>
        /// Table name from _table; null when the form has none.
        /// </summary>
        private string bindTable = null;                                        // TABLE
        /// <summary>
        /// All bound column ids in configuration order. This order fixes the column order of the
        /// generated select and insert statements.
        /// </summary>
        private string[] colIds = null;                                  // column keys params
        /// <summary>
        /// Key column ids, used for the where clause and for key validation.
        /// </summary>
        private string[] keyIds = null;
        /// <summary>
        /// Entry column ids. lockControls toggles these fields and checkSave validates them.
        /// </summary>
        private string[] entryIds = null;
        /// <summary>
        /// Maps column id to BindColumn and is filled by configure. Every id in keyIds and needIds
        /// is expected to be here, because the lookups use the result without a null check.
        /// </summary>
        private Hashtable colMap = new Hashtable();

        /// <summary>
        /// Required ids, checked by checkNeed in this order; null before configure.
        /// </summary>
        private string[] needIds = null;                                // 必須コントロールIDs

        /// <summary>
        /// Defaults for columns outside the form, keyed by column name; null until configure finds
        /// a table.
        /// </summary>
        private Hashtable defValues = null;
        /// <summary>
        /// Default column names that updateBind also writes; null when no database configuration
        /// was found.
        /// </summary>
        private ArrayList saveAutoList = null;

        /// <summary>
        /// Builds " where k1 = v1 and k2 = v2" from keyIds. Hide-mode keys take their value from
        /// the session variable named by fieldId, and other keys take it from the control. Keys CD
        /// (type s, value A01) and SEQ (non-string type, value 3) give " where CD = 'A01' and SEQ =
        /// 3". An empty non-string value passes through sqlLiteral and comes out as ''. No keys
        /// gives an empty string and so no where clause.
        /// </summary>
        private string getSqlWhere()
        {
            String tableSql = string.Empty;
            bool first = true;
            foreach (string keyItem in keyIds)
            {
                BindColumn colInfo = (BindColumn)colMap[keyItem];
                if (!first)
                {
                    tableSql += " and ";
                }
                else
                {
                    tableSql += " where ";
                    first = false;
                }
                string colVal = string.Empty;
                // Hide-mode columns have no visible control, so their value comes from the session
                // instead.
                if ("hide".Equals(colInfo.colMode))
                {
                    colVal = getSessionVarString(colInfo.fieldId);
                }
                else
                {
                    colVal = getObjectString(colInfo.colId);
                }
                if (isStringType(colInfo.colType))
                {
                    colVal = "'" + DbUtil.sqlString(colVal) + "'";
                }
                else
                {
                    colVal = sqlLiteral(colVal);
                }
                tableSql += keyItem + " = " + colVal;
            }
            return tableSql;
        }

        // 数値はそのまま、それ以外は文字列リテラルとして返却する
        internal string sqlLiteral(string colVal)
        {
            // Text counts as a number only with an optional leading sign and a decimal point under
            // the invariant culture. "-12.5" is returned unquoted, while "1,000", " 5" and "1e3"
            // fail and are quoted. The original text, not the parsed decimal, is what goes into
            // the SQL.
            decimal num;
            if (decimal.TryParse(colVal,
                System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                System.Globalization.CultureInfo.InvariantCulture, out num))
            {
                return colVal;
            }
            return "'" + DbUtil.sqlString(colVal) + "'";
        }

        /// <summary>
        /// Maps an event id to the string[] of actions from the event.* settings.
        /// </summary>
        private Hashtable eventMap = new Hashtable();
        /// <summary>
        /// Maps a control name, or an underscore plus a form-level id, to an ArrayList of event ids
        /// from the handle.* settings.
        /// </summary>
        private Hashtable handleMap = new Hashtable();

        // ----------------------------------------------------------------
        // キーが入力完了していたら、処理を継続してもよいかどうか返却する
        // ----------------------------------------------------------------
        public bool checkKeyParams(Hashtable paramMap)
        {
            // A null map can never satisfy the keys.
            if (paramMap == null)
            {
                return false;
            }
            // Every configured key must be present with a non-empty value. With no keys
            // configured, any non-null map passes. Values are cast to string, so the map must hold
            // strings under the key names.
            foreach (string keyItem in keyList)
            {
                // 変更対象のキーが規定の名称をもつかどうか
                if (!paramMap.ContainsKey(keyItem))
                {
                    return false;
                }
                string keyValue = (string)paramMap[keyItem];
                if (String.Empty.Equals(keyValue))
                {
                    return false;
                }
            }
            return true;
        }

        // params から session のKeyを作成
        public void setKeys()
        {
            // Key ids with no control on the form, such as hidden keys, are left out. Each other
            // key's current text is written to the form's local session under the key id.
            foreach (string keyItem in keyList)
            {
                if (!_all_controls.ContainsKey(keyItem))
                {
                    continue;
                }
                setSessionLocalString(keyItem, getObjectString(keyItem));
            }
        }

        // session から KEYによるバインド
        public bool loadBind(BaseLogic logic)  // 呼出し元のユーザロジックから呼び出し
        {
            // SQLの作成
            String sql = "select ";
            // Only bind-mode columns are selected. With columns CD and NAME bound on table T and
            // key CD, the text is "select CD,NAME from T where CD = 'A01'".
            bool first = true;
            foreach (string columnItem in colIds)
            {
                BindColumn colInfo = (BindColumn)colMap[columnItem];
                if (!"bind".Equals(colInfo.colMode))
                {
                    continue;
                }
                if (!first)
                {
                    sql += ",";
                }
                else
                {
                    first = false;
                }
                sql += columnItem;
            }
            sql += " from " + bindTable;
            sql += getSqlWhere();
            // 検索開始
            ArrayList dbList = logic.selectDb(sql);
            // No matching row leaves the controls untouched and returns false.
            if (dbList.Count == 0)
            {
                return false;
            }
            // Only the first row is used, and any further rows are ignored.
            Hashtable dbMap = (Hashtable)dbList[0];
            foreach (string columnItem in colIds)
            {
                BindColumn colInfo = (BindColumn)colMap[columnItem];
                if (!"bind".Equals(colInfo.colMode))
                {
                    continue;
                }
                // KEYのセットは行わない
                if (keyList.Contains(columnItem))
                {
                    // Key controls keep what the user typed, so the lookup never rewrites the
                    // values it searched by.
                    continue;
                }
                // データベース文字列
                setObjectString(columnItem, DbUtil.getDbString(dbMap[columnItem]));
            }
            return true;
        }

        // シーケンスがある場合は作成
        private bool createNewKey(BaseLogic logic)
        {
            // A key gets a new value only when the table configuration has a _new.<key> entry
            // naming a sequence; for key CD that entry is _new.CD. Empty entries are skipped, and
            // a query that returns no row leaves that key as it was.
            SortedList configMap = ConfigUtil.getDbConfig(bindTable);
            // まずは、KEYに中にNEW項目があるかどうか
            foreach (string keyName in keyList)
            {
                string newKey = "_new." + keyName;
                if (!configMap.ContainsKey(newKey))
                {
                    // NEW KEYはない
                    continue;
                }
                // NEW KEYの取得
                string newKeyValue = (string)configMap[newKey];
                if ("".Equals(newKeyValue))
                {
                    //newKeyValueが存在しない場合は処理しない
                    continue;
                }
                // The sequence is read as getSessionId reads one. The result column is aliased to
                // the key name so it can be read back by that name.
                string sql = "select " + newKeyValue + ".nextval as " + keyName + " from dual";
                ArrayList seqList = logic.selectDb(sql);
                if (seqList.Count <= 0)
                {
                    continue;
                }
                // The value is written to the session before the control. setObjectString also
                // clears any fields whose ParentCode is that key control.
                Hashtable seqMap = (Hashtable)seqList[0];
                // SESSIONに記録
                setSessionLocalString(keyName, seqMap[keyName].ToString());
                // 画面に反映
                setObjectString(keyName, seqMap[keyName].ToString());
            }
            // Logicの実行
            EventArgs ex = new EventArgs();
            // KeyCreating is raised after the loop whether or not any key got a value, so handlers
            // can supply their own key values. The method then always returns true.
            OnKeyCreating(ex);
            return true;
        }

        // シーケンスがある場合は初期化画面に戻す
        public void clearNewKey()
        {
            // Clears each key that has a _new.<key> entry, in the session and on screen, even when
            // the entry is empty and createNewKey would have skipped it.
            SortedList configMap = ConfigUtil.getDbConfig(bindTable);
            // まずは、KEYに中にNEW項目があるかどうか
            foreach (string keyName in keyList)
            {
                string newKey = "_new." + keyName;
                if (!configMap.ContainsKey(newKey))
                {
                    // NEW KEYはない
                    continue;
                }
                // SESSIONクリア
                setSessionLocalString(keyName, "");
                // 画面をクリア
                setObjectString(keyName, "");
            }
        }

        // Session から KEYによるINSERT
        public bool insertBind(BaseLogic logic)  // 呼出し元のユーザロジックから呼び出し
        {
            // Sequence keys are fetched first, so the value loop below reads the new keys from the
            // controls and the session.
            createNewKey(logic);
            //
            // SQLの作成
            String tableSql = "insert into " + bindTable + " (";
            bool first = true;
            // None-mode columns are left out of both the column list and the value list. Using the
            // same test in both loops keeps names and values aligned.
            foreach (string colId in colIds)
            {
                BindColumn colInfo = (BindColumn)colMap[colId];
                if ("none".Equals(colInfo.colMode))
                {
                    continue;
                }
                if (!first)
                {
                    tableSql += ",";
                }
                else
                {
                    first = false;
                }
                tableSql += colId;
            }
            // デフォルト値追加
            foreach (string defKey in defValues.Keys)
            {
                // Default columns come after the form's own columns. The value loop walks
                // defValues.Keys again, and because the table does not change between the two
                // loops, both walks give the same order.
                tableSql += "," + defKey;
            }
            tableSql += ") values ";
            // The values part is appended to the column part. With CD a string, QTY an empty
            // number and a default UPD_USER that reads session value u1, the result is "insert
            // into T (CD,QTY,UPD_USER) values ('A01',null,'u1')".
            String tableValue = tableSql + "(";
            first = true;
            foreach (string colId in colIds)
            {
                BindColumn colInfo = (BindColumn)colMap[colId];
                if ("none".Equals(colInfo.colMode))
                {
                    continue;
                }
                if (!first)
                {
                    tableValue += ",";
                }
                else
                {
                    first = false;
                }
                string colVal = string.Empty;
                if ("hide".Equals(colInfo.colMode))
                {
                    colVal = getSessionVarString(colInfo.fieldId);
                }
                else
                {
                    colVal = getObjectString(colInfo.colId);
                }
                // String types are quoted even when empty. Empty non-string values become SQL
                // null, not the '' that getSqlWhere produces.
                if (isStringType(colInfo.colType))
                {
                    colVal = "'" + DbUtil.sqlString(colVal) + "'";
                }
                else if (String.Empty.Equals(colVal))
                {
                    colVal = "null";
                }
                else
                {
                    colVal = sqlLiteral(colVal);
                }
                tableValue += colVal;
            }
            foreach (string defKey in defValues.Keys)
            {
                tableValue += "," + getDbDefaultValue((string)defValues[defKey]);
            }
            tableValue += ")";
            // 更新実行
            bool rsts = logic.executeDb(tableValue);
            if (!rsts)
            {
                return false;
            }
            return true;
        }

        // Session から KEYによるUPDATE
        public bool updateBind(BaseLogic logic)  // 呼出し元のユーザロジックから呼び出し
        {
            // Key columns are left out of the set list because they appear in the where clause,
            // and none-mode columns are skipped. Values follow the same rules as in insertBind.
            bool first = true;
            String tableSql = "update " + bindTable + " set ";
            foreach (string colId in colIds)
            {
                if (keyList.Contains(colId))
                {
                    continue;
                }
                BindColumn colInfo = (BindColumn)colMap[colId];
                if ("none".Equals(colInfo.colMode))
                {
                    continue;
                }
                if (!first)
                {
                    tableSql += ",";
                }
                else
                {
                    first = false;
                }
                string colVal = string.Empty;
                if ("hide".Equals(colInfo.colMode))
                {
                    colVal = getSessionVarString(colInfo.fieldId);
                }
                else
                {
                    colVal = getObjectString(colInfo.colId);
                }
                if (isStringType(colInfo.colType))
                {
                    colVal = "'" + DbUtil.sqlString(colVal) + "'";
                }
                else if (String.Empty.Equals(colVal))
                {
                    colVal = "null";
                }
                else
                {
                    colVal = sqlLiteral(colVal);
                }
                tableSql = tableSql + colId + " = " + colVal;
            }
            // 更新日自動入力対応
            foreach (string defkey in defValues.Keys)
            {
                // Only default columns named in saveAutoList are written here; the other defaults
                // keep the value stored at insert. When defValues is empty the loop does not run,
                // so saveAutoList is not read.
                if (!saveAutoList.Contains(defkey))
                {
                    continue;
                }
                tableSql = tableSql + "," + defkey + " = "
                + getDbDefaultValue((string)defValues[defkey]);
            }
            // SQL条件作成
            tableSql += getSqlWhere();
            // 更新実行
            bool rsts = logic.executeDb(tableSql);
            if (!rsts)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the rows matched by the key where clause. With an empty _keys list, getSqlWhere
        /// returns nothing and the statement has no where clause.
        /// </summary>
        public bool deleteBind(BaseLogic logic)
        {
            String tableSql = "delete from " + bindTable;
            tableSql += getSqlWhere();
            // 削除実行
            bool rsts = logic.executeDb(tableSql);
            if (!rsts)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Type codes s, sc, sr and b are quoted as strings and are matched case-sensitively. Any
        /// other code, and null, is written as a number or as null.
        /// </summary>
        internal bool isStringType(string sType)
        {
            return "s".Equals(sType) || "sc".Equals(sType) || "sr".Equals(sType)
            || "b".Equals(sType);
        }

        /// <summary>
        /// regValue has the form type,variable. For "s,USER_ID" the session variable USER_ID is
        /// read and, because s is a string type, returned quoted. A non-string type returns the
        /// session text as it is. regValue needs at least one comma, or splitParam[1] throws.
        /// </summary>
        public string getDbDefaultValue(string regValue)
        {
            string defValue = regValue;
            string[] splitParam = defValue.Split(","[0]);
            string sValue = getSessionVarString(splitParam[1]);
            if (isStringType(splitParam[0]))
            {
                return "'" + DbUtil.sqlString(sValue) + "'";
            }
            return sValue;
        }

        public void lockControls(bool keyLock, bool isNew)
        {
            // Forwards with isUpdateKeyLock set to true.
            lockControls(keyLock, isNew, true);
        }

        /// <summary>
        /// For an existing record (isNew false), bind-mode keys get Enabled = keyLock and the other
        /// keys get the opposite. For a new record the keys get !keyLock, or are always enabled
        /// when isUpdateKeyLock is false. Every entry field gets Enabled = keyLock. So
        /// lockControls(true, false) enables bound keys and entries and disables the remaining
        /// keys.
        /// </summary>
        public void lockControls(bool keyLock, bool isNew, bool isUpdateKeyLock)
        {
            foreach (string keyId in keyIds)
            {
                BindColumn colInfo = (BindColumn)colMap[keyId];
                // NEWでない場合
                if (!isNew)
                {
                    // 検索で取得してきた項目
                    if ("bind".Equals(colInfo.colMode))
                    {
                        lockObject(keyId, keyLock);
                    }
                    else
                    {
                        lockObject(keyId, !keyLock);
                    }
                }
                else
                {
                    if (isUpdateKeyLock)
                    {
                        lockObject(keyId, !keyLock);
                    }
                    else
                    {
                        lockObject(keyId, true);
                    }
                }
            }
            // 入力対象を制御
            foreach (string entryId in entryIds)
            {
                lockObject(entryId, keyLock);
            }
        }

        /// <summary>
        /// Clears every BaseTextBox and BaseComboBox whose ParentCode is this exact object,
        /// compared by reference, then refreshes what depends on it. Text boxes with a NameObject
        /// run bindName again, and combos reload their item list. Only direct dependents are found
        /// here.
        /// </summary>
        private void bindChildren(Control parentItem)
        {
            // 入力項目を、クリアする
            foreach (Control cItem in AllControls)
            {
                if (cItem is BaseTextBox)
                {
                    BaseTextBox baseItem = (BaseTextBox)cItem;
                    if (!ReferenceEquals(baseItem.ParentCode, parentItem))
                    {
                        continue;
                    }
                    // 入力項目を、クリアする
                    baseItem.Value = String.Empty;
                    // 再validated（名称の表示先がある場合）
                    if (baseItem.NameObject != null)
                    {
                        baseItem.bindName();
                    }
                }
                else if (cItem is BaseComboBox)
                {
                    BaseComboBox baseItem = (BaseComboBox)cItem;
                    if (!ReferenceEquals(baseItem.ParentCode, parentItem))
                    {
                        continue;
                    }
                    // 入力項目を、クリアする
                    baseItem.Value = String.Empty;
                    // NewVer 再検索
                    baseItem.refreshList();
                }
            }
        }

        public void validatedObject(Control cItem)
        {
            // Also sets the change flag.
            validatedObject(cItem, true);
        }

        public void validatedObject(Control cItem, bool setChangeFlg)
        {
            // The change flag is set only when setChangeFlg is true and neither the global
            // manualchangemode nor this form's ManualChangeMode is on.
            if (!(GlobalInf.manualchangemode || _manualChangeMode) && setChangeFlg)
            {
                inputChanged(true);
            }
            // 親が変更された場合には、子に影響を与える 気を利かして処理
            // それ以下に影響する要素全て
            // 引数の親コントロールが親となっているものを全てクリアする
            bindChildren(cItem);
            // KEYの場合はアクションを実行する
            if (!keyList.Contains(cItem.Name))
            {
                return;
            }
            // 終了キーを検索 空ならば終了する
            foreach (string keyItem in keyList)
            {
                // KeyValidated fires only once every key that has a control is non-empty. Keys
                // without controls, such as session-only ones, do not hold it back. With keys CD
                // and SEQ on screen and SEQ still empty, leaving CD does nothing.
                if (!this._all_controls.ContainsKey(keyItem))
                {
                    continue;
                }
                if (String.Empty.Equals(getObjectString(keyItem)))
                {
                    return;
                }
            }
            // Message carries the name of the key control that completed the set, so handlers can
            // tell which key it was.
            KeyValidatedEventArgs ex = new KeyValidatedEventArgs();
            ex.Message = cItem.Name;
            OnKeyValidated(ex);
        }

        // フォーカスがあたった項目
        private string lastObjectId = string.Empty;

        public void setLastObject(Control cItem)
        {
            // Records the control's Name so that searchObject can act on the last field that had
            // focus.
            lastObjectId = cItem.Name;
        }

        // フォーカスがあたっていた項目を返却する
        public string getLastObject()
        {
            return lastObjectId;
        }

        /// <summary>
        /// Runs every event id listed under the control's Name in the handle.* settings, in
        /// configured order. A control with no entry does nothing.
        /// </summary>
        public void checkEvent(Control cItem)
        {
            string sKey = cItem.Name;
            if (handleMap.ContainsKey(sKey))
            {
                ArrayList evList = (ArrayList)handleMap[sKey];
                foreach (string eventKey in evList)
                {
                    actionEvent(eventKey);
                }
            }
        }

        public void checkFormEvent(string handleId)
        {
            // Form-level handles are stored under an underscore prefix, so checkFormEvent("Load")
            // reads the setting handle._Load.
            string sKey = "_" + handleId;
            if (handleMap.ContainsKey(sKey))
            {
                ArrayList evList = (ArrayList)handleMap[sKey];
                foreach (string eventKey in evList)
                {
                    actionEvent(eventKey);
                }
            }
        }

        // 呼出し元のユーザロジックから呼び出し
        public void actionEvent(string eventId)
        {
            // An id with no event.* setting shows the common error message with the id. A known id
            // passes its action list and this form to EventSystem.action.
            if (!eventMap.ContainsKey(eventId))
            {
                string msgId = "HMSVCOMN_99";
                string[] opts = new string[1];
                opts[0] = "未定義のイベント：" + eventId;
                MessageUtil.showMessage(msgId, opts);
            }
            else
            {
                string[] actions = (string[])eventMap[eventId];
                EventSystem.action(this, actions);
            }
        }

        public delegate void KeyCreatingEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Backing delegate for KeyCreating, raised only from createNewKey through OnKeyCreating.
        /// </summary>
        private KeyCreatingEventHandler KeyCreatingEvent;

        public event KeyCreatingEventHandler KeyCreating
        {
            add
            {
                KeyCreatingEvent += value;
            }
            remove
            {
                KeyCreatingEvent -= value;
            }
        }

        #region フォーカス管理

        /// <summary>
        /// 編集対象となるコントロールを特定する
        /// </summary>
        public Control getActiveObject()
        {
            // SplitContainer is itself a container control, so the form's ActiveControl can stop
            // at it. The loop descends through nested split containers to the control that really
            // has focus. The result can be null when nothing is active.
            Control editObject = this.ActiveControl;
            while (true)
            {
                if (editObject is SplitContainer)
                {
                    editObject = ((SplitContainer)editObject).ActiveControl;
                }
                else
                {
                    break;
                }
            }
            return editObject;
        }

        #endregion

        #region Key制御

        static private Hashtable keyClickTbl;
        static private Hashtable keyShiftClickTbl;

        // Mapping等を作成
        static BaseForm()
        {
            // Maps unshifted F1 to F12 onto button names btnF01 to btnF12; a form takes part by
            // having a Button with that name.
            keyClickTbl = new Hashtable();
            keyClickTbl.Add(Keys.F1, "btnF01");
            keyClickTbl.Add(Keys.F2, "btnF02");
            keyClickTbl.Add(Keys.F3, "btnF03");
            keyClickTbl.Add(Keys.F4, "btnF04");
            keyClickTbl.Add(Keys.F5, "btnF05");
            keyClickTbl.Add(Keys.F6, "btnF06");
            keyClickTbl.Add(Keys.F7, "btnF07");
            keyClickTbl.Add(Keys.F8, "btnF08");
            keyClickTbl.Add(Keys.F9, "btnF09");
            keyClickTbl.Add(Keys.F10, "btnF10");
            keyClickTbl.Add(Keys.F11, "btnF11");
            keyClickTbl.Add(Keys.F12, "btnF12");
            // Maps Shift with F1 to F12 onto btnSF01 to btnSF12.
            keyShiftClickTbl = new Hashtable();
            keyShiftClickTbl.Add(Keys.F1, "btnSF01");
            keyShiftClickTbl.Add(Keys.F2, "btnSF02");
            keyShiftClickTbl.Add(Keys.F3, "btnSF03");
            keyShiftClickTbl.Add(Keys.F4, "btnSF04");
            keyShiftClickTbl.Add(Keys.F5, "btnSF05");
            keyShiftClickTbl.Add(Keys.F6, "btnSF06");
            keyShiftClickTbl.Add(Keys.F7, "btnSF07");
            keyShiftClickTbl.Add(Keys.F8, "btnSF08");
            keyShiftClickTbl.Add(Keys.F9, "btnSF09");
            keyShiftClickTbl.Add(Keys.F10, "btnSF10");
            keyShiftClickTbl.Add(Keys.F11, "btnSF11");
            keyShiftClickTbl.Add(Keys.F12, "btnSF12");
        }

        // F1-F12push キー押下時に処理
        private void BaseForm_KeyDown(object sender, KeyEventArgs e)
        {
            // The branches are tried in this order: Enter or arrow navigation, unshifted function
            // keys, shifted function keys, then Alt+Shift+D. Exceptions are only logged, so a key
            // press that fails shows nothing to the user.
            try
            {
                // Return Tabフォーカス移動
                if (e.KeyCode == Keys.Return
                || (GlobalInf.cursormovemode && !_cursorMoveInvalid && !e.Shift
                && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)))
                {
                    // テキストボックス以外の場合は、変更を行わない
                    Control focusItem = getActiveObject();
                    // Shift with Enter still takes this branch, because the Shift test applies
                    // only to the arrows, and it moves forward like plain Enter. Grids keep their
                    // own Enter and arrow handling.
                    if (focusItem != null)
                    {
                        if (focusItem is BaseGrid)
                        {
                            // 処理を中止
                            return;
                        }
                        if (focusItem is BaseTextBox)
                        {
                            BaseTextBox baseItem = (BaseTextBox)focusItem;
                            // In a multiline box, Enter or an arrow moves focus only when
                            // multilineblock is on; otherwise the key is left to the box itself.
                            // Ctrl with the key always stays in the box.
                            if (baseItem.Multiline)
                            {
                                if (!GlobalInf.multilineblock)
                                {
                                    // 処理を中止
                                    return;
                                }
                                // CTRL+RETURNキーの処理
                                if (e.Control)
                                {
                                    return;
                                }
                                // マルチライン上の処理、KEYDOWNを中止

                                e.SuppressKeyPress = true;
                            }
                            // ライン参照を強制的に実施
                            baseItem.EnterKeyFlg = true;
                        }
                    }
                    // TMSではBaseTextBoxのみ処理するが、とりあえず他も入れておく
                    if (e.KeyCode == Keys.Return)
                    {
                        // SendKeys queues a Tab, so focus moves just as if the user had pressed
                        // Tab, including any Leave and Validating handlers on the current control.
                        // Shift+Tab is used to move back for the Up arrow.
                        System.Windows.Forms.SendKeys.Send("{TAB}");
                    }
                    else if (GlobalInf.cursormovemode)
                    {
                        if (e.KeyCode == Keys.Down)
                        {
                            System.Windows.Forms.SendKeys.Send("{TAB}");
                        }
                        else if (e.KeyCode == Keys.Up)
                        {
                            System.Windows.Forms.SendKeys.Send("+{TAB}");
                        }
                    }
                }
                else if (!e.Shift && keyClickTbl.ContainsKey(e.KeyCode))
                {
                    // A name with no control, or a control that is not a Button, leaves the key
                    // with no effect.
                    string btnId = (string)keyClickTbl[e.KeyCode];
                    Control wkCont = getControl(btnId);
                    if (wkCont is Button)
                    {
                        Button btnCont = (Button)wkCont;
                        if (!btnCont.Enabled || !btnCont.Visible)
                        {
                            // なにもしない
                            return;
                        }
                        // なぜか、Click2度押しの解消
                        e.Handled = true;
                        // フォーカスを付与
                        btnCont.Focus();
                        // Focus can fail to move to the button, for example when Validating on the
                        // current control cancels. In that case no click is performed.
                        if (!btnCont.Focused)
                        {
                            // Clickが走らない処理
                            return;
                        }
                        // PeformClickで、Bubbleするのを見たことがない
                        btnCont.PerformClick();
                    }
                }
                else if (e.Shift && keyShiftClickTbl.ContainsKey(e.KeyCode))
                {
                    // The shifted path calls PerformClick right after Focus and does not test
                    // whether the button got focus.
                    string btnId = (string)keyShiftClickTbl[e.KeyCode];
                    Control wkCont = getControl(btnId);
                    if (wkCont is Button)
                    {
                        Button btnCont = (Button)wkCont;
                        if (!btnCont.Enabled || !btnCont.Visible)
                        {
                            // なにもしない
                            return;
                        }
                        // なぜか、Click2度押しの解消
                        e.Handled = true;
                        // フォーカスを付与
                        btnCont.Focus();
                        // PeformClickで、Bubbleするのを見たことがない
                        btnCont.PerformClick();
                    }
                }
                // CONFIGのリセット
                else if (e.KeyCode == Keys.D && e.Shift && e.Alt)
                {
                    // Alt+Shift+D calls clearAll on both ConfigUtil and CodeUtil and confirms with
                    // a message.
                    ConfigUtil.clearAll();
                    CodeUtil.clearAll();
                    string msgId = "HMSVCOMN_98";
                    string[] opts = new string[1];
                    opts[0] = "CONFIGをリセット";
                    MessageUtil.showMessage(msgId, opts);
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        #endregion

        #region チェックを行う

        /// <summary>
        /// 指定したコントロールに対して必須チェックを行う
        /// </summary>
        public bool checkNeed(ICollection targetIds)
        {
            // Stops at the first empty field, which gets focus and a message naming its column
            // title. Hidden fields, and ids with no control, are skipped. Every id must be in
            // colMap, because the lookup result is used without a null check.
            foreach (string itemId in targetIds)
            {
                BindColumn colInfo = (BindColumn)colMap[itemId];
                if (!getObjectVisible(colInfo.colId))
                {
                    continue;
                }
                string itemStr = getObjectString(colInfo.colId);
                if (String.Empty.Equals(itemStr))
                {
                    focusObject(colInfo.colId);
                    string msgId = "HMSVCOMN_03";
                    string[] opts = new string[1];
                    opts[0] = colInfo.colTitle;
                    MessageUtil.showMessage(msgId, opts);
                    return false;
                }
            }
            return true;
        }

        public bool checkNeed()
        {
            // Checks the _needs list read by configure.
            return checkNeed(needIds);
        }

        // 指定したコントロールに対して入力チェックを行う
        public bool checkInput(ICollection targetIds) {
            // Ids that lack either a control or a colMap entry are skipped. Only BaseTextBox,
            // BaseDateTime and BaseComboBox run their own checkInput, so other types always pass.
            // The first failure focuses the field and shows a message with its column title.
            foreach (string itemId in targetIds)
            {
                if (!_all_controls.ContainsKey(itemId))
                {
                    continue;
                }
                if (!colMap.ContainsKey(itemId))
                {
                    continue;
                }
                Control cItem = (Control)_all_controls[itemId];
                BindColumn colInfo = (BindColumn)colMap[itemId];
                if (cItem is BaseTextBox)
                {
                    BaseTextBox baseItem = (BaseTextBox)cItem;
                    if (!baseItem.checkInput())
                    {
                        focusObject(colInfo.colId);
                        string msgId = "HMSVCOMN_06";
                        string[] opts = new string[1];
                        opts[0] = colInfo.colTitle;
                        MessageUtil.showMessage(msgId, opts);
                        return false;
                    }
                    continue;
                }
                if (cItem is BaseDateTime)
                {
                    BaseDateTime baseItem = (BaseDateTime)cItem;
                    if (!baseItem.checkInput())
                    {
                        focusObject(colInfo.colId);
                        string msgId = "HMSVCOMN_06";
                        string[] opts = new string[1];
                        opts[0] = colInfo.colTitle;
                        MessageUtil.showMessage(msgId, opts);
                        return false;
                    }
                    continue;
                }
                if (cItem is BaseComboBox)
                {
                    BaseComboBox baseItem = (BaseComboBox)cItem;
                    if (!baseItem.checkInput())
                    {
                        focusObject(colInfo.colId);
                        string msgId = "HMSVCOMN_06";
                        string[] opts = new string[1];
                        opts[0] = colInfo.colTitle;
                        MessageUtil.showMessage(msgId, opts);
                        return false;
                    }
                    continue;
                }
            }
            return true;
        }

        // 画面入力チェック
        public bool checkSave()
        {
            // まず、必須チェック
            bool rsts = checkNeed();
            // Required fields are checked before formats, so an empty required field is reported
            // even when another entry has bad input.
            if (!rsts)
            {
                return false;
            }
            // 入力チェック
            rsts = checkInput(entryIds);
            if (!rsts)
            {
                return false;
            }
            return true;
        }

        // 画面入力チェック（検索のみ）
        public bool checkSearch()
        {
            // まず、必須チェック
            bool rsts = checkNeed();
            if (!rsts)
            {
                return false;
            }
            // 入力チェック
            rsts = checkInput(colIds);
            // The search check covers every configured column, not only the entry list that
            // checkSave uses.
            if (!rsts)
            {
                return false;
            }
            return true;
        }

        #endregion

        #endregion

        #region フォーカスを設定する

        // FOCUSを最初の場所へ移動させる
        // 利用しているのは、ログイン画面
        public void focusFirstObject()
        {
            // tabIndexList is sorted by integer TabIndex, so the first control that is enabled and
            // visible gets focus, and a grid must also be writable. Visible reads false when any
            // parent container is hidden.
            foreach (Control cItem in tabIndexList.Values)
            {
                bool enable = cItem.Enabled;
                if (cItem is BaseTextBox)
                {
                    BaseTextBox baseItem = (BaseTextBox)cItem;
                    enable = baseItem.Enabled;
                }
                else if (cItem is BaseGrid)
                {
                    BaseGrid baseItem = (BaseGrid)cItem;
                    // 両方とも存在する為 優先順位はEnableを見る
                    enable = baseItem.Enabled && !baseItem.ReadOnly;
                }
                if (!enable || !cItem.Visible)
                {
                    continue;
                }
                cItem.Focus();
                break;
            }
        }

        // focus次を表示するかどうか
        public void focusNextObject(int iIndex)
        {
            // Focuses the first usable control with a TabIndex strictly greater than iIndex.
            // Passing getKeysMaxIndex() lands on the first entry field after the keys. Nothing
            // happens when no later control qualifies.
            foreach (DictionaryEntry dca in tabIndexList)
            {
                int iEntry = (int)(dca.Key);
                // 判定
                if (!(iEntry > iIndex))
                {
                    continue;
                }
                Control cItem = (Control)dca.Value;
                bool enable = cItem.Enabled;
                if (cItem is BaseTextBox)
                {
                    BaseTextBox baseItem = (BaseTextBox)cItem;
                    enable = baseItem.Enabled;
                }
                else if (cItem is BaseGrid)
                {
                    BaseGrid baseItem = (BaseGrid)cItem;
                    // 両方とも存在する為 優先順位はEnableを見る
                    enable = baseItem.Enabled && !baseItem.ReadOnly;
                }
                if (!enable || !cItem.Visible)
                {
                    continue;
                }
                cItem.Focus();
                break;
            }
        }

        #endregion

        #region ItemSearchイベント処理

        public delegate void ItemSearchEventHandler(object sender, ItemSearchEventArgs e);
        private ItemSearchEventHandler ItemSearchEvent;

        public event ItemSearchEventHandler ItemSearch
        {
            add
            {
                ItemSearchEvent += value;
            }
            remove
            {
                ItemSearchEvent -= value;
            }
        }

        /// <summary>
        /// Raises ItemSearch with the text box's Name and SearchId so that a handler can open the
        /// matching search.
        /// </summary>
        public void createItemSearchEvent(BaseTextBox cText)
        {
            ItemSearchEventArgs changeEx = new ItemSearchEventArgs();
            changeEx.ObjectId = cText.Name;
            changeEx.SearchId = cText.SearchId;
            OnItemSearch(changeEx);
        }

        /// <summary>
        /// Same as the text box overload, using the combo's Name and SearchId.
        /// </summary>
        public void createItemSearchEvent(BaseComboBox cCombo)
        {
            ItemSearchEventArgs changeEx = new ItemSearchEventArgs();
            changeEx.ObjectId = cCombo.Name;
            changeEx.SearchId = cCombo.SearchId;
            OnItemSearch(changeEx);
        }

        #endregion

        #region KeyValidated

        public delegate void KeyValidatedEventHandler(object sender, KeyValidatedEventArgs e);
        /// <summary>
        /// Backing delegate for KeyValidated, raised from validatedObject once all key fields are
        /// filled.
        /// </summary>
        private KeyValidatedEventHandler KeyValidatedEvent;

        public event KeyValidatedEventHandler KeyValidated
        {
            add
            {
                KeyValidatedEvent += value;
            }
            remove
            {
                KeyValidatedEvent -= value;
            }
        }

        #endregion

        #region searchオブジェクト

        /// <summary>
        /// Opens a search for the field that last had focus, as recorded by setLastObject. A text
        /// box must be enabled and writable; a non-empty SearchId raises ItemSearch, and otherwise
        /// a non-empty CodeKbn runs the box's own code search. A grid runs its own searchObject,
        /// and other controls are ignored.
        /// </summary>
        public void searchObject()
        {
            string lastObj = lastObjectId;
            if (String.Empty.Equals(lastObj))
            {
                return;
            }
            if (!_all_controls.ContainsKey(lastObj))
            {
                return;
            }
            Control cItem = (Control)_all_controls[lastObj];
            if (cItem is BaseTextBox)
            {
                BaseTextBox tmpText = (BaseTextBox)cItem;
                if (!tmpText.Enabled || tmpText.ReadOnly)
                {
                    return;
                }
                if (!String.Empty.Equals(tmpText.SearchId))
                {
                    cItem.Focus();
                    createItemSearchEvent(tmpText);
                    return;
                }
                if (!String.Empty.Equals(tmpText.CodeKbn))
                {
                    // フォーカスを充てないと、inputchangedフラグが立たない
                    cItem.Focus();
                    tmpText.searchCode();
                    return;
                }
                return;
            }
            if (cItem is BaseGrid)
            {
                BaseGrid tmpText = (BaseGrid)cItem;
                tmpText.searchObject();
                return;
            }
        }

        #endregion

        #region 画面切り替えで画面入力項目をSESSION管理に登録するため

        //TransactionManagerでコールされる
        public void setInput()
        {
            // Copies every configured column's current text to the local session under the column
            // id. Hide-mode columns that have no control are stored as empty strings.
            foreach (string columnItem in colIds)
            {
                // データベース文字列
                setSessionLocalString(columnItem, getObjectString(columnItem));
            }
        }

        #endregion

        #region Session制御

        /// <summary>
        /// A SessionUtil created for each form instance; all session reads and writes in this class
        /// go through it.
        /// </summary>
        private SessionUtil sessionObj = new SessionUtil();

        public void setSessionLocalString(string keyId, string setValue)
        {
            sessionObj.setLocal(keyId, setValue);
        }

        public void deleteSessionLocal(string keyId)
        {
            sessionObj.deleteLocal(keyId);
        }

        public Hashtable getSessionLocalMap()
        {
            return sessionObj.getLocalMap();
        }

        public string getSessionString(string keyId)
        {
            return sessionObj.getString(keyId);
        }

        public string getSessionVarString(string varId)
        {
            // Resolves a session variable by id; used for hide-mode columns and for default column
            // values.
            return sessionObj.getVarString(varId);
        }
        #endregion

        #region DISPATCH
        public delegate void DispatchEventHandler(object sender, DispatchEventArgs e);

        private DispatchEventHandler DispatchEvent;

        public event DispatchEventHandler Dispatch
        {
            add
            {
                DispatchEvent += value;
            }
            remove
            {
                DispatchEvent -= value;
            }
        }

        /// <summary>
        /// Wraps the parameters in DispatchEventArgs and raises Dispatch; nothing happens when no
        /// handler is attached.
        /// </summary>
        public void doDispatch(String[] paramAry)
        {
            DispatchEventArgs ex = new DispatchEventArgs();
            ex.paramAry = paramAry;
            OnDispatch(ex);
        }
        #endregion

        public virtual string databaseProgramId()
        {
            // Defaults to the form Name; derived forms can return a different id.
            return this.Name;
        }

        // KEYの番号の最大値を返す これ以降がエントリ項目
        public int getKeysMaxIndex()
        {
            // Returns the highest TabIndex among the key controls, or -1 when no key has a
            // control. Keys at TabIndex 2 and 5 give 5.
            int iEntry = -1;
            foreach (string item in keyIds)
            {
                if (!_all_controls.ContainsKey(item))
                {
                    continue;
                }
                Control cItem = (Control)_all_controls[item];
                if (iEntry < cItem.TabIndex)
                {
                    iEntry = cItem.TabIndex;
                }
            }
            return iEntry;
        }

        public bool isNoCheckState()
        {
            try
            {
                // Reads the form's ActiveControl directly, so only a BaseButton that is the form's
                // own active control counts.
                Control cItem = this.ActiveControl;
                if (cItem != null)
                {
                    if (cItem is BaseButton)
                    {
                        BaseButton bItem = (BaseButton)cItem;
                        if (bItem.NoCheckFlg)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // 何もしない
            }
            return false;
        }

        /// <summary>
        /// Each On method raises its event only when a handler is attached. Being protected
        /// virtual, these methods let derived forms act on the event before or instead of the
        /// handlers.
        /// </summary>
        protected virtual void OnKeyValidated(KeyValidatedEventArgs e)
        {
            if (KeyValidatedEvent != null)
            {
                KeyValidatedEvent(this, e);
            }
        }

        protected virtual void OnItemSearch(ItemSearchEventArgs e)
        {
            if (ItemSearchEvent != null)
            {
                ItemSearchEvent(this, e);
            }
        }

        protected virtual void OnKeyCreating(System.EventArgs e)
        {
            if (KeyCreatingEvent != null)
            {
                KeyCreatingEvent(this, e);
            }
        }

        protected virtual void OnDispatch(DispatchEventArgs e)
        {
            if (DispatchEvent != null)
            {
                DispatchEvent(this, e);
            }
        }

        #region Range検索制御を行う

        // (検索項目範囲, 範囲をやめた場合(複雑な条件の場合))
        private Hashtable rangeMap = new Hashtable();

        /// <summary>
        /// Registers each end item against both the start and end arrays. An end item that is
        /// already registered makes Hashtable.Add throw.
        /// </summary>
        public void addRangePair(String[] sttItems, String[] endItems)
        {
            foreach (string endItem in endItems)
            {
                rangeMap.Add(endItem, new object[] { sttItems, endItems });
            }
        }

        /// <summary>
        /// Takes an end field id. If any end field already has a value, or no start field has one,
        /// nothing changes; otherwise each start value is copied to the end field at the same
        /// index. With start [codeFrom] = "A100" and end [codeTo] empty, codeTo becomes "A100".
        /// </summary>
        public void checkRangeOperation(string fieldId)
        {
            if (rangeMap.Count < 1)
            {
                return;
            }
            if (!rangeMap.ContainsKey(fieldId))
            {
                return;
            }
            object[] wkRow = (object[])(rangeMap[fieldId]);
            string[] sttItems = (string[])wkRow[0];
            string[] endItems = (string[])wkRow[1];
            // 範囲が設定されているかどうか
            bool rngOn = false;
            foreach (string wkItem in endItems)
            {
                string partStr = getObjectString(wkItem);
                // 範囲が入力されている場合
                if (!String.IsNullOrEmpty(partStr))
                {
                    rngOn = true;
                }
            }
            if (rngOn)
            {
                return;
            }
            // 始め側項目が設定されているかどうか
            bool sttOn = false;
            foreach (string wkItem in sttItems)
            {
                string partStr = getObjectString(wkItem);
                // 範囲が入力されている場合
                if (!String.IsNullOrEmpty(partStr))
                {
                    sttOn = true;
                    break;
                }
            }
            // 始め側に入力がない場合は、何もしない
            if (!sttOn)
            {
                return;
            }
            // 範囲の始めの物をすべて、終わりにセットする
            for (int i = 0; i < sttItems.Length; i ++)
            {
                // endItems needs at least as many entries as sttItems. Empty start fields are
                // copied too.
                setObjectString(endItems[i], getObjectString(sttItems[i]));
            }
        }

        #endregion

        public bool isFieldInKeys(string fieldId)
        {
            // Returns false before configure has built keyList.
            if (keyList != null)
            {
                return keyList.Contains(fieldId);
            }
            return false;
        }

        public bool isFieldInNeeds(string fieldId)
        {
            if (needIds != null)
            {
                // Returns false before configure has read the _needs setting.
                return Array.IndexOf(needIds, fieldId) >= 0;
            }
            return false;
        }

        // 外部から画面の項目を操作する手段を提供
        public BindColumn getFieldInfo(string fieldId)
        {
            // colIdがfieldIdのプロパティを取得
            // 存在しない場合NULLを返却
            BindColumn columnInfo = null;
            // Returns null for ids that are not configured columns.
            if (colMap.ContainsKey(fieldId))
            {
                columnInfo = (BindColumn)colMap[fieldId];
            }
            return columnInfo;
        }

        #region 項目からひとつ前の項目を取得する

        public Control getPrevField(string fieldId)
        {
            // Null until BaseForm_Load creates the list.
            if (this.entryTabIndexList == null)
            {
                return null;
            }
            Control prevItem = null;
            Control fldItem = getControl(fieldId);
            if (fldItem != null)
            {
                // The list holds only text boxes, so any other control yields null.
                if (this.entryTabIndexList.ContainsValue(fldItem))
                {
                    int p = this.entryTabIndexList.IndexOfValue(fldItem);
                    // Walks backwards in entry order and stops at the first text box that is
                    // enabled, writable and visible. The first entry has no previous field.
                    while (--p >= 0)
                    {
                        Control cItem = (Control)this.entryTabIndexList.GetByIndex(p);
                        if (cItem is BaseTextBox)
                        {
                            BaseTextBox baseItem = (BaseTextBox)cItem;
                            if (!baseItem.Enabled || baseItem.ReadOnly || !baseItem.Visible)
                            {
                                continue;
                            }
                            prevItem = cItem;
                            break;
                        }
                    }
                }
            }
            return prevItem;
        }

        #endregion

        // lostFocusで自身を保存する
        private string lastValidateObjectId = string.Empty;

        /// <summary>
        /// Stores the id of the field that last ran validation, for callers to read back through
        /// getLastValidateObjectId.
        /// </summary>
        public void setLastValidateObjectId(string fieldId)
        {
            lastValidateObjectId = fieldId;
        }

        public string getLastValidateObjectId()
        {
            return lastValidateObjectId;
        }

    }
}
