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
            Assert.False(form.logic.regist(false, false, false));
            Assert.Contains("品名を入力してください。", string.Join("|", Ui.Shown));
            Assert.Equal("item_nm", form.dtl.CurrentCell.OwningColumn.Name);

            form.dtl.Rows[0].Cells["item_nm"].Value = "nut";
            form.dtl.Rows[0].Cells["qty"].Value = "1x";
            Assert.False(form.dtl.checkSave());
            Assert.Contains("数量の入力に誤りがあります。", string.Join("|", Ui.Shown));

            form.dtl.Rows[0].Cells["qty"].Value = "2";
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
            addLine("bolt", "3");
            addLine("nut", "5");
            string file = Path.Combine(Path.GetTempPath(), "grid_csv_test");
            File.Delete(file + ".csv");
            Ui.SaveAs(file);
            form.logic.outputCsvOne("dtl");
            string[] lines = File.ReadAllLines(file + ".csv", Encoding.GetEncoding("shift-jis"));
            Assert.Equal("行,品名,数量,単価,金額", lines[0]);
            Assert.Equal("2,nut,5,,0", lines[2]);
            Assert.Contains("CSV出力が終了しました。", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void RowsAreInsertedHiddenAndCleared()
        {
            addLine("a", "1");
            Assert.False(form.logic.insertRow("dtl", 1));
            form.dtl.CurrentCell = form.dtl.Rows[0].Cells["item_nm"];
            Assert.True(form.logic.insertRow("dtl", 2));
            Assert.Equal(3, form.dtl.RowCount);
            Assert.Equal("1", form.dtl.Rows[0].Cells["qty"].Value);
            Assert.Equal(2, form.logic.getListFieldMatchRow("dtl", "item_nm", "a"));
            form.logic.clearList("dtl");
            Assert.Equal(0, form.dtl.RowCount);
        }
    }
}
