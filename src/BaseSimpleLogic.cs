/*
 * Gives a screen's business logic one base class that reaches the bound BaseForm and its BaseGrid
 * controls: it starts a screen session, runs searches, loads grids, shows the no-data message,
 * opens child windows and prints reports. Almost every public method forwards to the form or to a
 * grid looked up by field id, so thisForm must be set, by the one-argument constructor or a
 * subclass, before any call. Script sections run through this logic or a fresh OleDbLogic, always
 * keyed by the form's databaseProgramId and its session-local map, so values placed with
 * setSessionLocalString or selectScript feed later scripts. Subclasses hook in by overriding
 * prepareSearch, searchNoRecMsgId and getSearchForm.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using ksp;

namespace torrelio
{
    /// <summary>
    /// 簡易版汎用業務ロジッククラス
    /// </summary>
    public abstract class BaseSimpleLogic:BaseLogic
    {
        /// <summary>
        /// 対象フォーム
        /// </summary>
        protected virtual BaseForm thisForm
        {
            // Returns the backing field as is, so it stays null until a constructor or subclass
            // assigns a form.
            get
            {
                return this._thisForm;
            }
            // Subclasses may override this property. Several script methods below read _thisForm
            // directly rather than this property.
            set
            {
                this._thisForm = value;
            }
        }
        /// <summary>
        /// 対象フォーム
        /// </summary>
        private BaseForm _thisForm = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseSimpleLogic()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_thisForm"></param>
        public BaseSimpleLogic(BaseForm _thisForm)
        {
            // Goes through the virtual property, so a subclass override of the setter also sees
            // the form passed here.
            this.thisForm = _thisForm;
        }

        /// <summary>
        /// 画面セッションIDを取得する
        /// </summary>
        /// <returns></returns>
        private string getSessionId()
        {
            // Stays empty when the query returns no row, so callers receive an empty id rather
            // than null.
            string nowId = string.Empty;
            // Reads the next value of the SEQ_SESSION_ID sequence from dual; every call advances
            // the sequence, so each screen session gets a new number.
            string sql = 
                "select SEQ_SESSION_ID.nextval as s_id from dual";
            // Each row comes back as a Hashtable keyed by column alias, which is why the alias
            // s_id is used as the key below.
            ArrayList ret = selectDb(sql);
            if (ret.Count > 0)
            {
                Hashtable retMap = (Hashtable)ret[0];
                nowId = retMap["s_id"].ToString();
            }
            return nowId;
        }

        /// <summary>
        /// 画面単位の作業トランザクションを開始する
        /// </summary>
        public void createSession()
        {
            // Stores the new sequence number under the session-local key "s_id", so script
            // sections that read the session map can use it to tag rows of this screen's work.
            thisForm.setSessionLocalString("s_id", this.getSessionId());
        }

        /// <summary>
        /// リスト初期化
        /// </summary>
        protected void initGrid()
        {
            // Walks every control the form exposes and configures each BaseGrid it finds; other
            // control types are skipped.
            foreach (Control wControl in thisForm.AllControls)
            {
                if (wControl is BaseGrid)
                {
                    BaseGrid wGrid = (BaseGrid)wControl;
                    wGrid.configure();
                }
            }
        }

        /// <summary>
        /// 初期表示
        /// </summary>
        public void init()
        {
            // The form is configured before its grids, so grid setup runs against a form that is
            // already set up.
            this.thisForm.configure();
            this.initGrid();
        }

        /// <summary>
        /// 簡易検索に設定するメッセージIDを返す
        /// （上位クラスでオーバーライドして使用する）
        /// </summary>
        /// <returns></returns>
        protected virtual string searchNoRecMsgId
        {
            get
            {
                // Subclasses return a different message id to change what search, searchGrids and
                // searchGrid show when nothing is found.
                return "HMSVCOMN_05"; // 「該当するデータは存在しません。」
            }
        }

        /// <summary>
        /// 検索前処理（上位クラスでオーバーライドして使用する）
        /// falseを返す場合、検索処理中断
        /// </summary>
        /// <returns></returns>
        protected virtual bool prepareSearch()
        {
            // The default lets every search continue; an override returning false stops search
            // before any data is loaded and shows no message.
            return true;
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <returns></returns>
        public bool search()
        {
            // Search keys are taken from the form first, so an override of prepareSearch already
            // sees the current key values.
            thisForm.setKeys();
            bool result = this.prepareSearch();
            if (!result)
            {
                return false;
            }
            // loadBind returning false is treated as "no data": the no-record message is shown and
            // the "loaded" event is not raised.
            result = thisForm.loadBind(this);
            if (!result)
            {
                MessageUtil.showMessage(this.searchNoRecMsgId);
                return false;
            }
            // Runs only after a successful load, so "loaded" handlers can rely on the form holding
            // the fetched record.
            this.checkFormEvent("loaded");
            return true;
        }
        
        /// <summary>
        /// フォームイベントチェック
        /// </summary>
        /// <param name="eventId"></param>
        public void checkFormEvent(string eventId)
        {
            thisForm.checkFormEvent(eventId);
        }

        /// <summary>
        /// リスト検索
        /// </summary>
        public bool searchGrids(bool isScriptMode, bool isShowMessage)
        {
            // Loads every grid on the form in turn; each grid fires its own "loaded" check after
            // it is filled.
            foreach (Control wControl in thisForm.AllControls)
            {
                if (wControl is BaseGrid)
                {
                    BaseGrid wGrid = (BaseGrid)wControl;
                    // Static grids keep their fixed content and are never reloaded here.
                    if (wGrid.StaticMode)
                    {
                        continue;
                    }
                    // Grids in manual entry mode are also left alone, so rows the user typed are
                    // not replaced by a reload.
                    if (wGrid.RegistManualMode)
                    {
                        continue;
                    }
                    // isScriptMode chooses between the script-driven load and the plain bind for
                    // every grid in this pass.
                    if (isScriptMode)
                    {
                        wGrid.loadScriptBind(this);
                    }
                    else
                    {
                        wGrid.loadBind(this);
                    }
                    wGrid.checkAllEvent("loaded");
                    if (isShowMessage)
                    {
                        // The check runs per grid, so with isShowMessage set, two empty grids show
                        // the no-record message twice.
                        if (wGrid.RowCount < 1)
                        {
                            MessageUtil.showMessage(this.searchNoRecMsgId);
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 検索処理（入力チェックあり）
        /// </summary>
        /// <returns></returns>
        public bool processSearch()
        {
            // Required-field checks run first; if any fails, search is not called and nothing is
            // loaded.
            bool result = thisForm.checkNeed();
            if (!result)
            {
                return false;
            }

            result = this.search();
            if (!result)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// 入力項目表示値設定（文字列 codefield型）
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="sValue"></param>
        public void setFieldString(string objectId, string sValue)
        {
            // objectId names a form control; the value is set through the form, not on the control
            // directly.
            thisForm.setObjectString(objectId, sValue);
        }
        /// <summary>
        /// 入力項目表示値取得（文字列 codefield型）
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public string getFieldString(string objectId)
        {
            return thisForm.getObjectString(objectId);
        }

        /// <summary>
        /// 入力項目使用可否取得
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public bool getFieldEnabled(string objectId)
        {
            // The value comes straight from the form's getObjectLocked for the same id.
            return thisForm.getObjectLocked(objectId);
        }

        /// <summary>
        /// 入力項目表示可否取得
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public bool getFieldVisible(string objectId)
        {
            return thisForm.getObjectVisible(objectId);
        }

        /// <summary>
        /// 入力項目使用可否変更
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="isEnabled"></param>
        public void setFieldEnabled(string objectId, bool isEnabled)
        {
            // Passes isEnabled unchanged to the form's lockObject.
            thisForm.lockObject(objectId, isEnabled);
        }

        /// <summary>
        /// 入力項目表示可否変更
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="isVisible"></param>
        public void setFieldVisible(string objectId, bool isVisible)
        {
            thisForm.showObject(objectId, isVisible);
        }

        /// <summary>
        /// フォーカスを設定する
        /// </summary>
        /// <param name="objectId"></param>
        public void focusField(string objectId)
        {
            thisForm.focusObject(objectId);
        }

        /// <summary>
        /// フォーカスを設定する
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="resetFlg"></param>
        public void focusField(string objectId, bool resetFlg)
        {
            // Both overloads move focus through the form; this one also passes resetFlg on to
            // focusObject.
            thisForm.focusObject(objectId, resetFlg);
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void end()
        {
            // Closes the bound form; the form's own closing handling decides what happens next.
            thisForm.Close();
        }

        /// <summary>
        /// 別窓表示
        /// </summary>
        /// <param name="newForm"></param>
        /// <returns></returns>
        public DialogResult showModal(BaseForm newForm)
        {
            // CenterParent plus ShowDialog blocks the caller until the child form closes and
            // returns that form's DialogResult.
            newForm.StartPosition = FormStartPosition.CenterParent;
            return newForm.ShowDialog();
        }

        /// <summary>
        /// 別窓表示(modaless)
        /// </summary>
        /// <param name="newForm"></param>
        /// <returns></returns>
        public void showNormal(BaseForm newForm)
        {
            // Modeless: Show returns at once, and Activate brings the new window to the front. The
            // window is centred on the screen instead of over the parent.
            newForm.StartPosition = FormStartPosition.CenterScreen;
            newForm.Show();
            newForm.Activate();
        }


        /// <summary>
        /// 入力書き出し(ローカルデータベースの登録等に使用する)
        /// </summary>
        public void setInput()
        {
            // Writes the current input values out through the form, for example before a local
            // database update.
            thisForm.setInput();
        }

        /// <summary>
        /// レポート出力(通常業務用）
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="isPreview"></param>
        /// <param name="paramList"></param>
        public bool outputReport(string pid, bool isPreview, ArrayList paramList)
        {
            // The short overloads fill in defaults: a confirmation prompt and an empty printer id.
            return outputReport(pid, isPreview, paramList, true);
        }

        /// <summary>
        /// レポート出力(通常業務用）
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="isPreview"></param>
        /// <param name="paramList"></param>
        /// <param name="needConfirm"></param>
        public bool outputReport(string pid, bool isPreview, ArrayList paramList, bool needConfirm)
        {
            // An empty printerId is passed on to ReportUtil.printMain as it is.
            return outputReport(pid, isPreview, paramList, needConfirm, "");
        }


        /// <summary>
        /// レポート出力(通常業務用）
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="isPreview"></param>
        /// <param name="paramList"></param>
        /// <param name="needConfirm"></param>
        public bool outputReport(string pid, bool isPreview, ArrayList paramList, bool needConfirm, string printerId)
        {
            // When needConfirm is set, the HMSVCOMN_11 prompt must return OK; any other answer
            // stops before a report is built.
            if (needConfirm)
            {
                if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_11"))
                {
                    return true;
                }
            }

            // The first argument is "1" for preview and "0" for print, followed by the report id.
            string sParam = "";
            sParam = isPreview ? "1" : "0";
            // U+0008 (backspace) separates the arguments. Example: isPreview true, pid "R01",
            // params "a","b" give "1\bR01\ba\bb", which the split below turns into
            // {"1","R01","a","b"}.
            sParam += "\u0008" + pid;

            // Every element of paramList must be a string; foreach casts each one and throws on
            // any other type.
            foreach (string wParam in paramList)
            {
                sParam += "\u0008" + wParam;
            }

            ReportUtil repUtil = new ReportUtil();
            // StringSplitOptions.None keeps empty entries, so an empty parameter still holds its
            // position in the array.
            bool result = repUtil.printMain(sParam.Split(new string[] { "\u0008" }, StringSplitOptions.None), printerId);
            if (!result)
            {
                // A failed print shows the HMSVCOMN_05 message.
                MessageUtil.showMessage("HMSVCOMN_05");
                return true;
            }

            return true;
        }


        /// <summary>
        /// レポート出力(スクリプト設定で使用する)
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="isPreview"></param>
        /// <param name="paramList"></param>
        /// <param name="needConfirm"></param>
        public bool outputReportExec(string pid, bool isPreview, ArrayList paramList, bool needConfirm)
        {
            // The same confirmation and argument building as outputReport, but the report runs in
            // a separate process instead of inside this one.
            if (needConfirm)
            {
                if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_11"))
                {
                    return true;
                }
            }

            string sParam = "";
            sParam = isPreview ? "1" : "0";
            // The argument string is built with U+0008 separators exactly as in outputReport.
            sParam += "\u0008" + pid;

            foreach (string wParam in paramList)
            {
                sParam += "\u0008" + wParam;
            }

            // The separators become single spaces with no quoting. Example: "1\bR01\ba" is passed
            // to hmsrepboot.exe as "1 R01 a". A zero exit code from execProcess counts as success.
            int result = FileUtil.execProcess("hmsrepboot.exe", sParam.Replace("\u0008", " "));
            bool flg = result == 0;
            if (!flg)
            {
                // A non-zero exit code shows the HMSVCOMN_05 message.
                MessageUtil.showMessage("HMSVCOMN_05");
                return true;
            }

            return true;
        }

        /// <summary>
        /// CSV出力
        /// </summary>
        public void outputCsv()
        {
            // Every grid on the form writes its own CSV; how each one picks its file and columns
            // lies in BaseGrid.outputCsv.
            foreach (Control wControl in thisForm.AllControls)
            {
                if (wControl is BaseGrid)
                {
                    BaseGrid wGrid = (BaseGrid)wControl;
                    wGrid.outputCsv();
                }
            }
        }


        /// <summary>
        /// リスト入力モード(隠し行を追加して入力する場合に使用する）
        /// </summary>
        /// <param name="isAddMode"></param>
        protected void setGridAddMode(bool isAddMode)
        {
            // Turns the grids' new-row line on or off for entry mode.
            foreach (Control wControl in thisForm.AllControls)
            {
                if (wControl is BaseGrid)
                {
                    BaseGrid wGrid = (BaseGrid)wControl;
                    // Read-only grids never get a new-row line, whatever isAddMode is.
                    wGrid.AllowUserToAddRows = wGrid.ReadOnly ? false : isAddMode;
                }
            }
        }

        /// <summary>
        /// リストを入力対象項目の一行目へ移動する
        /// </summary>
        protected void setListFieldFirstPos()
        {
            // The default keeps newLineMode off, so no new row is added when a grid has nothing to
            // enter.
            this.setListFieldFirstPos(false);
        }

        /// <summary>
        /// リストを入力対象項目の一行目へ移動する
        /// </summary>
        /// <param name="newLineMode">入力なしの場合に、新規行追加かどうか</param>
        protected void setListFieldFirstPos(bool newLineMode)
        {
            // Every grid that allows input is asked to move to its first entry cell.
            foreach (Control wControl in thisForm.AllControls)
            {
                if (wControl is BaseGrid)
                {
                    BaseGrid wGrid = (BaseGrid)wControl;
                    // Read-only grids keep their current position.
                    if (wGrid.ReadOnly)
                    {
                        continue;
                    }
                    // With newLineMode true, a grid that has no entry yet adds a new row to start
                    // on.
                    wGrid.moveFirstCell(newLineMode);
                }
            }
        }

        /// <summary>
        /// スクリプトデータ移動
        /// </summary>
        /// <param name="sectionId"></param>
        protected bool updateScriptCommit(string sectionId)
        {
            // Runs the section on this logic's own connection; updateOleScriptCommit uses a new
            // OleDbLogic instead.
            return this.updateScriptCommit(this, sectionId);
        }
        /// <summary>
        /// スクリプトデータ移動(OLEDB)
        /// </summary>
        /// <param name="sectionId"></param>
        protected bool updateOleScriptCommit(string sectionId)
        {
            // A fresh OleDbLogic is built for each call, so nothing carries over from one call to
            // the next.
            return this.updateScriptCommit(new OleDbLogic(), sectionId);
        }
        /// <summary>
        /// スクリプトデータ移動
        /// </summary>
        /// <param name="sectionId"></param>
        protected bool updateScriptCommit(BaseLogic logic, string sectionId)
        {
            // The script file is picked by the form's databaseProgramId and the section by
            // sectionId. The empty third argument and the session-local map go with every script
            // call in this class.
            return logic.executeFileCommit(
                this._thisForm.databaseProgramId(),
                sectionId,
                "",
                thisForm.getSessionLocalMap());
        }

        /// <summary>
        /// スクリプトデータ移動
        /// </summary>
        /// <param name="sectionId"></param>
        protected bool updateScript(string sectionId)
        {
            // Same arguments as updateScriptCommit, but it calls executeFile on this logic rather
            // than executeFileCommit.
            return executeFile(
                this._thisForm.databaseProgramId(),
                sectionId,
                "",
                thisForm.getSessionLocalMap());
        }

        /// <summary>
        /// 検索ボタン押下イベント
        /// </summary>
        public void searchEvent()
        {
            // Hands the search button action to the form's searchObject.
            thisForm.searchObject();
        }

        /// <summary>
        /// 検索フォームを返す
        /// （上位クラスでオーバーライドして使用する）
        /// </summary>
        /// <param name="procId"></param>
        /// <returns></returns>
        protected virtual ISearchForm getSearchForm(string procId)
        {
            // The base class offers no search form, so searchItem and searchGridItem return at
            // once unless a subclass overrides this.
            return null;

        }

        /// <summary>
        /// 検索結果を取得する
        /// </summary>
        /// <param name="sForm"></param>
        /// <returns></returns>
        public string getSearchValue(ISearchForm sForm)
        {
            // SearchUtil reads the chosen value from the search form for this form's program id;
            // an empty string means nothing was picked.
            return SearchUtil.getSearchValue(sForm, thisForm.databaseProgramId());
        }

        /// <summary>
        /// 項目検索
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="procId"></param>
        public void searchItem(string fieldId, string procId)
        {
            // procId picks which search form the subclass returns; null means this field has no
            // search.
            ISearchForm sForm = this.getSearchForm(procId);
            if (sForm == null)
            {
                // 検索対象でない場合は処理中断
                return;
            }
            string ret = this.getSearchValue(sForm);
            if (!string.Empty.Equals(ret))
            {
                // The chosen value is written to the field and focus moves there before the
                // simulated Tab, so the Tab leaves this field.
                this.setFieldString(fieldId, ret);
                this.focusField(fieldId);
                Control wc = thisForm.getControl(fieldId);
                if (wc is BaseTextBox)
                {
                    BaseTextBox wBase = (BaseTextBox)wc;
                    // In EnterValidateMode the flag is raised so the text box runs its Enter-key
                    // validation when the Tab moves focus away.
                    if (wBase.EnterValidateMode)
                    {
                        wBase.EnterKeyFlg = true;
                    }
                }
                // SendKeys sends a Tab to the active window, which moves focus to the next control
                // and runs the field's leave and validation handling for the new value.
                SendKeys.Send("{TAB}");
            }
            else
            {
                // With no value chosen, focus just returns to the field and its content is kept.
                this.focusField(fieldId);
            }
        }

        /// <summary>
        /// リスト内項目検索
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="procId"></param>
        public void searchGridItem(string fieldId, string colId
            , string procId, string afterEventId)
        {
            // The grid version of searchItem: the chosen value goes to column colId of the grid
            // named by fieldId.
            ISearchForm sForm = this.getSearchForm(procId);
            if (sForm == null)
            {
                // 検索対象でない場合は処理中断
                return;
            }
            string ret = this.getSearchValue(sForm);
            if (!string.Empty.Equals(ret))
            {
                this.setListFieldString(fieldId, colId, ret);
                // An empty afterEventId means no follow-up event; otherwise the form runs that
                // event after the cell is set and before focus returns.
                if (!"".Equals(afterEventId))
                {
                    thisForm.actionEvent(afterEventId);
                }
                this.focusField(fieldId);
            }
            else
            {
                this.focusField(fieldId);
            }
        }

        /// <summary>
        /// 画面セッション固定の変数に値を設定する
        /// </summary>
        /// <param name="keyId"></param>
        /// <param name="setValue"></param>
        public void setSessionLocalString(string keyId, string setValue)
        {
            // Session-local values live on the form and are passed to every script call, which is
            // how selectScript results reach later sections.
            thisForm.setSessionLocalString(keyId, setValue);
        }

        /// <summary>
        /// 画面からの引き渡しセッションを取得する
        /// </summary>
        /// <param name="keyId"></param>
        /// <returns></returns>
        public string getSessionString(string keyId)
        {
            // Reads a value handed over in the form's session, for example from the screen that
            // opened it.
            return thisForm.getSessionString(keyId);
        }

        /// <summary>
        /// スクリプトファイル読込
        /// </summary>
        /// <param name="sectionId">スクリプトファイルセクション名</param>
        public ArrayList selectScriptList(string sectionId)
        {
            // Returns one Hashtable per row, keyed by column name, as outputCsvScript and
            // selectScript read it.
            return this.selectScriptList(this, sectionId);
        }

        /// <summary>
        /// スクリプトファイル読込
        /// </summary>
        /// <param name="sectionId">スクリプトファイルセクション名</param>
        /// <param name="ds">データをセットするデータセット</param>
        /// <param name="srcTable">srcTableのテーブル名</param>
        public void selectScriptSet(string sectionId, DataSet ds, string srcTable)
        {
            // Fills table srcTable of the given DataSet rather than returning a row list.
            this.selectScriptSet(this, sectionId, ds, srcTable);
        }


        /// <summary>
        /// スクリプトファイル読込(OLEDB)
        /// </summary>
        /// <param name="sectionId"></param>
        public ArrayList selectOleScriptList(string sectionId)
        {
            // Runs the section through a new OleDbLogic, with the same program id and session map.
            return this.selectScriptList(new OleDbLogic(), sectionId);
        }

        /// <summary>
        /// スクリプトファイル読込
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="sectionId">スクリプトファイルセクション名</param>
        public ArrayList selectScriptList(BaseLogic logic, string sectionId)
        {
            // Program id, section and session map are sent exactly as in updateScriptCommit, so
            // script files select with the same session variables they update with.
            return logic.selectFile(
                this._thisForm.databaseProgramId(),
                sectionId,
                "",
                thisForm.getSessionLocalMap());
        }

        /// <summary>
        /// スクリプトファイル読込
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="sectionId">スクリプトファイルセクション名</param>
        /// <param name="ds">データをセットするデータセット</param>
        /// <param name="srcTable">srcTableのテーブル名</param>
        public void selectScriptSet(BaseLogic logic, string sectionId, DataSet ds, string srcTable)
        {
            // Uses the same arguments as selectFile, with the target DataSet and table name added.
            logic.selectFileSet(
                this._thisForm.databaseProgramId(),
                sectionId,
                "",
                thisForm.getSessionLocalMap(),
                ds,
                srcTable);
        }


        /// <summary>
        /// スクリプト結果を画面変数に置く
        /// </summary>
        /// <param name="sectionId"></param>
        public void selectScript(string sectionId)
        {
            // Loads the section's first row into session-local variables, using this logic's
            // connection.
            this.selectScript(this, sectionId);
        }

        /// <summary>
        /// スクリプト結果を画面変数に置く(OLEDB)
        /// </summary>
        /// <param name="sectionId"></param>
        public void selectOleScript(string sectionId)
        {
            this.selectScript(new OleDbLogic(), sectionId);
        }

        /// <summary>
        /// スクリプト結果を画面変数に置く
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="sectionId"></param>
        public void selectScript(BaseLogic logic, string sectionId)
        {
            // Only the first row counts; later rows are ignored, and an empty result leaves the
            // session map as it was.
            ArrayList result = this.selectScriptList(logic, sectionId);
            if (result.Count > 0)
            {
                Hashtable map = (Hashtable)result[0];
                // Each column becomes a session-local key with the same name. Example: a row
                // {"CNT": 3} sets "CNT" to "3", and a later script can read it from the session
                // map.
                foreach (DictionaryEntry setItem in map)
                {
                    this.setSessionLocalString(
                        (string)setItem.Key,
                        setItem.Value.ToString());
                }
            }
        }


        /// <summary>
        /// リストデータ取得
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="colId"></param>
        /// <returns></returns>
        public string getListFieldString(string fieldId, string colId)
        {
            // The control named fieldId is cast to BaseGrid, so the id must name a grid; any other
            // control throws here.
            BaseGrid setGrid = (BaseGrid)thisForm.getControl(fieldId);
            return setGrid.getEventString(colId);
        }


        /// <summary>
        /// リストデータ設定
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="colId"></param>
        /// <param name="wValue"></param>
        public void setListFieldString(string fieldId, string colId, string wValue)
        {
            BaseGrid setGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Writes through the grid's setEventString, which searchGridItem also uses to fill a
            // cell.
            setGrid.setEventString(colId, wValue);
        }

        /// <summary>
        /// 選択行の値を取得する
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public string getListFieldSelectedValue(string fieldId, string[] getIds)
        {
            // Returns an empty string when no row is selected, without asking the grid for values.
            string ret = string.Empty;
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            if (wGrid.isRowSelected())
            {
                // getIds lists the columns to read from the selected row; the grid builds the
                // returned string.
                ret = wGrid.getSelectedValue(getIds);
            }
            return ret;
        }

        /// <summary>
        /// チェック列の値(空白不可)をリストで取得する
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public ArrayList getListFieldCheckedKeys(string fieldId)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // The grid collects the keys of its checked rows.
            return wGrid.getCheckedKeys();
        }

        /// <summary>
        /// チェック列の値(空白不可)をリストで取得する
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public ArrayList getListFieldCheckedValues(string fieldId, string[] getIds)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Like getListFieldCheckedKeys, but the grid returns the values of the columns in
            // getIds for each checked row.
            return wGrid.getCheckedValues(getIds);
        }

        /// <summary>
        /// グループ内項目クリア
        /// </summary>
        /// <param name="sGroupId"></param>
        public void clearGroupFields(string sGroupId)
        {
            // Groups are known only to the form; the group id is passed on as is.
            thisForm.clearGroup(sGroupId);
        }


        /// <summary>
        /// グループ内項目の使用可否を設定する
        /// </summary>
        /// <param name="sGroupId"></param>
        public void setGroupEnabled(string sGroupId, bool isEnabled)
        {
            thisForm.lockGroup(sGroupId, isEnabled);
        }

        /// <summary>
        /// グループ内項目の表示可否を設定する
        /// </summary>
        /// <param name="sGroupId"></param>
        public void setGroupVisible(string sGroupId, bool isVisible)
        {
            thisForm.showGroup(sGroupId, isVisible);
        }

        /// <summary>
        /// 画面内コントロールを全て変更不能にする(画面照会用)
        /// </summary>
        /// <returns></returns>
        public void readOnlyAll(bool lockFlg, ArrayList excepts)
        {
            // lockFlg goes to the form's setAllReadOnly, and the controls listed in excepts are
            // left out of the change.
            thisForm.setAllReadOnly(lockFlg, excepts);
        }


        /// <summary>
        /// 入力必要チェック
        /// </summary>
        /// <returns></returns>
        public bool checkNeed()
        {
            // The same required-field check that processSearch runs before searching.
            return thisForm.checkNeed();
        }


        /// <summary>
        /// 入力必要チェック(引数で指定)
        /// </summary>
        /// <returns></returns>
        public bool checkNeedItems(ICollection targetIds)
        {
            // Limits the required check to the ids in targetIds.
            return thisForm.checkNeed(targetIds);
        }

        /// <summary>
        /// 入力使用可否チェック(引数で指定)
        /// </summary>
        /// <returns></returns>
        public bool checkInputItems(ICollection targetIds)
        {
            // Checks only the items listed in targetIds through the form's checkInput.
            return thisForm.checkInput(targetIds);
        }


        /// <summary>
        /// CSVファイル作成
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <param name="sectionId"></param>
        /// <param name="colIds"></param>
        /// <returns></returns>
        public bool outputCsvScript(
            string outputFilename, string sectionId, ICollection colIds)
        {
            // Defaults: a header row from the column ids, and no quoting.
            return outputCsvScript(outputFilename, sectionId, colIds, true, false);
        }


        /// <summary>
        /// CSVファイル作成
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <param name="sectionId"></param>
        /// <param name="colIds"></param>
        /// <param name="needHeader"></param>
        /// <returns></returns>
        public bool outputCsvScript(
            string outputFilename, string sectionId, ICollection colIds,
            bool needHeader)
        {
            // Keeps the header choice and turns quoting off.
            return outputCsvScript(outputFilename, sectionId, colIds, needHeader, false);
        }


        /// <summary>
        /// CSVファイル作成(エスケープ文字)
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <param name="sectionId"></param>
        /// <param name="colIds"></param>
        /// <returns></returns>
        public bool outputCsvScript(
            string outputFilename, string sectionId, ICollection colIds, bool needHeader, bool isEscape)
        {
            // A null customHeader makes the full overload build the header from colIds.
            return outputCsvScript(outputFilename, sectionId, colIds, needHeader, null, isEscape);
        }


        /// <summary>
        /// CSVファイル作成(カスタムヘッダ)
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <param name="sectionId"></param>
        /// <param name="colIds"></param>
        /// <param name="needHeader"></param>
        /// <param name="customHeader"></param>
        /// <returns></returns>
        public bool outputCsvScript(
            string outputFilename, string sectionId, ICollection colIds,
            bool needHeader, string customHeader)
        {
            // The custom header is written verbatim instead of the column list.
            return outputCsvScript(outputFilename, sectionId, colIds, needHeader, customHeader, false);
        }


        /// <summary>
        /// CSVファイル作成(カスタムヘッダ、エスケープ文字)
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <param name="sectionId"></param>
        /// <param name="colIds"></param>
        /// <param name="needHeader"></param>
        /// <param name="customHeader"></param>
        /// <returns></returns>
        public bool outputCsvScript(
            string outputFilename, string sectionId, ICollection colIds,
            bool needHeader, string customHeader, bool isEscape)
        {
            // Held outside try so the finally block can close the file when writing throws.
            StreamWriter outputWriter = null;
            string wOneData = "";

            try
            {
                // The rows come from the script section with the form's session map; with no rows
                // it returns false and no file is created or overwritten.
                ArrayList datalist = this.selectScriptList(sectionId);
                if (datalist.Count < 1)
                {
                    return false;
                }
                // false for append overwrites any existing file; text is encoded as Shift-JIS.
                outputWriter = new StreamWriter(
                    outputFilename, false, Encoding.GetEncoding("shift-jis"));
                if (needHeader)
                {
                    if (datalist.Count > 0)
                    {
                        wOneData = "";
                        // A custom header is written verbatim, so its column count is not checked
                        // against colIds.
                        if (customHeader != null)
                        {
                            wOneData = customHeader;
                        }
                        else
                        {
                            // Column ids are joined with commas. Example: colIds "ID","NAME" give
                            // the header line "ID,NAME".
                            int cnt = 0;
                            foreach (string wColId in colIds)
                            {
                                if (cnt > 0)
                                {
                                    wOneData += ",";
                                }
                                wOneData += wColId;
                                cnt++;
                            }
                        }
                        outputWriter.WriteLine(wOneData);
                    }
                }
                // Each row gives one line, with values in colIds order taken from the row's
                // Hashtable by column id.
                foreach (Hashtable wRow in datalist)
                {
                    wOneData = "";
                    int cnt = 0;
                    foreach (string wColId in colIds)
                    {
                        // A comma goes before every value except the first, so a line has no
                        // trailing comma.
                        if (cnt > 0)
                        {
                            wOneData += ",";
                        }
                        // ダブルクォーテーションを付与する
                        if (isEscape)
                        {
                            string esc = "\"";
                            // Wraps the value in quotes and doubles the quotes inside it.
                            wOneData += esc + DbUtil.getDbStringNoTrim(wRow[wColId]).Replace(esc, esc + esc) + esc;
                        }
                        else
                        {
                            // Without isEscape the value goes out raw, so a comma or line break
                            // inside a value reaches the file unquoted.
                            wOneData += DbUtil.getDbStringNoTrim(wRow[wColId]);
                        }
                        cnt++;
                    }
                    outputWriter.WriteLine(wOneData);
                }
                // After the explicit close the writer is set to null, so the finally block does
                // not close it a second time.
                outputWriter.Flush();
                outputWriter.Close();
                outputWriter = null;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Reached only when an exception left the writer open; closing it releases the
                // file.
                if (outputWriter != null)
                {
                    outputWriter.Close();
                    outputWriter = null;
                }
            }
            return true;
        }

        /// <summary>
        /// CSVファイル作成
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <param name="sectionId"></param>
        /// <param name="colIds"></param>
        /// <param name="colTbl"></param>
        /// <returns></returns>
        public bool outputCsvScriptFixed(
            string outputFilename, string sectionId,
            ArrayList colIds, Hashtable colTbl)
        {
            // Fixed-width export: every column is padded or cut to its width and written with no
            // separators.
            StreamWriter outputWriter = null;
            string wOneData = "";

            try
            {
                // As in outputCsvScript, no rows means false and no file.
                ArrayList datalist = this.selectScriptList(sectionId);
                if (datalist.Count < 1)
                {
                    return false;
                }
                // Overwrites the target with Shift-JIS text.
                outputWriter = new StreamWriter(
                    outputFilename, false, Encoding.GetEncoding("shift-jis"));
                foreach (Hashtable wRow in datalist)
                {
                    wOneData = "";
                    int cnt = 0;
                    foreach (string wColId in colIds)
                    {
                        int fixLength = 0;
                        // colTbl maps each column id to its width. A width that does not parse
                        // leaves fixLength at 0, and colTbl[wColId].ToString() throws if colTbl
                        // has no entry for the id.
                        int.TryParse(colTbl[wColId].ToString(), out fixLength);
                        string wVal = DbUtil.getDbStringNoTrim(wRow[wColId]);
                        // PadRight pads to fixLength characters, then BaseLogic.LeftB cuts the
                        // result to fixLength. Example: width 5 turns "AB" into "AB   " before
                        // LeftB.
                        wVal = BaseLogic.LeftB(wVal.PadRight(fixLength), fixLength);
                        wOneData += wVal;
                        cnt++;
                    }
                    // Column values are joined directly, so each line is the sum of its column
                    // widths long.
                    outputWriter.WriteLine(wOneData);
                }
                outputWriter.Flush();
                outputWriter.Close();
                outputWriter = null;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (outputWriter != null)
                {
                    outputWriter.Close();
                    outputWriter = null;
                }
            }
            return true;
        }

        /// <summary>
        /// チェック用データ設定
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="condFields"></param>
        public void setListCondFields(string fieldId, string[] condFields)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Passes the condition field ids to the grid's setCondFields.
            wGrid.setCondFields(condFields);
        }

        /// <summary>
        /// 画面の入力が変更されているかどうか確認する
        /// </summary>
        /// <returns></returns>
        public bool isChanged()
        {
            // The form keeps ChangeFlg; setChangeFlg changes it through inputChanged.
            return thisForm.ChangeFlg;
        }

        /// <summary>
        /// 入力中断
        /// </summary>
        public bool confirmLost()
        {
            // With no unsaved change it returns true at once; otherwise the HMSVCOMN_15 prompt
            // must return OK before true is returned.
            if (this.isChanged())
            {
                if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_15"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 入力フラグ設定
        /// </summary>
        /// <param name="changeFlg"></param>
        public void setChangeFlg(bool changeFlg)
        {
            thisForm.inputChanged(changeFlg);
        }

        /// <summary>
        /// 項目複写(Hashtableは 複写先の項目IDをキー 複写元の項目IDを値で指定する）
        /// </summary>
        /// <param name="copyTbl"></param>
        public void copyFields(Hashtable copyTbl)
        {
            // Keys are destination ids and values are source ids. Example: {"B":"A"} copies field
            // A into field B. Hashtable order is not fixed, so a field that is both a source and a
            // destination may be copied before or after it changes.
            foreach (DictionaryEntry wEntry in copyTbl)
            {
                string copyObject = (string)wEntry.Key;
                string originalObject = (string)wEntry.Value;
                thisForm.setObjectString(copyObject,
                    thisForm.getObjectString(originalObject));
            }
        }

        /// <summary>
        /// リストへ行追加
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="iCnt"></param>
        public bool insertRow(string fieldId, int iCnt)
        {
            // A row must be selected first; otherwise the HMSVCOMN_17 message is shown and false
            // is returned.
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            if (!wGrid.isRowSelected())
            {
                MessageUtil.showMessage("HMSVCOMN_17");
                return false;
            }
            // iCnt is passed to the grid's insertRow, which decides where the rows go.
            wGrid.insertRow(iCnt);
            return true;
        }

        /// <summary>
        /// 選択行を削除(確認あり)
        /// </summary>
        /// <param name="fieldId"></param>
        public bool deleteSelectedRow(string fieldId)
        {
            // Deletes with the confirmation prompt on.
            return this.deleteSelectedRow(fieldId, true);
        }

        /// <summary>
        /// 選択行を削除
        /// </summary>
        /// <param name="fieldId"></param>
        public bool deleteSelectedRow(string fieldId, bool isConfirm)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            if (!wGrid.isRowSelected())
            {
                MessageUtil.showMessage("HMSVCOMN_17");
                return false;
            }
            // The HMSVCOMN_16 prompt must return OK before the row goes; any other answer keeps
            // the row and returns false.
            if (isConfirm)
            {
                if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_16"))
                {
                    return false;
                }
            }
            // The selected row is hidden rather than removed, and the grid decides how the hidden
            // row is handled later.
            wGrid.hideSelectedRow();
            return true;
        }

        /// <summary>
        /// 画面の背景色を変更する
        /// </summary>
        /// <param name="iCol"></param>
        public void setBackColor(Color iCol)
        {
            // Changes only the form's own BackColor; child controls with their own colors keep
            // them.
            thisForm.BackColor = iCol;
        }

        /// <summary>
        /// リスト内項目ロック(一括設定用)
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="rowNo"></param>
        /// <param name="targetIds"></param>
        /// <param name="isEnabled"></param>
        public void setListFieldEnabled(string fieldId, int rowNo, string[] targetIds, bool isEnabled)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Sets the enabled state of the listed columns in row rowNo all at once.
            wGrid.lockFields(rowNo, targetIds, isEnabled);
        }

        /// <summary>
        /// リスト選択行設定
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="rowNo"></param>
        /// <param name="isSelected"></param>
        public void setListSelectRow(string fieldId, int rowNo, bool isSelected)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // rowNo picks the row, and isSelected selects or clears it.
            wGrid.setRowSelected(rowNo, isSelected);
        }

        /// <summary>
        /// リスト内のデータ全取得(リスト入力モード時のみ有効）
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="targetIds"></param>
        public ArrayList getListFieldAllRowsValue(string fieldId, string[] targetIds)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Returns one entry per grid row holding the columns in targetIds.
            return wGrid.getAllRowsValue(targetIds);
        }

        /// <summary>
        /// リスト内の値で一致する行を取得する
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="colId"></param>
        /// <param name="cValue"></param>
        /// <returns></returns>
        public int getListFieldMatchRow(string fieldId, string colId, string cValue)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // The grid searches column colId for cValue and returns the row number it finds.
            return wGrid.getMatchRowNo(colId, cValue);
        }

        /// <summary>
        /// リストへ一行を追加する
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="map"></param>
        public void setListFieldAppendRow(string fieldId, Hashtable map)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // map supplies the new row's values, keyed by column id.
            wGrid.appendRow(map);
        }

        /// <summary>
        /// フォーカスを設定する
        /// </summary>
        /// <param name="fieldId"></param>
        public void setListFieldFocus(string fieldId, int iRowNo, string colId)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Moves focus to the cell at row iRowNo, column colId.
            wGrid.focusCell(iRowNo, colId);
        }

        /// <summary>
        /// リスト内のデータ全設定(リスト入力モード時のみ有効）
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="map"></param>
        public void setListFieldAllValue(string fieldId, Hashtable map)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Passes map to the grid's setAllRowsValue, which writes it into the grid's rows.
            wGrid.setAllRowsValue(map);
        }

        /// <summary>
        /// リストの最終行変更の際に全レコードにイベントを発生させる
        /// </summary>
        /// <param name="fieldId"></param>
        public void raiseListFieldAllEvent(string fieldId, string colId)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Has the grid raise the event of column colId for all of its rows.
            wGrid.raiseAllRowsEvent(colId);
        }

        /// <summary>
        /// 項目１未使用時用リスト検索（入力なしで理由を選ばせたい場合などに使う）
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="isScriptMode"></param>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public bool searchGrid(BaseLogic logic, string fieldId, bool isScriptMode, bool isShowMessage)
        {
            // Loads one grid by id and, unlike searchGrids, ignores StaticMode and
            // RegistManualMode, so a static or manual grid named here is still reloaded.
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            if (isScriptMode)
            {
                wGrid.loadScriptBind(logic);
            }
            else
            {
                wGrid.loadBind(logic);
            }
            // The "loaded" check runs after the load, as in searchGrids.
            wGrid.checkAllEvent("loaded");
            if (isShowMessage)
            {
                // An empty result shows the subclass's no-record message when isShowMessage is
                // set.
                if (wGrid.RowCount < 1)
                {
                    MessageUtil.showMessage(this.searchNoRecMsgId);
                }
            }
            return true;
        }

        /// <summary>
        /// 項目１未使用時用リスト検索（入力なしで理由を選ばせたい場合などに使う）
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="isScriptMode"></param>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public bool searchGrid(string fieldId, bool isScriptMode, bool isShowMessage)
        {
            // Loads the grid with this logic's own connection.
            return this.searchGrid(this,
                fieldId, isScriptMode, isShowMessage);
        }

        /// <summary>
        /// 項目１未使用時用リスト検索（入力なしで理由を選ばせたい場合などに使う）OLEDB
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="isScriptMode"></param>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public bool searchOleGrid(string fieldId, bool isScriptMode, bool isShowMessage)
        {
            // Loads the grid through a new OleDbLogic.
            return this.searchGrid(new OleDbLogic(),
                fieldId, isScriptMode, isShowMessage);
        }

        /// <summary>
        /// CSV出力１
        /// </summary>
        public void outputCsvOne(string fieldId)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Unlike outputCsv, only the named grid writes its CSV.
            wGrid.outputCsv();
        }


        /// <summary>
        /// セッション変数クリア(複数指定可能）
        /// </summary>
        public void clearSessionLocal(string[] fields)
        {
            // Each listed key is removed from the form's session-local map, so later script calls
            // no longer receive it.
            foreach (string fieldKey in fields)
            {
                thisForm.deleteSessionLocal(fieldKey);
            }
        }

        /// <summary>
        /// セッション変数から項目を参照する
        /// </summary>
        /// <param name="fields"></param>
        public void copyFieldsBySession(string[] fields, bool trimFlg)
        {
            // Each name is both the session key and the field id. Example: "CUST_CD" copies the
            // session value CUST_CD into the field CUST_CD.
            foreach (string wName in fields)
            {
                string wValue = this.getSessionString(wName);
                if (trimFlg)
                {
                    // trimFlg strips leading and trailing white space before the value is written.
                    wValue = wValue.Trim();
                }
                this.setFieldString(wName, wValue);
            }
        }

        /// <summary>
        /// 特定オブジェクトのチェック列がすべてチェック済みならオブジェクトにチェック済みのイベントを
        /// 発生させる
        /// </summary>
        public void checkListAllEvent(string fieldId, string objectId)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // objectId is passed to the grid as the event id to raise when its check column is
            // fully checked.
            wGrid.checkAllEvent(objectId);
        }

        /// <summary>
        /// 特定リストの列を表示する
        /// </summary>
        public void setListColVisible(string fieldId, string[] colIds, bool isVisible, bool resizeGrid)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // resizeGrid is passed with the column list, so the grid can adjust its layout after
            // the visibility change.
            wGrid.setColVisible(colIds, isVisible, resizeGrid);
        }

        /// <summary>
        /// 特定リストをクリアする
        /// </summary>
        public void clearList(string fieldId)
        {
            BaseGrid wGrid = (BaseGrid)thisForm.getControl(fieldId);
            // Setting RowCount to 0 empties the grid.
            wGrid.RowCount = 0;
        }

        /// <summary>
        /// 16進数文字列化されたバイナリイメージをGDIImageにデコードする
        /// </summary>
        /// <param name="oStamp"></param>
        /// <returns></returns>
        public Image decodeDbImage(object oStamp)
        {
            try
            {
                // The value must be a byte array of ASCII hex digits; any other type fails the
                // cast, and the catch below returns null.
                byte[] hexBytes = (byte[])oStamp;
                if (hexBytes == null)
                {
                    return null;
                }
                // The first byte is skipped and the rest are read in pairs. Example: a 7-byte
                // input gives (7-1)/2 = 3 image bytes from positions 1-2, 3-4 and 5-6.
                int sLength = (hexBytes.Length - 1) / 2;
                char[] hexChars = new char[2];
                string hexPair;
                byte[] imageStream = new byte[sLength];
                int cnt = 1;
                int imageIndex = 0;
                // Each pair of characters is parsed as one base-16 byte, so "4A" becomes 0x4A. A
                // bad digit or a leftover single byte throws and ends in the catch.
                while (cnt < hexBytes.Length)
                {
                    hexChars[0] = Convert.ToChar(hexBytes[cnt]);
                    hexChars[1] = Convert.ToChar(hexBytes[cnt + 1]);
                    hexPair = Char.ToString(hexChars[0]) + Char.ToString(hexChars[1]);
                    imageStream[imageIndex++] = Convert.ToByte(hexPair, 16);
                    cnt += 2;
                }
                // The stream is not disposed, since an Image made by Image.FromStream needs its
                // stream for as long as the image is used.
                MemoryStream stampStream = new MemoryStream(imageStream);
                // The two false flags turn off embedded color management and image data validation
                // when the image is read.
                return Image.FromStream(stampStream, false, false);
            }
            catch (Exception)
            {
                // Any failure, such as a wrong type, a bad hex digit or unreadable image data,
                // yields null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// 画面のタイトルを指定の値に変更する
        /// </summary>
        /// <param name="sValue"></param>
        public void setTitle(string sValue)
        {
            // Sets the window title through the form's setFormTitle.
            thisForm.setFormTitle(sValue);
        }
    }
}
