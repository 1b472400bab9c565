/*
 * Masked text box used as a DataGridView cell editor, copying the cell's font, colors and
 * alignment and reporting every text change back to the grid. The grid supplies its own reference
 * and the row index through the interface properties, and these must be set before text changes,
 * because OnTextChanged uses that reference.
 */
using System;
using System.Windows.Forms;

namespace torrelio {

	/// <summary>
	/// グリッドのセル編集に使うMaskedTextBoxです。
	/// </summary>
	public class BaseGridMaskedTextBoxEditingControl: MaskedTextBox, IDataGridViewEditingControl {
		public BaseGridMaskedTextBoxEditingControl() {
			this.TabStop = false;
		}
		#region IDataGridViewEditingControl メンバ

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
			return this.Text;
		}

		public object EditingControlFormattedValue {
			get {
				return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
			}
			set {
				// 表示データを渡そう
				this.Text = (string)value;
			}
		}
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
			this.Font = dataGridViewCellStyle.Font;
			this.ForeColor = dataGridViewCellStyle.ForeColor;
			this.BackColor = dataGridViewCellStyle.BackColor;
			// Each center alignment maps to Center, each right alignment to Right, and all others,
			// including NotSet, to Left.
			switch (dataGridViewCellStyle.Alignment) {
				case DataGridViewContentAlignment.MiddleCenter:
				case DataGridViewContentAlignment.TopCenter:
				case DataGridViewContentAlignment.BottomCenter:
					this.TextAlign = HorizontalAlignment.Center;
					break;
				case DataGridViewContentAlignment.TopRight:
				case DataGridViewContentAlignment.MiddleRight:
				case DataGridViewContentAlignment.BottomRight:
					this.TextAlign = HorizontalAlignment.Right;
					break;
				default:
					this.TextAlign = HorizontalAlignment.Left;
					break;
			}
		}
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) {
			// Home・End・左右キーはコントロール側で処理する
			switch (keyData & Keys.KeyCode) {
				case Keys.Home:
				case Keys.End:
				case Keys.Left:
				case Keys.Right:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}
		public Cursor EditingPanelCursor {
			get { return base.Cursor; }
		}
		public void PrepareEditingControlForEdit(bool selectAll) {
			if (selectAll) {
				this.SelectAll();
			} else {
				// Without select-all, the caret is placed after the last character.
				this.SelectionStart = this.TextLength;
			}
		}
		public bool RepositionEditingControlOnValueChange {
			get { return false; }
		}
		public DataGridView EditingControlDataGridView {
			get { return this.dataGridView; }
			set { this.dataGridView = value; }
		}
		public int EditingControlRowIndex {
			get { return this.rowIndex; }
			set { this.rowIndex = value; }
		}
		public bool EditingControlValueChanged {
			get { return this.valueChanged; }
			set { this.valueChanged = value; }
		}
		#endregion

		#region IDataGridViewEditingControl のプライベート メンバ
		private DataGridView dataGridView;
		private int rowIndex;
		private bool valueChanged;
		#endregion
		#region オーバーライド
		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			// Marks the edit and flags the cell dirty so the grid knows to commit the new value.
			this.valueChanged = true;
			this.dataGridView.NotifyCurrentCellDirty(true);
		}
		#endregion
	}
}
