/*
 * Carries the number of a selected row to event handlers.
 */
namespace torrelio
{
    public class SelectRowEventArgs
    {
        public int RowNo;
    }
}
