/*
 * Checks BaseForm's rule engine and control helpers on a form named "RuleForm" built at run time
 * from text boxes a, b and c, a result box r and a box g1 in group "g". The constructor shows the
 * form before configure() so the rules apply to live controls; actionEvent runs a named event,
 * whose rules read a, b and c and write to r or change control states. The run helper fixes the
 * inputs and clears r before each event, so every result comes from that event alone.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class FormTests : IDisposable
    {
        private BaseForm form = new BaseForm();
        private BaseTextBox a, b, c, r, g;

        public FormTests()
        {
            Ui.Reset();
            form.Name = "RuleForm";
            a = add(new BaseTextBox(), "a");
            b = add(new BaseTextBox(), "b");
            c = add(new BaseTextBox(), "c");
            r = add(new BaseTextBox(), "r");
            g = add(new BaseTextBox(), "g1");
            g.GroupId = "g";
            Ui.Show(form);
            form.configure();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Tab order and vertical position follow insertion order, so focus moves from one box to
        /// the next in the order added, and the boxes do not overlap.
        /// </summary>
        private T add<T>(T ctl, string name) where T : Control
        {
            ctl.Name = name;
            ctl.TabIndex = form.Controls.Count;
            ctl.Top = form.Controls.Count * 25;
            form.Controls.Add(ctl);
            return ctl;
        }

        private string run(string eventId, string va, string vb, string vc)
        {
            a.Text = va;
            b.Text = vb;
            c.Text = vc;
            r.Text = "";
            form.actionEvent(eventId);
            return r.Text;
        }

        [Fact]
        public void RuleVerbsComputeFromFields()
        {
            // Worked results: 1.5 + 2 + 3 = 6.5 and 10 − 3 − 2 = 5.
            Assert.Equal("6.5", run("add", "1.5", "2", "3"));
            Assert.Equal("5", run("sub", "10", "3", "2"));
            // 2.5 × 5 = 12.5 is shown as 13 and −12.5 as −13, so halves round away from zero.
            Assert.Equal("13", run("mul", "2.5", "5", ""));
            Assert.Equal("-13", run("mul", "-2.5", "5", ""));
            // 10 percent of 1234 is 123.4, kept as 123; utax takes 100 out of 1100 at 10, the tax
            // contained in 1100.
            Assert.Equal("123", run("tax", "1234", "10", ""));
            Assert.Equal("100", run("utax", "1100", "10", "2"));
            // When a is 1 the result is b's value; for 3 it is "none".
            Assert.Equal("x2", run("case", "1", "x2", "y"));
            Assert.Equal("none", run("case", "3", "x2", "y"));
            // The expected 1350 equals 500 × 3 = 1500 less 10 percent.
            Assert.Equal("1350", run("rateless", "500", "3", "10"));
            Assert.Equal("総務部", run("dget", "20", "", ""));
            Assert.Equal("", run("dget", "99", "", ""));
            AppLogic db = new AppLogic();
            // The inserted name ends in two spaces, so the check shows dgetd returns it untrimmed.
            db.executeCommit("insert into m_ope_kind (ope_kind, ope_kind_nm) values ('9', 'spaced  ')");
            try
            {
                Assert.Equal("spaced  ", run("dgetd", "9", "", ""));
            }
            finally
            {
                db.executeCommit("delete from m_ope_kind where ope_kind = '9'");
            }
            r.Text = "kept";
            // The "setn" event leaves r's existing text as it is.
            form.actionEvent("setn");
            Assert.Equal("kept", r.Text);
            a.Text = "1"; b.Text = "1"; c.Text = ""; r.Text = "";
            form.actionEvent("evt");
            Assert.Equal("2", r.Text);
        }

        [Fact]
        public void RulesLockAndDispatch()
        {
            string dispatched = null;
            form.Dispatch += delegate(object s, DispatchEventArgs e) { dispatched = string.Join(",", e.paramAry); };
            a.Text = "1";
            // With a = "1", lockctl and ctlg leave b editable and group "g" enabled; with a = "0"
            // they lock b and c and disable the group.
            form.actionEvent("lockctl");
            form.actionEvent("ctlg");
            Assert.False(b.ReadOnly);
            Assert.True(g.Enabled);
            a.Text = "0";
            form.actionEvent("lockctl");
            form.actionEvent("ctlg");
            Assert.True(b.ReadOnly);
            Assert.True(c.ReadOnly);
            Assert.False(g.Enabled);
            form.actionEvent("action");
            // The "action" rule raises Dispatch with parameters ACTION, open and a rather than
            // acting itself.
            Assert.Equal("ACTION,open,a", dispatched);
            form.actionEvent("nosuch");
            // An event name with no rules shows the undefined-event message that includes the
            // name.
            Assert.Contains("未定義のイベント：nosuch", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void HandleRunsItsRulesWhenTheFieldChanges()
        {
            Ui.Focus(a);
            // Changing a while it has focus does nothing yet; leaving it for b runs its rules,
            // giving r = 4 + 5 = 9 and setting ChangeFlg.
            a.Text = "4";
            b.Text = "5";
            Ui.Focus(b);
            Assert.Equal("9", r.Text);
            Assert.True(form.ChangeFlg);
        }

        [Fact]
        public void ControlsAreReachedByName()
        {
            // Rebuilds the form with a static box and two buttons named for function keys.
            form.Dispose();
            form = new BaseForm();
            form.Name = "RuleForm";
            a = add(new BaseTextBox(), "a");
            b = add(new BaseTextBox(), "b");
            BaseTextBox kept = add(new BaseTextBox(), "kept");
            kept.StaticMode = true;
            Button btnF01 = add(new Button(), "btnF01");
            Button btnSF02 = add(new Button(), "btnSF02");
            string clicked = "";
            btnF01.Click += delegate { clicked += "F1 "; };
            btnSF02.Click += delegate { clicked += "SF2 "; };
            Ui.Show(form);
            form.configure();
            Ui.Key(form, Keys.F1);
            // F1 clicks btnF01 and Shift+F2 clicks btnSF02, so keys reach buttons through their
            // names.
            Ui.Key(form, Keys.F2 | Keys.Shift);
            Assert.Equal("F1 SF2 ", clicked);

            form.setObjectString("a", "x");
            form.setObjectString("kept", "y");
            Assert.Equal("x", form.getObjectString("a"));
            Assert.Null(form.getControl("nosuch"));
            form.lockObject("b", false);
            Assert.False(form.getObjectLocked("b"));
            form.showObject("b", false);
            Assert.False(form.getObjectVisible("b"));
            // The listed names, including "kept", are left alone while the other boxes become
            // read-only.
            form.setAllReadOnly(true, new ArrayList(new string[] { "kept", "btnF01", "btnSF02" }));
            Assert.True(a.ReadOnly);
            Assert.False(kept.ReadOnly);
            // clearAll empties a but keeps "kept", which is in StaticMode.
            form.clearAll();
            Assert.Equal("", a.Text);
            Assert.Equal("y", kept.Text);

            form.setFormTitle("Orders");
            form.ShowChange = true;
            form.inputChanged(true);
            // The title becomes the given title, the form name in brackets and, with ShowChange on
            // and changes present, the change mark.
            Assert.Equal("Orders【RuleForm】(変更)", form.Text);
        }

        [Fact]
        public void SessionValuesAreLocalFirstThenGlobal()
        {
            SessionUtil.setGlobal("user_id", "tester");
            form.setSessionLocalString("order_no", "12");
            // A "$" prefix looks the name up in the local session first and then the global one; a
            // name without it comes back as the literal text.
            Assert.Equal("12", form.getSessionVarString("$order_no"));
            Assert.Equal("tester", form.getSessionVarString("$user_id"));
            Assert.Equal("literal", form.getSessionVarString("literal"));
            form.setSessionLocalString("user_id", "local");
            Assert.Equal("local", form.getSessionString("user_id"));
            // Removing the local value makes the global "tester" visible again.
            form.deleteSessionLocal("user_id");
            Assert.Equal("tester", form.getSessionString("user_id"));
        }

        [Fact]
        public void FormIsCentredOnItsScreen()
        {
            GlobalInf.multimonitorControl = true;
            try
            {
                BaseForm placed = new BaseForm();
                placed.Name = "Placed";
                placed.Size = new System.Drawing.Size(300, 200);
                Ui.Show(placed);
                Screen s = Screen.FromControl(placed);
                // With multimonitorControl set, Left is the screen's X plus half the working-area
                // width left over by the 300-pixel form.
                Assert.Equal(s.Bounds.X + (s.WorkingArea.Width - 300) / 2, placed.Left);
                placed.Dispose();
            }
            finally
            {
                // The flag is global, so it is reset for later tests.
                GlobalInf.multimonitorControl = false;
            }
        }
    }
}
