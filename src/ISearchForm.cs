/*
 * Contract for search forms: a selected flag, the selected string value and a save-mode flag, all
 * of them read-write.
 */
using System;

namespace torrelio
{
    public interface ISearchForm
    {
        Boolean IsSelected
        {
            get;
            set;
        }

        String SelectedValue
        {
            get;
            set;
        }

        Boolean SaveMode
        {
            get;
            set;
        }
    }
}
