using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// エラー画面
    /// </summary>
    public class ErrorLogic : BaseLogic
    {

        /// <summary>
        /// プログラムＩＤ
        /// </summary>
        private const string PRG_ID = "Error";

        /// <summary>
        /// コラム定義  キー
        /// </summary>
        private const int COL_KEY = 0;
        /// <summary>
        /// コラム定義  情報
        /// </summary>
        private const int COL_INFO = 1;


        //フォーム定義
        private ErrorForm thisForm = null;

        //ユーザ情報
        private UserProfile profile = UserProfile.instance;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_thisForm"></param>
        public ErrorLogic(ErrorForm _thisForm)
        {
            thisForm = _thisForm;
        }


        /// <summary>
        /// データの取得
        /// </summary>
        private void search()
        {
            //行数を０に初期化
            thisForm.grdList.RowCount = 0;

            // Each entry must hold at least two elements, key at 0 and info at 1, and the grid
            // needs at least two columns. Rows are cleared first, so init can be called again
            // without duplicates.
            foreach (string[] em in thisForm.errList)
            {
                int cnt = thisForm.grdList.Rows.Add();
                System.Windows.Forms.DataGridViewRow row = thisForm.grdList.Rows[cnt];
                row.Cells[COL_KEY].Value = em[COL_KEY];
                row.Cells[COL_INFO].Value = em[COL_INFO];

            }
        }


        /// <summary>
        /// 初期化
        /// </summary>
        public void init()
        {
            search();
        }

        /// <summary>
        /// 閉じるボタン押下時
        /// </summary>
        public void close()
        {
            thisForm.Close();
        }


        /// <summary>
        /// リストをＣＳＶへ出力します
        /// </summary>
        public void report() {

            // Exports the grid as it is shown, not errList directly.
            outputCsv(thisForm.grdList);
        }
    }
}
