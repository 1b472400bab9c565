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

        private void show()
        {
            Ui.Show(form);
            form.configure();
        }

        private T add<T>(T c, string name) where T : Control
        {
            c.Name = name;
            c.TabIndex = form.Controls.Count;
            form.Controls.Add(c);
            return c;
        }

        private BaseTextBox box(string name, ControlUtil.TextKinds kind)
        {
            BaseTextBox b = add(new BaseTextBox(), name);
            b.TextKind = kind;
            return b;
        }

        private void enter(BaseTextBox b, string text, Control next)
        {
            Assert.True(Ui.Focus(b), "focus on " + b.Name);
            b.Text = text;
            Ui.Focus(next);
        }

        [Fact]
        public void TextKindsFormatOnLeaveAndKeepRawValue()
        {
            BaseTextBox number = box("qty", ControlUtil.TextKinds.NUMBER);
            BaseTextBox price = box("price", ControlUtil.TextKinds.DECIMAL);
            BaseTextBox time = box("at", ControlUtil.TextKinds.TIME);
            BaseTextBox date = box("day", ControlUtil.TextKinds.DATE);
            BaseTextBox zip = box("zip", ControlUtil.TextKinds.ZIP_NO);
            BaseTextBox pad = box("code", ControlUtil.TextKinds.ZEROPAD);
            pad.MaxLength = 5;
            BaseTextBox yen = box("amount", ControlUtil.TextKinds.DOUBLE2);
            yen.Prefix = "¥";
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            show();
            enter(number, "1234567", price);
            enter(price, "12.5", time);
            enter(time, "12:34", date);
            enter(date, "20260305", zip);
            enter(zip, "1234567", pad);
            enter(pad, "7", yen);
            enter(yen, "1234.5", other);
            Assert.True(Ui.Shown.Count == 0, string.Join("|", Ui.Shown));
            Assert.Equal("1,234,567", number.Text);
            Assert.Equal("1234567", number.Value);
            Assert.Equal("12.5", price.Text);
            Assert.Equal("12.5", price.Value);
            Assert.Equal("12:34", time.Text);
            Assert.Equal("1234", time.Value);
            Assert.Equal("2026/03/05", date.Text);
            Assert.Equal("20260305", date.Value);
            Assert.Equal("123-4567", zip.Text);
            Assert.Equal("00007", pad.Text);
            Assert.Equal("¥1,234.50", yen.Text);
            Assert.Equal("1234.50", yen.Value);
            Assert.Empty(Ui.Shown);
        }

        [Fact]
        public void OutOfRangeOrBadValueIsRejected()
        {
            BaseTextBox number = box("qty", ControlUtil.TextKinds.NUMBER);
            number.MaxValue = 100;
            BaseTextBox date = box("day", ControlUtil.TextKinds.DATE);
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            show();
            enter(number, "101", other);
            Assert.Contains("入力値が範囲外です。", string.Join("|", Ui.Shown));
            Assert.False(number.checkInput());
            number.Text = "100";
            Assert.True(number.checkInput());
            Ui.Shown.Clear();
            enter(date, "20261341", other);
            Assert.Contains("入力値が範囲外です。", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void CustomCheckRejectsAndReformatsValue()
        {
            BaseTextBox code = box("code", ControlUtil.TextKinds.FREE);
            code.CustomInputCheck = true;
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            code.FieldItemCheck += delegate(object s, FieldItemCheckEventArgs e)
            {
                string v = (string)e.CheckedValue;
                if (v == "bad") e.errorFlg = true;
                else { e.valueChanged = true; e.NewValue = v.Trim(); }
            };
            code.EnterValidateMode = true;
            show();
            Ui.Focus(code);
            code.Text = "bad";
            code.EnterKeyFlg = true;
            Ui.Focus(other);
            Assert.True(code.Focused);
            code.Text = " ok ";
            code.EnterKeyFlg = true;
            Ui.Focus(other);
            Assert.True(other.Focused);
            Assert.Equal("ok", code.Text);
        }

        [Fact]
        public void CalendarPickFillsDateBox()
        {
            BaseDateTime date = add(new BaseDateTime(), "order_date");
            show();
            Ui.On<CalendarForm>(f => { f.calendar.SetDate(new DateTime(2026, 3, 5)); Ui.Key(f, Keys.Return); });
            Ui.Key(date, Keys.Down);
            Assert.Equal("20260305", date.getString());
        }

        [Fact]
        public void CalendarEscLeavesTextBoxAsItWas()
        {
            BaseTextBox text = add(new BaseTextBox(), "order_date");
            text.TextKind = ControlUtil.TextKinds.DATE;
            show();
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
