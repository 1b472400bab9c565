namespace torrelio
{
    /// <summary>
    /// CheckCell処理のArgs
    /// </summary>
    public class CheckCellEventArgs
    {
        /// <summary>
        /// 行番号
        /// </summary>
        public int RowNo;
        /// <summary>
        /// 列ID
        /// </summary>
        public string colId;
        /// <summary>
        /// 値
        /// </summary>
        public string fieldValue;
        /// <summary>
        /// 列タイトル
        /// </summary>
        public string colTitle;
        /// <summary>
        /// メッセージID
        /// </summary>
        public string msgId;
        /// <summary>
        /// メッセージパラメータ
        /// </summary>
        public string[] msgParams;
        /// <summary>
        /// エラーかどうか
        /// </summary>
        public bool isError = false;
        /// <summary>
        /// メッセージ表示するかどうか
        /// </summary>
        public bool showMessage = false;
    }
}
