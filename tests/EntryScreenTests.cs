/*
 * Drives the order entry screen through its logic object against real t_order and t_order_dtl
 * tables, checking each mode change (new, reference, update) and what reaches the database. Every
 * test starts from empty tables and a freshly shown OrderEntryForm, with global user "tester",
 * which the checks expect in the ins_user and upd_user columns. Dialogs are scripted with
 * Ui.Answer before the call that asks, and Ui.Shown collects the messages the screen displayed.
 * Detail lines are entered by writing grid cells directly.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class EntryScreenTests : IDisposable
    {
        private AppLogic db = new AppLogic();
        private OrderEntryForm form;

        public EntryScreenTests()
        {
            Ui.Reset();
            // Detail rows are removed before their headers, so no detail line is left pointing at
            // a deleted header.
            db.executeCommit("delete from t_order_dtl");
            db.executeCommit("delete from t_order");
            SessionUtil.setGlobal("user_id", "tester");
            // Ui.Show returns the same form it was given, so the field keeps the shown instance.
            form = Ui.Show(new OrderEntryForm());
        }

        public void Dispose()
        {
            // Clearing ChangeFlg first keeps teardown free of the unsaved-change prompt seen in
            // UnsavedChangesAreConfirmedBeforeLeaving.
            form.ChangeFlg = false;
            form.Dispose();
        }

        private ArrayList rows(string sql)
        {
            return db.selectDb(sql);
        }

        /// <summary>
        /// Appends a grid row and fills its cells by column name with strings, as typed input would
        /// be.
        /// </summary>
        private void addLine(string lineNo, string item, string qty, string price)
        {
            int r = form.dtl.Rows.Add();
            form.dtl.Rows[r].Cells["line_no"].Value = lineNo;
            form.dtl.Rows[r].Cells["item_nm"].Value = item;
            form.dtl.Rows[r].Cells["qty"].Value = qty;
            form.dtl.Rows[r].Cells["price"].Value = price;
        }

        [Fact]
        public void NewOrderIsSavedWithSequenceKeyDefaultsAndLines()
        {
            Assert.Equal(EntryInf.MODE.NEW, form.entryMode);
            // With no customer name the save fails and shows the required-field message; the three
            // flags are passed unchanged throughout this class.
            Assert.False(form.logic.regist(false, false, false));
            Assert.Contains("得意先名を入力してください。", string.Join("|", Ui.Shown));

            form.customer_nm.Value = "ACME";
            form.bumon_cd.Value = "10";
            form.order_date.setString("20261214");
            addLine("1", "bolt", "3", "2.5");
            string keyAtCreating = null;
            // Captures the session's order_no at the moment KeyCreating fires; equality with the
            // saved key shows the new key is already in the session then.
            form.KeyCreating += delegate { keyAtCreating = form.getSessionString("order_no"); };
            Assert.True(form.logic.regist(false, false, false));
            Assert.Equal(form.order_no.Value, keyAtCreating);

            Hashtable head = (Hashtable)rows("select * from t_order")[0];
            int orderNo = Convert.ToInt32(head["order_no"]);
            // The key comes from a sequence rather than from the form, so only a lower bound is
            // asserted.
            Assert.True(orderNo >= 1000);
            Assert.Equal(orderNo.ToString(), form.order_no.Value);
            Assert.Equal("ACME", head["customer_nm"]);
            Assert.Equal("20261214", head["order_date"]);
            Assert.Equal("tester", head["ins_user"]);
            Hashtable line = (Hashtable)rows("select * from t_order_dtl")[0];
            Assert.Equal(orderNo, Convert.ToInt32(line["order_no"]));
            Assert.Equal("bolt", line["item_nm"]);
            Assert.Equal("tester", line["upd_user"]);
        }

        [Fact]
        public void OrderIsLoadedChangedAndDeleted()
        {
            db.executeCommit("insert into t_order (order_no, bumon_cd, customer_nm, upd_user) values (5, '20', 'old', 'x')");
            db.executeCommit("insert into t_order_dtl (order_no, line_no, item_nm, qty, price, amount) values (5, 1, 'a', 1, 10, 10), (5, 2, 'b', 2, 10, 20)");
            // Reference mode starts in NONE, waiting for a key.
            form.logic.modeRef();
            Assert.Equal(EntryInf.MODE.NONE, form.entryMode);
            form.order_no.Value = "6";
            // Key 6 does not exist: a not-found message appears and the mode stays NONE.
            form.logic.search();
            Assert.Contains("該当するデータは存在しません。", string.Join("|", Ui.Shown));
            Assert.Equal(EntryInf.MODE.NONE, form.entryMode);

            form.order_no.Value = "5";
            form.logic.search();
            Assert.Equal(EntryInf.MODE.UPD, form.entryMode);
            Assert.Equal("総務部", form.bumon_nm.Text);
            Assert.Equal(2, form.dtl.getAllRowsValue(new string[] { "item_nm" }).Count);
            Assert.Equal("30", form.total.Value);

            form.customer_nm.Value = "new";
            form.dtl.Rows[0].Cells["qty"].Value = "4";
            // Changing qty to 4 recomputes the line at once: 4 × 10 = 40, and the total becomes 40
            // + 20 = 60.
            Assert.Equal("40", form.dtl.Rows[0].Cells["amount"].Value);
            Assert.Equal("60", form.total.Value);
            Assert.True(form.ChangeFlg);
            form.dtl.CurrentCell = form.dtl.Rows[1].Cells["item_nm"];
            // Pre-answers the confirmation that deleteSelectedRow shows, so the second line is
            // removed.
            Ui.Answer(DialogResult.OK);
            Assert.True(form.logic.deleteSelectedRow("dtl"));
            // Saving in update mode rewrites the header and replaces the lines, leaving one line
            // whose amount is 40.
            Assert.True(form.logic.regist(false, false, true));
            Assert.Equal("new", ((Hashtable)rows("select * from t_order")[0])["customer_nm"]);
            Assert.Equal("tester", ((Hashtable)rows("select * from t_order")[0])["upd_user"]);
            ArrayList lines = rows("select * from t_order_dtl");
            Assert.Single(lines);
            Assert.Equal(40m, ((Hashtable)lines[0])["amount"]);

            Ui.Answer(DialogResult.Cancel);
            // With Cancel answered and the first flag true, the delete asks and then stops, so the
            // header stays.
            form.logic.delete(true, false, true);
            Assert.Single(rows("select * from t_order"));
            // With the first flag false there is no question: header and lines go and the screen
            // returns to NEW mode.
            form.logic.delete(false, false, true);
            Assert.Empty(rows("select * from t_order"));
            Assert.Empty(rows("select * from t_order_dtl"));
            Assert.Equal(EntryInf.MODE.NEW, form.entryMode);
        }

        [Fact]
        public void UnsavedChangesAreConfirmedBeforeLeaving()
        {
            form.customer_nm.Value = "typed";
            form.inputChanged(true);
            // inputChanged(true) appends the change mark to the window title.
            Assert.EndsWith("(変更)", form.Text);
            Ui.Answer(DialogResult.Cancel);
            // Cancelling the prompt keeps the typed value, so modeNew asks first when there are
            // unsaved changes.
            form.logic.modeNew();
            Assert.Equal("typed", form.customer_nm.Value);
            Ui.Answer(DialogResult.Cancel);
            // Close asks too; Cancel keeps the form open.
            form.Close();
            Assert.True(form.Visible);
            Ui.Answer(DialogResult.OK);
            // btnF01 reaches the same prompt; answered OK, it clears the field and resets
            // ChangeFlg.
            form.btnF01.PerformClick();
            Assert.Equal("", form.customer_nm.Value);
            Assert.False(form.ChangeFlg);
        }

        [Fact]
        public void CopyNewKeepsValuesAndClearsTheKey()
        {
            db.executeCommit("insert into t_order (order_no, customer_nm) values (7, 'copied')");
            db.executeCommit("insert into t_order_dtl (order_no, line_no, item_nm, qty) values (7, 1, 'a', 1), (7, 2, 'b', 2)");
            form.logic.modeRef();
            form.order_no.Value = "7";
            form.logic.search();
            // copyNew switches to NEW and clears only the key, keeping customer_nm and the lines.
            form.logic.copyNew();
            Assert.Equal(EntryInf.MODE.NEW, form.entryMode);
            Assert.Equal("", form.order_no.Value);
            Assert.Equal("copied", form.customer_nm.Value);
            form.dtl.Rows[0].Cells["qty"].Value = "7";
            Assert.True(form.logic.regist(false, false, false));
            // The source order's quantities stay 1,2, while the copy saved under a new key has
            // 7,2, so the edit went only to the new order's lines.
            Assert.Equal("1,2", string.Join(",", rows("select qty from t_order_dtl where order_no = 7 order by line_no").ToArray().Select(r => ((Hashtable)r)["qty"])));
            Assert.Equal("7,2", string.Join(",", rows("select qty from t_order_dtl where order_no <> 7 order by line_no").ToArray().Select(r => ((Hashtable)r)["qty"])));
        }

        [Fact]
        public void UnknownCodeFailsTheSaveCheck()
        {
            form.customer_nm.Value = "ACME";
            form.bumon_cd.Value = "99";
            // Department 99 is not in the code list, so the save check rejects it before anything
            // is written.
            Assert.False(form.logic.regist(false, false, false));
            Assert.Contains("部門の入力に誤りがあります。", string.Join("|", Ui.Shown));
            Assert.Empty(rows("select * from t_order"));
        }

        [Fact]
        public void TypedKeyRaisesKeyValidatedAndTheScreenSearches()
        {
            db.executeCommit("insert into t_order (order_no, customer_nm) values (5, 'five')");
            // The screen leaves searching on key entry to its host; this handler wires it as the
            // real screen would.
            form.KeyValidated += delegate { form.logic.search(); };
            form.logic.modeRef();
            Assert.False(form.customer_nm.Enabled);
            // Reference mode disables the data fields but leaves the key field focusable.
            Assert.True(Ui.Focus(form.order_no), "key");
            form.order_no.Text = "5";
            // Moving focus away from the key validates it, which raises KeyValidated, runs the
            // search and switches to UPD with the key field disabled.
            Ui.Focus(form.btnF01);
            Assert.Equal(EntryInf.MODE.UPD, form.entryMode);
            Assert.Equal("five", form.customer_nm.Value);
            Assert.False(form.order_no.Enabled);
        }

        [Fact]
        public void DeleteEndRemovesTheOrderAndClosesTheScreen()
        {
            db.executeCommit("insert into t_order (order_no, customer_nm) values (8, 'gone')");
            form.logic.modeRef();
            form.order_no.Value = "8";
            form.logic.search();
            // deleteEnd deletes the loaded order and then hides the screen.
            form.logic.deleteEnd(false);
            Assert.Empty(rows("select * from t_order"));
            Assert.False(form.Visible);
        }
    }
}
