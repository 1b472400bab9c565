namespace torrelio
{
    public class NewRowEventArgs
    {
        public int RowNo;
        /// <summary>
        /// Values a handler can supply for the new row's cells.
        /// </summary>
        public System.Collections.Hashtable DefaultValues;
    }
}
