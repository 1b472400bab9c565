/*
 * A button that starts the owning BaseForm's item search for its linked text box. A click acts
 * only when LinkObject is set, enabled, visible and not read-only. It then focuses the box and
 * passes it to createItemSearchEvent. Any exception, including a failed cast when the owner is not
 * a BaseForm, is swallowed without logging.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 検索ボタンクラス.
    /// </summary>
    public class SearchButton : System.Windows.Forms.Button
    {
        private BaseTextBox _linkObject = null;

        private System.ComponentModel.IContainer components = null;

        // ******************* プロパティ
        public BaseTextBox LinkObject
        {
            get
            {
                return _linkObject;
            }
            set
            {
                _linkObject = value;
            }
        }

        public SearchButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ボタンクリック.
        /// </summary>

        private void SearchButton_Click(object sender, EventArgs e)
        {
            BaseForm nowFrm;
            try
            {
                if (LinkObject != null)
                {
                    if (LinkObject.Enabled && LinkObject.Visible
                        && !LinkObject.ReadOnly)
                    {
                        // The box is focused before the form is asked to search for it.
                        LinkObject.Focus();
                        nowFrm = (BaseForm)this.FindForm();
                        nowFrm.createItemSearchEvent(LinkObject);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows フォーム デザイナにより生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SearchButton
            // 
            this.Click += new System.EventHandler(this.SearchButton_Click);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
