/*
 * Covers the detail grid dtl of OrderEntryForm: the save check and its CheckCell hook, CSV export,
 * row insert and clear, per-row cell rules with the GridItemCheck rejection, new-line defaults,
 * Enter navigation and filling the grid from an OLE search. Each test shows a fresh form and adds
 * lines through addLine, which numbers line_no from the row index, and Ui scripts the dialogs and
 * save path the screen asks for.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class GridTests : IDisposable
    {
        private OrderEntryForm form;

        public GridTests()
        {
            Ui.Reset();
            form = Ui.Show(new OrderEntryForm());
        }

        public void Dispose()
        {
            // Clears ChangeFlg before disposing so the unsaved-change prompt does not come up
            // during teardown.
            form.ChangeFlg = false;
            form.Dispose();
        }

        private int addLine(string item, string qty)
        {
            int r = form.dtl.Rows.Add();
            form.dtl.Rows[r].Cells["line_no"].Value = (r + 1).ToString();
            form.dtl.Rows[r].Cells["item_nm"].Value = item;
            form.dtl.Rows[r].Cells["qty"].Value = qty;
            return r;
        }

        [Fact]
        public void CheckSaveStopsOnMissingOrBadCell()
        {
            form.customer_nm.Value = "x";
            addLine("", "1");
            // An empty item name stops the save with its message and moves the current cell to
            // item_nm.
            Assert.False(form.logic.regist(false, false, false));
            Assert.Contains("品名を入力してください。", string.Join("|", Ui.Shown));
            Assert.Equal("item_nm", form.dtl.CurrentCell.OwningColumn.Name);

            form.dtl.Rows[0].Cells["item_nm"].Value = "nut";
            form.dtl.Rows[0].Cells["qty"].Value = "1x";
            // Quantity "1x" fails the numeric check in checkSave itself.
            Assert.False(form.dtl.checkSave());
            Assert.Contains("数量の入力に誤りがあります。", string.Join("|", Ui.Shown));

            form.dtl.Rows[0].Cells["qty"].Value = "2";
            // The CheckCell hook can reject a value that passes the built-in checks; the message
            // is shown with the given parameters, so "no nuts" appears.
            form.dtl.CheckCell += delegate(object s, CheckCellEventArgs e)
            {
                if (e.colId == "item_nm" && e.fieldValue == "nut") { e.isError = true; e.showMessage = true; e.msgId = "HMSVCOMN_99"; e.msgParams = new string[] { "no nuts" }; }
            };
            Assert.False(form.dtl.checkSave());
            Assert.Contains("no nuts", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void CsvHoldsHeaderAndVisibleRows()
        {
            addLine("bolt, M3", "3");
            addLine("nut", "5");
            string file = Path.Combine(Path.GetTempPath(), "grid_csv_test");
            // Deleting first keeps the assertions from reading a file left by an earlier run.
            File.Delete(file + ".csv");
            // The save dialog returns this name; ".csv" is added to it.
            Ui.SaveAs(file);
            form.logic.outputCsvOne("dtl");
            string[] lines = File.ReadAllLines(file + ".csv", Encoding.GetEncoding("shift-jis"));
            Assert.Equal("行,品名,数量,単価,金額", lines[0]);
            // Headers are the column captions; a value with a comma is quoted, the empty price
            // stays blank and amount is 0. The file is Shift-JIS.
            Assert.Equal("1,\"bolt, M3\",3,,0", lines[1]);
            Assert.Equal("2,nut,5,,0", lines[2]);
            Assert.Contains("CSV出力が終了しました。", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void RowsAreInsertedHiddenAndCleared()
        {
            addLine("a", "1");
            // With no current cell there is no position to insert at, so insertRow returns false.
            Assert.False(form.logic.insertRow("dtl", 1));
            form.dtl.CurrentCell = form.dtl.Rows[0].Cells["item_nm"];
            Assert.True(form.logic.insertRow("dtl", 2));
            Assert.Equal(3, form.dtl.RowCount);
            // Row 0 now holds a new line with the default qty "1", and the search below finds "a"
            // at row 2, so both new rows went in above the current row.
            Assert.Equal("1", form.dtl.Rows[0].Cells["qty"].Value);
            Assert.Equal(2, form.logic.getListFieldMatchRow("dtl", "item_nm", "a"));
            form.logic.clearList("dtl");
            Assert.Equal(0, form.dtl.RowCount);
        }

        [Fact]
        public void CellRulesLockByRowAndCellCheckCanReject()
        {
            int r0 = addLine("free", "1");
            int r1 = addLine("paid", "1");
            Assert.False(form.dtl.Rows[r0].Cells["price"].ReadOnly);
            // The row whose item is "paid" locks its price cell while the "free" row leaves it
            // editable.
            Assert.True(form.dtl.Rows[r1].Cells["price"].ReadOnly);
            form.dtl.setAllRowsValue(new System.Collections.Hashtable { { "item_nm", "free" } });
            // setAllRowsValue alone does not rerun the cell rules; raising the item_nm event for
            // every row re-evaluates the lock.
            form.logic.raiseListFieldAllEvent("dtl", "item_nm");
            Assert.False(form.dtl.Rows[r1].Cells["price"].ReadOnly);

            form.dtl.GridItemCheck += delegate(object s, GridItemCheckEventArgs e)
            {
                // Rejects a quantity of "0" typed into the editor.
                if (e.ColId == "qty" && "0".Equals(e.CheckedValue)) e.errorFlg = true;
            };
            Ui.Focus(form.dtl);
            form.dtl.CurrentCell = form.dtl.Rows[r0].Cells["qty"];
            form.dtl.BeginEdit(true);
            form.dtl.EditingControl.Text = "0";
            // Because the edit is rejected, the move to price is refused and the current cell
            // stays on qty.
            form.dtl.CurrentCell = form.dtl.Rows[r0].Cells["price"];
            Assert.Equal("qty", form.dtl.CurrentCell.OwningColumn.Name);
        }

        [Fact]
        public void NewModeStartsOnTheFirstCellOfANewLine()
        {
            // newLines makes modeNew start with one line carrying the default qty "1", focused on
            // line_no, and without setting ChangeFlg.
            form.logic.newLines = true;
            form.logic.modeNew();
            Assert.Equal(1, form.dtl.RowCount);
            Assert.Equal("1", form.dtl.Rows[0].Cells["qty"].Value);
            Assert.Equal("line_no", form.dtl.CurrentCell.OwningColumn.Name);
            Assert.False(form.ChangeFlg);
        }

        [Fact]
        public void EnterMovesToTheNextEditableCell()
        {
            addLine("a", "1");
            Ui.Focus(form.dtl);
            form.dtl.CurrentCell = form.dtl.Rows[0].Cells["price"];
            // ProcessDataGridViewKey is a non-public DataGridView method, reached by reflection to
            // feed Enter as if it were typed.
            typeof(DataGridView).GetMethod("ProcessDataGridViewKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(form.dtl, new object[] { new KeyEventArgs(Keys.Enter) });
            // From the price cell Enter jumps to line_no of the next row.
            Assert.Equal(1, form.dtl.CurrentCell.RowIndex);
            Assert.Equal("line_no", form.dtl.CurrentCell.OwningColumn.Name);
        }

        [Fact]
        public void AppendedRowTakesNewRowDefaultsAndOleSearchLoads()
        {
            form.logic.setListFieldAppendRow("dtl", new System.Collections.Hashtable { { "item_nm", "x" } });
            System.Collections.ArrayList rows = form.logic.getListFieldAllRowsValue("dtl", new string[] { "item_nm", "qty" });
            Assert.Single(rows);
            // The appended row gets the new-line default qty "1" for columns not given.
            Assert.Equal("1", ((System.Collections.Hashtable)rows[0])["qty"]);
            form.logic.setListColVisible("dtl", new string[] { "price" }, false, true);
            Assert.False(form.dtl.Columns["price"].Visible);

            AppLogic db = new AppLogic();
            db.executeCommit("delete from t_order_dtl");
            db.executeCommit("insert into t_order_dtl (order_no, line_no, item_nm, qty) values (77, 1, 'ole', 2)");
            form.setSessionLocalString("order_no", "77");
            // Loads detail rows for the session's order_no 77; the tables are cleared before and
            // after so only that one row exists.
            form.logic.searchOleGrid("dtl", false, true);
            Assert.Equal(1, form.dtl.RowCount);
            Assert.Equal(0, form.logic.getListFieldMatchRow("dtl", "item_nm", "ole"));
            db.executeCommit("delete from t_order_dtl");
        }
    }
}
