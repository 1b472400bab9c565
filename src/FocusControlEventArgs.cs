/*
 * Carries a row number, focus and required field lists, and a Handled flag for focus events.
 */
using System.Collections;

namespace torrelio
{
    public class FocusControlEventArgs
    {
        // キャンセルフラグ
        public bool Handled;

        // 行番号
        public int RowNo;

        // フォーカスフィールド
        public ArrayList focusFields;

        // 必須フィールド
        public ArrayList needFields;

    }

}
