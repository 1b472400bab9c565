namespace torrelio {
	/// <summary>
	/// EntryInf の概略の説明です。
	/// </summary>
	public abstract class EntryInf {
		
		/// <summary>
		/// Holds only the nested enums; its protected constructor allows subclasses only.
		/// </summary>
		protected EntryInf() {
		}
		/// <summary>
		/// ヘッダー表示モードのタイプを定義しています。
		/// </summary>
		public enum MODE {
			/// <summary>何もしない</summary>
			NONE,
			/// <summary>新規作成</summary>
			NEW,
			/// <summary>改定・参照</summary>
			UPD
		}
		/// <summary>
		/// ヘッダー表示モードの参照モードのタイプを定義しています。
		/// </summary>
		public enum REFMODE {
			/// <summary>照会</summary>
			REF,
			/// <summary>改定</summary>
			UPD,
			/// <summary>取消</summary>
			DEL,
			/// <summary>それ以外の新規作成</summary>
			NEW,
			/// <summary>参照作成</summary>
			COPY
		}
	}
}
