/*
 * Adds byte-length paste control to the grid's text editing control. When ByteMode is on, WndProc
 * catches the paste message and sends it to OnPaste instead of the default handler. OnPaste
 * measures the current text, the selection and the clipboard text with BaseLogic.lenByte, and
 * inserts only as much as fits within MaxLength counted in bytes. With ByteMode off, paste and
 * every other message go to the base control unchanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
    public class BaseGridTextBoxEditingControl : DataGridViewTextBoxEditingControl
    {
        #region コンストラクタ
        public BaseGridTextBoxEditingControl()
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// バイトかどうか
        /// </summary>
        [Category("Data")]
        public bool ByteMode
        {
            get
            {
                return _byteMode;
            }

            set
            {
                this._byteMode = value;
            }
        }
        #endregion
        #region コンポーネント デザイナで生成されたコード
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseGridTextBoxEditingControl
            // 
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ResumeLayout(false);
        }
        #endregion
        #region メッセージループ
        protected override void WndProc(ref System.Windows.Forms.Message m){
            // Only case 770 is intercepted; every other message, and 770 itself when ByteMode is
            // off, falls through to base.WndProc.
            switch(m.Msg){
                //貼り付け
                case 770:
                    // Paste is taken over only in ByteMode. Returning skips base.WndProc, so the
                    // default paste never runs.
                    if(ByteMode){
                        OnPaste(new EventArgs());
                        return;
                    }
                break;
            }
            base.WndProc(ref m);
        }
        //貼り付けイベント
        protected virtual void OnPaste(EventArgs e){
            try{
                // The check is repeated here so that a direct call to OnPaste, for example from a
                // subclass, also does nothing outside ByteMode.
                if(!ByteMode){
                    return;
                }
                // A clipboard without text gives null here and the paste is dropped; any exception
                // in this block, including one from the clipboard, is swallowed by the empty
                // catch, so the text stays unchanged.
                object pText = Clipboard.GetDataObject().GetData(DataFormats.Text);
                if(pText == null){
                    return;
                }
                string text = pText.ToString();
                //全体
                int allLen = BaseLogic.lenByte(this.Text);
                //貼付
                int pLen = BaseLogic.lenByte(text);
                // The selected bytes count as free space because the pasted text replaces the
                // selection. For example, MaxLength 10, text 8 bytes and selection 2 bytes give
                // pasteLen 4, so a 2-byte paste goes in whole and a 6-byte paste is trimmed.
                int delLen = BaseLogic.lenByte(this.SelectedText);
                //貼付可能な長さ
                int pasteLen = this.MaxLength - (allLen - delLen);
            
                //貼付可能長さがない
                if(pasteLen <= 0){
                    //何もしない
                    return;
                }
                //貼付可能領域が貼付ブロックより大きい
                if(pasteLen >= pLen){
                    this.SelectedText = text;
                }else{
                    //貼付可能なバイト数に収まるまで切り詰める
                    // An empty result pastes nothing.
                    this.SelectedText = BaseLogic.cutByte(text.Substring(0, Math.Min(pasteLen, text.Length)), pasteLen);
                }
            }catch(Exception){
            }
        }
        #endregion
        #region メンバ変数
        //バイトモードかどうか
        private bool _byteMode = false;
        #endregion
    }
}
