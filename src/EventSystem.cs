/*
 * Interprets formula arrays whose first element names a command, such as ADD, DGET or TAX. action
 * picks the handler by the upper-cased name. Each handler reads its operands through getString,
 * getDouble or getDecimal, computes a value and writes it back with setString. A plain name refers
 * to a form control, and "grid.field" refers to a field of a BaseGrid. The read and write helpers
 * log any exception and return "" or 0, so a bad name gives an empty or zero operand instead of an
 * error. DGET and DGETD query the database, while EVT and CTLG call back into the form.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace torrelio
{
    public abstract class EventSystem
    {

        /**
         * グリッドの合計の取得
         * 計算式
         * コントロール名.フィールド名:項目名
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="objectId">対象名</param>
         * <returns>グリッドの合計</returns>
         */
        private static double getListTotal(BaseForm myForm,string objectId)
        {
            double dRet = 0;
            // objectId must look like "grid.field", for example "grdList.KINGAKU". A missing dot,
            // a missing control or a control that is not a BaseGrid is logged and gives 0.
            try
            {
                string[] wIds = objectId.Split(".".ToCharArray());
                BaseGrid ctl = (BaseGrid)myForm.getControl(wIds[0]);
                dRet = ctl.getTotal(wIds[1]);
            }
            catch (Exception re)
            {
                Logger.errorLog(re);
            }
            return dRet;
        }

        /**
         * 文字列の取得(定数対応)
         * 計算式
         * コントロール名.フィールド名:項目名
         * '#' + 定数
         * 
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="objectId">対象名</param>
         * <returns>文字列</returns>
         */
        private static String getStringEx(BaseForm myForm,string objectId)
        {
            //定数表現かどうか
            if ("#".Equals(objectId.Substring(0,1))){
                // A '#' prefix marks a constant: "#2" returns "2" without looking up any control.
                return objectId.Substring(1);
            }else{
                return getString(myForm, objectId);
            }
        }

        /**
         * 文字列の取得
         * コントロール名.フィールド名:項目名
         * 
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="objectId">対象名</param>
         * <returns>文字列</returns>
         */
        private static String getString(BaseForm myForm,string objectId)
        {
            string sRet = string.Empty;
            try
            {
                //.を含むとき
                if(objectId.IndexOf('.') >= 0){
                    string[] wIds = objectId.Split(".".ToCharArray());
                    BaseGrid ctl = (BaseGrid)myForm.getControl(wIds[0]);
                    sRet = ctl.getEventString(wIds[1]);
                }else{
                    Control ctl = myForm.getControl(objectId);
                    sRet = ControlUtil.getString(ctl);
                }
            }
            catch (Exception re)
            {
                Logger.errorLog(re);
            }
            return sRet;
        }

        /**
         * doubleの取得
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="objectId">対象名</param>
         * <returns>実数</returns>
         */
        private static double getDouble(BaseForm myForm,string objectId)
        {
            double dRet = 0;
            string sVal = getString(myForm, objectId);
            // A value that does not parse, such as "" or "abc", leaves dRet at 0, so empty inputs
            // count as zero in ADD, SUB, TAX and the other commands.
            double.TryParse(sVal, out dRet);
            return dRet;
        }

        /**
         * decimalの取得
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="objectId">対象名</param>
         * <returns>実数</returns>
         */
        private static decimal getDecimal(BaseForm myForm,string objectId)
        {
            decimal dRet = 0;
            string sVal = getString(myForm, objectId);
            // As with getDouble, unparsable text gives 0. decimal is used here so that MUL rounds
            // exact decimal values.
            decimal.TryParse(sVal, out dRet);
            return dRet;
        }

        /**
         * 文字列セット
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="objectId">対象名</param>
         * <param name="wValue">文字列</param>
         * <returns>なし</returns>
         */
        private static void setString(BaseForm myForm,string objectId,string wValue)
        {
            try
            {
                //.を含むとき
                if(objectId.IndexOf('.') >= 0){
                    string[] wIds = objectId.Split(".".ToCharArray());
                    BaseGrid ctl = (BaseGrid)myForm.getControl(wIds[0]);
                    ctl.setEventString(wIds[1], wValue);
                }else{
                    Control ctl = myForm.getControl(objectId);
                    ControlUtil.setString(ctl, wValue);
                }
            }
            catch (Exception re)
            {
                Logger.errorLog(re);
            }
        }

        /**
         * 編集非許可設定
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="objectId">対象名</param>
         * <param name="isEnabled">使用可能にするかどうか</param>
         * <returns>なし</returns>
         */
        private static void setReadOnly(BaseForm myForm,string objectId, bool isEnabled)
        {
            try
            {
                //.を含むとき
                if(objectId.IndexOf('.') >= 0){
                    string[] wIds = objectId.Split(".".ToCharArray());
                    BaseGrid ctl = (BaseGrid)myForm.getControl(wIds[0]);
                    // The flag is inverted for plain controls only: isEnabled true calls
                    // ControlUtil.setReadOnly(ctl, false), while a grid field gets isEnabled as it
                    // is through lockFields.
                    ctl.lockFields(new string[] { wIds[1] }, isEnabled);
                }else{
                    Control ctl = myForm.getControl(objectId);
                    ControlUtil.setReadOnly(ctl,!isEnabled);
                }
            }
            catch (Exception re)
            {
                Logger.errorLog(re);
            }
        }

        //それぞれのアクション処理
        /**
         * ADDコマンド
         * 計算式
         * ADD:対象名:加数1:引数2:引数3:...:引数n
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdADD(BaseForm myForm,string[] evtp)
        {
            //引数分加算
            double dArg = getDouble(myForm,evtp[2]);
            // evtp[2] is the first addend and evtp[3] onward are summed: ADD:TOTAL:A:B:C with
            // values 1, 2 and 3 writes "6" to TOTAL.
            double dTmp = 0;
            //3つめから
            for(int i=3;i < evtp.Length; i++){
                dTmp += getDouble(myForm,evtp[i]);
            }
            setString(myForm,evtp[1],(dArg + dTmp).ToString());
        }

        /**
         * SUBコマンド
         * 計算式
         * SUB:対象名:被減数:減数1:減数2:...:減数n
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdSUB(BaseForm myForm,string[] evtp)
        {
            //引数分減算
            double dArg = getDouble(myForm,evtp[2]);
            double dTmp = 0;
            //3つめから
            for(int i=3;i < evtp.Length; i++){
                // The subtrahends are summed first and then taken off once: SUB:T:A:B:C with 10, 3
                // and 2 writes "5".
                dTmp += getDouble(myForm,evtp[i]);
            }
            setString(myForm,evtp[1],(dArg - dTmp).ToString());
        }

        /**
         * MULコマンド
         * 計算式 
         * MUL:対象名:被乗数:乗数
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdMUL(BaseForm myForm,string[] evtp)
        {
            //被乗数
            decimal bjs = getDecimal(myForm, evtp[2]);
            //乗数
            decimal js = getDecimal(myForm, evtp[3]);
            //答え
            decimal ans = bjs * js;
            //端数区分
            string hasuKbn = "";
            //nullかどうか（この処理に来る時のnullはJAVAからの引数に"null"が渡るため）
            string cntNull = "";
            //加減記号かどうか
            string symFlg = "";
            //加減記号(MINUSなら減算する)
            bool minusFlg = false;
            //丸め対象桁(デフォルトは0)
            int keta = 0;
            //端数区分があるかどうか
            if (evtp.Length > 4)
            {
                // The rounding kind is read from the control or grid field named in evtp[4], not
                // taken as a literal, and an empty part leaves it "".
                if ("".Equals(evtp[4]) == false)
                {
                    hasuKbn = getString(myForm, evtp[4]);
                }
            }
            //null
            if (evtp.Length > 5)
            {
                cntNull = evtp[5];
            }
            //丸め対象桁
            if (evtp.Length > 6)
            {
                // A missing or unparsable digit count leaves keta at 0.
                int.TryParse(evtp[6], out keta);
            }
            //加減記号
            if (evtp.Length > 7)
            {
                symFlg = evtp[7];
            }
            //クリアして処理が終了する場合
            if ("null".Equals(cntNull))
            {
                if ("".Equals(getString(myForm, evtp[1])) == false)
                {
                    return;
                }
                if ("".Equals(getString(myForm, evtp[2])) || "".Equals(getString(myForm, evtp[3])))
                {
                    return;
                }
            }
            //加減区分反転
            if(!"1".Equals(symFlg))
            {
                // Unless symFlg is "1", rounding works on the absolute value and the sign is put
                // back afterwards: -2.5 floored gives -2. With symFlg "1" the signed value is
                // rounded directly, so the same input floors to -3.
                if (ans < 0)
                {
                    //加減区分反転
                    minusFlg = true;
                    //絶対値に変換
                    ans = Math.Abs(ans);
                }
            }
            //切上げの場合
            if ("1".Equals(hasuKbn))
            {
                //小数点切上
                ans = Math.Ceiling(ans);
            }
            //切捨て
            else if ("0".Equals(hasuKbn))
            {
                //小数点切捨て
                ans = Math.Floor(ans);
            }
            else
            {
                // keta applies only to this default rounding: 12.345 with keta 2 gives 12.35.
                // Ceiling and floor always give a whole number.
                ans = Math.Round(ans, keta, MidpointRounding.AwayFromZero);
            }
            //加減記号反転を使用する際は反転
            if ("1".Equals(symFlg) == false)
            {
                if (minusFlg)
                {
                    ans *= -1;
                }
            }
            //値取得
            string sVal = ans.ToString();
            //結果を取得
            setString(myForm, evtp[1], sVal);
        }
        /**
         * LSUMコマンド
         * 計算式 
         * LSUM:対象名:グリッドの項目名
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdLSUM(BaseForm myForm,string[] evtp)
        {
            //値取得
            double dVal = getListTotal(myForm, evtp[2]);
            // evtp[2] must be in "grid.field" form; the column total goes to evtp[1] as text.
            setString(myForm, evtp[1], dVal.ToString());
        }

        /**
         * SQLのWHERE句生成
         * x=yの形でANDで区切る
         * wheretext = WHERE AND AND～
         * @param condParam 
         * @return
         */
        private static string getSqlWhere(BaseForm myForm,string condParam)
        {

            //SQLのWHERE句
            string wheretext = string.Empty;
            //条件の一覧
            string[] cond = condParam.Split(":".ToCharArray());
            // "CD<txtCd:KBN<txtKbn" with values 01 and A gives " where CD = '01' and KBN = 'A'".
            // The first condition gets "where" and each later one gets "and".
            bool flg = true;
            foreach (string str in cond)
            {
                //フィールド名<コントロール名
                string[] wCond = str.Split("<".ToCharArray());
                string wFieldName = wCond[0];
                string wId = wCond[1];
                //2つめ以降ならAND
                if (flg == false)
                {
                    wheretext += " and ";
                }
                else
                {
                    wheretext += " where ";
                    flg = false;
                }
                //値取得
                string wVal = getString(myForm, wId);
                // Single quotes in the value are doubled before it is wrapped in quotes, so
                // O'Brien becomes 'O''Brien'.
                wVal = "'" + (wVal ?? string.Empty).Replace("'", "''") + "'";
                wheretext += wFieldName + " = " + wVal;
            }
            //結果を返す
            return wheretext;
        }

        /**
         * DGETコマンド
         * 計算式 
         * DGET/DGETD
         * コントロール:テーブル名:参照情報:結果格納対象:結果格納対象
         * 結果格納対象はフィールド名<コントロール名です。
         * 呼出し側の形式に合わせるため、末尾のみとし、分割する関係で配列形式にしています。
         * 
         * テーブルの取得
         * SQLを発行して取得
         * 参照情報はANDでつないで条件指定
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <param name="trimFlg">トリムするかどうか</param>
         * <returns>なし</returns>
         */
        private static void doCmdDGET(BaseForm myForm, string[] evtp,bool trimFlg)
        {
            String tblName = evtp[1];
            string condParam = evtp[2];
            // evtp[3] holds "field<control" pairs separated by ':'; each field is selected, and
            // its value goes to the control named after '<'.
            string objects = evtp[3];

            //対象可能会
            string[] wFields = objects.Split(":".ToCharArray());
            //対象フィールド一覧を管理するArrayList
            ArrayList wFieldList = new ArrayList();
            bool flg = true;

            //WHERE句の作成
            string wheretext = getSqlWhere(myForm, condParam);

            //SQL文
            string sql = "select ";
            foreach (string str in wFields)
            {
                //フィールド名<コントロール名
                string[] wField = str.Split("<".ToCharArray());
                string wFieldName = wField[0];
                //重複している場合は除外する
                if (wFieldList.Contains(wFieldName))
                {
                    continue;
                }
                else
                {
                    wFieldList.Add(wFieldName);
                }


                //2つめ以降ならカンマ
                if (flg == false)
                {
                    sql += ",";
                }
                else
                {
                    flg = false;
                }

                sql += wFieldName;

            }
            // For example "select CD,NM from MST where CD = '01'". The table name and field names
            // are inserted as they are.
            sql += " from " + tblName + " " + wheretext;
            //SQL実行
            ArrayList dataList = DbUtil.selectDb(sql);
            //1行以上あれば追加
            if (dataList.Count > 0)
            {
                //取得データ
                Hashtable itemHash = (Hashtable)dataList[0];

                //DGETの場合
                //DGETDの場合コントロール側の入力インスタンスの前後のスペースを残す
                foreach (string str in wFields)
                {
                    //フィールド名<コントロール名
                    string[] wField = str.Split("<".ToCharArray());
                    // DGET trims the database value with getDbString, while DGETD keeps
                    // surrounding spaces with getDbStringNoTrim.
                    if (trimFlg)
                    {
                        setString(myForm, wField[1], DbUtil.getDbString(itemHash[wField[0]]));
                    }
                    else
                    {
                        setString(myForm, wField[1], DbUtil.getDbStringNoTrim(itemHash[wField[0]]));
                    }
                }
            }
            // データがないとき
            else
            {
                // When no row matches, every target control is cleared to "" so that values from
                // an earlier lookup do not remain.
                foreach (string str in wFields)
                {
                    string[] wField = str.Split("<".ToCharArray());
                    setString(myForm, wField[1], "");
                }
            }
        }

        /**
         * DGETのトリムが入ったもの
         * コントロール:テーブル名:参照情報:結果格納対象:結果格納対象
         * 結果格納対象はフィールド名<コントロール名です。
         * 呼出し側の形式に合わせるため、末尾のみとし、分割する関係で配列形式にしています。
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdDGET(BaseForm myForm,string[] evtp)
        {
            // The two-argument form is plain DGET, which trims.
            doCmdDGET(myForm, evtp, true);
        }

        /**
         * EVTコマンド
         * 計算式
         * EVT:コントロール名:コントロール名:コントロール名...:コントロール名
         * イベントを発生させる
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdEVT(BaseForm myForm,string[] evtp)
        {
            for(int i=1; i < evtp.Length; i++){
                // Each name from evtp[1] on is passed to the form's actionEvent in order, which
                // can start further formulas.
                myForm.actionEvent(evtp[i]);
            }
        }

        /**
         * ACTIONコマンド
         * 計算式
         * ACTION:コントロール名:他のアクションを呼ぶ計算式
         * 他のアクションを呼ぶ計算式を実行する
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdACTION(BaseForm myForm,string[] evtp)
        {
            //処理実行
            myForm.doDispatch(evtp);
        }

        /**
         * CTLGコマンド
         * 使用可能かどうかの切換え
         * 計算式
         * CTLG:結果対象:コントロール:判定表
         * 結果対象は判定表とコントロールが一致したらtrueでなければfalseになる
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdCTLG(BaseForm myForm,string[] evtp)
        {
            string objectId = evtp[1];
            string ctlId = evtp[2];
            string cond = evtp[3];
            // The group named in evtp[1] is switched with true only when the literal evtp[3]
            // equals the current value of ctlId.
            myForm.lockGroup(objectId, cond.Equals(myForm.getObjectString(ctlId)));
        }

        /**
         * TAXコマンド
         * 税計算機能
         * 計算式
         * TAX:対象名:小計:消費税:端数区分
         * 端数区分は0:切り捨て、1:切り上げ、2:四捨五入
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdTAX(BaseForm myForm, string[] evtp)
        {
            double dSyokei = getDouble(myForm, evtp[2]);
            double dSyouhitax = getDouble(myForm, evtp[3]);
            String sHasu = getStringEx(myForm, evtp[4]);
            // The tax is subtotal × rate ÷ 100: 1234 at 8 gives 98.72, which becomes 98 with "0"
            // and 99 with "1" or "2". The rounding kind comes through getStringEx, so "#0" can be
            // given as a constant. Any other value leaves the result unrounded.
            double keisan = dSyokei * dSyouhitax / 100;
            //四捨五入の場合
            if ("2".Equals(sHasu))
            {
                keisan = Math.Round(keisan, 0, MidpointRounding.AwayFromZero);
            }
            else if ("1".Equals(sHasu))
            {
                //小数点切上
                keisan = Math.Ceiling(keisan);
            }
            else if ("0".Equals(sHasu))
            {
                //0より小さければ小数点切上
                if (keisan < 0)
                {
                    // For negative amounts "0" uses Ceiling, so the value is cut toward zero:
                    // -98.72 becomes -98.
                    keisan = Math.Ceiling(keisan);
                }
                else
                {
                    //小数点切捨て
                    keisan = Math.Floor(keisan);
                }
            }
            //値を設定
            setString(myForm, evtp[1], keisan.ToString());
        }

        /**
         * UTAXコマンド
         * 内税計算機能
         * 計算式
         * UTAX:対象名:小計:消費税:端数区分
         * 端数区分は0:切り捨て、1:切り上げ、2:四捨五入
         * <param name="myForm">呼び出し元フォーム</param>
         * <param name="evtp">計算式</param>
         * <returns>なし</returns>
         */
        private static void doCmdUTAX(BaseForm myForm, string[] evtp)
        {
            double dSyokei = getDouble(myForm, evtp[2]);
            double dSyouhitax = getDouble(myForm, evtp[3]);
            // Unlike TAX, the rounding kind here is read only through getString, so a '#' constant
            // is not recognised.
            String sHasu = getString(myForm, evtp[4]);
            //小計×消費税率÷(100+消費税率)
            double keisan = dSyokei * dSyouhitax / (100 + dSyouhitax);

            //四捨五入の場合
            if ("2".Equals(sHasu))
            {
                keisan = Math.Round(keisan, 0, MidpointRounding.AwayFromZero);
            }
            else if ("1".Equals(sHasu))
            {
                //小数点切上
                keisan = Math.Ceiling(keisan);
            }
            else if ("0".Equals(sHasu))
            {
                //小数点切捨て
                keisan = Math.Floor(keisan);
            }

            //値を設定
            setString(myForm, evtp[1], keisan.ToString());
        }

        /**
         * CASEコマンド
         * 文字列の比較
         * 計算式
         * CASE:対象フィールド名:比較対象文字列1:取得文字列1:...:比較対象文字列n:取得文字列n
         * @param myForm
         * @param evtp
         */
        private static void doCmdCASE(BaseForm myForm, string[] evtp)
        {
            //対象文字列
            string sTarget = getString(myForm, evtp[2]);
            //処理結果
            string sVal = "";
            //3つめから
            for (int i = 3; i < evtp.Length; i = i + 2)
            {
                // The pairs are walked two at a time from index 3, and a lone last element is the
                // default: for CASE:T:S:A:x:B:y:Z, the value of S is compared with "A" and "B",
                // and the result is read from control x or y. Z is used if neither matches.
                if (i < evtp.Length - 1)
                {
                    if (sTarget.Equals(evtp[i]))
                    {
                        sVal = getString(myForm, evtp[i + 1]);
                        break;
                    }
                }
                //最後のときはデフォルト値
                else
                {
                    // The default is written as a literal, while a matched result is read from the
                    // named control. With no lone last element and no match, "" is written.
                    sVal = evtp[i];
                }
            }
            //値を設定
            setString(myForm, evtp[1], sVal);
        }

        /**
         * SETNコマンド
         * 値が入っているときは何もしない
         * 値が入っていないときは値を設定する
         * 
         * 計算式
         * 
         * SETN:対象フィールド名:設定値
         * @param myForm
         * @param evtp
         */
        private static void doCmdSETN(BaseForm myForm, string[] evtp)
        {
            //値が入っているときは処理しない
            if (!"".Equals(getString(myForm, evtp[1])))
            {
                // Only an empty target is filled, with evtp[2] as a literal; any existing value is
                // kept.
                return;
            }

            //値を設定
            setString(myForm, evtp[1], evtp[2]);
        }

        /**
         * RATELESSコマンド
         * 掛率計算
         * @param myForm
         * @param evtp
         */
        private static void doCmdRATELESS(BaseForm myForm, string[] evtp)
        {

            //金額
            double kingaku = getDouble(myForm, evtp[2]);
            //商品区分、割合、端数区分について確認
            double goukei = 1;
            // Without a count the amount counts once (goukei 1), without a rate the discount is 0,
            // and without a rounding kind it rounds half away from zero ("2").
            double cntRate;
            String sHasu = "2";

            //商品区分が入っていれば取得(値がない時はエラーになるので、存在確認)
            if ("".Equals(evtp[3]) == false)
            {
                goukei = getDouble(myForm, evtp[3]);
            }
            cntRate = 0;
            if ("".Equals(evtp[4]) == false)
            {
                cntRate = getDouble(myForm, evtp[4]);
            }
            // evtp[3] to evtp[5] are read directly, so the formula needs at least six parts even
            // when some of them are empty.
            if ("".Equals(evtp[5]) == false)
            {
                sHasu = getString(myForm, evtp[5]);
            }

            //値を算出(品目単価×商品数、割引算出)
            double dGaku = kingaku * goukei * (100 - cntRate) / 100;

            //四捨五入の場合
            if ("2".Equals(sHasu)){
                dGaku = Math.Round(dGaku, 0, MidpointRounding.AwayFromZero);
            }
            else if ("1".Equals(sHasu)){
                //小数点切上
                dGaku = Math.Ceiling(dGaku);
            }
            else if ("0".Equals(sHasu)){
                //小数点切捨て
                dGaku = Math.Floor(dGaku);
            }

            //値を設定
            setString(myForm, evtp[1], dGaku.ToString());
        }

        /** 
         * LOCKCTLコマンド
         * 使用可能かどうかの切換え
         * 計算式例：LOCKCTL:結果対象:コントロール:判定表1:判定表2:...:判定表n
         * 結果対象は判定表のどれかとコントロールが一致したらtrueでなければfalseになる
         * 
         * @param myForm 呼び出し元フォーム
         * @param evtp 計算式
         */
        private static void doCmdLOCKCTL(BaseForm myForm,string[] evtp)
        {
            string objectId = evtp[1];
            string ctlId = evtp[2];
            string conds = evtp[3];

            //ロックするかどうか
            string[] condList = conds.Split(":".ToCharArray());
            // The flag is true when the value of the control evtp[1] equals the literal evtp[2],
            // and the same flag is applied to every name in evtp[3].
            bool locks = ctlId.Equals(getString(myForm, objectId));
            //対象フィールド、判定値それぞれでループ
            foreach(string cond in condList){
                setReadOnly(myForm, cond, locks);
            }
        }
        /// <summary>
        /// evtp[0] is upper-cased before matching, so "add" works like "ADD". A name matching none
        /// of the branches does nothing.
        /// </summary>
        public static void action(BaseForm myForm,string[] evtp)
        {
            //数値区分
            string ptnKbn = evtp[0].ToUpper();
            
            //値を算出（加算）
            if ("ADD".Equals(ptnKbn))
            {
                doCmdADD(myForm, evtp);
            }
            //値を算出（減算）
            else if ("SUB".Equals(ptnKbn))
            {
                doCmdSUB(myForm, evtp);
            }
            //値を算出（乗算）
            else if ("MUL".Equals(ptnKbn))
            {
                doCmdMUL(myForm, evtp);
            }
            //値を算出（グリッドの列の合計）
            else if ("LSUM".Equals(ptnKbn))
            {
                doCmdLSUM(myForm, evtp);
            }
            //値を算出（SQL検索結果取得 トリム入り）
            else if ("DGET".Equals(ptnKbn))
            {
                doCmdDGET(myForm, evtp);
            }
            //値を算出（SQL検索結果取得 トリム無し）
            else if ("DGETD".Equals(ptnKbn))
            {
                doCmdDGET(myForm, evtp, false);
            }
            //他のコントロールに対して処理を呼ぶ
            else if ("EVT".Equals(ptnKbn))
            {
                doCmdEVT(myForm, evtp);
            }
            //アクションを実行しさらにアクションを促す
            else if ("ACTION".Equals(ptnKbn))
            {
                doCmdACTION(myForm, evtp);
            }
            //使用不可設定
            else if ("CTLG".Equals(ptnKbn))
            {
                doCmdCTLG(myForm, evtp);
            }
            //消費税計算式（外税）
            else if ("TAX".Equals(ptnKbn))
            {
                doCmdTAX(myForm, evtp);
            }
            //消費税計算式（内税）
            else if ("UTAX".Equals(ptnKbn))
            {
                doCmdUTAX(myForm, evtp);
            }
            //文言切換判定表
            else if ("CASE".Equals(ptnKbn))
            {
                doCmdCASE(myForm, evtp);
            }
            //値設定
            else if ("SETN".Equals(ptnKbn))
            {
                doCmdSETN(myForm, evtp);
            }
            //値を計算（金額 × 商品数 × (100-割引率) ÷ 100）
            else if ("RATELESS".Equals(ptnKbn))
            {
                doCmdRATELESS(myForm, evtp);
            }
            //使用可能かどうかの切換え
            else if ("LOCKCTL".Equals(ptnKbn))
            {
                doCmdLOCKCTL(myForm, evtp);
            }
        }
    }
}
