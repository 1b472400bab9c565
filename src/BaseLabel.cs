/*
 * A label that shows a stored value in display form and gives it back in stored form, through
 * ControlUtil using TextKind, MaxLength and Prefix. Setting Value formats non-empty input with
 * getDispValue and writes an empty string to Text as it is. Reading Value converts Text back with
 * getOriginalValue. GroupId and IsDynamic are only stored.
 */
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// ラベルクラス.
    /// </summary>
    public class BaseLabel : System.Windows.Forms.Label,IBaseControl
    {
        private System.ComponentModel.IContainer components = null;

        private bool _isDynamic = false;

        /// <summary>
        /// Passed to getDispValue each time Value is set; the default is int.MaxValue.
        /// </summary>
        private int _maxLength = int.MaxValue;
        private ControlUtil.TextKinds _textKind = ControlUtil.TextKinds.FREE;
        private string _groupId = string.Empty;
        private string _prefix = string.Empty;

        //***********************************
        // プロパティ

        public string Prefix
        {
            get
            {
                return _prefix;
            }
            set
            {
                _prefix = value;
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
        public bool IsDynamic
        {
            get
            {
                return _isDynamic;
            }
            set
            {
                _isDynamic = value;
            }
        }
        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                _maxLength = value;
            }
        }

        public ControlUtil.TextKinds TextKind
        {
            get
            {
                return _textKind;
            }
            set
            {
                _textKind = value;
            }
        }

        public string Value
        {
            get
            {
                return ControlUtil.getOriginalValue(this.Text, TextKind, Prefix);
            }
            set
            {
                // Empty input is written as it is, without formatting. A null value takes the
                // formatting branch, because string.Empty.Equals(null) is false.
                if (!string.Empty.Equals(value))
                {
                    this.Text = ControlUtil.getDispValue(value, TextKind, MaxLength, Prefix);
                }
                else
                {
                    this.Text = value;
                }
            }
        }

        //***********************************
        // コンストラクタ
        public BaseLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent assigns components here, so this container is disposed as well.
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
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
