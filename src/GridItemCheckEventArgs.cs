/*
 * Plain public-field carrier for a grid check event; it holds no logic.
 */
namespace torrelio {
	/// <summary>
	/// グリッドイベントの引数
	/// </summary>
	public class GridItemCheckEventArgs {

		public string FieldId;
		public string ColId;
		public int RowNo;
		public object CheckedValue;
		public bool errorFlg;
		public bool valueChanged;
		public object NewValue;
		public bool savedClearFlg;
	}
}
