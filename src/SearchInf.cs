namespace torrelio
{
    /// <summary>
    /// 検索情報.
    /// </summary>
    public abstract class SearchInf
    {
        /// <summary>
        /// 操作モード.
        /// </summary>
        public enum MODE
        {
            /// <summary>
            /// Default mode.
            /// </summary>
            NONE,
            LOAD,
        }
    }
}
