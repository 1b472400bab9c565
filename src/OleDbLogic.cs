namespace torrelio {
	/// <summary>
	/// OleDbLogic の概略の説明です。
	/// </summary>
	public class OleDbLogic : BaseLogic {

		/// <summary>
		/// Makes the BaseLogic machinery run in OLE DB mode for this subclass.
		/// </summary>
		protected override bool isOleDbMode() {
			return true;
		}
	}
}
