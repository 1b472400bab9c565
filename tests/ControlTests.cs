/*
 * Tests the project's input controls inside a live BaseForm, driven through the Ui helper. xUnit
 * builds a fresh instance per test, so every test gets its own form, and the constructor calls
 * Ui.Reset first. Each test adds controls with add, calls show once they are all in place, then
 * types into them with enter, which moves focus on so leave-time formatting and checks run.
 * Dialogs such as CalendarForm and CodeListForm are answered by actions given to Ui.On before the
 * step that opens them, and messages the form raises are read from Ui.Shown.
 */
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
            // configure runs after show and after all of the test's controls have been added,
            // because every test calls show only at the end of its setup.
            form.configure();
        }

        private T add<T>(T c, string name) where T : Control
        {
            c.Name = name;
            // TabIndex takes the control count before the add, so tab order follows call order:
            // the first control gets 0, the second 1.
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
            // The focus is asserted so a test cannot quietly type into a box that never got focus;
            // moving focus to next afterwards is what triggers that box's leave handling.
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
            // Each enter leaves toward the next box, so every box is formatted on leaving: NUMBER
            // "1234567" shows "1,234,567", and DATE "20260305" shows "2026/03/05".
            enter(number, "1234567", price);
            enter(price, "12.5", time);
            enter(time, "12:34", date);
            enter(date, "20260305", zip);
            enter(zip, "1234567", pad);
            enter(pad, "7", yen);
            enter(yen, "1234.5", other);
            // The joined Ui.Shown text serves as the failure message, so any unexpected message
            // shows up in the assert output.
            Assert.True(Ui.Shown.Count == 0, string.Join("|", Ui.Shown));
            Assert.Equal("1,234,567", number.Text);
            // Value keeps the raw text without separators or slashes, while Text holds the
            // formatted form.
            Assert.Equal("1234567", number.Value);
            Assert.Equal("12.5", price.Text);
            Assert.Equal("12.5", price.Value);
            Assert.Equal("12:34", time.Text);
            Assert.Equal("1234", time.Value);
            Assert.Equal("2026/03/05", date.Text);
            Assert.Equal("20260305", date.Value);
            Assert.Equal("123-4567", zip.Text);
            // ZEROPAD pads to MaxLength: "7" with MaxLength 5 becomes "00007".
            Assert.Equal("00007", pad.Text);
            // DOUBLE2 gives two decimals and the Prefix shows only in Text: "1234.5" displays as
            // "¥1,234.50", while Value is "1234.50".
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
            // With MaxValue 100, leaving a box holding 101 raises the out-of-range message, and
            // checkInput keeps failing until the text changes.
            enter(number, "101", other);
            Assert.Contains("入力値が範囲外です。", string.Join("|", Ui.Shown));
            Assert.False(number.checkInput());
            number.Text = "100";
            // 100 passes, so the MaxValue bound is inclusive.
            Assert.True(number.checkInput());
            Ui.Shown.Clear();
            // "20261341" has month 13 and day 41 and is rejected as a date with the same message.
            enter(date, "20261341", other);
            Assert.Contains("入力値が範囲外です。", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void CustomCheckRejectsAndReformatsValue()
        {
            BaseTextBox code = box("code", ControlUtil.TextKinds.FREE);
            code.CustomInputCheck = true;
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            // The FieldItemCheck handler rejects "bad" by setting errorFlg; any other value is
            // passed back trimmed through NewValue with valueChanged set.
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
            // EnterKeyFlg is set before focus moves, so leaving the box counts as an Enter-driven
            // leave, which the test uses together with EnterValidateMode.
            code.EnterKeyFlg = true;
            Ui.Focus(other);
            // The rejected value keeps focus on code.
            Assert.True(code.Focused);
            code.Text = " ok ";
            code.EnterKeyFlg = true;
            Ui.Focus(other);
            Assert.True(other.Focused);
            // " ok " passes the handler, so focus moves on and the box holds the trimmed "ok".
            Assert.Equal("ok", code.Text);
        }

        [Fact]
        public void CalendarPickFillsDateBox()
        {
            BaseDateTime date = add(new BaseDateTime(), "order_date");
            show();
            // The action is registered before the Down key that opens the calendar; it sets 5
            // March 2026 and presses Return, so select yields "20260305".
            Ui.On<CalendarForm>(f => { f.calendar.SetDate(new DateTime(2026, 3, 5)); Ui.Key(f, Keys.Return); });
            Ui.Key(date, Keys.Down);
            Assert.Equal("20260305", date.getString());
        }

        [Fact]
        public void CalendarEscLeavesTextBoxAsItWas()
        {
            BaseTextBox text = add(new BaseTextBox(), "order_date");
            text.TextKind = ControlUtil.TextKinds.DATE;
            CalendarButton button = add(new CalendarButton(), "btnCal");
            button.LinkControl = text;
            show();
            text.Text = "20260101";
            CalendarForm shown = null;
            // Escape closes the calendar without select, so isSelected stays false and the linked
            // box keeps "20260101".
            Ui.On<CalendarForm>(f => { shown = f; Ui.Key(f, Keys.Escape); });
            button.PerformClick();
            Assert.NotNull(shown);
            Assert.False(shown.isSelected);
            Assert.Equal("20260101", text.Text);
        }

        [Fact]
        public void CodeBoxShowsNameAndPicksFromChildList()
        {
            BaseTextBox bumon = box("bumon_cd", ControlUtil.TextKinds.FREE);
            BaseLabel bumonNm = add(new BaseLabel(), "bumon_nm");
            bumon.CodeKbn = "BUMON";
            bumon.NameObject = bumonNm;
            BaseTextBox ka = box("ka_cd", ControlUtil.TextKinds.FREE);
            BaseLabel kaNm = add(new BaseLabel(), "ka_nm");
            ka.CodeKbn = "KA";
            ka.NameObject = kaNm;
            // ka's ParentCode is bumon, so ka's code list depends on bumon's value; each box
            // writes its name into its NameObject label.
            ka.ParentCode = bumon;
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            show();
            enter(bumon, "99", other);
            // "99" has no name under CodeKbn BUMON, so the label is emptied; "10" resolves to 営業部.
            Assert.Equal("", bumonNm.Text);
            enter(bumon, "10", other);
            Assert.Equal("営業部", bumonNm.Text);

            int listed = 0;
            // The handler counts the list opened from ka with bumon at "10", picks index 1 and
            // confirms with Return; the test expects 2 entries and the pick "02".
            Ui.On<CodeListForm>(f => { listed = f.lstCode.Items.Count; f.lstCode.SelectedIndex = 1; Ui.Key(f.lstCode, Keys.Return); });
            Ui.Focus(ka);
            Ui.Key(ka, Keys.Down);
            // Focus leaves ka before the asserts, so ka's leave handling has run when its name
            // label is checked.
            Ui.Focus(other);
            Assert.Equal(2, listed);
            Assert.Equal("02", ka.Text);
            Assert.Equal("営業二課", kaNm.Text);
        }

        [Fact]
        public void SearchIdRaisesItemSearch()
        {
            BaseTextBox cust = box("customer_cd", ControlUtil.TextKinds.FREE);
            cust.SearchId = "customer";
            SearchButton button = add(new SearchButton(), "btnSearch");
            button.LinkObject = cust;
            string raised = "";
            // The handler appends one entry per raise; two are expected, one from the Down key in
            // the box and one from the linked button, each carrying the box name and its SearchId.
            form.ItemSearch += delegate(object s, ItemSearchEventArgs e) { raised += e.ObjectId + ":" + e.SearchId + " "; };
            show();
            Ui.Focus(cust);
            Ui.Key(cust, Keys.Down);
            button.PerformClick();
            Assert.Equal("customer_cd:customer customer_cd:customer ", raised);
        }

        [Fact]
        public void CodeListFiltersByHintAndEscPicksNothing()
        {
            BaseTextBox bumon = box("bumon_cd", ControlUtil.TextKinds.FREE);
            bumon.CodeKbn = "BUMON";
            bumon.CodeHintMode = true;
            show();
            bumon.Text = "2";
            int listed = 0;
            Ui.On<CodeListForm>(f => { listed = f.lstCode.Items.Count; Ui.Key(f.lstCode, Keys.Escape); });
            bumon.searchCode();
            // With CodeHintMode, the typed "2" narrows the list to one entry; Escape picks
            // nothing, so the text stays "2".
            Assert.Equal(1, listed);
            Assert.Equal("2", bumon.Text);
        }

        [Fact]
        public void CodeListButtonWritesChildName()
        {
            BaseTextBox bumon = box("bumon_cd", ControlUtil.TextKinds.FREE);
            BaseTextBox kaNm = box("ka_nm", ControlUtil.TextKinds.FREE);
            CodeListButton button = add(new CodeListButton(), "btnKa");
            button.CodeKbn = "KA";
            button.ParentCode = bumon;
            button.LinkObject = kaNm;
            show();
            bumon.Text = "20";
            Ui.On<CodeListForm>(f => { Ui.Key(f.lstCode, Keys.Return); });
            // The button lists KA codes under bumon "20" and writes the chosen entry's name, not
            // its code, into the LinkObject box; Return confirms the list's initial selection.
            button.PerformClick();
            Assert.Equal("庶務課", kaNm.Text);
        }

        [Fact]
        public void ComboListsCodesAndRefreshesItsChild()
        {
            BaseComboBox bumon = add(new BaseComboBox(), "bumon_cd");
            bumon.CodeKbn = "BUMON";
            BaseComboBox ka = add(new BaseComboBox(), "ka_cd");
            ka.CodeKbn = "KA";
            ka.ParentCode = bumon;
            BaseComboBox plain = add(new BaseComboBox(), "plain");
            plain.Items.AddRange(new object[] { "A", "B" });
            plain.DropDownStyle = ComboBoxStyle.DropDown;
            show();
            form.setObjectString("bumon_cd", "20");
            // setObjectString takes a code but the combo shows the matching name; getObjectString
            // still returns the code "20".
            Assert.Equal("総務部", bumon.Text);
            Assert.Equal("20", form.getObjectString("bumon_cd"));
            // Changing bumon refills its child combo: one KA entry under "20", two under "10".
            Assert.Equal(1, ka.Items.Count);
            form.setObjectString("bumon_cd", "10");
            Assert.Equal(2, ka.Items.Count);
            form.setObjectString("ka_cd", "02");
            Assert.Equal("営業二課", ka.Text);
            form.setObjectString("plain", "B");
            Assert.Equal("B", form.getObjectString("plain"));
            Assert.True(plain.checkInput());
            plain.Text = "Z";
            // The plain combo's items are "A" and "B", so "Z" fails checkInput.
            Assert.False(plain.checkInput());
        }

        [Fact]
        public void StrictComboRejectsUnknownName()
        {
            BaseComboBox bumon = add(new BaseComboBox(), "bumon_cd");
            bumon.CodeKbn = "BUMON";
            bumon.DropDownStyle = ComboBoxStyle.DropDown;
            bumon.StrictMode = true;
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            show();
            Ui.Focus(bumon);
            bumon.Text = "nowhere";
            Ui.Focus(other);
            // In StrictMode, a typed name that matches no code raises the out-of-range message on
            // leave.
            Assert.Contains("入力値が範囲外です。", string.Join("|", Ui.Shown));
            Assert.False(bumon.checkInput());
            Ui.Focus(bumon);
            bumon.Text = "総務部";
            Ui.Focus(other);
            // A typed name that does match resolves to its code, so "総務部" gives Value "20".
            Assert.Equal("20", bumon.Value);
        }

        [Fact]
        public void CheckBoxLabelAndButtonsFollowTheForm()
        {
            BaseCheckBox chk = add(new BaseCheckBox(), "flag");
            BaseLabel label = add(new BaseLabel(), "amount");
            label.TextKind = ControlUtil.TextKinds.NUMBER;
            BaseTextBox text = box("memo", ControlUtil.TextKinds.FREE);
            BaseButton cancel = add(new BaseButton(), "btnCancel");
            cancel.NoCheckFlg = true;
            bool noCheck = false;
            // The Click handler records isNoCheckState at click time, for the button marked
            // NoCheckFlg.
            cancel.Click += delegate { noCheck = form.isNoCheckState(); };
            show();
            form.setObjectString("flag", "1");
            form.setObjectString("amount", "12345");
            Assert.True(chk.Checked);
            // A NUMBER label formats 12345 as "12,345" while getObjectString returns the raw
            // digits.
            Assert.Equal("12,345", label.Text);
            Assert.Equal("12345", form.getObjectString("amount"));
            Ui.Focus(text);
            Ui.Focus(cancel);
            cancel.PerformClick();
            // DoEvents processes pending window messages before focus is checked; the test expects
            // focus back on the memo box.
            Application.DoEvents();
            Assert.True(noCheck);
            Assert.True(text.Focused);
        }

        [Fact]
        public void FocusColourAndGroups()
        {
            BaseTextBox a = box("a", ControlUtil.TextKinds.FREE);
            BaseTextBox b = box("b", ControlUtil.TextKinds.FREE);
            a.GroupId = "g";
            BaseCheckBox c = add(new BaseCheckBox(), "c");
            c.GroupId = "g";
            show();
            Ui.Focus(b);
            // The colour is read while a is unfocused; it must change on focus and return to this
            // value on leaving.
            System.Drawing.Color before = a.BackColor;
            Ui.Focus(a);
            Assert.NotEqual(before, a.BackColor);
            Ui.Focus(b);
            Assert.Equal(before, a.BackColor);

            a.Text = "x";
            c.Checked = true;
            b.Text = "y";
            // clearGroup touches only controls with GroupId "g": a is emptied and c unchecked,
            // while b keeps "y".
            form.clearGroup("g");
            Assert.Equal("", a.Text);
            Assert.False(c.Checked);
            Assert.Equal("y", b.Text);
            form.lockGroup("g", false);
            Assert.False(a.Enabled);
            Assert.False(c.Enabled);
            form.showGroup("g", false);
            Assert.False(c.Visible);
            Assert.True(b.Visible);
        }

        [Fact]
        public void InputAidsCutFillAndForward()
        {
            BaseTextBox bytes = box("bytes", ControlUtil.TextKinds.FREE);
            bytes.ByteMode = true;
            // The expected "aあい" fits a count of one byte for "a" and two per kana: 1+2+2=5, and う
            // would make 7, over the MaxLength of 6.
            bytes.MaxLength = 6;
            BaseTextBox upper = box("upper", ControlUtil.TextKinds.FREE);
            upper.ToUpper = true;
            BaseTextBox filled = box("filled", ControlUtil.TextKinds.FREE);
            filled.AutoDefaultMode = true;
            filled.DefaultValue = "X";
            BaseTextBox forward = box("forward", ControlUtil.TextKinds.FREE);
            BaseTextBox from = box("from_cd", ControlUtil.TextKinds.FREE);
            BaseTextBox to = box("to_cd", ControlUtil.TextKinds.FREE);
            BaseTextBox manualIme = box("customer_nm", ControlUtil.TextKinds.NUMBER);
            manualIme.ImeManualMode = true;
            manualIme.ImeMode = ImeMode.Hiragana;
            show();
            // With ImeManualMode, the ImeMode set by the test survives show even on a NUMBER box.
            Assert.Equal(ImeMode.Hiragana, manualIme.ImeMode);
            // The range pair links from_cd to to_cd, so focusing to_cd after from_cd holds "10"
            // fills in "10".
            form.addRangePair(new string[] { "from_cd" }, new string[] { "to_cd" });
            bytes.Text = "aあいう";
            Assert.Equal("aあい", bytes.Text);
            enter(upper, "abc", filled);
            Assert.Equal("ABC", upper.Text);
            Ui.Focus(forward);
            // enter(upper, ...) left focus on filled; leaving it for forward fills the
            // AutoDefaultMode box with its DefaultValue "X".
            Assert.Equal("X", filled.Text);
            from.Text = "10";
            Ui.Focus(to);
            Assert.Equal("10", to.Text);
        }

        [Fact]
        public void UpperGridColumnUpperCasesTheEnteredValue()
        {
            BaseGrid codes = add(new BaseGrid(), "codes");
            show();
            // A second configure on the grid after show gives it its columns, including bumon_cd,
            // whose cells upper-case "g02" to "G02".
            codes.configure();
            int r = codes.Rows.Add();
            codes.Rows[r].Cells["bumon_cd"].Value = "g02";
            Assert.Equal("G02", codes.Rows[r].Cells["bumon_cd"].Value);
        }

        [Fact]
        public void EmptyRequiredFieldIsCaughtOnTheNextBox()
        {
            // checkInputNeed is shared global state, so it is switched on only inside try and
            // reset in finally to keep other tests unaffected.
            GlobalInf.checkInputNeed = true;
            try
            {
                BaseTextBox name = box("customer_nm", ControlUtil.TextKinds.FREE);
                BaseTextBox next = box("memo", ControlUtil.TextKinds.FREE);
                show();
                Ui.Focus(name);
                Ui.Focus(next);
                // Focus passes through customer_nm without any typing; the required-field message
                // is expected once focus lands on the next box.
                Assert.Contains("得意先名を入力してください。", string.Join("|", Ui.Shown));
            }
            finally
            {
                GlobalInf.checkInputNeed = false;
            }
        }

        [Fact]
        public void DateBoxTakesExceptionsShortYearsAndDefault()
        {
            BaseDateTime date = add(new BaseDateTime(), "order_date");
            // ExceptValues lets "99999999" pass checkInput even though it is not a valid date,
            // while "20261332" still fails.
            date.ExceptValues = "[99999999]";
            BaseDateTime filled = add(new BaseDateTime(), "ship_date");
            filled.AutoDefaultMode = true;
            filled.DefaultValue = "20260101";
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            show();
            Ui.Focus(date);
            date.setString("20261332");
            Assert.False(date.checkInput());
            date.setString("99999999");
            Assert.True(date.checkInput());
            GlobalInf.date6mode = true;
            try
            {
                // With date6mode on, the six digits "260305" are expanded to "20260305" when focus
                // leaves; the flag is reset in finally.
                date.Text = "260305";
                Ui.Focus(filled);
                Assert.Equal("20260305", date.getString());
            }
            finally
            {
                GlobalInf.date6mode = false;
            }
            Ui.Focus(other);
            // The AutoDefaultMode date box takes its DefaultValue "20260101" when focus passes
            // through it.
            Assert.Equal("20260101", filled.getString());
        }

        [Fact]
        public void ParentChangeClearsChildBoxAndTypedComboNameRunsItsRule()
        {
            BaseTextBox parent = box("bumon_cd", ControlUtil.TextKinds.FREE);
            BaseTextBox child = box("ka_cd", ControlUtil.TextKinds.FREE);
            child.CodeKbn = "KA";
            child.ParentCode = parent;
            BaseComboBox combo = add(new BaseComboBox(), "pick");
            combo.CodeKbn = "BUMON";
            combo.DropDownStyle = ComboBoxStyle.DropDown;
            BaseTextBox other = box("other", ControlUtil.TextKinds.FREE);
            show();
            child.Text = "01";
            form.setObjectString("bumon_cd", "10");
            // Setting the parent code to "10" clears the child box's earlier "01".
            Assert.Equal("", child.Text);
            // inputChanged(false) comes before the combo input, so that the final ChangeFlg assert
            // follows from typing the combo name.
            form.inputChanged(false);
            Ui.Focus(combo);
            combo.Text = "総務部";
            Ui.Focus(other);
            Assert.Equal("20", combo.Value);
            Assert.True(form.ChangeFlg);
        }
    }
}
