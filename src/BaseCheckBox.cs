/*
 * A WinForms check box that joins the form's shared focus and check handling. On Enter and Leave
 * it passes itself to ControlUtil's focus operations. Each change of the checked state is sent to
 * the owning BaseForm's checkEvent. GroupId, KeepBackColor and BackColorKeepFlg are stored values
 * that nothing in this class reads. The constructor runs InitializeComponent, which wires all
 * three handlers. Each handler logs and swallows any exception, so a failure stays inside the UI
 * event.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// チェックボックスクラス.
    /// </summary>
    public class BaseCheckBox : System.Windows.Forms.CheckBox,IBaseControl,IFocusControl
    {
        private string _groupId = string.Empty;

        /// <summary>
        /// Held as an int, not a Color; this class only stores and returns it.
        /// </summary>
        private int _keepBackColor = 0;

        private bool _backColorKeepFlg = false;

        private System.ComponentModel.IContainer components = null;

        // ****************************** プロパティ *****************************
        public bool BackColorKeepFlg
        {
            get
            {
                return _backColorKeepFlg;
            }
            set
            {
                _backColorKeepFlg = value;
            }
        }

        public int KeepBackColor
        {
            get
            {
                return _keepBackColor;
            }
            set
            {
                _keepBackColor = value;
            }
        }
        public string GroupId
        {
            get
            {
                return _groupId;
            }
            set
            {
                _groupId = value;
            }
        }

        // ****************************** メソッド *****************************

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseCheckBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// フォーカス獲得時処理.
        /// </summary>
        private void BaseCheckBox_Enter(object sender, EventArgs e)
        {
            try
            {
                ControlUtil.getFocusOperation(this);
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// フォーカス喪失時処理.
        /// </summary>
        private void BaseCheckBox_Leave(object sender, EventArgs e)
        {
            try
            {
                ControlUtil.lostFocusOperation(this);
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        private void BaseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The cast assumes the owning form is a BaseForm. If the box is not on a form, or
                // the form is of another type, the cast or the call throws and the error is only
                // logged. In that case the check event is lost.
                BaseForm nowFrm = (BaseForm)this.FindForm();
                nowFrm.checkEvent(this);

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
            // Nothing in this class assigns components, so it stays null and only the base
            // disposal runs.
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
            // BaseCheckBox
            // 
            this.Leave += new System.EventHandler(this.BaseCheckBox_Leave);
            this.Enter += new System.EventHandler(this.BaseCheckBox_Enter);
            this.CheckedChanged += new System.EventHandler(this.BaseCheckBox_CheckedChanged);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
