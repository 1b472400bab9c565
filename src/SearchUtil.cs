/*
 * Shows search forms as modal dialogs and returns the selected value, or an empty string when
 * nothing is selected. In save mode, forms are kept in a static table keyed by parent id, "/" and
 * form name. A later call with the same key may show the cached instance, with its earlier state,
 * instead of the one passed in. Cached forms stay alive until replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 検索フォーム呼び出し機能をカプセル化するユーティリティクラス
    /// </summary>
    public abstract class SearchUtil
    {
        /// <summary>
        /// 検索フォームリソース
        /// </summary>
        private static Hashtable searchTable;

        /// <summary>
        /// static初期化子
        /// </summary>
        static SearchUtil()
        {
            searchTable = null;

            try
            {
                searchTable = new Hashtable();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 検索フォーム処理メソッド
        /// </summary>
        public static string getSearchValue(ISearchForm sForm)
        {
            // An empty parent id gives keys like "/CustSearch", shared by every caller that passes
            // no parent.
            return getSearchValue(sForm, "");
        }

        public static string getSearchValue(ISearchForm sForm, string parentId)
        {
            string retValue = string.Empty;

            if (sForm.SaveMode)
            {
                BaseSearchForm pSForm = (BaseSearchForm)sForm;
		// For example, parentId "Order" and Name "CustSearch" give "Order/CustSearch", so the same
		// form under another parent is cached separately.
		string frmId = parentId + "/" + pSForm.Name;
                if (searchTable.ContainsKey(frmId))
                {
                    BaseSearchForm paramForm = (BaseSearchForm)searchTable[frmId];

                    bool reload = false;

                    if (pSForm.initValues != null)
                    {
                        // 初期化値がセットされている場合は無条件で更新する。
                        reload = true;
                    }
                    else
                    {
                        // Without initValues, the cached form decides through isResetSaveForm
                        // whether the new instance replaces it.
                        reload = paramForm.isResetSaveForm(pSForm);
                    }

                    if (reload)
                    {
                        // The old form is removed and disposed before the new one is stored under
                        // the same key.
                        searchTable.Remove(frmId);
                        paramForm.Dispose();
                        searchTable.Add(frmId, pSForm);
                    }
                    else
                    {
                        // When the cached form is kept, the new instance is disposed, and the
                        // cached one has its selection cleared so a stale value is not returned.
                        pSForm.Dispose();
                        pSForm = null;

                        pSForm = (BaseSearchForm)searchTable[frmId];

                        // sForm is reassigned so the IsSelected check below reads the form
                        // actually shown.
                        sForm = pSForm;
                        sForm.IsSelected = false;
                        sForm.SelectedValue = string.Empty;
                    }
                }
                else
                {
                    // The form is not disposed after showing, so a later call can reuse it.
                    searchTable.Add(frmId, pSForm);
                }

                pSForm.StartPosition = FormStartPosition.CenterParent;
                pSForm.ShowDialog();

                if (sForm.IsSelected)
                {
                    retValue = sForm.SelectedValue;
                }
            }
            else
            {
                ((BaseSearchForm)sForm).StartPosition = FormStartPosition.CenterParent;
                ((BaseSearchForm)sForm).ShowDialog();
                // Outside save mode the form is shown once and not cached; this method does not
                // dispose it.
                if (sForm.IsSelected)
                {
                    retValue = sForm.SelectedValue;
                }
            }
                        
            return retValue;
        }
    }
}
