/*
 * Plain holder of four string identifiers for a grid item search event.
 */
using System;

namespace torrelio
{
    public class GridItemSearchEventArgs
    {
        public String FieldId;
        public String ColId;
        public String SearchId;
        public String EventId;
    }
}
