/*
 * Builds an order entry screen and an order search screen for the tests, each paired with a logic
 * object made from the form. The entry form names, orders and positions its controls in one loop,
 * then sends its F01 click, lookup, load and closing events to its logic. It keeps a dispatched
 * list that records the parameters of every Dispatch event, and it fills a default quantity on new
 * grid rows. The search form sends row selection and load to its logic in the same way. Both logic
 * classes leave their begin hooks empty, and the entry logic offers a search form only for the
 * proc id "order".
 */
using System.Collections;
using System.Windows.Forms;

namespace torrelio.Tests
{
    /// <summary>An application's order entry screen: header fields, a detail grid and F-key buttons.</summary>
    public class OrderEntryForm : BaseEntryForm
    {
        public BaseTextBox order_no = new BaseTextBox();
        public BaseDateTime order_date = new BaseDateTime();
        public BaseTextBox bumon_cd = new BaseTextBox();
        public BaseLabel bumon_nm = new BaseLabel();
        public BaseTextBox customer_nm = new BaseTextBox();
        public BaseLabel total = new BaseLabel();
        public BaseGrid dtl = new BaseGrid();
        public Button btnF01 = new Button();
        public OrderEntryLogic logic;
        public ArrayList dispatched = new ArrayList();

        public OrderEntryForm()
        {
            Name = "OrderEntryForm";
            order_no.TextKind = ControlUtil.TextKinds.NUMBER;
            bumon_cd.CodeKbn = "BUMON";
            bumon_cd.NameObject = bumon_nm;
            dtl.Size = new System.Drawing.Size(500, 150);
            // The two arrays are matched by index and must keep the same length and order. Each
            // index gives one control its Name, its TabIndex and a Top 25 pixels lower than the
            // one before, so dtl at index 6 gets TabIndex 6 and Top 150.
            Control[] all = { order_no, order_date, bumon_cd, bumon_nm, customer_nm, total, dtl, btnF01 };
            string[] names = { "order_no", "order_date", "bumon_cd", "bumon_nm", "customer_nm", "total", "dtl", "btnF01" };
            for (int i = 0; i < all.Length; i++)
            {
                all[i].Name = names[i];
                all[i].TabIndex = i;
                all[i].Top = i * 25;
                Controls.Add(all[i]);
            }
            // The handlers below read the logic field only when they fire, so each one reaches
            // this object.
            logic = new OrderEntryLogic(this);
            btnF01.Click += delegate { logic.modeNew(); };
            // Each Dispatch event adds its parameters, joined by commas, as one entry that tests
            // can inspect afterwards.
            Dispatch += delegate(object s, DispatchEventArgs e) { dispatched.Add(string.Join(",", e.paramAry)); };
            // Every new detail row starts with qty "1" unless a test changes it.
            dtl.NewRow += delegate(object s, NewRowEventArgs e) { e.DefaultValues["qty"] = "1"; };
            ItemSearch += delegate(object s, ItemSearchEventArgs e) { logic.searchItem(e.ObjectId, e.SearchId); };
            dtl.GridItemSearch += delegate(object s, GridItemSearchEventArgs e) { logic.searchGridItem(e.FieldId, e.ColId, e.SearchId, e.EventId); };
            Load += delegate { logic.init(); };
            FormClosing += delegate(object s, FormClosingEventArgs e) { logic.trapClosing(e); };
        }
    }

    public class OrderEntryLogic : BaseEntryLogic
    {
        /// <summary>
        /// Returned as is by isListNewLineMode, so a test can switch list new-line mode by setting
        /// this field.
        /// </summary>
        public bool newLines;
        public OrderEntryLogic(BaseEntryForm form) : base(form) { }
        protected override bool isListNewLineMode() { return newLines; }
        protected override void beginEntryNew() { }
        protected override void beginEntryUpd() { }
        protected override ISearchForm getSearchForm(string procId)
        {
            // Any other proc id, null included, gives no search form, because Equals is called on
            // the literal.
            return "order".Equals(procId) ? new OrderSearchForm() : null;
        }
    }

    /// <summary>An application's order search screen: a condition field and a checked result list.</summary>
    public class OrderSearchForm : BaseSearchForm
    {
        public BaseTextBox bumon_cd = new BaseTextBox();
        public BaseGrid list = new BaseGrid();
        public OrderSearchLogic logic;

        public OrderSearchForm()
        {
            Name = "OrderSearchForm";
            bumon_cd.Name = "bumon_cd";
            list.Name = "list";
            list.Top = 30;
            list.TabIndex = 1;
            Controls.Add(bumon_cd);
            Controls.Add(list);
            logic = new OrderSearchLogic(this);
            // Selecting a row hands it to the logic's select, the same call the lookup tests make
            // directly.
            list.SelectRow += delegate { logic.select(); };
            Load += delegate { logic.init(); };
        }
    }

    public class OrderSearchLogic : BaseSearchLogic
    {
        public OrderSearchLogic(BaseSearchForm form) : base(form) { }
        protected override void beginSearch() { }
        protected override void beginSelect() { }
    }
}
