/*
 * A `DataGridView` whose columns, keys and handlers come from the screen's configuration section
 * named after the grid. It loads rows from a bound table or a script and writes changes back as
 * SQL text. `configure` builds the columns and the handle, search and code maps. `fillRows` tags
 * each loaded row with a `RowState` that holds its key values as loaded, and cell edits mark that
 * state changed. `saveBind` then issues a delete for each hidden loaded row, an insert for each
 * untagged row and an update for each changed row, using the stored keys. Per-row handlers set
 * `eventRow`, so `getEventString`/`setEventString` address the row being processed. While
 * `loading` is true, value writes neither mark rows changed nor run handlers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 一覧入力グリッド
    /// 設定は画面の .conf のグリッド名セクション（[Form] と同じキー）から読む。
    /// 追加のキー：_script = loadScriptBind の SQL セクション（無ければグリッド名）、
    /// search.列ID = 検索ID[,後イベントID]、code.列ID = コード区分。
    /// チェック列は型 b の最初の列（値は "1"/"0"）。
    /// </summary>
    public class BaseGrid : DataGridView
    {
        /// <summary>
        /// This is the default lock colour, which `initControl` may replace from `GlobalInf`.
        /// `createColumn` copies the value into each column when it is built, so a later change
        /// does not reach existing columns.
        /// </summary>
        private Color _lockBackColor = Color.FromArgb(128, 255, 255);
        /// <summary>
        /// When true, `saveBind` writes nothing for this grid.
        /// </summary>
        private bool _staticMode = false;
        private bool _registManualMode = false;

        public Color LockBackColor { get { return _lockBackColor; } set { _lockBackColor = value; } }
        public bool StaticMode { get { return _staticMode; } set { _staticMode = value; } }
        public bool RegistManualMode { get { return _registManualMode; } set { _registManualMode = value; } }

        /// <summary>
        /// 行数（新規入力行を除く）。0 を設定すると新規入力行があっても全行をクリアする
        /// </summary>
        public new int RowCount
        {
            // The new-row placeholder is not counted. For example, with `AllowUserToAddRows` and 3
            // data rows, `Rows.Count` is 4 and this returns 3.
            get { return Rows.Count > 0 && Rows[Rows.Count - 1].IsNewRow ? Rows.Count - 1 : Rows.Count; }
            set
            {
                if (value == 0)
                {
                    Rows.Clear();
                }
                else
                {
                    // The base count includes the placeholder. Setting 5 with `AllowUserToAddRows`
                    // therefore leaves 4 data rows, and the getter reads 4.
                    base.RowCount = value;
                }
            }
        }

        /// <summary>
        /// When null, the grid is not bound: `loadBind`, `checkSave` and `saveBind` return at once,
        /// and `deleteBind` issues nothing.
        /// </summary>
        private string bindTable = null;
        private string scriptId = null;
        private string[] colIds = new string[0];
        private string[] keyIds = new string[0];
        private string[] needIds = new string[0];
        private string[] entryIds = new string[0];
        /// <summary>
        /// Unlike the other id lists, this stays null until `setCondFields` is called. While it is
        /// null, every row counts as entered.
        /// </summary>
        private string[] condIds = null;
        /// <summary>
        /// Set by `createColumn` to the first column of type b. While it is null, no row counts as
        /// checked.
        /// </summary>
        private string checkColId = null;
        private Hashtable colMap = new Hashtable();
        /// <summary>
        /// Maps a handle id (a column name, or "_" plus an id for `checkAllEvent`) to the form
        /// event ids it runs.
        /// </summary>
        private Hashtable handleMap = new Hashtable();
        /// <summary>
        /// Maps a column id to its `search.` setting split on commas: the search id, then an
        /// optional follow-up event id.
        /// </summary>
        private Hashtable searchMap = new Hashtable();
        private Hashtable codeMap = new Hashtable();

        // 処理中の行（イベントループ中以外は -1 で、現在行を使う）
        private int eventRow = -1;
        // 読込中は変更扱いにしない
        private bool loading = false;

        /// <summary>
        /// 読込済み行の状態（元のキー値と変更有無）
        /// </summary>
        private class RowState
        {
            /// <summary>
            /// These are the key values as loaded. Updates and deletes target the stored row
            /// through them even if the key cells are edited afterwards.
            /// </summary>
            public Hashtable keys = new Hashtable();
            public bool changed = false;
        }

        private BaseForm form
        {
            // This is null when the grid is not on a `BaseForm`. `BaseGrid_Enter` checks for that,
            // but most other members use the form without checking.
            get { return this.FindForm() as BaseForm; }
        }

        #region 初期化

        /// <summary>
        /// Call this once per grid. Each call adds all six handlers again. In the designer it does
        /// nothing.
        /// </summary>
        public void initControl()
        {
            if (DesignMode)
            {
                return;
            }
            if (GlobalInf.gridBorderColorFlg)
            {
                this.GridColor = GlobalInf.gridBorderColor;
            }
            if (GlobalInf.gridLockColorFlg)
            {
                this.LockBackColor = GlobalInf.gridLockColor;
            }
            this.CellValueChanged += new DataGridViewCellEventHandler(this.BaseGrid_CellValueChanged);
            this.CellValidating += new DataGridViewCellValidatingEventHandler(this.BaseGrid_CellValidating);
            this.DefaultValuesNeeded += new DataGridViewRowEventHandler(this.BaseGrid_DefaultValuesNeeded);
            this.CellDoubleClick += new DataGridViewCellEventHandler(this.BaseGrid_CellDoubleClick);
            this.Enter += new EventHandler(this.BaseGrid_Enter);
            this.CurrentCellDirtyStateChanged += new EventHandler(this.BaseGrid_CurrentCellDirtyStateChanged);
        }

        /// <summary>
        /// 画面設定のグリッドセクションから列を作成する
        /// </summary>
        public void configure()
        {
            SortedList globalCfg = ConfigUtil.getGlobalConfig("Attr");
            // The section is looked up by the form's name and the grid's name, so the grid must
            // already be on a `BaseForm` when this runs.
            SortedList gridCfg = ConfigUtil.getFormConfig(form.Name, this.Name);
            // セクションが無い場合は、画面側で扱う手動グリッド
            if (gridCfg == null)
            {
                return;
            }
            bindTable = (string)gridCfg["_table"];
            // Without `_script`, `loadScriptBind` reads the SQL section named after the grid.
            scriptId = gridCfg.ContainsKey("_script") ? (string)gridCfg["_script"] : this.Name;
            colIds = splitConfig(gridCfg, "_columns");
            keyIds = splitConfig(gridCfg, "_keys");
            needIds = splitConfig(gridCfg, "_needs");
            // Without `_entries`, every column is format-checked by `checkSave`.
            entryIds = gridCfg.ContainsKey("_entries") ? splitConfig(gridCfg, "_entries") : colIds;
            // Everything is reset before rebuilding, so `configure` can run again after a
            // configuration change without leaving stale columns or handlers.
            colMap = new Hashtable();
            handleMap = new Hashtable();
            searchMap = new Hashtable();
            codeMap = new Hashtable();
            checkColId = null;
            this.Columns.Clear();
            foreach (string colId in colIds)
            {
                BindColumn colInfo = new BindColumn();
                colInfo.setParams(colId, gridCfg, globalCfg);
                // `Hashtable.Add` throws if `_columns` names the same column twice.
                colMap.Add(colId, colInfo);
                this.Columns.Add(createColumn(colInfo));
            }
            // The three prefixes are stripped to get the column or handle id. For example, a key
            // "search.c1" with value "S,E" stores {"S","E"} under "c1".
            foreach (string keyItem in gridCfg.Keys)
            {
                string wValue = (string)gridCfg[keyItem];
                if (keyItem.IndexOf("handle.") == 0)
                {
                    handleMap[keyItem.Substring("handle.".Length)] = wValue.Split(',');
                }
                else if (keyItem.IndexOf("search.") == 0)
                {
                    searchMap[keyItem.Substring("search.".Length)] = wValue.Split(',');
                }
                else if (keyItem.IndexOf("code.") == 0)
                {
                    codeMap[keyItem.Substring("code.".Length)] = wValue;
                }
            }
        }

        /// <summary>
        /// The values are split on commas without trimming, so "a, b" yields "a" and " b". A
        /// missing key yields an empty array, not null.
        /// </summary>
        private string[] splitConfig(SortedList cfg, string key)
        {
            if (!cfg.ContainsKey(key))
            {
                return new string[0];
            }
            return ((string)cfg[key]).Split(',');
        }

        /// <summary>
        /// The column kind is chosen in order. Type b gives a check box that stores "1"/"0".
        /// Otherwise a non-empty custom mask gives a masked column. Anything else gives a text
        /// column whose input length is capped at `inputSize`.
        /// </summary>
        private DataGridViewColumn createColumn(BindColumn colInfo)
        {
            DataGridViewColumn col;
            string mask = colInfo.colTypeCustom == null ? "" : GlobalInf.getCustomMask(colInfo.colTypeCustom);
            if ("b".Equals(colInfo.colType))
            {
                DataGridViewCheckBoxColumn chk = new DataGridViewCheckBoxColumn();
                chk.TrueValue = "1";
                chk.FalseValue = "0";
                col = chk;
                if (checkColId == null)
                {
                    checkColId = colInfo.colId;
                }
            }
            else if (!String.IsNullOrEmpty(mask))
            {
                BaseGridMaskedTextBoxColumn masked = new BaseGridMaskedTextBoxColumn();
                masked.Mask = mask;
                masked.LockBackColor = LockBackColor;
                col = masked;
            }
            else
            {
                BaseGridTextBoxColumn text = new BaseGridTextBoxColumn();
                text.MaxInputLength = colInfo.inputSize;
                text.LockBackColor = LockBackColor;
                col = text;
            }
            col.Name = colInfo.colId;
            col.HeaderText = colInfo.colTitle;
            // A configured width of zero or less keeps the default width.
            if (colInfo.viewWidth > 0)
            {
                col.Width = colInfo.viewWidth;
            }
            col.ReadOnly = colInfo.readOnly;
            col.SortMode = colInfo.sortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            col.Resizable = colInfo.resizable ? DataGridViewTriState.True : DataGridViewTriState.False;
            // A hide column still exists and is saved. `getColValue` takes its value from the
            // session, not from the cell.
            col.Visible = !"hide".Equals(colInfo.colMode);
            // Numeric types and "sr" are right-aligned and "sc" is centred. Other types keep the
            // default alignment.
            switch (colInfo.colType)
            {
                case "n": case "d": case "f1": case "f2": case "f3": case "g1": case "g2": case "sr":
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    break;
                case "sc":
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    break;
            }
            return col;
        }

        #endregion

        #region 値の取得・設定

        /// <summary>
        /// Hidden rows are pending deletions left by `hideSelectedRow`. Totals, checks, reads and
        /// CSV output skip them, as they skip the placeholder.
        /// </summary>
        private bool isRealRow(DataGridViewRow row)
        {
            return !row.IsNewRow && row.Visible;
        }

        /// <summary>
        /// A null cell value reads as "", so callers compare with the empty string and never with
        /// null.
        /// </summary>
        private string getCellString(DataGridViewRow row, string colId)
        {
            object wValue = row.Cells[colId].Value;
            return wValue == null ? "" : wValue.ToString();
        }

        /// <summary>
        /// Returns -1 when nothing is being processed and there is no current cell. Callers then
        /// return "" or do nothing.
        /// </summary>
        private int getEventRowIndex()
        {
            if (eventRow >= 0)
            {
                return eventRow;
            }
            return CurrentCell == null ? -1 : CurrentCell.RowIndex;
        }

        public string getEventString(string colId)
        {
            int rowNo = getEventRowIndex();
            if (rowNo < 0)
            {
                return "";
            }
            return getCellString(Rows[rowNo], colId);
        }

        public void setEventString(string colId, string value)
        {
            int rowNo = getEventRowIndex();
            if (rowNo < 0)
            {
                return;
            }
            // 列自身のイベントは起こさない（後イベントは呼出し元が実行する）
            setCell(Rows[rowNo], colId, value);
        }

        /// <summary>
        /// The previous `loading` value is restored rather than cleared, so a call made while
        /// `fillRows` runs keeps suppression on. Because the change handler is skipped, the row's
        /// `RowState` is marked changed here instead. Rows without a `RowState` are inserted by
        /// `saveBind` regardless.
        /// </summary>
        private void setCell(DataGridViewRow row, string colId, object value)
        {
            bool saveLoading = loading;
            loading = true;
            try
            {
                row.Cells[colId].Value = value;
                if (row.Tag is RowState)
                {
                    ((RowState)row.Tag).changed = true;
                }
            }
            finally
            {
                loading = saveLoading;
            }
        }

        /// <summary>
        /// Commas are stripped before parsing, and text that does not parse adds 0. For example,
        /// "1,200", "abc" and "300" sum to 1500.
        /// </summary>
        public double getTotal(string colId)
        {
            double total = 0;
            foreach (DataGridViewRow row in Rows)
            {
                if (!isRealRow(row))
                {
                    continue;
                }
                double wValue = 0;
                double.TryParse(getCellString(row, colId).Replace(",", ""), out wValue);
                total += wValue;
            }
            return total;
        }

        /// <summary>
        /// Read-only is set per cell, so other rows are unaffected. `rowNo` must be a valid row
        /// index and each `colId` an existing column.
        /// </summary>
        public void lockFields(int rowNo, string[] colIds, bool isEnabled)
        {
            foreach (string colId in colIds)
            {
                DataGridViewCell cell = Rows[rowNo].Cells[colId];
                cell.ReadOnly = !isEnabled;
                // マスク列は自分で色を変えない
                if (cell is BaseGridMaskedTextBoxCell)
                {
                    cell.Style.BackColor = isEnabled ? Color.White : LockBackColor;
                }
            }
        }

        public void lockFields(string[] colIds, bool isEnabled)
        {
            // Uses the row being processed, or the current row outside a handler. When there is
            // neither, nothing changes.
            int rowNo = getEventRowIndex();
            if (rowNo < 0)
            {
                return;
            }
            lockFields(rowNo, colIds, isEnabled);
        }

        /// <summary>
        /// The first selected row takes precedence. Otherwise the current cell's row is used, and
        /// null is returned when there is neither.
        /// </summary>
        private DataGridViewRow getSelectedRow()
        {
            if (SelectedRows.Count > 0)
            {
                return SelectedRows[0];
            }
            return CurrentCell == null ? null : Rows[CurrentCell.RowIndex];
        }

        public bool isRowSelected()
        {
            DataGridViewRow row = getSelectedRow();
            return row != null && !row.IsNewRow;
        }

        public string getSelectedValue()
        {
            return getSelectedValue(keyIds);
        }

        /// <summary>
        /// 選択行の値（複数列はカンマ区切り）
        /// </summary>
        public string getSelectedValue(string[] colIds)
        {
            if (!isRowSelected())
            {
                return "";
            }
            DataGridViewRow row = getSelectedRow();
            string ret = "";
            for (int i = 0; i < colIds.Length; i++)
            {
                ret += (i > 0 ? "," : "") + getCellString(row, colIds[i]);
            }
            return ret;
        }

        private bool isChecked(DataGridViewRow row)
        {
            return checkColId != null && "1".Equals(getCellString(row, checkColId));
        }

        public ArrayList getCheckedKeys()
        {
            return getCheckedValues(keyIds);
        }

        /// <summary>
        /// チェック行の値（空白のある行は除く）
        /// </summary>
        public ArrayList getCheckedValues(string[] colIds)
        {
            ArrayList ret = new ArrayList();
            foreach (DataGridViewRow row in Rows)
            {
                if (!isRealRow(row) || !isChecked(row))
                {
                    continue;
                }
                Hashtable map = getRowValues(row, colIds);
                if (!map.ContainsValue(""))
                {
                    ret.Add(map);
                }
            }
            return ret;
        }

        private Hashtable getRowValues(DataGridViewRow row, string[] colIds)
        {
            Hashtable map = new Hashtable();
            foreach (string colId in colIds)
            {
                map[colId] = getCellString(row, colId);
            }
            return map;
        }

        public void setCheckedAll(bool isChecked)
        {
            if (checkColId != null)
            {
                setCheckedAll(checkColId, isChecked);
            }
        }

        /// <summary>
        /// `EndEdit` commits a pending edit first, so it cannot overwrite the new values. The
        /// values are set directly, not through `setCell`, so `CellValueChanged` marks each row
        /// changed and runs its handlers.
        /// </summary>
        public void setCheckedAll(string colId, bool isChecked)
        {
            EndEdit();
            foreach (DataGridViewRow row in Rows)
            {
                if (isRealRow(row))
                {
                    row.Cells[colId].Value = isChecked ? "1" : "0";
                }
            }
        }

        /// <summary>
        /// 入力済みとみなす列（空の行はチェック・登録しない）
        /// </summary>
        public void setCondFields(string[] condFields)
        {
            // Passing null restores the default, in which every row counts as entered.
            condIds = condFields;
        }

        /// <summary>
        /// A row counts as entered only when every condition column is non-empty. `checkSave` and
        /// `saveBind` skip rows that are not entered.
        /// </summary>
        private bool isEntered(DataGridViewRow row)
        {
            if (condIds == null)
            {
                return true;
            }
            foreach (string colId in condIds)
            {
                if (String.Empty.Equals(getCellString(row, colId)))
                {
                    return false;
                }
            }
            return true;
        }

        public ArrayList getAllRowsValue(string[] colIds)
        {
            ArrayList ret = new ArrayList();
            foreach (DataGridViewRow row in Rows)
            {
                if (isRealRow(row))
                {
                    ret.Add(getRowValues(row, colIds));
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the index of the first visible data row whose cell text equals `value`, or -1. A
        /// null `value` throws.
        /// </summary>
        public int getMatchRowNo(string colId, string value)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (isRealRow(row) && value.Equals(getCellString(row, colId)))
                {
                    return row.Index;
                }
            }
            return -1;
        }

        /// <summary>
        /// The values are written through `setCell`, so no handlers run, and each loaded row is
        /// marked changed.
        /// </summary>
        public void setAllRowsValue(Hashtable map)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (!isRealRow(row))
                {
                    continue;
                }
                foreach (DictionaryEntry item in map)
                {
                    setCell(row, (string)item.Key, item.Value);
                }
            }
        }

        public void setRowSelected(int rowNo, bool isSelected)
        {
            Rows[rowNo].Selected = isSelected;
        }

        public void focusCell(int rowNo, string colId)
        {
            CurrentCell = Rows[rowNo].Cells[colId];
            Focus();
        }

        /// <summary>
        /// Columns already in the requested state are skipped, so `resizeGrid` never adjusts the
        /// width twice for one column. For example, hiding a 60-pixel column shrinks the grid by
        /// 60.
        /// </summary>
        public void setColVisible(string[] colIds, bool isVisible, bool resizeGrid)
        {
            foreach (string colId in colIds)
            {
                DataGridViewColumn col = Columns[colId];
                if (col.Visible == isVisible)
                {
                    continue;
                }
                col.Visible = isVisible;
                if (resizeGrid)
                {
                    Width += isVisible ? col.Width : -col.Width;
                }
            }
        }

        #endregion

        #region 行操作

        /// <summary>
        /// `NewRow` listeners fill `DefaultValues`. These are written through `setCell`, so no
        /// column handlers run for them.
        /// </summary>
        private void raiseNewRow(DataGridViewRow row)
        {
            NewRowEventArgs e = new NewRowEventArgs();
            e.RowNo = row.Index;
            e.DefaultValues = new Hashtable();
            OnNewRow(e);
            foreach (DictionaryEntry item in e.DefaultValues)
            {
                setCell(row, (string)item.Key, item.Value);
            }
        }

        /// <summary>
        /// Each row is inserted at the selected index, so the selected row and those below move
        /// down by `count`. With no selected row, `getSelectedRow` returns null and this throws.
        /// </summary>
        public void insertRow(int count)
        {
            int rowNo = getSelectedRow().Index;
            for (int i = 0; i < count; i++)
            {
                Rows.Insert(rowNo, 1);
                raiseNewRow(Rows[rowNo]);
            }
        }

        public void appendRow(Hashtable map)
        {
            // With the placeholder present, the row goes just before it. For example, 3 data rows
            // plus the placeholder give `Rows.Count` 4 and insert at 3. The defaults are written
            // first and then `map`, so `map` wins on shared columns.
            int rowNo = AllowUserToAddRows ? Rows.Count - 1 : Rows.Count;
            Rows.Insert(rowNo, 1);
            raiseNewRow(Rows[rowNo]);
            foreach (DictionaryEntry item in map)
            {
                setCell(Rows[rowNo], (string)item.Key, item.Value);
            }
        }

        /// <summary>
        /// 選択行を隠す（登録時に削除される）
        /// </summary>
        public void hideSelectedRow()
        {
            // The row is hidden rather than removed, so `saveBind` can still delete it through its
            // stored keys. `CurrentCell` is cleared first so the hidden row is not left holding
            // the current cell.
            DataGridViewRow row = getSelectedRow();
            if (row == null || row.IsNewRow)
            {
                return;
            }
            CurrentCell = null;
            row.Visible = false;
            form.inputChanged(true);
        }

        public void moveFirstCell(bool newLineMode)
        {
            // 入力がない場合は、新規行を追加する
            if (RowCount == 0 && newLineMode)
            {
                raiseNewRow(Rows[Rows.Add()]);
            }
            if (Rows.Count == 0)
            {
                return;
            }
            // Focus goes to the first visible, editable column of row 0 in column index order. If
            // no column qualifies, the current cell is unchanged.
            foreach (DataGridViewColumn col in Columns)
            {
                if (col.Visible && !col.ReadOnly)
                {
                    CurrentCell = Rows[0].Cells[col.Index];
                    return;
                }
            }
        }

        #endregion

        #region イベント

        private void runHandle(string handleId)
        {
            if (!handleMap.ContainsKey(handleId))
            {
                return;
            }
            // Event ids run in the order they are configured. A handle id with no entry runs
            // nothing.
            foreach (string eventId in (string[])handleMap[handleId])
            {
                form.actionEvent(eventId);
            }
        }

        private void runRowHandle(int rowNo, string handleId)
        {
            // The previous `eventRow` is restored in `finally`, so nested handlers return to the
            // outer row and an exception does not leave a stale row.
            int saveRow = eventRow;
            eventRow = rowNo;
            try
            {
                runHandle(handleId);
            }
            finally
            {
                eventRow = saveRow;
            }
        }

        /// <summary>
        /// `colId` is used as the handle id, so each visible data row runs the handlers configured
        /// for that column.
        /// </summary>
        public void raiseAllRowsEvent(string colId)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (isRealRow(row))
                {
                    runRowHandle(row.Index, colId);
                }
            }
        }

        /// <summary>
        /// 全行で handle._(handleId) を実行する（loaded なら handle._loaded）
        /// </summary>
        public void checkAllEvent(string handleId)
        {
            raiseAllRowsEvent("_" + handleId);
        }

        private void BaseGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // チェック列は即時に確定させる
            if (CurrentCell is DataGridViewCheckBoxCell && IsCurrentCellDirty)
            {
                // Committing raises `CellValueChanged` at once, so check-box handlers run on click
                // instead of when the cell is left.
                CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void BaseGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skipped while the grid writes values itself, and for header cells, which have a
            // negative index.
            if (loading || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewRow row = Rows[e.RowIndex];
            // upper の列は入力値を大文字にする（その設定で、この処理がもう一度呼ばれる）
            BindColumn colInfo = colMap == null ? null : colMap[Columns[e.ColumnIndex].Name] as BindColumn;
            string text = row.Cells[e.ColumnIndex].Value as string;
            // After the upper-case value is written, the event fires again with text that matches.
            // That second pass does the change marking and runs the handlers, so this pass
            // returns.
            if (colInfo != null && colInfo.upperMode && text != null && text != text.ToUpper())
            {
                row.Cells[e.ColumnIndex].Value = text.ToUpper();
                return;
            }
            if (row.Tag is RowState)
            {
                ((RowState)row.Tag).changed = true;
            }
            // The form is told of the change unless manual change mode is on globally or for the
            // form.
            if (!(GlobalInf.manualchangemode || form.ManualChangeMode))
            {
                form.inputChanged(true);
            }
            // Runs the column's handlers with `eventRow` set, so they read and write this row.
            runRowHandle(e.RowIndex, Columns[e.ColumnIndex].Name);
        }

        private void BaseGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only cells being edited are checked, so values set by code are not validated here.
            if (!IsCurrentCellInEditMode)
            {
                return;
            }
            GridItemCheckEventArgs ex = new GridItemCheckEventArgs();
            ex.FieldId = this.Name;
            ex.ColId = Columns[e.ColumnIndex].Name;
            ex.RowNo = e.RowIndex;
            ex.CheckedValue = e.FormattedValue;
            // A listener can reject the value, which cancels validation and keeps the cell in edit
            // mode. It can also replace the text being committed by setting `NewValue` and
            // `valueChanged`.
            OnGridItemCheck(ex);
            if (ex.errorFlg)
            {
                e.Cancel = true;
            }
            else if (ex.valueChanged)
            {
                EditingControl.Text = ex.NewValue == null ? "" : ex.NewValue.ToString();
            }
        }

        private void BaseGrid_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // This fires when the user starts typing in the placeholder row. It gives that row the
            // same defaults as rows added by code.
            raiseNewRow(e.Row);
        }

        private void BaseGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells and the placeholder row do not raise `SelectRow`.
            if (e.RowIndex < 0 || Rows[e.RowIndex].IsNewRow)
            {
                return;
            }
            SelectRowEventArgs ex = new SelectRowEventArgs();
            ex.RowNo = e.RowIndex;
            OnSelectRow(ex);
        }

        private void BaseGrid_Enter(object sender, EventArgs e)
        {
            if (form != null)
            {
                form.setLastObject(this);
            }
        }

        /// <summary>
        /// Enter は次の入力可能なセルへ移動する（グリッドの最後ならば次のコントロールへ）
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Both key paths are overridden so Enter moves the same way whether or not a cell is
            // being edited.
            if (keyData == Keys.Enter)
            {
                return moveNextCell();
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                return moveNextCell();
            }
            return base.ProcessDataGridViewKey(e);
        }

        private bool moveNextCell()
        {
            // Without a current cell, false leaves Enter to default processing.
            if (CurrentCell == null)
            {
                return false;
            }
            FocusControlEventArgs ex = new FocusControlEventArgs();
            ex.RowNo = CurrentCell.RowIndex;
            OnFocusControl(ex);
            // A `FocusControl` listener can take over Enter for this row by setting `Handled`.
            if (ex.Handled)
            {
                return true;
            }
            EndEdit();
            // Cells are walked in row-major order using a flat index. For example, with 4 columns
            // and the current cell at row 1, column 2, the walk starts at 7 (row 1, column 3),
            // then 8 (row 2, column 0). The walk uses column index, not display order, and reaches
            // the placeholder row.
            int start = CurrentCell.RowIndex * ColumnCount + CurrentCell.ColumnIndex + 1;
            for (int i = start; i < Rows.Count * ColumnCount; i++)
            {
                DataGridViewCell cell = Rows[i / ColumnCount].Cells[i % ColumnCount];
                if (cell.Visible && !cell.ReadOnly && cell.OwningRow.Visible)
                {
                    CurrentCell = cell;
                    return true;
                }
            }
            // When no later cell qualifies, focus moves to the next control in the parent's tab
            // order.
            return Parent.SelectNextControl(this, true, true, true, true);
        }

        /// <summary>
        /// 現在のセルの検索（検索ID があれば GridItemSearch、コード区分があればコード一覧）
        /// </summary>
        public void searchObject()
        {
            // Read-only cells and a read-only grid are not searched.
            if (CurrentCell == null || CurrentCell.ReadOnly || ReadOnly)
            {
                return;
            }
            string colId = Columns[CurrentCell.ColumnIndex].Name;
            if (searchMap.ContainsKey(colId))
            {
                string[] searchInfo = (string[])searchMap[colId];
                GridItemSearchEventArgs ex = new GridItemSearchEventArgs();
                ex.FieldId = this.Name;
                ex.ColId = colId;
                ex.SearchId = searchInfo[0];
                ex.EventId = searchInfo.Length > 1 ? searchInfo[1] : "";
                OnGridItemSearch(ex);
            }
            else if (codeMap.ContainsKey(colId))
            {
                CodeListForm frm = new CodeListForm();
                frm.target = this;
                frm.hanKbn = (string)codeMap[colId];
                frm.nowValue = getCellString(CurrentCell.OwningRow, colId);
                frm.ShowDialog();
                // An empty result leaves the cell unchanged. Otherwise the value is set directly,
                // so `CellValueChanged` runs the column's handlers.
                if (!String.Empty.Equals(frm.hanCd))
                {
                    CurrentCell.Value = frm.hanCd;
                }
                frm.Dispose();
            }
        }

        public delegate void GridItemCheckEventHandler(object sender, GridItemCheckEventArgs e);
        public event GridItemCheckEventHandler GridItemCheck;
        /// <summary>
        /// With no subscriber, `e` keeps its initial values, so the check is treated as passed. The
        /// same holds for the other raisers below.
        /// </summary>
        protected virtual void OnGridItemCheck(GridItemCheckEventArgs e)
        {
            if (GridItemCheck != null)
            {
                GridItemCheck(this, e);
            }
        }

        public delegate void CheckCellEventHandler(object sender, CheckCellEventArgs e);
        public event CheckCellEventHandler CheckCell;
        protected virtual void OnCheckCell(CheckCellEventArgs e)
        {
            if (CheckCell != null)
            {
                CheckCell(this, e);
            }
        }

        public delegate void GridItemSearchEventHandler(object sender, GridItemSearchEventArgs e);
        public event GridItemSearchEventHandler GridItemSearch;
        protected virtual void OnGridItemSearch(GridItemSearchEventArgs e)
        {
            if (GridItemSearch != null)
            {
                GridItemSearch(this, e);
            }
        }

        public delegate void NewRowEventHandler(object sender, NewRowEventArgs e);
        public event NewRowEventHandler NewRow;
        protected virtual void OnNewRow(NewRowEventArgs e)
        {
            if (NewRow != null)
            {
                NewRow(this, e);
            }
        }

        public delegate void SelectRowEventHandler(object sender, SelectRowEventArgs e);
        public event SelectRowEventHandler SelectRow;
        protected virtual void OnSelectRow(SelectRowEventArgs e)
        {
            if (SelectRow != null)
            {
                SelectRow(this, e);
            }
        }

        public delegate void FocusControlEventHandler(object sender, FocusControlEventArgs e);
        public event FocusControlEventHandler FocusControl;
        protected virtual void OnFocusControl(FocusControlEventArgs e)
        {
            if (FocusControl != null)
            {
                FocusControl(this, e);
            }
        }

        #endregion

        #region チェック

        /// <summary>
        /// Visible entered rows are checked in row order. For each row, required columns come
        /// first, then input format, then `CheckCell` for every column. The first failure focuses
        /// the cell, shows a message and returns false.
        /// </summary>
        public bool checkSave()
        {
            if (ReadOnly || bindTable == null)
            {
                return true;
            }
            EndEdit();
            foreach (DataGridViewRow row in Rows)
            {
                if (!isRealRow(row) || !isEntered(row))
                {
                    continue;
                }
                foreach (string colId in needIds)
                {
                    if (String.Empty.Equals(getCellString(row, colId)))
                    {
                        // The message receives the column's title as its parameter.
                        return showCellError(row.Index, colId, "HMSVCOMN_03");
                    }
                }
                foreach (string colId in entryIds)
                {
                    BindColumn colInfo = (BindColumn)colMap[colId];
                    if (!ControlUtil.checkInput(getCellString(row, colId), getTextKind(colInfo.colType), colInfo.inputSize))
                    {
                        return showCellError(row.Index, colId, "HMSVCOMN_06");
                    }
                }
                foreach (string colId in colIds)
                {
                    BindColumn colInfo = (BindColumn)colMap[colId];
                    CheckCellEventArgs ex = new CheckCellEventArgs();
                    ex.RowNo = row.Index;
                    ex.colId = colId;
                    ex.fieldValue = getCellString(row, colId);
                    ex.colTitle = colInfo.colTitle;
                    OnCheckCell(ex);
                    if (ex.isError)
                    {
                        focusCell(row.Index, colId);
                        if (ex.showMessage)
                        {
                            // A `CheckCell` listener decides whether a message is shown and which
                            // one. The cell is focused either way.
                            MessageUtil.showMessage(ex.msgId, ex.msgParams);
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        private bool showCellError(int rowNo, string colId, string msgId)
        {
            focusCell(rowNo, colId);
            MessageUtil.showMessage(msgId, new string[] { ((BindColumn)colMap[colId]).colTitle });
            return false;
        }

        // 数値型の列の書式（それ以外は自由入力）
        private ControlUtil.TextKinds getTextKind(string colType)
        {
            // "sr", "sc", "b" and any unlisted type are not format-checked.
            switch (colType)
            {
                case "n": return ControlUtil.TextKinds.NUMBER;
                case "d": return ControlUtil.TextKinds.DECIMAL;
                case "f1": return ControlUtil.TextKinds.DOUBLE1;
                case "f2": return ControlUtil.TextKinds.DOUBLE2;
                case "f3": return ControlUtil.TextKinds.DOUBLE3;
                case "g1": return ControlUtil.TextKinds.DOUBLE1NC;
                case "g2": return ControlUtil.TextKinds.DOUBLE2NC;
            }
            return ControlUtil.TextKinds.FREE;
        }

        #endregion

        #region バインド

        private string sqlValue(BindColumn colInfo, string colVal)
        {
            // String types are quoted after `DbUtil.sqlString`. For other types, an empty value
            // becomes SQL null, so "" in an n column writes null and not 0.
            if (form.isStringType(colInfo.colType))
            {
                return "'" + DbUtil.sqlString(colVal) + "'";
            }
            if (String.Empty.Equals(colVal))
            {
                return "null";
            }
            return form.sqlLiteral(colVal);
        }

        private string getColValue(DataGridViewRow row, BindColumn colInfo)
        {
            if ("hide".Equals(colInfo.colMode))
            {
                // Hide columns take their value from the session variable named by `fieldId`. This
                // is how rows inherit the header's keys.
                return form.getSessionVarString(colInfo.fieldId);
            }
            return getCellString(row, colInfo.colId);
        }

        // hide のキー（見出しのキー）による条件
        private string getHeaderWhere()
        {
            string where = "";
            foreach (string keyId in keyIds)
            {
                BindColumn colInfo = (BindColumn)colMap[keyId];
                if (!"hide".Equals(colInfo.colMode))
                {
                    continue;
                }
                where += (where.Length == 0 ? " where " : " and ")
                    + keyId + " = " + sqlValue(colInfo, form.getSessionVarString(colInfo.fieldId));
            }
            // Returns "" when there is no hide key. `deleteBind` relies on that to refuse an
            // unconditioned delete.
            return where;
        }

        /// <summary>
        /// Every key, hide ones included, is taken from the stored load-time values, so the
        /// statement matches the row as it was loaded.
        /// </summary>
        private string getRowWhere(Hashtable keys)
        {
            string where = "";
            foreach (string keyId in keyIds)
            {
                where += (where.Length == 0 ? " where " : " and ")
                    + keyId + " = " + sqlValue((BindColumn)colMap[keyId], (string)keys[keyId]);
            }
            return where;
        }

        /// <summary>
        /// `Rows.Clear` also drops hidden rows that were pending deletion, so a reload discards
        /// them. `loading` is set to false at the end, not restored.
        /// </summary>
        private void fillRows(ArrayList dbList)
        {
            loading = true;
            try
            {
                Rows.Clear();
                foreach (Hashtable dbMap in dbList)
                {
                    int rowNo = Rows.Add();
                    DataGridViewRow row = Rows[rowNo];
                    RowState state = new RowState();
                    foreach (string colId in colIds)
                    {
                        BindColumn colInfo = (BindColumn)colMap[colId];
                        // A column missing from the result row keeps its empty value, so hide
                        // columns need not be selected.
                        if (dbMap.ContainsKey(colId))
                        {
                            row.Cells[colId].Value = colInfo.noTrimMode
                                ? DbUtil.getDbStringNoTrim(dbMap[colId]) : DbUtil.getDbString(dbMap[colId]);
                        }
                    }
                    // Keys are captured after the values are set, so a hide key's stored value
                    // comes from the session at load time.
                    foreach (string keyId in keyIds)
                    {
                        state.keys[keyId] = getColValue(row, (BindColumn)colMap[keyId]);
                    }
                    row.Tag = state;
                }
            }
            finally
            {
                loading = false;
            }
        }

        public void loadBind(BaseLogic logic)
        {
            if (bindTable == null)
            {
                return;
            }
            string sql = "";
            foreach (string colId in colIds)
            {
                // Only bind columns are selected. For example, bind columns a and b, table T, hide
                // key h and visible key k give "select a,b from T where h = … order by k".
                if ("bind".Equals(((BindColumn)colMap[colId]).colMode))
                {
                    sql += (sql.Length == 0 ? "select " : ",") + colId;
                }
            }
            sql += " from " + bindTable + getHeaderWhere();
            string order = "";
            foreach (string keyId in keyIds)
            {
                if (!"hide".Equals(((BindColumn)colMap[keyId]).colMode))
                {
                    order += (order.Length == 0 ? " order by " : ",") + keyId;
                }
            }
            fillRows(logic.selectDb(sql + order));
        }

        public void loadScriptBind(BaseLogic logic)
        {
            // Uses the `_script` section, or the grid name, with the form's local session map. It
            // does not depend on `bindTable`.
            fillRows(logic.selectFile(form.databaseProgramId(), scriptId, "", form.getSessionLocalMap()));
        }

        public bool saveBind(BaseLogic logic)
        {
            if (bindTable == null || ReadOnly || StaticMode)
            {
                return true;
            }
            EndEdit();
            BaseForm myForm = form;
            SortedList dbCfg = ConfigUtil.getDbConfig(bindTable);
            // 新規（複写を含む）では、読込時の行も新しいキーで追加する
            bool newMode = myForm is BaseEntryForm && ((BaseEntryForm)myForm).entryMode == EntryInf.MODE.NEW;
            // Statements run row by row, and the first failure returns false. Statements already
            // run for earlier rows are not undone here.
            foreach (DataGridViewRow row in Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                // In new mode every row is treated as untagged. Every visible entered row is then
                // inserted, and hidden rows produce nothing.
                RowState state = newMode ? null : row.Tag as RowState;
                string sql = null;
                if (!row.Visible)
                {
                    // A hidden row that was never loaded has nothing to delete, so it is skipped.
                    if (state != null)
                    {
                        sql = "delete from " + bindTable + getRowWhere(state.keys);
                    }
                }
                else if (!isEntered(row))
                {
                    continue;
                }
                else if (state == null)
                {
                    string names = "";
                    string values = "";
                    foreach (string colId in colIds)
                    {
                        BindColumn colInfo = (BindColumn)colMap[colId];
                        // Columns in none mode are not written. Hide columns take their value from
                        // the session through `getColValue`.
                        if ("none".Equals(colInfo.colMode))
                        {
                            continue;
                        }
                        names += (names.Length == 0 ? "" : ",") + colId;
                        values += (values.Length == 0 ? "" : ",") + sqlValue(colInfo, getColValue(row, colInfo));
                    }
                    // Columns listed under `_need` in the table settings are added with their
                    // default values, unless the grid already has them.
                    foreach (string defCol in getDefaultColumns(dbCfg, "_need"))
                    {
                        names += "," + defCol;
                        values += "," + myForm.getDbDefaultValue((string)dbCfg[defCol]);
                    }
                    sql = "insert into " + bindTable + " (" + names + ") values (" + values + ")";
                }
                else if (state.changed)
                {
                    string sets = "";
                    foreach (string colId in colIds)
                    {
                        BindColumn colInfo = (BindColumn)colMap[colId];
                        // Key columns are left out of the SET list, so editing a key cell does not
                        // change the stored key.
                        if ("none".Equals(colInfo.colMode) || Array.IndexOf(keyIds, colId) >= 0)
                        {
                            continue;
                        }
                        sets += (sets.Length == 0 ? "" : ",") + colId + " = " + sqlValue(colInfo, getColValue(row, colInfo));
                    }
                    // Columns listed under `_auto` are refreshed on every update with their
                    // default values.
                    foreach (string defCol in getDefaultColumns(dbCfg, "_auto"))
                    {
                        sets += (sets.Length == 0 ? "" : ",") + defCol + " = " + myForm.getDbDefaultValue((string)dbCfg[defCol]);
                    }
                    sql = "update " + bindTable + " set " + sets + getRowWhere(state.keys);
                }
                if (sql != null && !logic.executeDb(sql))
                {
                    return false;
                }
            }
            return true;
        }

        // テーブル設定の既定値の列（グリッドの列にあるものは除く）
        private ArrayList getDefaultColumns(SortedList dbCfg, string listKey)
        {
            ArrayList ret = new ArrayList();
            if (dbCfg == null || !dbCfg.ContainsKey(listKey))
            {
                return ret;
            }
            foreach (string defCol in ((string)dbCfg[listKey]).Split(','))
            {
                string colName = defCol.Trim();
                if (!colMap.ContainsKey(colName) && dbCfg.ContainsKey(colName))
                {
                    ret.Add(colName);
                }
            }
            return ret;
        }

        /// <summary>
        /// 見出しのキーに属する明細をすべて削除する
        /// </summary>
        public bool deleteBind(BaseLogic logic)
        {
            // An unbound grid, or one with no hide key, issues nothing and returns true.
            string where = bindTable == null ? "" : getHeaderWhere();
            // 条件の無い削除（テーブル全件）はしない
            if (where.Length == 0)
            {
                return true;
            }
            return logic.executeDb("delete from " + bindTable + where);
        }

        #endregion

        #region CSV

        public void outputCsv()
        {
            // An empty file name means no file was chosen, and nothing is written.
            string fileName = FileUtil.getCsvFilename();
            if (String.Empty.Equals(fileName))
            {
                return;
            }
            // The file is written in Shift-JIS and overwrites any existing file. The header and
            // every row cover only visible columns, in column index order.
            using (StreamWriter outStrm = new StreamWriter(fileName, false, Encoding.GetEncoding("shift-jis")))
            {
                string outStr = null;
                foreach (DataGridViewColumn col in Columns)
                {
                    if (col.Visible)
                    {
                        outStr = (outStr == null ? "" : outStr + ",") + FileUtil.csvField(col.HeaderText);
                    }
                }
                outStrm.WriteLine(outStr);
                foreach (DataGridViewRow row in Rows)
                {
                    // Hidden rows pending deletion and the placeholder are not exported.
                    if (!isRealRow(row))
                    {
                        continue;
                    }
                    outStr = null;
                    foreach (DataGridViewColumn col in Columns)
                    {
                        if (col.Visible)
                        {
                            outStr = (outStr == null ? "" : outStr + ",") + FileUtil.csvField(getCellString(row, col.Name));
                        }
                    }
                    outStrm.WriteLine(outStr);
                }
            }
            MessageUtil.showMessage("ROSVCOMN_15", new string[] { "CSV出力" });
        }

        #endregion
    }
}
