/*
 * Base form for entry screens. On top of BaseForm it holds an entry mode (none at first), a
 * reference mode that starts as update, and a table that keeps screen input values.
 */
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using torrelio;

namespace torrelio
{
    public class BaseEntryForm : BaseForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "BaseEntryForm";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }

        #endregion

        public EntryInf.MODE entryMode = EntryInf.MODE.NONE;
        public EntryInf.REFMODE refMode = EntryInf.REFMODE.UPD;

        // 画面入力値保持用
        public Hashtable initValues = null;

        private System.ComponentModel.IContainer components = null;
    }
}
