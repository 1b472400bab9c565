/*
 * Exercises the database layer end to end against a live t_order table: raw transactions, script
 * sections run with parameters and binds, the OLE connection class, DataSet filling, code-list and
 * combo helpers, session ids and stored images. Each test builds its rows with AppLogic and checks
 * them through the count helper, which reads through the same AppLogic. xUnit builds a new class
 * instance per test, so the constructor's reset and delete run before every test. All rows the
 * tests write use order numbers of 900000 or more so that the delete can clear them.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    /// <summary>An application's logic classes, as a screen program writes them.</summary>
    public class AppLogic : BaseLogic { }

    /// <summary>
    /// Concrete screen logic bound to a form. addByOle makes updateOleScriptCommit reachable by
    /// section id, and OleDbModeRunsScripts reads its boolean result as success.
    /// </summary>
    public class ScreenLogic : BaseSimpleLogic
    {
        public ScreenLogic(BaseForm form) : base(form) { }
        public bool addByOle(string sectionId) { return updateOleScriptCommit(sectionId); }
    }

    public class DatabaseTests
    {
        /// <summary>
        /// Shared by every test in the class for setup inserts, transactions and the count helper.
        /// </summary>
        private AppLogic logic = new AppLogic();

        public DatabaseTests()
        {
            Ui.Reset();
            // Clears only this class's key range, so rows left by an earlier test, committed or
            // not asserted on, cannot inflate later counts.
            logic.executeCommit("delete from t_order where order_no >= 900000");
        }

        private int count(string where)
        {
            // selectDb returns an ArrayList of Hashtable rows keyed by column alias, so the first
            // row's "n" holds the count; the caller's condition is pasted into the SQL as written.
            return Convert.ToInt32(((Hashtable)logic.selectDb("select count(*) as n from t_order where " + where)[0])["n"]);
        }

        [Fact]
        public void CommitKeepsRowsAndRollbackLeavesNone()
        {
            logic.beginTran();
            logic.executeDb("insert into t_order (order_no, customer_nm) values (900001, 'kept')");
            logic.commitTran();
            logic.beginTran();
            logic.executeDb("insert into t_order (order_no, customer_nm) values (900002, 'dropped')");
            // Undoes only the second insert, so the first counts 1 and the second 0.
            logic.rollbackTran();
            Assert.Equal(1, count("order_no = 900001"));
            Assert.Equal(0, count("order_no = 900002"));
        }

        [Fact]
        public void ScriptSectionTakesParametersAndBinds()
        {
            logic.executeCommit("insert into t_order (order_no, bumon_cd, customer_nm) values (900010, '10', 'a'), (900011, '20', 'b')");
            Hashtable binds = new Hashtable();
            binds["from_no"] = "900000";
            // Of the two inserted rows, only the one with bumon_cd '20' comes back, so the value
            // passed through addSqlParam narrows the section's query, while from_no arrives as a
            // bind.
            ArrayList rows = logic.selectFile("DbForm", "find", logic.addSqlParam("", "20"), binds);
            Assert.Single(rows);
            Assert.Equal("b", ((Hashtable)rows[0])["customer_nm"]);

            binds["order_no"] = "900012";
            // Only order_no is bound, yet the stored row has customer_nm 'script', so the "add"
            // section supplies that value itself.
            logic.executeFileCommit("DbForm", "add", "", binds);
            Assert.Equal(1, count("order_no = 900012 and customer_nm = 'script'"));

            // a bound value is data, quotes and all, bare or written as ':name'
            binds["order_no"] = "900013";
            binds["bumon_cd"] = "20";
            binds["customer_nm"] = "O'Neil";
            logic.executeFileCommit("DbForm", "named", "", binds);
            // The SQL literal doubles the quote, so a match proves O'Neil was stored with its
            // single apostrophe intact.
            Assert.Equal(1, count("order_no = 900013 and bumon_cd = '20' and customer_nm = 'O''Neil'"));

            // inside the caller's transaction the script waits for its commit or rollback
            logic.beginTran();
            binds["order_no"] = "900014";
            logic.executeFileCommit("DbForm", "add", "", binds);
            // Discards the row the script wrote, so a count of 0 shows executeFileCommit did not
            // commit inside the open transaction.
            logic.rollbackTran();
            Assert.Equal(0, count("order_no = 900014"));
        }

        [Fact]
        public void OleDbConnectionRecoversFromFailures()
        {
            // Reads the connection string from application config under "ole.dbConnect"; the
            // negative case below edits it by text replacement.
            string connect = ConfigUtil.getAppConfig("ole.dbConnect");
            OleDbAccess db = new OleDbAccess("");
            // Swapping the port makes the first connect fail; the real string must then still
            // connect on the same object.
            Assert.ThrowsAny<Exception>(() => db.connect(connect.Replace("Port=3306", "Port=1"), 0));
            Assert.True(db.connect(connect, 0));
            // a failed read leaves the connection usable
            Assert.ThrowsAny<Exception>(() => db.selectDb("select 1 as a, 2 as A from dual"));
            Assert.Single(db.selectDb("select 1 as n from dual"));
            // a transaction left open at disconnect is not carried to the next connection
            db.beginTran();
            db.disconnect();
            db.connect(connect, 0);
            db.beginTran();
            db.execute("insert into t_order (order_no, customer_nm) values (900015, 'x')");
            db.rollBackTrans();
            db.disconnect();
            // Uses the class's AppLogic connection, so it only sees what OleDbAccess actually
            // committed.
            Assert.Equal(0, count("order_no = 900015"));
        }

        [Fact]
        public void MissingSectionThrows()
        {
            Exception ex = Assert.ThrowsAny<Exception>(() => logic.selectFile("DbForm", "nosuch", ""));
            // The error has to name the missing section, here "nosuch".
            Assert.Contains("nosuch", ex.Message);
        }

        [Fact]
        public void ScriptFillsDataSetInBothModes()
        {
            logic.executeCommit("insert into t_order (order_no, bumon_cd, customer_nm) values (900020, '30', 'set')");
            BaseForm form = new BaseForm();
            form.Name = "DbForm";
            ScreenLogic screen = new ScreenLogic(form);
            form.setSessionLocalString("from_no", "900000");
            form.setSessionLocalString("order_no", "900020");
            DataSet ds = new DataSet();
            // Fills table "orders" from the "find" section, taking "30" as the parameter and binds
            // from the form's local session map (from_no, order_no set above).
            logic.selectFileSet("DbForm", "find", "30", form.getSessionLocalMap(), ds, "orders");
            // Second mode: screen logic runs the "mine" script over an OleDbLogic into table "ole"
            // of the same DataSet, so one DataSet holds both tables.
            screen.selectScriptSet(new OleDbLogic(), "mine", ds, "ole");
            Assert.Equal("set", ds.Tables["orders"].Rows[0]["customer_nm"]);
            Assert.Equal("set", ds.Tables["ole"].Rows[0]["customer_nm"]);
        }

        [Fact]
        public void OleDbModeRunsScripts()
        {
            BaseForm form = new BaseForm();
            form.Name = "DbForm";
            ScreenLogic screen = new ScreenLogic(form);
            form.setSessionLocalString("order_no", "900030");
            // Runs the same "add" section as above, taking order_no 900030 from the form's local
            // session.
            Assert.True(screen.addByOle("add"));
            // Loads the row into the form's session, which is why customer_nm can then be read
            // with getSessionString.
            screen.selectOleScript("mine");
            Assert.Equal("script", form.getSessionString("customer_nm"));
            Assert.Single(screen.selectOleScriptList("mine"));
        }

        [Fact]
        public void DbUtilReadsAndQuotes()
        {
            // DbUtil runs SQL without a logic instance; the literal holds a doubled quote and
            // spaces on both ends, and the second column is SQL null.
            ArrayList rows = DbUtil.selectDb("select ' it''s ' as v, null as n from dual");
            Hashtable row = (Hashtable)rows[0];
            // Trailing space is dropped and the leading one kept, so getDbString trims only the
            // end.
            Assert.Equal(" it's", DbUtil.getDbString(row["v"]));
            Assert.Equal(" it's ", DbUtil.getDbStringNoTrim(row["v"]));
            // A SQL null comes back in the row as DBNull.Value, not as a C# null.
            Assert.Equal(DBNull.Value, row["n"]);
            // The search text splits on whitespace into "a'b" and "c" (the double space adds no
            // empty term); each replaces %KEY% in the template with its quote doubled, and the
            // conditions are joined with " and ".
            Assert.Equal("nm like '%a''b%' and nm like '%c%'", DbUtil.getMultiWorkCondition("nm like '%%KEY%%'", "a'b  c"));
        }

        [Fact]
        public void CodeListsByKindAndParent()
        {
            Assert.Equal("総務部", CodeUtil.getName("BUMON", "20"));
            // The three-argument form looks up code "01" of kind KA under parent code "20".
            Assert.Equal("庶務課", CodeUtil.getName("KA", "01", "20"));
            // getName returns "" for an unknown code, while getObject below returns null for a
            // missing pair.
            Assert.Equal("", CodeUtil.getName("BUMON", "99"));
            Assert.Null(CodeUtil.getObject("KA", "02", "20"));
        }

        [Fact]
        public void CodeListCacheIsClearedByKind()
        {
            // Two BUMON entries are present before the insert; the map is cached per kind from
            // this read onward.
            Assert.Equal(2, CodeUtil.getCodeMap("BUMON").Count);
            logic.executeCommit("insert into m_hanyo (han_kbn, p_han_cd, han_cd, han_nm) values ('BUMON', '', '30', 'test')");
            try
            {
                // Still 2 after the insert, because the cached map is served until its kind is
                // cleared.
                Assert.Equal(2, CodeUtil.getCodeMap("BUMON").Count);
                CodeUtil.clearCash("BUMON");
                Assert.Equal("test", CodeUtil.getName("BUMON", "30"));
            }
            finally
            {
                // Removes the extra code and drops every cached kind, so no later test sees the
                // third entry.
                logic.executeCommit("delete from m_hanyo where han_kbn = 'BUMON' and han_cd = '30'");
                CodeUtil.clearAll();
            }
        }

        [Fact]
        public void ComboListsCarryTheirKeys()
        {
            ComboBox combo = new ComboBox();
            ComboUtil.bumonList(combo, true, logic);
            // Three items with the flag true; opeList with false below yields two.
            Assert.Equal(3, combo.Items.Count);
            ComboUtil.setValue(combo, "20");
            Assert.Equal("20", ComboUtil.getValue(combo));
            // The item text starts with the name of code 20; setValue selects by key and getValue
            // reads the key back.
            Assert.StartsWith("総務部", combo.Text);
            ComboUtil.opeList(combo, false, logic);
            Assert.Equal(2, combo.Items.Count);
        }

        [Fact]
        public void SessionIdComesFromTheSequence()
        {
            BaseForm form = new BaseForm();
            ScreenLogic screen = new ScreenLogic(form);
            screen.createSession();
            string first = form.getSessionString("s_id");
            screen.createSession();
            // Two calls give consecutive numbers, so each createSession draws the next sequence
            // value into the form's "s_id".
            Assert.Equal(int.Parse(first) + 1, int.Parse(form.getSessionString("s_id")));
        }

        [Fact]
        public void ImageIsDecodedFromHexColumn()
        {
            MemoryStream png = new MemoryStream();
            new Bitmap(3, 2).Save(png, ImageFormat.Png);
            // Hex encodes the PNG bytes, dropping BitConverter's dashes, so they fit into an
            // x'...' literal.
            string hex = BitConverter.ToString(png.ToArray()).Replace("-", "");
            // The cast returns the bytes as a binary column value, which stands for a stored
            // image.
            object stored = ((Hashtable)logic.selectDb("select cast('x" + hex + "' as binary) as stamp from dual")[0])["stamp"];
            ScreenLogic screen = new ScreenLogic(new BaseForm());
            Image image = screen.decodeDbImage(stored);
            Assert.Equal(new Size(3, 2), image.Size);
            // A string that is not bytes gives null instead of an exception.
            Assert.Null(screen.decodeDbImage("not bytes"));
        }
    }
}
