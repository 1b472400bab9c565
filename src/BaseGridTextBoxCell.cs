/*
 * A DataGridView text cell that colors its background by read-only state and copies its owning
 * column's MaxInputLength and ByteMode into the editing control when editing starts. Assigning
 * ReadOnly re-applies the background. The lock color comes from the hosting grid, or from a fixed
 * fallback while the cell is not yet attached to a grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
   public class BaseGridTextBoxCell : DataGridViewTextBoxCell {
            private Color getLockBackColor() {
                    // A cell not yet added to a grid has no DataGridView, so a fixed color is
                    // used; once attached, the grid is cast to BaseGrid, so the cell must live in
                    // one.
                    if( this.DataGridView == null ) {
                            return Color.FromArgb(128,255,255);
                    } else {
                            return ((BaseGrid)this.DataGridView).LockBackColor;
                    }
            }

            private void setBackColor() {
                    Style.BackColor = ReadOnly 
                            ? getLockBackColor()
                            : Color.White;
            }

            // プロパティ変更イベント化
            public override bool ReadOnly
            {
                    get
                    {
                            return base.ReadOnly;
                    }
                    set
                    {
                            base.ReadOnly = value;
                            // Running after base.ReadOnly is assigned lets setBackColor read the
                            // new value, so the color follows every change.
                            setBackColor();
                    }
            }

        // 初期化処理
        public override void InitializeEditingControl(
                int rowIndex,
                object initialFormattedValue,
                DataGridViewCellStyle dataGridViewCellStyle) {

                // 基底クラスの初期化処理
                base.InitializeEditingControl(
                        rowIndex,
                        initialFormattedValue,
                        dataGridViewCellStyle);

                // 拡張したコントロールを初期化
                // EditingControl can be another type (Mono keeps its own text editor), so the cast
                // is checked before use.
                BaseGridTextBoxEditingControl ctl = DataGridView.EditingControl as BaseGridTextBoxEditingControl;
                if (ctl != null){
			// The owning column is cast to BaseGridTextBoxColumn, so this cell must sit in such a
			// column whenever the editing control is this type.
			BaseGridTextBoxColumn owningCol = (BaseGridTextBoxColumn)this.OwningColumn;
			ctl.MaxLength = owningCol.MaxInputLength;
			ctl.ByteMode = owningCol.ByteMode;
		}
        }

        // コントロールの型取得
        public override Type EditType
        {
            get
            {
                // The grid builds an editing control of this type, which the as-cast in
                // InitializeEditingControl expects.
                return typeof(BaseGridTextBoxEditingControl);
            }
        }
   }
}
