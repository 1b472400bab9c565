/*
 * Code side of the error list form. The constructor builds the controls and then creates an
 * ErrorLogic bound to this form. The load event, the exit button and the CSV button each pass the
 * work to that logic, and every exception from those calls goes to parseError instead of leaving
 * the handler.
 */
using System;
using System.Collections;

namespace torrelio
{
    public partial class ErrorForm : BaseForm
    {
        private ErrorLogic logic = null;
        //エラー情報格納用リスト
        public ArrayList errList;

        public ErrorForm()
        {
            //GUIデザイナ生成コード
            InitializeComponent();
            //所有者
            logic = new ErrorLogic(this);
        }

        //フォームロードメソッドを決めておく
        private void ErrorForm_Load(object sender, EventArgs e)
        {
            try
            {
                //ロジック初期化
                logic.init();
            }
            catch (Exception re)
            {
                //エラーのとき
                parseError(re);
            }
            return;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                logic.close();
            }
            catch (Exception re)
            {
                parseError(re);
            }
        }

        /**
         * CSV出力ボタン押下時
         * <returns>なし</returns>
         */
        private void btnOutput_Click(object sender, EventArgs e)
        {
            try
            {
                logic.report();
            }
            catch (Exception re)
            {
                //エラーのとき
                parseError(re);
            }
        }
    }
}
