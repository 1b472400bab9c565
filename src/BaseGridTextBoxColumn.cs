/*
 * A grid column built on BaseGridTextBoxCell templates that holds a maximum input length, a
 * byte-mode flag and a back colour for locked cells. Setting ReadOnly recolours the column's
 * default cell style: locked columns use LockBackColor and editable ones white. Clone carries the
 * extra settings over to copies, and the CellTemplate setter refuses any other cell type.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace torrelio
{
    public class BaseGridTextBoxColumn : DataGridViewColumn
    {
        public BaseGridTextBoxColumn() : base(new BaseGridTextBoxCell()) { }
        private Color _lockBackColor = Color.FromArgb(128, 255, 255);
        public Color LockBackColor { get { return _lockBackColor; } set { _lockBackColor = value; } }
        //MaxInputLength
        private Int32 _maxInputLength = 0;
        public Int32 MaxInputLength { get { return _maxInputLength; } set { _maxInputLength = value; } }
        //ByteMode
        private bool _byteMode = false;
        public bool ByteMode { get { return _byteMode; } set { _byteMode = value; } }

        /// <summary>
        /// MaxInputLength, ByteMode and LockBackColor are copied onto the clone.
        /// </summary>
        public override object Clone()
        {
            // base.Clone creates an instance of the runtime type, so the cast holds for subclasses
            // too. The three custom properties are set on the copy here.
            BaseGridTextBoxColumn cl = (BaseGridTextBoxColumn)base.Clone();

            cl.MaxInputLength = MaxInputLength;
            cl.ByteMode = ByteMode;
            cl.LockBackColor = LockBackColor;

            return cl;
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null is refused as well, because null is not a BaseGridTextBoxCell.
                if (!(value is BaseGridTextBoxCell))
                {
                    throw new InvalidCastException("BaseGridTextBoxCell を指定して下さい。");
                }
                base.CellTemplate = value;
            }
        }

        private Color getLockBackColor() { return this.LockBackColor; }
        private void setBackColor()
        {
            // The colour is applied only when ReadOnly is set, so changing LockBackColor later
            // leaves an already locked column's colour unchanged until ReadOnly is set again.
            this.DefaultCellStyle.BackColor = this.ReadOnly ? this.getLockBackColor() : Color.White;
        }
        public override Boolean ReadOnly { get { return base.ReadOnly; } set { base.ReadOnly = value; setBackColor(); } }
    }
}
