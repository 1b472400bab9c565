namespace torrelio
{
    /// <summary>
    /// フィールドアイテムチェックイベント用引数.
    /// </summary>
    public class FieldItemCheckEventArgs
    {
        /// <summary>
        /// フィールドID.
        /// </summary>
        public string FieldId;

        /// <summary>
        /// 入力値ObjectValue.
        /// </summary>
        public object CheckedValue;

        /// <summary>
        /// エラーメッセージ有の場合はTRUE.
        /// </summary>
        public bool errorFlg;

        /// <summary>
        /// 自動エラーフォーマットした場合にTRUE.
        /// </summary>
        public bool valueChanged;

        /// <summary>
        /// フォーマットしたときの結果を設定
        /// </summary>
        public object NewValue;
    }
}
