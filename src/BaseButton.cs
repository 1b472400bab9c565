/*
 * Button that carries a no-check flag and a group id, and after each click hands focus back to
 * whichever control its BaseForm last recorded. The no-check flag and group id are only stored
 * here.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace torrelio
{
    public class BaseButton : System.Windows.Forms.Button, IBaseControl
    {
        #region メンバ
        /// <summary>
        /// Stored only through NoCheckFlg.
        /// </summary>
        private bool _noCheckFlg = false;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region プロパティ

        /// <summary>
        /// 未チェックフラグを取得または設定します。
        /// </summary>
        public bool NoCheckFlg
        {
            get { return _noCheckFlg; }
            set { _noCheckFlg = value; }
        }

        /// <summary>
        /// Stored only through GroupId.
        /// </summary>
        private string _groupId = string.Empty;

        /// <summary>
        /// グループＩＤを取得または設定します。
        /// </summary>
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        #endregion

        /// <summary>
        /// Dispose メソッドがコンポーネントで使用されるリソースを解放できるようにします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を
        ///     指定します。</param>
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
            // BaseButton
            // 
            this.ResumeLayout(false);

        }

        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseButton()
        {
            // Runs the designer-generated setup, which here only suspends and resumes layout.
            InitializeComponent();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // FindForm returns null when the button is not on a form, and the cast passes null
            // through. A form of any other type than BaseForm makes the cast throw.
            BaseForm baseForm = (BaseForm)this.FindForm();
            if (baseForm != null)
            {
                // Runs after the base click, so the Click handlers have already run. Focus then
                // returns to the control the form recorded as last focused, for example a
                // BaseTextBox, which records itself on entry.
                baseForm.focusObject(baseForm.getLastObject());
            }
        }

    }
}
