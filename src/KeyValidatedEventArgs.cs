namespace torrelio
{
    /// <summary>
    /// キー検証イベント用引数.
    /// </summary>
    public class KeyValidatedEventArgs
    {
        /// <summary>
        /// メッセージ.
        /// </summary>
        public string Message;
    }
}
