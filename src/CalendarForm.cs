/*
 * Shows one MonthCalendar in a fixed dialog and hands a picked date back through public fields. A
 * click on a date, or Return on the current selection, goes through select, which stores the date
 * as yyyyMMdd text, sets isSelected and closes. Escape closes without touching either field, so a
 * caller tells a pick from a cancel by reading isSelected after the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// カレンダー選択画面（日付を選ぶと yyyyMMdd で返す）
    /// </summary>
    public class CalendarForm : Form
    {
        public bool isSelected = false;
        public String selectedValue = String.Empty;

        public MonthCalendar calendar = new MonthCalendar();

        public CalendarForm()
        {
            this.Text = "カレンダー";
            // KeyPreview sends keys to the form's KeyDown first even while the calendar has focus;
            // without it Return and Escape would not reach CalendarForm_KeyDown.
            this.KeyPreview = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            calendar.MaxSelectionCount = 1;
            this.Controls.Add(calendar);
            this.ClientSize = calendar.Size;
            calendar.DateSelected += new DateRangeEventHandler(this.calendar_DateSelected);
            this.KeyDown += new KeyEventHandler(this.CalendarForm_KeyDown);
        }

        /// <summary>
        /// 日付を選んで閉じる
        /// </summary>
        public void select(DateTime date)
        {
            // For 5 March 2026 this stores "20260305".
            selectedValue = date.ToString("yyyyMMdd");
            isSelected = true;
            this.Close();
        }

        private void calendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            select(e.Start);
        }

        private void CalendarForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                select(calendar.SelectionStart);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }
    }
}
