/*
 * Tests configuration reading, system settings, messages, logging and error text formatting. Each
 * test starts with Ui.Reset, which clears the recorded dialog texts and the queued handlers. Files
 * are read relative to the test output directory that Ui sets as the current directory. The config
 * test also shows that form configs are cached until Alt+Shift+D on a shown form resets them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            Ui.Reset();
        }

        [Fact]
        public void ConfFilesAreReadOnceUntilCleared()
        {
            Assert.Equal("conf/", ConfigUtil.getAppConfig("configPath"));
            Assert.Equal("", ConfigUtil.getAppConfig("nosuch"));
            // The file is written before its first read. The second write below does not show
            // until the cache is reset, so "one" is read again.
            File.WriteAllText("conf/Cached.conf", "[Form]\nkey = one\nconnect = Server=db;Port=1\n");
            Assert.Equal("one", ConfigUtil.getFormConfig("Cached", "Form")["key"]);
            Assert.Equal("Server=db;Port=1", ConfigUtil.getFormConfig("Cached", "Form")["connect"]);
            File.WriteAllText("conf/Cached.conf", "[Form]\nkey = two\n");
            Assert.Equal("one", ConfigUtil.getFormConfig("Cached", "Form")["key"]);
            // A section missing from the file gives null, not an empty table.
            Assert.Null(ConfigUtil.getFormConfig("Cached", "Other"));
            BaseForm form = new BaseForm();
            Ui.Show(form);
            // Alt+Shift+D on a form clears the config cache and shows the message checked next, so
            // the rewritten file then yields "two".
            Ui.Key(form, Keys.D | Keys.Shift | Keys.Alt);
            Assert.Contains("CONFIGをリセットしました。", string.Join("|", Ui.Shown));
            Assert.Equal("two", ConfigUtil.getFormConfig("Cached", "Form")["key"]);
            Assert.Equal("s,$user_id", ConfigUtil.getDbConfig("t_order")["ins_user"]);
            form.Dispose();
        }

        [Fact]
        public void SystemSettingsComeFromGlobalConf()
        {
            Assert.Equal("torrelio", GlobalInf.CONST_SYSTEM_NAME);
            Assert.True(GlobalInf.searchdownkey);
            Assert.Equal(Color.FromArgb(255, 200, 200), GlobalInf.getSystemColor("WARN"));
            Assert.Equal("000-0000-0000", GlobalInf.getCustomMask("tel"));
            Assert.Null(GlobalInf.getCustomMask("nosuch"));
            // An unknown color key throws, and a message naming the key is shown as well.
            Assert.ThrowsAny<Exception>(() => GlobalInf.getSystemColor("nosuch"));
            Assert.Contains("未定義[nosuch]", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void MessagesTakeTypeParametersAndAnswers()
        {
            // The queued Cancel answers only the first message box. The second gets Ui's default
            // OK.
            Ui.Answer(DialogResult.Cancel);
            Assert.Equal(DialogResult.Cancel, MessageUtil.showMessage("HMSVCOMN_15"));
            Assert.Equal(DialogResult.OK, MessageUtil.showMessage("HMSVCOMN_03", new string[] { "品名" }));
            // Shown[1] is the second box's title and text joined by ":", with the parameter put
            // into the message.
            Assert.Equal("torrelio [HMSVCOMN_03]:品名を入力してください。", Ui.Shown[1]);
            // An unknown message id still shows its parameters and, as the next assert shows, a
            // title with the id in brackets.
            MessageUtil.showMessage("NOSUCH_01", new string[] { "shown param" });
            Assert.Contains("shown param", Ui.Shown[2]);
            MessageUtil.showMessage("NOSUCH_02");
            Assert.StartsWith("torrelio [NOSUCH_02]", Ui.Shown[3]);
        }

        [Fact]
        public void LogsGoToFilesAndTheDatabase()
        {
            AppLogic logic = new AppLogic();
            logic.executeCommit("delete from t_log");
            logic.logOutput("batch done");
            Assert.Contains("batch done", File.ReadAllText("torrelio.log", Encoding.GetEncoding("shift_jis")));
            Assert.Equal("batch done", ((Hashtable)logic.selectDb("select detail from t_log")[0])["detail"]);
            // The select run just before is also logged to log/database.log.
            Assert.Contains("select detail from t_log", File.ReadAllText("log/database.log", Encoding.GetEncoding("shift_jis")));
            Logger.errorLog(new InvalidOperationException("broken"));
            Assert.Contains("broken", string.Join("|", Ui.Shown));
        }

        [Fact]
        public void ErrorTextHoldsInnerExceptions()
        {
            Exception ex = new Exception("outer", new Exception("inner"));
            string text = ExceptionUtil.parseError(ex);
            // The outer message comes before the inner one in the parsed text.
            Assert.True(text.IndexOf("outer") < text.IndexOf("inner"));
            Assert.Equal("", ExceptionUtil.parseError(null));
            BaseForm form = new BaseForm();
            form.parseError(ex);
            // parseError on a form shows the full text, inner exception included, in a message
            // box.
            Assert.Contains("inner", Ui.Shown[0]);
            form.Dispose();
        }
    }
}
