/*
 * A grid text cell edited through a BaseGridMaskedTextBoxEditingControl. When editing starts, it
 * takes the grid's current editing control, copies the mask from its owning column if that column
 * is a BaseGridMaskedTextBoxColumn, and then loads the formatted value as text.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    public class BaseGridMaskedTextBoxCell : DataGridViewTextBoxCell
    {
        public BaseGridMaskedTextBoxCell() { }  

        public override void InitializeEditingControl(Int32 rowIndex, Object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // The cast yields null when the grid's editor is of another type, and then nothing
            // further is set.
            BaseGridMaskedTextBoxEditingControl ctl = this.DataGridView.EditingControl as BaseGridMaskedTextBoxEditingControl;
            if (ctl != null)
            {
                BaseGridMaskedTextBoxColumn owningCol = this.OwningColumn as BaseGridMaskedTextBoxColumn;
                if (owningCol != null)
                {
                    // The mask is taken from the column each time editing starts, before the text,
                    // so the shared editor never reads the value under another column's mask.
                    ctl.Mask = owningCol.Mask;
                }

                String formattedValue = initialFormattedValue as String;
                // A formatted value that is null or not a string shows as empty text instead of
                // throwing.
                ctl.Text = formattedValue != null ? formattedValue : "";
            }
        }

        public override Type EditType
        {
            get
            {
                return typeof(BaseGridMaskedTextBoxEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // Declaring Object as the value type keeps the cell from tying its values to one
                // type.
                return typeof(Object);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                return base.DefaultNewRowValue;
            }

        }
    }
}
