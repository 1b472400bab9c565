/*
 * Button that opens the calendar dialog for a linked date box or text box. On click it prefers
 * LinkObject over LinkControl. It acts only when the target is a BaseDateTime or BaseTextBox that
 * is enabled, visible and not read-only, and it focuses the target before asking it to show the
 * calendar.
 */
using System;
using System.Windows.Forms;

using torrelio;

namespace torrelio
{
    public class CalendarButton : Button
    {

        #region プロパティ

        // Control関連付け
        private BaseDateTime _linkObject = null;
        private System.Windows.Forms.Control _linkControl = null;

        private System.ComponentModel.IContainer components = null;

        public BaseDateTime LinkObject
        {
            get { return _linkObject; }
            set { _linkObject = value; }
        }

        public Control LinkControl
        {
            get { return _linkControl; }
            set { _linkControl = value; }
        }

        #endregion

        public CalendarButton()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CalendarButton
            // 
            this.Click += new System.EventHandler(this.CalendarButton_Click);
            this.ResumeLayout(false);
        }

        //クリックイベント
        private void CalendarButton_Click(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Control targetObj = null;

                if (LinkObject != null)
                {
                    targetObj = LinkObject;
                }
                else if (LinkControl != null)
                {
                    targetObj = LinkControl;
                }

                // With no target, or a target of any other type, the click does nothing.
                if (targetObj != null)
                {
                    // BaseDateTimeの場合
                    if (targetObj is BaseDateTime)
                    {
                        BaseDateTime baseDateTime = (BaseDateTime)targetObj;

                        if (baseDateTime.Enabled && baseDateTime.Visible && !baseDateTime.ReadOnly)
                        {
                            // Focus comes first so the target's Enter handling runs. The TAB the
                            // date box sends after a pick then moves focus on from the target
                            // rather than from this button.
                            baseDateTime.Focus();
                            baseDateTime.showCalendar();
                        }

                    }
                    else if (targetObj is BaseTextBox)
                    {
                        BaseTextBox baseTextBox = (BaseTextBox)targetObj;

                        if (baseTextBox.Enabled && baseTextBox.Visible && !baseTextBox.ReadOnly)
                        {
                            baseTextBox.Focus();
                            baseTextBox.showCalendar();
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Errors from focusing or from the dialog are logged and not raised.
                Logger.errorLog(ex);
            }
        }

    }
}
