/*
 * Plain holder of an object id and a search id for an item search event.
 */
using System;

namespace torrelio
{
    public class ItemSearchEventArgs
    {
        public String ObjectId;
        public String SearchId;
    }
}
