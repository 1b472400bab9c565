/*
 * A base form for search screens that holds the selection result and mode flags shared with
 * callers through ISearchForm. SelectedValue and IsSelected carry what the user picked. SelectMode
 * and SaveMode steer how the screen is used, and opeMode takes a SearchInf.MODE. isResetSaveForm
 * is a virtual hook that answers false here.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 検索入力フォームプロパティクラス.
    /// </summary>
	public class BaseSearchForm : BaseForm, ISearchForm
    {
        /// <summary>
        /// 入力屋チェック制御Map.
        /// </summary>
        public Hashtable initValues = null;
        
        /// <summary>
        /// Starts false, so callers see no pick until a subclass or caller sets it.
        /// </summary>
        private bool _isSelected = false;

        private string _selectedValue = string.Empty;

        /// <summary>
        /// Starts true.
        /// </summary>
        private bool _selectMode = true;

        public SearchInf.MODE opeMode;
        private bool _saveMode = false;

        /// <summary>
        /// Protected so subclasses can use it; nothing in this class sets it.
        /// </summary>
        protected bool loadedFlg = false;

        private System.ComponentModel.IContainer components = null;

        public string SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                _selectedValue = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }

        public bool SelectMode
        {
            get
            {
                return _selectMode;
            }
            set
            {
                _selectMode = value;
            }
        }

        public bool SaveMode
        {
            get
            {
                return _saveMode;
            }
            set
            {
                _saveMode = value;
            }
        }

        /// <summary>
        /// isResetSaveForm.
        /// </summary>
        public virtual bool isResetSaveForm(BaseSearchForm newForm)
        {
            // The base answer is false, and the argument is not read here.
            return false;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseSearchForm()
        {
        }

        /// <summary>
        /// リソースのクリーンアップを行います。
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
            // BaseSearchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "BaseEntryForm";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
