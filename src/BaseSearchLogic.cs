using System;
using System.Collections;
using System.Windows.Forms;

namespace torrelio {
	/// <summary>
	/// BaseSearchLogic の概略の説明です。
	/// </summary>
	public abstract class BaseSearchLogic : BaseSimpleLogic {
		public BaseSearchLogic(BaseSearchForm _thisForm) {
			thisForm = _thisForm;
		}

		#region プロパティ
		/// <summary>
		/// 対象の照会フォームを取得・設定します。
		/// </summary>
		protected new BaseSearchForm thisForm
		{
			get
			{
				return (BaseSearchForm)base.thisForm;
			}
			set
			{
				base.thisForm = value;
			}
		}
		#endregion
		#region 抽象メソッド
		/// <summary>
		/// 照会準備を行います。
		/// </summary>
		protected abstract void beginSearch();
		/// <summary>
		/// 選択準備を行います。
		/// </summary>
		protected abstract void beginSelect();
		/// <summary>
		/// チェックされた明細分の更新処理内で照会を行った時の更新前チェック
		/// </summary>
		/// <returns>更新前チェック</returns>
		protected virtual bool updateBeforeChecked() {
			return true;
		}
		/// <summary>
		/// チェックされた明細分の更新処理内で照会を行った時の更新後チェック
		/// </summary>
		/// <returns>更新後チェック</returns>
		protected virtual bool updateAfterChecked() {
			return true;
		}
		/// <summary>
		/// 照会前に実施する任意の処理
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		protected virtual bool prepareSearch() {
			return true;
		}
		/// <summary>
		/// チェックされた明細分の更新処理内で帳票を作成した時の更新前チェック
		/// </summary>
		/// <returns>更新前チェック</returns>
		protected virtual bool reportChecked() {
			return true;
		}
		/// <summary>
		/// 帳票データを作る為の更新を行います。
		/// </summary>
		/// <returns>true:終了する/false:次に進む</returns>
		protected virtual bool updateReport() {
			return true;
		}
		/// <summary>
		/// 照会条件チェックを行います。
		/// </summary>
		/// <returns>true:終了する/false:次に進む</returns>
		protected virtual bool checkSearchCustom() {
			return true;
		}
		/// <summary>
		/// 登録・取消処理の前に任意の処理を行えます。
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		protected virtual bool updateBeforeCustom() {
			return true;
		}
		/// <summary>
		/// 登録・取消処理の後に任意の処理を行えます。
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		protected virtual bool updateCustom() {
			return true;
		}
		/// <summary>
		/// 選ばれたキー項目
		/// </summary>
		/// <returns>選ばれたキー項目</returns>
		protected virtual string[] getSelectIds() {
			return null;
		}
		#endregion
		#region privateメソッド
		/// <summary>
		/// 照会ボタンをクリックした時にしか呼ばれないチェック
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		private bool checkSearch() {
			bool ret = thisForm.checkSearch();
			if (!ret) {
				return false;
			}
			ret = checkSearchCustom();
			if (!ret) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// 未更新状態の入力チェック
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		private bool checkRegist() {
			if (!thisForm.checkSave()) {
				return false;
			}
			foreach (object control in thisForm.AllControls) {
				if (control is BaseGrid) {
					BaseGrid grid = (BaseGrid)control;
					if (!grid.checkSave()) {
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// 登録・取消処理
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		private bool update() {
			// rollBack is set only after beginTran succeeds, so an exception thrown by beginTran
			// itself is rethrown without calling rollbackTran.
			bool rollBack = false;
			try {
				beginTran();
				rollBack = true;

				// Each hook that returns false rolls back and returns false; the catch then does
				// nothing, since no exception reaches it.
				if (!updateBeforeCustom()) {
					rollbackTran();
					return false;
				}
				// Every BaseGrid on the form is saved in AllControls order, whether or not it is
				// read-only, all inside one transaction.
				foreach (object control in thisForm.AllControls) {
					if (control is BaseGrid) {
						BaseGrid grid = (BaseGrid)control;
						if (!grid.saveBind(this)) {
							rollbackTran();
							return false;
						}
					}
				}
				if (!updateCustom()) {
					rollbackTran();
					return false;
				}
				commitTran();
				rollBack = false;
				return true;
			} catch (Exception ex) {
				if (rollBack) {
					rollbackTran();
				}
				// throw ex resets the stack trace to this line; the transaction has already been
				// rolled back by the time the caller sees the exception.
				throw ex;
			}
		}
		/// <summary>
		/// チェックされた明細分の更新処理
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isConfirm">true:CHECKED_07を表示する</param>
		/// <param name="isAllowZero">true:全くチェックしていなくても実施する</param>
		/// <returns>true:続ける/false:終了する</returns>
		private bool updateChecked(string sectionId, bool isConfirm, bool isAllowZero) {
			return updateChecked(sectionId, isConfirm, isAllowZero, "HMSVCOMN_07");
		}
		/// <summary>
		/// チェックされた明細分の更新処理
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isConfirm">true:CHECKED_07を表示する</param>
		/// <param name="isAllowZero">true:全くチェックしていなくても実施する</param>
		/// <param name="confirmMsgId">確認メッセージID</param>
		/// <returns>true:続ける/false:終了する</returns>
		private bool updateChecked(string sectionId, bool isConfirm, bool isAllowZero, string confirmMsgId) {
			bool rollBack = false;
			try {
				ArrayList allCheckedLists = null;
				// Only the first grid that is neither ReadOnly nor RegistManualMode supplies the
				// checked keys; any later grids are ignored.
				foreach (object control in thisForm.AllControls) {
					if (control is BaseGrid) {
						BaseGrid grid = (BaseGrid)control;
						if (!grid.ReadOnly && !grid.RegistManualMode) {
							allCheckedLists = grid.getCheckedKeys();
							break;
						}
					}
				}
				// With no such grid the method returns true without a transaction, so callers go
				// on to re-search and show the completion message.
				if (allCheckedLists == null) {
					return true;
				}
				// The zero-check and the confirmation both run before beginTran, so declining
				// either one leaves no transaction open.
				if (!isAllowZero) {
					if (allCheckedLists.Count == 0) {
						MessageUtil.showMessage("HMSVCOMN_17");
						return false;
					}
				}
				if (isConfirm) {
					if (DialogResult.OK != MessageUtil.showMessage(confirmMsgId)) {
						return false;
					}
				}
				beginTran();
				rollBack = true;

				if (!updateBeforeChecked()) {
					rollbackTran();
					return false;
				}
				int lineNo = 0;
				// Each row's key/value pairs are written to session-local strings before
				// updateScript runs, so a key left over from an earlier row stays set unless this
				// row also has it.
				foreach (Hashtable rowTable in allCheckedLists) {
					foreach (DictionaryEntry item in rowTable) {
						setSessionLocalString((string)item.Key,(string)item.Value);
					}
					// _line_no is zero-based; with three checked rows updateScript sees 0, 1 and
					// 2.
					setSessionLocalString("_line_no", Convert.ToString(lineNo));
					// One failing row rolls back the rows already updated, because all rows share
					// a single transaction.
					if (!updateScript(sectionId)) {
						rollbackTran();
						return false;
					}
					lineNo++;
				}
				if (!updateAfterChecked()) {
					rollbackTran();
					return false;
				}
				commitTran();
				rollBack = false;
				return true;
			} catch (Exception ex) {
				if (rollBack) {
					rollbackTran();
				}
				throw ex;
			}
		}
		#endregion
		#region publicメソッド
		/// <summary>
		/// すべて選択／解除
		/// </summary>
		/// <param name="isChecked">全選択の場合はtrue、全解除の場合はfalse</param>
		public void checkedAll(bool isChecked) {
			// Only the first grid that is neither ReadOnly nor RegistManualMode is changed, matching
			// the grid updateChecked reads from.
			foreach (object control in thisForm.AllControls) {
				if (control is BaseGrid) {
					BaseGrid grid = (BaseGrid)control;
					if (!grid.ReadOnly && !grid.RegistManualMode) {
						grid.setCheckedAll(isChecked);
						break;
					}
				}
			}
		}
		/// <summary>
		/// すべて選択／解除
		/// </summary>
		/// <param name="fieldId">グリッドフィールドID</param>
		/// <param name="isChecked">全選択の場合はtrue、全解除の場合はfalse</param>
		public void checkedAll(string fieldId, bool isChecked) {
			// The cast throws if fieldId names a control that is not a BaseGrid.
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.setCheckedAll(isChecked);
		}
		/// <summary>
		/// すべて選択／解除
		/// </summary>
		/// <param name="fieldId">グリッドフィールドID</param>
		/// <param name="colId">グリッド列ID</param>
		/// <param name="isChecked">全選択の場合はtrue、全解除の場合はfalse</param>
		public void checkedAll(string fieldId, string colId, bool isChecked) {
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.setCheckedAll(colId, isChecked);
		}
		/// <summary>
		/// モードを切り替えます。
		/// </summary>
		/// <param name="iMode">モード</param>
		public void settingMode(SearchInf.MODE iMode) {
			thisForm.opeMode = iMode;
			// NONE clears the form and prepares for search; LOAD prepares for selection and
			// positions the list. Any other mode only moves focus.
			switch (thisForm.opeMode) {
				case SearchInf.MODE.NONE:
					thisForm.clearAll();
					beginSearch();
					break;
				case SearchInf.MODE.LOAD:
					beginSelect();
					setListFieldFirstPos();
					break;
			}
			thisForm.focusFirstObject();
		}
		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		public new void init() {
			base.init();
			// Initial values are applied after the NONE mode has cleared the form, so clearAll
			// does not erase them.
			settingMode(SearchInf.MODE.NONE);
			if (thisForm.initValues != null) {
				foreach (DictionaryEntry item in thisForm.initValues) {
					setFieldString((string)item.Key,(string)item.Value);
				}
			}
		}
		/// <summary>
		/// 共通照会処理
		/// </summary>
		/// <param name="isShowMessage">該当データがない場合のメッセージを表示させる場合はtrue、表示させない場合はfalse</param>
		/// <returns>true:終了する/false:次に進む</returns>
		private bool doSearch(bool isShowMessage) {
			// A new session is created before the inputs are copied in, so values from an earlier
			// search do not carry over.
			createSession();
			setInput();
			if (!prepareSearch()) {
				return false;
			}
			// A false return from prepareSearch stops the search before any grid is queried, and
			// search() then stays out of LOAD mode.
			searchGrids(true, isShowMessage);
			return true;
		}
		/// <summary>
		/// 照会ボタンをクリックした時にしか呼ばれない処理
		/// </summary>
		public void search() {
			search(true);
		}
		/// <summary>
		/// 照会ボタンをクリックした時にしか呼ばれない処理
		/// </summary>
		/// <param name="isShowMessage">該当データがない場合のメッセージを表示させる場合はtrue、表示させない場合はfalse</param>
		public void search(bool isShowMessage) {
			bool ret = checkSearch();
			if (!ret) {
				return;
			}
			ret = doSearch(isShowMessage);
			if (!ret) {
				return;
			}
			settingMode(SearchInf.MODE.LOAD);
		}

		/// <summary>
		/// 登録ボタンをクリックした処理
		/// </summary>
		public void regist() {
			regist(true, true, true);
		}
		/// <summary>
		/// 登録ボタンをクリックした処理
		/// </summary>
		/// <param name="isConfirm">true:DATAMOD_07(I)を表示する</param>
		/// <param name="isMessage">DATAMOD_01(I)を表示する</param>
		/// <param name="isResearch">trueの場合は検索を行います</param>
		public void regist(bool isConfirm, bool isMessage, bool isResearch) {
			registEx(isConfirm, isMessage, isResearch);
		}
		/// <summary>
		/// 登録ボタンをクリックした処理
		/// </summary>
		/// <param name="isConfirm">true:DATAMOD_07(I)を表示する</param>
		/// <param name="isMessage">DATAMOD_01(I)を表示する</param>
		/// <param name="isResearch">trueの場合は検索を行います</param>
		/// <returns>true:成功/false:失敗</returns>
		public bool registEx(bool isConfirm, bool isMessage, bool isResearch) {
			bool ret = checkRegist();
			if (!ret) {
				return false;
			}
			if (isConfirm) {
				if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_07")) {
					return false;
				}
			}
			// Validation and confirmation happen before update, so a declined dialog never opens a
			// transaction.
			ret = update();
			if (!ret) {
				return false;
			}
			if (isResearch) {
				// The re-search is called with messages off, so an empty result after saving
				// raises no no-data message.
				ret = doSearch(false);
				if (!ret) {
					return false;
				}
			}
			if (isMessage) {
				MessageUtil.showMessage("HMSVCOMN_01");
			}
			thisForm.focusFirstObject();
			return true;
		}
		/// <summary>
		/// 登録ボタンをクリックした処理
		/// カスタムチェック含み
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isConfirm">true:CHECKED_07を表示する</param>
		/// <param name="isAllowZero">true:全くチェックしていなくても実施する</param>
		/// <param name="isResearch">trueの場合は検索を行います</param>
		/// <param name="isMessage">DATAMOD_01(I)を表示する</param>
		/// <returns>true:成功/false:失敗</returns>
		public bool registCheckedEx(string sectionId, bool isConfirm, bool isAllowZero, bool isResearch, bool isMessage) {
			return registCheckedEx(sectionId, isConfirm, isAllowZero, isResearch, isMessage, "HMSVCOMN_07");
		}
		/// <summary>
		/// 登録ボタンをクリックした処理
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isConfirm">true:CHECKED_07を表示する</param>
		/// <param name="isAllowZero">true:全くチェックしていなくても実施する</param>
		/// <param name="isResearch">trueの場合は検索を行います</param>
		/// <param name="isMessage">DATAMOD_01(I)を表示する</param>
		/// <param name="confirmMsgId">確認メッセージのID</param>
		/// <returns>true:成功/false:失敗</returns>
		public bool registCheckedEx(string sectionId, bool isConfirm, bool isAllowZero, bool isResearch, bool isMessage, string confirmMsgId) {
			bool ret = updateChecked(sectionId, isConfirm, isAllowZero, confirmMsgId);
			if (!ret) {
				return false;
			}
			if (isResearch) {
				ret = doSearch(false);
				if (!ret) {
					return false;
				}
			}
			if (isMessage) {
				MessageUtil.showMessage("HMSVCOMN_01");
			}
			return true;
		}
		/// <summary>
		/// 登録ボタンをクリックした処理
		/// <c>CHECKED_01</c>を表示します。
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isConfirm">true:CHECKED_07を表示する</param>
		/// <param name="isAllowZero">true:全くチェックしていなくても実施する</param>
		/// <param name="isResearch">更新後、自動再検索する場合はtrue、しない場合はfalse</param>
		/// <param name="isMessage"><c>CHECKED_01</c>を表示する場合はtrue、表示しない場合はfalse</param>
		public void registChecked(string sectionId, bool isConfirm, bool isAllowZero, bool isResearch, bool isMessage) {
			registCheckedEx(sectionId, isConfirm, isAllowZero, isResearch, isMessage, "HMSVCOMN_07");
		}
		/// <summary>
		/// 登録ボタンをクリックした処理
		/// <c>CHECKED_01</c>を表示し、更新後、再検索を行います。
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isAllowZero">true:全くチェックしていなくても実施する</param>
		public void registChecked(string sectionId, bool isAllowZero) {
			registChecked(sectionId, true, isAllowZero, true, true);
		}
		/// <summary>
		/// 登録ボタンをクリックした処理
		/// <c>CHECKED_01</c>を表示し、更新後、再検索を行います。
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		public void registChecked(string sectionId) {
			registChecked(sectionId, true);
		}
		/// <summary>
		/// 帳票出力ボタンをクリックした処理
		/// <c>CHECKED_01</c>を表示しません。
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		public void outputChecked(string sectionId) {
			outputChecked(sectionId, true, true);
		}
		/// <summary>
		/// 帳票出力ボタンをクリックした処理
		/// <c>CHECKED_01</c>を表示しません。
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isResearch">帳票出力後、自動再検索する場合はtrue、しない場合はfalse</param>
		/// <param name="isShowMessage">
		/// <c>CHECKED_12</c>を表示する場合はtrue、表示しない場合はfalse
		/// </param>
		/// <param name="isAllowZero">true:全くチェックしていなくても実施する</param>
		public void outputChecked(string sectionId, bool isResearch, bool isShowMessage, bool isAllowZero) {
			// Printing passes isConfirm false, so checked rows are updated without a prompt. The
			// updates are committed before reportChecked and updateReport run, so a false result
			// from either does not undo them.
			bool ret = updateChecked(sectionId, false, isAllowZero);
			if (!ret) {
				return;
			}
			ret = reportChecked();
			if (!ret) {
				return;
			}
			ret = updateReport();
			if (!ret) {
				return;
			}
			if (isResearch) {
				ret = doSearch(false);
				if (!ret) {
					return;
				}
			}
			if (isShowMessage) {
				MessageUtil.showMessage("HMSVCOMN_12");
			}
		}
		/// <summary>
		/// 帳票出力ボタンをクリックした処理
		/// <c>CHECKED_01</c>を表示しません。
		/// </summary>
		/// <param name="sectionId">SQLのSection ID</param>
		/// <param name="isResearch">帳票出力後、自動再検索する場合はtrue、しない場合はfalse</param>
		/// <param name="isShowMessage">
		/// <c>CHECKED_12</c>を表示する場合はtrue、表示しない場合はfalse
		/// </param>
		public void outputChecked(string sectionId, bool isResearch, bool isShowMessage) {
			outputChecked(sectionId, isResearch, isShowMessage, true);
		}
		/// <summary>
		/// 選択ボタンをクリックした時にしか呼ばれない処理
		/// </summary>
		public void select() {
			foreach (object control in thisForm.AllControls) {
				if (control is BaseGrid) {
					BaseGrid grid = (BaseGrid)control;
					// The first grid with a selected row and a non-empty value closes the form;
					// when the value is empty the loop moves on to the next grid.
					if (grid.isRowSelected()) {
						string[] selectIds = getSelectIds();
						string selected = string.Empty;
						// A null from getSelectIds means the grid's default selected value is used
						// instead of specific key columns.
						if (selectIds == null) {
							selected = grid.getSelectedValue();
						} else {
							selected = grid.getSelectedValue(selectIds);
						}
						if (!string.Empty.Equals(selected)) {
							thisForm.IsSelected = true;
							thisForm.SelectedValue = selected;
							end();
							return;
						}
					}
				}
			}
		}
		#endregion
	}
}
