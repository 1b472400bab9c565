/*
 * A DataGridView column whose cells must be BaseGridMaskedTextBoxCell. It carries a mask, a
 * separator-inclusion flag and a back colour for read-only cells. Mask and SepInclude are only
 * stored and copied here. Clone copies all three settings onto duplicated columns, and
 * CellTemplate rejects any other cell type. Setting ReadOnly recolours the default cell style:
 * LockBackColor when locked, white otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// グリッドマスク付テキスト列。
    /// </summary>
    public class BaseGridMaskedTextBoxColumn : DataGridViewColumn
    {
        private string maskValue = "";
        private bool sepIncludeValue = false;

        /// <summary>
        /// The back colour for a read-only column. Changing it later does not recolour cells until
        /// ReadOnly is set again.
        /// </summary>
        private Color _lockBackColor = Color.FromArgb(128, 255, 255);

        /// <summary>
        /// コンストラクタは、BaseGridMaskedTextBoxCellをCell　Templateとして設定する必要があります。
        /// </summary>
        public BaseGridMaskedTextBoxColumn()
            : base(new BaseGridMaskedTextBoxCell())
        {
        }

        /// <summary>
        /// マスク.
        /// </summary>
        public string Mask
        {
            get
            {
                return maskValue;
            }
            set
            {
                maskValue = value;
            }
        }

        /// <summary>
        /// セパレータ含むか.
        /// </summary>
        public bool SepInclude
        {
            get
            {
                return sepIncludeValue;
            }
            set
            {
                sepIncludeValue = value;
            }
        }
        public Color LockBackColor
        {
            get
            {
                return _lockBackColor;
            }
            set
            {
                _lockBackColor = value;
            }
        }
        /// <summary>
        /// クローン.
        /// セル設定のコピー機能用
        /// </summary>
        public override Object Clone()
        {
            // Mask, SepInclude and LockBackColor are copied onto the clone.
            BaseGridMaskedTextBoxColumn c = (BaseGridMaskedTextBoxColumn)base.Clone();
            c.Mask = Mask;
            c.SepInclude = SepInclude;
            c.LockBackColor = LockBackColor;
            return c;
        }

        /// <summary>
        /// セルテンプレート.
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a BaseGridMaskedTextBoxCell.
                if (!(value is BaseGridMaskedTextBoxCell))
                {
                    throw new InvalidCastException("BaseGridMaskedTextBoxCellオブジェクトを指定してください。");
                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// ロックカラー
        /// </summary>
        /// <returns></returns>
        private Color getLockBackColor()
        {
            return LockBackColor;
        }

        /// <summary>
        /// 背景色初期化.
        /// </summary>
        private void setBackColor()
        {
            // Reads ReadOnly and LockBackColor when it runs. Only the ReadOnly setter calls it, so
            // the default back colour is untouched until ReadOnly is first assigned.
            this.DefaultCellStyle.BackColor = this.ReadOnly ? getLockBackColor() : Color.White;
        }
        /// <summary>
        /// リードオンリー.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                // The base value is set first so that setBackColor sees the new ReadOnly state.
                base.ReadOnly = value;
                setBackColor();
            }
        }

    }
}
