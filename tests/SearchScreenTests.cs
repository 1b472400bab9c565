/*
 * Runs the order search screen against real tables through AppLogic. Before each test, the
 * constructor resets Ui, empties the detail and order tables, inserts three orders and shows a
 * fresh search form, and Dispose removes it afterwards. The tests set the condition field, call
 * the logic's search, register and select methods, then check the list rows, the texts Ui recorded
 * from message boxes, and the stored rows. When a call opens the search screen as a modal lookup,
 * a Ui.On handler is queued first so Ui's timer can drive that dialog and close it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class SearchScreenTests : IDisposable
    {
        private AppLogic db = new AppLogic();
        private OrderSearchForm form;

        public SearchScreenTests()
        {
            Ui.Reset();
            // The detail table is emptied before the order table.
            db.executeCommit("delete from t_order_dtl");
            db.executeCommit("delete from t_order");
            // Fixture: orders 900001 and 900002 belong to bumon '10' and 900003 to '20', so '30'
            // matches no row.
            db.executeCommit("insert into t_order (order_no, bumon_cd, customer_nm) values (900001, '10', 'a'), (900002, '10', 'b'), (900003, '20', 'c')");
            form = Ui.Show(new OrderSearchForm());
        }

        public void Dispose()
        {
            form.Dispose();
        }

        [Fact]
        public void SearchFillsListFromScriptSection()
        {
            form.bumon_cd.Value = "30";
            form.logic.search();
            // All recorded dialog texts are joined with "|" so that Contains finds the message
            // whichever dialog showed it.
            Assert.Contains("該当するデータは存在しません。", string.Join("|", Ui.Shown));
            Assert.Equal(0, form.list.RowCount);

            form.bumon_cd.Value = "10";
            form.logic.search();
            Assert.Equal(SearchInf.MODE.LOAD, form.opeMode);
            ArrayList rows = form.list.getAllRowsValue(new string[] { "order_no", "customer_nm" });
            Assert.Equal(2, rows.Count);
            Assert.Equal("b", ((Hashtable)rows[1])["customer_nm"]);
        }

        [Fact]
        public void CheckedRowsAreRegisteredThroughTheScript()
        {
            form.bumon_cd.Value = "10";
            form.logic.search();
            // No row is checked yet, so this call only shows the expected message and writes
            // nothing.
            form.logic.registChecked("close", true, false, true, false);
            Assert.Contains("行が選択されていません。", string.Join("|", Ui.Shown));

            // Row 1 is order 900002 (customer "b"). Only that row is checked, so register appends
            // " (done)" to "b" and leaves 900001 as "a".
            form.list.Rows[1].Cells["chk"].Value = "1";
            form.logic.registChecked("close", false, false, true, false);
            Assert.Equal("b (done)", ((Hashtable)db.selectDb("select customer_nm from t_order where order_no = 900002")[0])["customer_nm"]);
            Assert.Equal("a", ((Hashtable)db.selectDb("select customer_nm from t_order where order_no = 900001")[0])["customer_nm"]);

            // Once every row is checked, output leaves exactly one row named "a (done)", which
            // Single asserts.
            form.logic.checkedAll(true);
            form.logic.outputChecked("close", false, false);
            Assert.Single(db.selectDb("select 1 from t_order where customer_nm = 'a (done)'"));
        }

        [Fact]
        public void PickedRowIsHandedBackToTheCallingScreen()
        {
            PickingLogic caller = new PickingLogic(new BaseForm());
            // Queued before pick opens the modal search form. In the dialog, bumon '20' finds only
            // order 900003, and selecting row 0 returns that number to pick.
            Ui.On<OrderSearchForm>(f =>
            {
                f.bumon_cd.Value = "20";
                f.logic.search();
                f.list.CurrentCell = f.list.Rows[0].Cells["customer_nm"];
                f.logic.select();
            });
            Assert.Equal("900003", caller.pick());
        }

        [Fact]
        public void LookupsFillTheFieldAndTheGridCell()
        {
            OrderEntryForm entry = Ui.Show(new OrderEntryForm());
            // Two identical handlers are queued because two lookups follow, one for the text field
            // and one for the grid cell, and each handler is used once.
            Ui.On<OrderSearchForm>(f => { f.bumon_cd.Value = "20"; f.logic.search(); f.list.CurrentCell = f.list.Rows[0].Cells["order_no"]; f.logic.select(); });
            Ui.On<OrderSearchForm>(f => { f.bumon_cd.Value = "20"; f.logic.search(); f.list.CurrentCell = f.list.Rows[0].Cells["order_no"]; f.logic.select(); });
            entry.customer_nm.SearchId = "order";
            Ui.Focus(entry.customer_nm);
            entry.logic.searchEvent();
            Assert.Equal("900003", entry.customer_nm.Value);

            int r = entry.dtl.Rows.Add();
            entry.dtl.Rows[r].Cells["qty"].Value = "2";
            Ui.Focus(entry.dtl);
            entry.dtl.CurrentCell = entry.dtl.Rows[r].Cells["price"];
            entry.logic.searchEvent();
            Assert.Equal("900003", entry.dtl.Rows[r].Cells["price"].Value);
            // amount is qty 2 times the looked-up price 900003, which is 1800006.
            Assert.Equal("1800006", entry.dtl.Rows[r].Cells["amount"].Value);
            entry.ChangeFlg = false;
            entry.Dispose();
        }

        [Fact]
        public void ChangedListRowsAreSavedByRegist()
        {
            form.bumon_cd.Value = "10";
            form.logic.search();
            form.list.Rows[0].Cells["customer_nm"].Value = "renamed";
            // Only row 0 was edited. The asserts below show that 900001 is saved, 900002 keeps
            // "b", and the list still shows the new value.
            form.logic.regist(false, false, true);
            Assert.Equal("renamed", ((Hashtable)db.selectDb("select customer_nm from t_order where order_no = 900001")[0])["customer_nm"]);
            Assert.Equal("b", ((Hashtable)db.selectDb("select customer_nm from t_order where order_no = 900002")[0])["customer_nm"]);
            Assert.Equal("renamed", form.list.Rows[0].Cells["customer_nm"].Value);
        }

        /// <summary>A screen logic that opens the search screen as its lookup.</summary>
        class PickingLogic : BaseSimpleLogic
        {
            public PickingLogic(BaseForm form) : base(form) { }
            protected override ISearchForm getSearchForm(string procId) { return new OrderSearchForm(); }
            /// <summary>
            /// Opens the search form through getSearchValue and returns the value it hands back.
            /// </summary>
            public string pick() { return getSearchValue(getSearchForm("order")); }
        }
    }
}
