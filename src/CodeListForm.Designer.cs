namespace torrelio
{
    partial class CodeListForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.lstCode = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lstCode
            // 
            this.lstCode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstCode.FormattingEnabled = true;
            this.lstCode.Location = new System.Drawing.Point(0, 0);
            this.lstCode.Name = "lstCode";
            this.lstCode.Size = new System.Drawing.Size(186, 225);
            this.lstCode.TabIndex = 0;
            this.lstCode.Click += new System.EventHandler(this.lstCode_Click);
            this.lstCode.DoubleClick += new System.EventHandler(this.lstCode_DoubleClick);
            this.lstCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstCode_KeyDown);
            // 
            // CodeListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(185, 225);
            this.Controls.Add(this.lstCode);
            this.KeyPreview = true;
            this.Name = "CodeListForm";
            this.Text = "コード選択";
            this.Load += new System.EventHandler(this.CodeListForm_Load);
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.ListBox lstCode;
    }
}
