/*
 * Covers the output helpers: CSV and fixed-width files from script sections, the CSV save-dialog
 * path, the error list window's export, report calls, mail through SMTP, old-file cleanup and the
 * small value and date helpers of BaseLogic. The constructor resets Ui, makes a temp folder for
 * written files and refills t_order with two rows, 900001 and 900002, that the script section
 * "orders" reads. Files are read back as Shift-JIS, so width checks count bytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class OutputTests : IDisposable
    {
        private AppLogic db = new AppLogic();
        private BaseForm form = new BaseForm();
        private ScreenLogic logic;
        private string dir = Path.Combine(Path.GetTempPath(), "torrelio_out");

        public OutputTests()
        {
            Ui.Reset();
            form.Name = "OutputForm";
            logic = new ScreenLogic(form);
            // Output files go to a temp folder; CreateDirectory does nothing when it already
            // exists.
            Directory.CreateDirectory(dir);
            db.executeCommit("delete from t_order_dtl");
            db.executeCommit("delete from t_order");
            db.executeCommit("insert into t_order (order_no, customer_nm) values (900001, '東京'), (900002, 'b')");
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private string[] read(string file)
        {
            return File.ReadAllLines(file, Encoding.GetEncoding("shift-jis"));
        }

        [Fact]
        public void ScriptRowsAreWrittenAsCsvAndFixedWidth()
        {
            string csv = Path.Combine(dir, "orders.csv");
            // With both flags true the first line holds the bare column names and every value is
            // quoted.
            Assert.True(logic.outputCsvScript(csv, "orders", new string[] { "order_no", "customer_nm" }, true, true));
            Assert.Equal(new string[] { "order_no,customer_nm", "\"900001\",\"東京\"", "\"900002\",\"b\"" }, read(csv));
            string fixd = Path.Combine(dir, "orders.txt");
            Hashtable widths = new Hashtable();
            widths["order_no"] = "7";
            widths["customer_nm"] = "4";
            Assert.True(logic.outputCsvScriptFixed(fixd, "orders", new ArrayList(new string[] { "order_no", "customer_nm" }), widths));
            // Widths count Shift-JIS bytes: "900001" is padded to 7 and "東京" already takes 4
            // bytes, while "b" gets three spaces of padding.
            Assert.Equal("900001 東京", read(fixd)[0]);
            Assert.Equal("900002 b   ", read(fixd)[1]);
            // A section with no rows returns false and creates no file.
            Assert.False(logic.outputCsvScript(Path.Combine(dir, "none.csv"), "none", new string[] { "order_no" }));
            Assert.False(File.Exists(Path.Combine(dir, "none.csv")));
        }

        [Fact]
        public void CsvFileNameComesFromTheSaveDialog()
        {
            Ui.SaveAs(Path.Combine(dir, "chosen"));
            Assert.Equal(Path.Combine(dir, "chosen") + ".csv", FileUtil.getCsvFilename());
            Ui.SaveAs(null);
            // A cancelled dialog, given as null, gives "" instead of a path.
            Assert.Equal("", FileUtil.getCsvFilename());
        }

        [Fact]
        public void ErrorWindowListsWritesAndCloses()
        {
            ErrorForm errors = new ErrorForm();
            errors.errList = new ArrayList();
            errors.errList.Add(new string[] { "k1", "bad, \"value\"" });
            errors.errList.Add(new string[] { "k2", "missing" });
            Ui.Show(errors);
            Assert.Equal(2, errors.grdList.RowCount);
            string file = Path.Combine(dir, "errors.csv");
            File.Delete(file);
            Ui.SaveAs(file);
            errors.btnOutput.PerformClick();
            // A value with a comma is quoted and its inner quotes are doubled.
            Assert.Equal(new string[] { "キー,エラー情報", "k1,\"bad, \"\"value\"\"\"", "k2,missing" }, read(file));
            Ui.SaveAs(null);
            // With the dialog cancelled the export writes nothing; the cancel button then closes
            // or hides the window.
            errors.btnOutput.PerformClick();
            errors.btnCancel.PerformClick();
            Assert.True(errors.IsDisposed || !errors.Visible);
        }

        [Fact]
        public void ReportsGoToTheReportLibraryAndProgram()
        {
            StringWriter output = new StringWriter();
            TextWriter saved = Console.Out;
            // outputReport reports through the console here, so the output is captured and
            // Console.Out is restored in finally.
            Console.SetOut(output);
            try
            {
                Assert.True(logic.outputReport("R01", true, new ArrayList(new string[] { "a", "b" }), false, "P1"));
            }
            finally
            {
                Console.SetOut(saved);
            }
            Assert.Contains("preview report=R01 params=a,b printer=P1", output.ToString());

            Assert.True(logic.outputReportExec("R02", false, new ArrayList(new string[] { "x" }), false));
            Assert.Empty(Ui.Shown);
            Ui.Answer(DialogResult.Cancel);
            // With Cancel answered and the last flag true, the call still returns true.
            Assert.True(logic.outputReportExec("R02", false, new ArrayList(), true));
            // An empty report id shows the not-found message but still returns true.
            Assert.True(logic.outputReportExec("", false, new ArrayList(), false));
            Assert.Contains("該当するデータは存在しません。", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void MailIsDeliveredToTheSmtpServer()
        {
            // Port 0 lets the system pick a free port, which is read back for the mail call.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            StringBuilder received = new StringBuilder();
            // A minimal SMTP server: a 220 greeting, 250 for each command, 354 after DATA, then
            // 250 when the "." line ends the message, and 221 on QUIT. Every received line is
            // recorded.
            Thread server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 test");
                    bool data = false;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.AppendLine(line);
                        if (data)
                        {
                            if (line == ".") { data = false; writer.WriteLine("250 ok"); }
                            continue;
                        }
                        if (line.StartsWith("DATA")) { data = true; writer.WriteLine("354 go"); }
                        else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                        else writer.WriteLine("250 ok");
                    }
                }
            });
            server.Start();
            // The recipient string ends in ";", and only the two real addresses get RCPT commands.
            MailUtil.send("127.0.0.1", port, "from@example.com", "a@example.com;b@example.com;", "Report", "done");
            // Waits at most five seconds for the server thread, so a stalled exchange fails the
            // asserts rather than hanging.
            server.Join(5000);
            listener.Stop();
            string text = received.ToString();
            Assert.Contains("MAIL FROM:<from@example.com>", text);
            Assert.Contains("RCPT TO:<a@example.com>", text);
            Assert.Contains("RCPT TO:<b@example.com>", text);
            Assert.Contains("Subject: Report", text);
            Assert.Contains("done", text);
        }

        [Fact]
        public void OldFilesAreDeleted()
        {
            string old = Path.Combine(dir, "old.log");
            string fresh = Path.Combine(dir, "fresh.log");
            File.WriteAllText(old, "x");
            File.WriteAllText(fresh, "y");
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-10));
            // A file written 10 days ago falls outside the 7-day limit and the fresh one stays, so
            // the count is 1; a missing folder gives 0.
            Assert.Equal(1, FileUtil.deleteOldFiles(dir, 7));
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(fresh));
            Assert.Equal(0, FileUtil.deleteOldFiles(Path.Combine(dir, "nosuch"), 7));
        }

        [Fact]
        public void HelpersCheckAndCutValues()
        {
            Assert.True(db.isDate("2024/02/29"));
            // 29 February is rejected in a non-leap year.
            Assert.False(db.isDate("2023/02/29"));
            Assert.True(db.isNumeric("-12.5"));
            Assert.False(db.isNumeric("12a"));
            // Each kana counts as two bytes, so three kana give 6.
            Assert.Equal(6, BaseLogic.lenByte("あいう"));
            // Three bytes take "あ" (2) and "a" (1); MidB starting at byte 3 begins at "a", and
            // RightB with 2 bytes takes "い".
            Assert.Equal("あa", BaseLogic.LeftB("あaい", 3));
            Assert.Equal("aい", BaseLogic.MidB("あaい", 3));
            Assert.Equal("い", BaseLogic.RightB("あaい", 2));
            Assert.Equal("2024/01/31", db.dateFormat("20240131"));
            Assert.Equal("20240201", db.getAddDate("20240131", 1));
            // Adding one month to the 31st of January clamps to the last day of February.
            Assert.Equal("20240229", db.getAddMonth("20240131", 1));
            // An empty value becomes the SQL word null, and other values come back as given, quote
            // included.
            Assert.Equal("null", db.sqlNullValue(""));
            Assert.Equal("O'K", db.sqlNullValue("O'K"));
            Assert.Equal("", db.getNullString(DBNull.Value));
            Assert.NotEqual("", db.getVersion());
            Assert.NotEqual("", db.getDsnName());
        }

        [Fact]
        public void DatePartsAndRequiredChecksShowTheirMessages()
        {
            TextBox y = new TextBox(), m = new TextBox(), d = new TextBox(), amount = new TextBox();
            y.Text = "2023"; m.Text = "2"; d.Text = "29";
            Assert.False(db.checkDateParts(y, m, d));
            Assert.Contains("日付が正しくありません。", string.Join("|", Ui.Shown));
            d.Text = "28";
            Assert.True(db.checkDateParts(y, m, d));
            // A valid date pads the month to two digits in its text box.
            Assert.Equal("02", m.Text);
            d.Text = "";
            // A blank part shows the message asking for all three parts.
            Assert.False(db.checkDateParts(y, m, d));
            Assert.Contains("年月日をすべて入力してください。", string.Join("|", Ui.Shown));
            Assert.False(db.checkHissu(amount, "金額"));
            Assert.Contains("金額を入力してください。", string.Join("|", Ui.Shown));
            amount.Text = "1x";
            // "1x" fails the number check, while "1000" passes the amount check.
            Assert.False(db.checkNumber(amount, "金額"));
            amount.Text = "1000";
            Assert.True(db.checkKingaku(amount, "金額"));
        }
    }
}
