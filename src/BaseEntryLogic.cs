/*
 * Drives a data-entry screen through three modes (none, new, update) and saves or deletes its
 * header and grids inside transactions. doSettingMode is the single path for mode changes: it
 * clears or locks controls, calls the subclass's begin hook, sets focus and clears the
 * input-changed state, while opeFlg suppresses unsaved-change prompts during the switch. regist
 * runs checkRegist, an optional confirmation and update, then re-enters a mode or re-searches
 * based on entryMode and refMode. Virtual hooks return false to stop a step, and inside update and
 * remove each false rolls the transaction back before returning.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace torrelio {
	/// <summary>
	/// BaseEntryLogic の概略の説明です。
	/// </summary>
	public abstract class BaseEntryLogic : BaseSimpleLogic {
		public BaseEntryLogic(BaseEntryForm _thisForm) {
			thisForm = _thisForm;
		}

		#region プロパティ
		/// <summary>
		/// 対象の入力フォームを取得・設定します。
		/// </summary>
		protected new BaseEntryForm thisForm
		{
			get
			{
				return (BaseEntryForm)base.thisForm;
			}
			set
			{
				base.thisForm = value;
			}
		}
		#endregion
		#region 抽象メソッド
		/// <summary>
		/// 新規作成の準備を行います。
		/// </summary>
		protected abstract void beginEntryNew();
		/// <summary>
		/// 参照・改定の準備を行います。
		/// </summary>
		protected abstract void beginEntryUpd();
		/// <summary>
		/// 新規作成後、新規モードに戻るか
		/// </summary>
		/// <returns>true:する/false:しない</returns>
		protected virtual bool isNewContinue() {
			return true;
		}
		/// <summary>
		/// 登録・取消のチェックを行います。
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		protected virtual bool checkPrepareSave() {
			return true;
		}
		/// <summary>
		/// 削除の前チェックを行えます。
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		protected virtual bool checkPrepareDelete() {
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
		/// 登録・取消処理の前に任意の処理を行えます。
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		protected virtual bool updateBeforeCustom() {
			return true;
		}
		/// <summary>
		/// 削除の後に任意の処理を行えます。
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		protected virtual bool deleteCustom() {
			return true;
		}
		/// <summary>
		/// 明細だけ登録する時はfalseにしてください。
		/// </summary>
		/// <returns>true:ヘッダーを登録/false:明細だけ登録</returns>
		protected virtual bool needSaveHeader() {
			return true;
		}
		/// <summary>
		/// 参照・改定モード・新規作成後にキー項目の使用を禁止する場合はfalse
		/// </summary>
		/// <returns>true:使用禁止する/false:使用禁止しない</returns>
		protected virtual bool needKeyLock() {
			// Copy-style reference in update mode leaves key fields editable; every other
			// combination locks them, and doSettingMode then starts focus at getKeysMaxIndex
			// instead of the first control.
			if ((thisForm.entryMode == EntryInf.MODE.UPD)
			 && thisForm.refMode == EntryInf.REFMODE.COPY) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// 新規モードの場合はこのメソッドで検索を行います。
		/// </summary>
		/// <returns>true:正常終了/false:エラー終了</returns>
		protected virtual bool searchNewMode() {
			return true;
		}
		/// <summary>
		/// 参照モード・改定モードの場合はこのメソッドで検索を行います。
		/// </summary>
		/// <returns>true:正常終了/false:エラー終了</returns>
		protected virtual bool searchRefMode() {
			// The header is loaded through the base search first; the grids are only filled when
			// that succeeds.
			if (!base.search()) {
				return false;
			}
			searchGrids(false, false);
			return true;
		}
		/// <summary>
		/// 何もモードの設定をしていない時の処理
		/// </summary>
		protected virtual void beginEntryNone() {
		}
		/// <summary>
		/// 登録・取消のConfirmメッセージを変える場合は
		/// 登録・取消のメッセージIDを指定します
		/// </summary>
		protected virtual String registMsgId {
			get {
				return "HMSVCOMN_07";
			}
		}
		/// <summary>
		/// 初期表示区分を照会条件にするか
		/// </summary>
		/// <returns>true:する/false:しない</returns>
		protected virtual bool isInitSearch() {
			// By default any initial values turn init into an immediate lookup of the record they
			// describe.
			return thisForm.initValues != null;
		}
		/// <summary>
		/// 新規・改定モード時にグリッドの新規行を作成する
		/// </summary>
		/// <returns>true:する/false:しない</returns>
		protected virtual bool isListNewLineMode() {
			return false;
		}
		/// <summary>
		/// 手動設定の場合はこのメソッドを使います。
		/// </summary>
		/// <returns>true:手動設定/false:システム設定</returns>
		protected virtual bool focusManualControl() {
			return false;
		}
		#endregion

		/// <summary>
		/// True only while doSettingMode runs, so confirmLost skips its prompt for the clearing and
		/// refilling done by a mode switch.
		/// </summary>
		bool opeFlg = false;

		/// <summary>
		/// ヘッダー部の検索
		/// </summary>
		/// <returns>true:正常終了/false:エラー終了</returns>
		public bool searchHeader() {
			return base.search();
		}
		#region privateメソッド
		/// <summary>
		/// 共通モード切替処理
		/// </summary>
		/// <param name="iMode">モード</param>
		/// <param name="iRefMode">参照モード時のモード</param>
		/// <param name="isCopyMode">参照作成かどうか</param>
		private void doSettingMode(EntryInf.MODE iMode, EntryInf.REFMODE iRefMode, bool isCopyMode) {
			bool isEnabled = true;
			bool isModeNew = false;
			bool focusFirst = true;
			int firstPos = -1;
			opeFlg = true;
			try {
				thisForm.entryMode = iMode;
				thisForm.refMode = iRefMode;

				// NONE clears and disables input, NEW clears everything (except when copying) plus
				// the new-key fields, and UPD keeps loaded values and enables grid row adding.
				switch (thisForm.entryMode) {
					case EntryInf.MODE.NONE:
						thisForm.clearAll();
						isEnabled = false;
						break;
					case EntryInf.MODE.NEW:
						// When copying, the loaded record stays on screen as the starting content
						// of the new one and only the keys are cleared.
						if (!isCopyMode) {
							thisForm.clearAll();
						}
						thisForm.clearNewKey();
						setGridAddMode(true);
						isModeNew = true;
						break;
					case EntryInf.MODE.UPD:
						setGridAddMode(true);
						if (!needKeyLock()) {
							focusFirst = false;
							firstPos = thisForm.getKeysMaxIndex();
						}
						break;
				}
				// Runs before the begin hooks so a subclass can adjust enabling after the default
				// locking.
				thisForm.lockControls(isEnabled, isModeNew, needKeyLock());
				switch (thisForm.entryMode) {
					case EntryInf.MODE.NONE:
						beginEntryNone();
						break;
					case EntryInf.MODE.NEW:
						beginEntryNew();
						break;
					case EntryInf.MODE.UPD:
						beginEntryUpd();
						break;
				}
				// When focusManualControl is overridden to return true, focus is left entirely to
				// the begin hook.
				if (!focusManualControl()) {
					if (focusFirst) {
						thisForm.focusFirstObject();
					} else {
						thisForm.focusNextObject(firstPos);
					}
				}
				setListFieldFirstPos(isListNewLineMode());
				// Marks the freshly switched screen as unchanged so confirmLost does not prompt
				// about values set by the switch itself.
				thisForm.inputChanged(false);
			} finally {
				// 切替が例外で終わっても、以後の未保存確認は行う
				opeFlg = false;
			}
		}
		#endregion
		#region publicメソッド
		/// <summary>
		/// モードを切り替えます。
		/// </summary>
		/// <param name="iMode">モード</param>
		public void settingMode(EntryInf.MODE iMode) {
			settingMode(iMode, EntryInf.REFMODE.UPD);
		}
		/// <summary>
		/// モードを切り替えます。
		/// </summary>
		/// <param name="iMode">モード</param>
		/// <param name="iRefMode">参照モード時のモード</param>
		public void settingMode(EntryInf.MODE iMode, EntryInf.REFMODE iRefMode) {
			doSettingMode(iMode, iRefMode, false);
		}
		/// <summary>
		/// 参照モードに切り替えます。
		/// </summary>
		public void copyNew() {
			// Copying needs a loaded record, so the call does nothing outside update mode.
			if (thisForm.entryMode != EntryInf.MODE.UPD) {
				return;
			}
			doSettingMode(EntryInf.MODE.NEW, EntryInf.REFMODE.UPD, true);
		}

		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		public void init() {
			base.init();
			thisForm.ShowChange = true;
			createSession();
			// Example: with initValues present, the screen goes to NONE, each key/value pair is
			// written into its field, and search, seeing a non-NEW mode, loads the record and
			// switches to UPD; without the lookup the values only prefill a new entry.
			if (isInitSearch()) {
				settingMode(EntryInf.MODE.NONE);
				foreach (DictionaryEntry item in thisForm.initValues) {
					setFieldString((string)item.Key,(string)item.Value);
				}
				search();
			} else {
				settingMode(EntryInf.MODE.NEW);
				if (thisForm.initValues != null) {
					foreach (DictionaryEntry item in thisForm.initValues) {
						setFieldString((string)item.Key,(string)item.Value);
					}
				}
			}
		}
		/// <summary>
		/// 新規作成モードに切り替えます。
		/// </summary>
		public void modeNew() {
			// Asks first so a declined prompt leaves the current input and session untouched.
			if (!confirmLost()) {
				return;
			}
			createSession();
			settingMode(EntryInf.MODE.NEW);
		}
		/// <summary>
		/// 参照モードに切り替えます。
		/// </summary>
		public void modeRef() {
			modeRef(EntryInf.REFMODE.UPD);
		}
		/// <summary>
		/// モード切り替え前のチェックを行った後に、参照モードに切り替えます。
		/// </summary>
		/// <param name="iRefMode">参照モード時のモード</param>
		public void modeRef(EntryInf.REFMODE iRefMode) {
			if (!confirmLost()) {
				return;
			}
			settingMode(EntryInf.MODE.NONE, iRefMode);
		}
		/// <summary>
		/// 検索モードに切り替えます。
		/// </summary>
		/// <returns>true:成功/false:失敗</returns>
		public bool searchEx() {
			// From NONE or UPD a successful search always ends in UPD mode, keeping the reference
			// mode chosen earlier by modeRef.
			if (thisForm.entryMode == EntryInf.MODE.NEW) {
				searchNewMode();
			} else {
				if (!searchRefMode()) {
					return false;
				}
				settingMode(EntryInf.MODE.UPD, thisForm.refMode);
			}
			return true;
		}
		/// <summary>
		/// 検索モードに切り替えます。
		/// </summary>
		public void search() {
			searchEx();
		}
		/// <summary>
		/// 未更新状態の入力チェック
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		private bool checkRegist() {
			// Header checks can be skipped for detail-only screens, but every editable grid is
			// still checked before the subclass hook.
			if (needSaveHeader()) {
				if (!thisForm.checkSave()) {
					return false;
				}
			}
			foreach (object control in thisForm.AllControls) {
				if (control is BaseGrid) {
					BaseGrid grid = (BaseGrid)control;
					if (!grid.ReadOnly) {
						if (!grid.checkSave()) {
							return false;
						}
					}
				}
			}
			if (!checkPrepareSave()) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// 削除の前チェック
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		private bool checkDelete() {
			if (!checkPrepareDelete()) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// 登録・取消処理
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		private bool update() {
			bool rollBack = false;
			try {
				// rollBack becomes true only after the transaction has begun and false again after
				// commit, so the catch rolls back only an open transaction and rethrows.
				beginTran();
				rollBack = true;

				// Keys are pushed from the form before any hook or bind runs so they see the
				// record's key values.
				thisForm.setKeys();

				if (!updateBeforeCustom()) {
					rollbackTran();
					return false;
				}
				if (needSaveHeader()) {
					switch (thisForm.entryMode) {
						case EntryInf.MODE.NEW:
							if (!thisForm.insertBind(this)) {
								rollbackTran();
								return false;
							}
							break;
						case EntryInf.MODE.UPD:
							if (!thisForm.updateBind(this)) {
								rollbackTran();
								return false;
							}
							break;
					}
				}
				foreach (object control in thisForm.AllControls) {
					if (control is BaseGrid) {
						BaseGrid grid = (BaseGrid)control;
						// Grids marked read-only, manually registered or static are left out of
						// the automatic save.
						if (!grid.ReadOnly && !grid.RegistManualMode && !grid.StaticMode) {
							if (!grid.saveBind(this)) {
								rollbackTran();
								return false;
							}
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
				throw ex;
			}
		}
		/// <summary>
		/// 削除処理
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		private bool remove() {
			bool rollBack = false;
			try {
				beginTran();
				rollBack = true;

				// Deletion order is the subclass hook, then every grid regardless of ReadOnly,
				// then the header.
				if (!deleteCustom()) {
					rollbackTran();
					return false;
				}
				foreach (object control in thisForm.AllControls) {
					if (control is BaseGrid) {
						BaseGrid grid = (BaseGrid)control;
						if (!grid.deleteBind(this)) {
							rollbackTran();
							return false;
						}
					}
				}
				if (!thisForm.deleteBind(this)) {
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
		/// <summary>
		/// 登録
		/// </summary>
		public void regist() {
			regist(true, true, true);
		}
		/// <summary>
		/// 登録
		/// </summary>
		/// <param name="isConfirm">true:DATAMOD_07(I)を表示する</param>
		/// <param name="isMessage">DATAMOD_01(I)を表示する</param>
		/// <param name="isResearch">trueの場合は登録後に登録データで検索モードに</param>
		/// <returns>true:成功/false:失敗</returns>
		public bool regist(bool isConfirm, bool isMessage, bool isResearch) {
			bool ret = checkRegist();
			if (!ret) {
				return false;
			}
			if (isConfirm) {
				if (DialogResult.OK != MessageUtil.showMessage(registMsgId)) {
					return false;
				}
			}
			ret = update();
			if (!ret) {
				return false;
			}
			if (isMessage) {
				MessageUtil.showMessage("HMSVCOMN_01");
			}
			if (isResearch) {
				// After saving a new record the default returns to a blank NEW screen; if
				// isNewContinue is overridden to false, entryMode is set to UPD directly so search
				// reloads the saved record.
				if (thisForm.entryMode == EntryInf.MODE.NEW) {
					if (isNewContinue()) {
						settingMode(EntryInf.MODE.NEW);
					} else {
						thisForm.entryMode = EntryInf.MODE.UPD;
						search();
					}
				} else {
					// For records opened from NONE mode, a NEW reference mode returns to the
					// lookup screen, DEL always returns to it, and any other mode reloads the
					// record.
					switch (thisForm.refMode) {
						case EntryInf.REFMODE.NEW:
							if (isNewContinue()) {
								settingMode(EntryInf.MODE.NONE, EntryInf.REFMODE.NEW);
							} else {
								thisForm.refMode = EntryInf.REFMODE.UPD;
								search();
							}
							break;
						case EntryInf.REFMODE.DEL:
							settingMode(EntryInf.MODE.NONE, EntryInf.REFMODE.DEL);
							break;
						default:
							search();
							break;
					}
				}
			}
			// Cleared last so the re-search and mode switches above leave no pending-change state.
			setChangeFlg(false);
			return true;
		}
		/// <summary>
		/// 削除処理
		/// </summary>
		/// <param name="isConfirm">true:DATAMOD_12(C)を表示する</param>
		/// <returns>true:成功/false:失敗</returns>
		private bool doDelete(bool isConfirm) {
			// Only a loaded record can be deleted; NEW and NONE return false before any check or
			// prompt.
			if (thisForm.entryMode != EntryInf.MODE.UPD) {
				return false;
			}
			bool ret = checkDelete();
			if (!ret) {
				return false;
			}
			if (isConfirm) {
				if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_13")) {
					return false;
				}
			}
			ret = remove();
			if (!ret) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// 削除（DB情報をなくす）
		/// </summary>
		public void deleteEnd() {
			deleteEnd(true);
		}
		/// <summary>
		/// 削除（DB情報をなくす）
		/// </summary>
		/// <param name="isConfirm">true:DATAMOD_12(C)を表示する</param>
		public void deleteEnd(bool isConfirm) {
			if (!doDelete(isConfirm)) {
				return;
			}
			// Closes straight through the base class, skipping this class's confirmLost prompt.
			base.end();
		}
		/// <summary>
		/// 削除
		/// </summary>
		public void delete() {
			delete(true, true, true);
		}
		/// <summary>
		/// 削除
		/// </summary>
		/// <param name="isConfirm">true:DATAMOD_12(Q)を表示する</param>
		/// <param name="isMessage">DATAMOD_01(I)を表示する</param>
		public void delete(bool isConfirm, bool isMessage) {
			delete(isConfirm, isMessage, true);
		}
		/// <summary>
		/// 削除
		/// </summary>
		/// <param name="isConfirm">true:DATAMOD_12(Q)を表示する</param>
		/// <param name="isMessage">DATAMOD_01(I)を表示する</param>
		/// <param name="isAfterModeNew">新規モードに戻る場合はtrue、戻らない場合はfalse</param>
		public bool delete(bool isConfirm, bool isMessage, bool isAfterModeNew) {
			bool ret = doDelete(isConfirm);
			if (!ret) {
				return false;
			}
			if (isAfterModeNew) {
				// The screen switches to a blank new entry before the completion message is shown.
				settingMode(EntryInf.MODE.NEW);
			}
			if (isMessage) {
				MessageUtil.showMessage("HMSVCOMN_12");
			}
			return true;
		}
		/// <summary>
		/// 終了
		/// </summary>
		public void end() {
			if (!confirmLost()) {
				return;
			}
			setChangeFlg(false);
			base.end();
		}

		/// <summary>
		/// 未更新チェック
		/// </summary>
		/// <returns>true:続ける/false:終了する</returns>
		public bool confirmLost() {
			// NONE mode has nothing editable, so there is nothing to lose and no prompt.
			if (opeFlg || thisForm.entryMode == EntryInf.MODE.NONE) {
				return true;
			}
			return base.confirmLost();
		}
		public void trapClosing(System.Windows.Forms.FormClosingEventArgs e) {
			// A user close is cancelled when the unsaved-change prompt is declined, a close with
			// reason None is always cancelled, and other reasons close without asking.
			if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing) {
				if (!confirmLost()) {
					e.Cancel = true;
				}
			} else if (e.CloseReason == System.Windows.Forms.CloseReason.None) {
				e.Cancel = true;
			}
		}
		#endregion
	}
}
