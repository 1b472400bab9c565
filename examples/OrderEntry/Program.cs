/*
 * Builds an order entry screen on the torrelio base classes and starts it under the user's login
 * name. The constructor creates the header fields, a detail grid and a total label, and places
 * them with `place`. It then creates the `OrderEntryLogic` and wires five function-key buttons and
 * the form's key, load and closing events to its methods. `Main` stores the user id in the session
 * globals before the form runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using torrelio;

namespace OrderEntry
{
    /// <summary>
    /// An order entry screen built on the framework: F1 new, F2 search (type the order number and
    /// press Enter), F9 register, F3 delete, F12 end.
    /// </summary>
    public class OrderEntryForm : BaseEntryForm
    {
        private OrderEntryLogic logic;

        public OrderEntryForm()
        {
            Name = "OrderEntryForm";
            Text = "Orders";
            ClientSize = new Size(640, 400);
            // `order_no` accepts only numbers. It is the field whose `KeyValidated` event below
            // starts a search.
            BaseTextBox order_no = new BaseTextBox();
            order_no.TextKind = ControlUtil.TextKinds.NUMBER;
            BaseDateTime order_date = new BaseDateTime();
            BaseTextBox bumon_cd = new BaseTextBox();
            BaseLabel bumon_nm = new BaseLabel();
            bumon_cd.CodeKbn = "BUMON";
            bumon_cd.NameObject = bumon_nm;
            BaseTextBox customer_nm = new BaseTextBox();
            BaseLabel total = new BaseLabel();
            total.TextKind = ControlUtil.TextKinds.DECIMAL;
            total.IsDynamic = true;
            BaseGrid dtl = new BaseGrid();
            dtl.Size = new Size(600, 200);
            // `place` sets `TabIndex` from `Controls.Count`, so tab order follows the order of
            // these calls: `order_no` is 0 and `total` is 6.
            place(order_no, "order_no", 10, 10);
            place(order_date, "order_date", 10, 40);
            place(bumon_cd, "bumon_cd", 10, 70);
            // `bumon_nm` sits at x=120 on the same row as `bumon_cd` (y=70).
            place(bumon_nm, "bumon_nm", 120, 70);
            place(customer_nm, "customer_nm", 10, 100);
            place(dtl, "dtl", 10, 130);
            place(total, "total", 10, 340);
            // `logic` is created before the handlers are wired. The delegates read the field only
            // when an event fires.
            logic = new OrderEntryLogic(this);
            button("btnF01", "F1 New", 0, delegate { logic.modeNew(); });
            button("btnF02", "F2 Search", 1, delegate { logic.modeRef(); });
            button("btnF03", "F3 Delete", 2, delegate { logic.delete(); });
            button("btnF09", "F9 Register", 3, delegate { logic.regist(); });
            button("btnF12", "F12 End", 4, delegate { logic.end(); });
            KeyValidated += delegate { logic.search(); };
            Load += delegate { logic.init(); };
            FormClosing += delegate(object s, FormClosingEventArgs e) { logic.trapClosing(e); };
        }

        /// <summary>
        /// Every control goes through here, so name, position and tab order are set in one place.
        /// </summary>
        private void place(Control c, string name, int x, int y)
        {
            c.Name = name;
            c.Location = new Point(x, y);
            c.TabIndex = Controls.Count;
            Controls.Add(c);
        }

        /// <summary>
        /// Buttons are spaced 105 pixels apart on one row at y=370. For example, i=4 puts F12 at
        /// x=430.
        /// </summary>
        private void button(string name, string text, int i, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.Size = new Size(100, 25);
            // With `TabStop` false, Tab and Enter move between the input fields and skip the
            // buttons.
            b.TabStop = false;
            b.Click += click;
            place(b, name, 10 + i * 105, 370);
        }
    }

    public class OrderEntryLogic : BaseEntryLogic
    {
        /// <summary>
        /// Both entry-mode hooks are left empty, so this screen adds nothing of its own when
        /// entering new or update mode.
        /// </summary>
        public OrderEntryLogic(BaseEntryForm form) : base(form) { }
        protected override void beginEntryNew() { }
        protected override void beginEntryUpd() { }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Stores the user id before the form is created, so it is already set when the form
            // and its logic run.
            SessionUtil.setGlobal("user_id", Environment.UserName);
            Application.Run(new OrderEntryForm());
        }
    }
}
