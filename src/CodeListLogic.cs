/*
 * Fills and runs a popup list for picking a code. init loads the code map from CodeUtil for the
 * form's hanKbn, keeping only codes that start with nowValue in hint mode. It orders the codes by
 * an optional sort key, shows them as "code name" lines, and opens the popup beside the target
 * control. Width, height and font size come from the master row for that kbn, and the popup is
 * then pushed back inside the working area of the screen. select reads the chosen row back through
 * selectList, so init must have run first. It writes hanCd and hanNm to the form and ends.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using torrelio;

namespace torrelio
{
    public class CodeListLogic : BaseSimpleLogic
    {
        private CodeListForm myForm;
        /// <summary>
        /// Holds the whole code map from the last init, before filtering and sorting.
        /// </summary>
        private SortedList codeList;
        //リスト用保存場所
        ArrayList selectList;
        public CodeListLogic(CodeListForm _thisForm)
            : base(_thisForm)
        {
            //所有者のフォーム情報を取得
            myForm = _thisForm;
        }

        /// <summary>
        /// isKeyMode is stored on the form as isKeySelect so the caller can tell how the pick was
        /// made. With nothing selected the method returns and leaves the form's values as they
        /// were.
        /// </summary>
        public void select(bool isKeyMode){
            ListBox lstCode = myForm.lstCode;
            if(lstCode.SelectedIndex < 0){
                return;
            }
            // This lookup works only because init adds each item to lstCode and selectList in the
            // same order.
            Hashtable hash = (Hashtable)selectList[lstCode.SelectedIndex];
            if(myForm.parentMode){
                // In parent mode the child code is returned.
                myForm.hanCd = hash[CodeUtil.id_c_han_cd].ToString();
                myForm.hanNm = hash[CodeUtil.id_han_nm].ToString();
            }else{
                myForm.hanCd = hash[CodeUtil.id_han_cd].ToString();
                myForm.hanNm = hash[CodeUtil.id_han_nm].ToString();
            }
            myForm.isKeySelect = isKeyMode;
            end();
        }

        /**
         * コードマスタを開く
         * 変更なし <returns>なし</returns>
         **/
        public void init()
        {
            //ソートタイプ
            if(myForm.parentMode){
                // Parent mode passes pHanCd as well, and the rows it returns are keyed and shown
                // by their child code (id_c_han_cd) rather than by id_han_cd.
                codeList = CodeUtil.getCodeMap(myForm.hanKbn, myForm.pHanCd);
            }else{
                codeList = CodeUtil.getCodeMap(myForm.hanKbn);
            }
            SortedList sortList = new SortedList();
            //ソート用コレクション作成
            foreach(Hashtable hash in codeList.Values){
                string key;
                if(myForm.parentMode){
                    key = hash[CodeUtil.id_c_han_cd].ToString();
                }else{
                    key = hash[CodeUtil.id_han_cd].ToString();
                }
                //キーで条件指定
                if(myForm.hintMode && (!string.IsNullOrEmpty(myForm.nowValue))){
                    //先頭が一致しなければ除外
                    if(key.IndexOf(myForm.nowValue) != 0){
                        continue;
                    }
                }
                //ソートキーが指定されているときは先頭に付与
                if( !"".Equals(CodeUtil.id_sort_key) ){
                    // With a sort key the SortedList key becomes "sortvalue/code", for example
                    // "02/123", so rows order by sort value first and by code within equal values.
                    // SortedList.Add throws ArgumentException if two rows produce the same key.
                    key = hash[CodeUtil.id_sort_key].ToString() + "/" + key;
                }
                sortList.Add(key,hash);
            }
            //リスト
            selectList = new ArrayList();
            //リスト
            ListBox lstCode = myForm.lstCode;
            // Items are cleared and rebuilt in sortList order, which is the same order used to
            // fill selectList.
            lstCode.Items.Clear();
            foreach(Hashtable hash in  sortList.Values){
                string str;
                if(myForm.parentMode){
                    str = hash[CodeUtil.id_c_han_cd].ToString() + " " + hash[CodeUtil.id_han_nm].ToString();
                }else{
                    str = hash[CodeUtil.id_han_cd].ToString() + " " + hash[CodeUtil.id_han_nm].ToString();
                }
                lstCode.Items.Add(str);
                selectList.Add(hash);
            }

            //選択項目会有れば
            if (lstCode.Items.Count > 0)
            {
                //先頭項目を選択
                lstCode.SelectedIndex = 0;
            }

            //呼び出し元フォームを取得
            Form parent = myForm.target.FindForm();
            //コードリスト表示位置を決定
            // The target's screen position counts every container and the form's title bar and
            // border. The popup opens just to the right of the target.
            System.Drawing.Point pos = myForm.target.PointToScreen(System.Drawing.Point.Empty);
            myForm.Top = pos.Y;
            // The popup's top edge lines up with the target, and its left edge sits at the
            // target's right edge.
            myForm.Left = pos.X + myForm.target.Width;

            //区分対応
            if (!"".Equals(CodeUtil.id_mst_size))
            {
                // The size settings are read from the master row whose id_mst_cd is hanKbn. If
                // there is no such row the size is unchanged, and a non-numeric value makes
                // int.Parse throw out of init.
                Hashtable hash = CodeUtil.getObject(CodeUtil.id_mst_cd, myForm.hanKbn);
                if(hash != null){
                    string val = hash[CodeUtil.id_mst_size].ToString();
                    if (!"".Equals(val))
                    {
                        int width = int.Parse(val);
                        myForm.Width = width;
                    }
                }
            }
            //区分対応
            if (!"".Equals(CodeUtil.id_mst_height))
            {
                Hashtable hash = CodeUtil.getObject(CodeUtil.id_mst_cd, myForm.hanKbn);
                if(hash != null){
                    string val = hash[CodeUtil.id_mst_height].ToString();
                    if (!"".Equals(val))
                    {
                        int height = int.Parse(val);
                        myForm.Height = height;
                    }
                }
            }
            //区分対応
            if (!"".Equals(CodeUtil.id_mst_font))
            {
                Hashtable hash = CodeUtil.getObject(CodeUtil.id_mst_cd, myForm.hanKbn);
                if(hash != null){
                    string val = hash[CodeUtil.id_mst_font].ToString();
                    if (!"".Equals(val))
                    {
                        // Only the size changes; the list box keeps its current font name.
                        myForm.lstCode.Font = new System.Drawing.Font(myForm.lstCode.Font.Name,float.Parse(val));
                    }
                }
            }

            //画面範囲外に出てしまう場合の調整処理
            try
            {
                //現在のスクリーン
                Screen screen = Screen.FromControl(parent);
                //ウィンドウの下がスクリーンの額縁になるかどうか
                int bottom = myForm.Top - screen.WorkingArea.Y + myForm.Height;
                //何ピクセルかはみ出るとき
                if (bottom > screen.WorkingArea.Height)
                {
                    // With a working area starting at Y=0 and 1040 high, Top=900 and Height=300
                    // give bottom=1200, so the popup moves up by 160 to Top=740.
                    myForm.Top -= (bottom - screen.WorkingArea.Height);
                }

                //ウィンドウの右がスクリーンの額縁になるかどうか
                int right = myForm.Left - screen.WorkingArea.X + myForm.Width;
                //何ピクセルかはみ出るとき
                if (right > screen.WorkingArea.Width)
                {
                    // The popup moves left by the overflow in the same way: with a working area
                    // starting at X=0 and 1920 wide, Left=1800 and Width=300 give right=2100, so
                    // Left becomes 1620. If Screen.FromControl or anything else here throws, the
                    // catch keeps the unclamped position.
                    myForm.Left -= (right - screen.WorkingArea.Width);
                }
            }
            catch
            {
            }
            return;
        }

    }
}
