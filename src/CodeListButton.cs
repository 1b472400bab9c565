/*
 * A button that opens a code lookup. With a code division set, a click shows a modal CodeListForm,
 * limited by ParentCode's text when that is set. The chosen name, not the code, is written into
 * LinkObject. Without a code division, the click focuses LinkObject and calls its own searchCode,
 * but only if that box is enabled, visible and editable. Exceptions are logged and swallowed.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// コードリストボタンクラス.
    /// </summary>
    public class CodeListButton : System.Windows.Forms.Button
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// コード区分.
        /// </summary>
        private string _codeKbn = string.Empty;

        /// <summary>
        /// 参照用項目.
        /// </summary>
        private BaseTextBox _linkObject=null;

        /// <summary>
        /// 親コード参照用項目.
        /// </summary>
        private Control _parentCode = null;

        //********************* プロパティ
        public string CodeKbn
        {
            get
            {
                return _codeKbn;
            }
            set
            {
                _codeKbn = value;
            }
        }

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

        public Control ParentCode
        {
            get
            {
                return _parentCode;
            }
            set
            {
                _parentCode = value;
            }
        }

        public CodeListButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ボタンクリック.
        /// </summary>
        private void CodeListButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_codeKbn))
                {
                    //コードリストの参照
                    CodeListForm frm = new CodeListForm();
                    frm.target = this;
                    frm.hanKbn = _codeKbn;
                    if (ParentCode != null)
                    {
                        frm.parentMode = true;
                        // The parent's Text is passed directly; BaseComboBox.searchCode passes
                        // ControlUtil.getString of its parent instead.
                        frm.pHanCd = ParentCode.Text;
                    }
                    frm.ShowDialog();

                    // An empty hanCd means nothing was chosen. A choice writes hanNm, so the
                    // linked box receives the name.
                    if (!string.Empty.Equals(frm.hanCd))
                    {
                        if (LinkObject != null)
                        {
                            LinkObject.Text = frm.hanNm;
                        }
                    }
                    // Disposed after its results are read, because ShowDialog leaves the form
                    // undisposed.
                    frm.Dispose();
                }
                else
                {
                    if (LinkObject != null)
                    {
                        if (LinkObject.Enabled && LinkObject.Visible 
                            && !LinkObject.ReadOnly)
                        {
                            // Focus moves to the box before its searchCode runs.
                            LinkObject.Focus();
                            LinkObject.searchCode();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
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

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CodeListButton
            // 
            this.Click += new System.EventHandler(this.CodeListButton_Click);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
