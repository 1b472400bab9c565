using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void MessageBoxIsAnswered()
        {
            Ui.Reset();
            Ui.Answer(DialogResult.Cancel);
            DialogResult r = MessageUtil.showMessage("HMSVCOMN_15");
            Assert.Equal(DialogResult.Cancel, r);
            Assert.Contains("変更が保存されていません", string.Join("|", Ui.Shown));
        }
    }
}
