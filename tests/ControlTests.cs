using System;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class ControlTests : IDisposable
    {
        private BaseForm form = new BaseForm();

        public ControlTests()
        {
            Ui.Reset();
            form.Name = "ControlForm";
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private T add<T>(T c, string name) where T : Control
        {
            c.Name = name;
            c.TabIndex = form.Controls.Count;
            form.Controls.Add(c);
            return c;
        }

        [Fact]
        public void CalendarPickFillsDateBox()
        {
            BaseDateTime date = add(new BaseDateTime(), "order_date");
            Ui.Show(form);
            Ui.On<CalendarForm>(f => { f.calendar.SetDate(new DateTime(2026, 3, 5)); Ui.Key(f, Keys.Return); });
            Ui.Key(date, Keys.Down);
            Assert.Equal("20260305", date.getString());
        }

        [Fact]
        public void CalendarEscLeavesTextBoxAsItWas()
        {
            BaseTextBox text = add(new BaseTextBox(), "order_date");
            text.TextKind = ControlUtil.TextKinds.DATE;
            Ui.Show(form);
            text.Text = "20260101";
            CalendarForm shown = null;
            Ui.On<CalendarForm>(f => { shown = f; Ui.Key(f, Keys.Escape); });
            text.showCalendar();
            Assert.NotNull(shown);
            Assert.False(shown.isSelected);
            Assert.Equal("20260101", text.Text);
        }
    }
}
