/*
 * Runs two Active Directory jobs on a BackgroundWorker and shows their output in a spreadsheet
 * view. One job lists the user accounts under a chosen directory into a sheet built from a
 * template. The other applies the passwords and pwdLastSet values in the active sheet back to the
 * directory. The button handlers ask for confirmation, then ExecThread creates a fresh parameter
 * object holding a workbook manager and the procedure number and starts the worker, and DoWork
 * picks the job by that number. Both jobs place rows from ROW_DETAIL on, check CancellationPending
 * once per row, take the view lock around each sheet access and return the row count as their
 * result. RunWorkerCompleted reports the error, cancel or count, turns the buttons back on and
 * drops the parameter object.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.DirectoryServices;

using SpreadsheetGear.Windows.Forms;
using Weldaria.Common.Object;
using Weldaria.Win.Class;

namespace Weldaria.Win.UserControl
{
    public partial class CaD_UC_SpUserManagement : CaD_UserControl_0100
    {
        /// <summary>
        /// Attribute names loaded when the detail box is unchecked. They are the same keys the
        /// listing loop reads by name for the path, account, display name and mail columns, so a
        /// name removed here leaves its column empty.
        /// </summary>
        private static readonly string[] LDAPPropertiesToLoad =
        {
            "adspath",
            "samaccountname",
            "displayname",
            "mail",
        };

        /// <summary>
        /// Procedure numbers stored in the thread parameter; backgroundWorker_DoWork switches on
        /// them to choose the listing job or the update job.
        /// </summary>
        private const int PROCEDURE_LISTUSER = 0;
        private const int PROCEDURE_UPDATEPASSWORD = 1;

        /// <summary>
        /// Header row of the user table and its first data row. Both jobs turn a zero-based row
        /// index into a sheet row by adding ROW_DETAIL.
        /// </summary>
        private const int ROW_HEADER = 8;
        private const int ROW_DETAIL = 9;

        /// <summary>
        /// Header cells for the listing time, the last update time and the searched directory path.
        /// </summary>
        private const int CREATEDATE_ROW = 2;
        private const int CREATEDATE_COL = 2;
        private const int UPDATEDATE_ROW = 4;
        private const int UPDATEDATE_COL = 2;
        private const int PATH_ROW = 6;
        private const int PATH_COL = 2;

        /// <summary>
        /// Table columns. The listing fills number, path, account, display name, mail and detail;
        /// the update job reads account, password and pwdLastSet and writes its outcome into the
        /// information column.
        /// </summary>
        private const int COLUMN_NO = 0;
        private const int COLUMN_PATH = 1;
        private const int COLUMN_Account = 2;
        private const int COLUMN_Password = 3;
        private const int COLUMN_pwdLastSet = 4;
        private const int COLUMN_Infomation = 5;

        // 取得ユーザリスト
        private const int COLUMN_DiplayName = 6;
        private const int COLUMN_Mail = 7;
        private const int COLUMN_DetailInfomation = 8;

        /// <summary>
        /// Passed to the template header copy as the freeze-pane column.
        /// </summary>
        private const int CONST_OUTPUT_EXCEL_COLUMN_FreezePane = 2;

        /// <summary>
        /// Template workbook, looked up in the folder of the running executable.
        /// </summary>
        private const string TEMPLATENAME = "UserManagementDesiner.xlsx";
      
        /// <summary>
        /// Per-run state shared by the UI thread and the worker. ExecThread builds it, DoWork gives
        /// it the worker, and RunWorkerCompleted sets it to null, so it exists only while a job
        /// runs.
        /// </summary>
        private CaD_SpreadGearThreadParam m_ThreadParam;
                
        /// <summary>
        /// Directory the listing searches. An empty string means none has been chosen, and the
        /// listing button then refuses to start; the update job does not use this value.
        /// </summary>
        private string strDirectoryPath = "";

        public CaD_UC_SpUserManagement()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Closes any workbook the view holds when the control loads. The lock is taken around
        /// access to the workbook set and released in finally, so an exception cannot leave it
        /// held.
        /// </summary>
        private void CaD_UC_SpUserManagement_Load(object sender, EventArgs e)
        {
            workbookView1.GetLock();
            try
            {
                workbookView1.ActiveWorkbookSet.Workbooks.Close();
            }
            finally
            {
                workbookView1.ReleaseLock();
            }
        }
        public string DirectoryPath
        {
          get { return strDirectoryPath; }
          set { this.strDirectoryPath = value; }
        }

        private void buttonShowWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                // Showing and saving are disabled while a job runs, so both act on a finished
                // sheet.
                CaD_SpreadGearWin.ShowWorkboook(this.ParentForm, this.workbookView1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonSaveWorkbook_Click(object sender, EventArgs e)
        {
            try
            {
                CaD_SpreadGearWin.SaveFileDialog(this.ParentForm, this.workbookView1, "UserList");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonOutputCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Only raises the cancellation flag. The running job sees the flag at the top of
                // its next row and then stops with e.Cancel set.
                this.backgroundWorker.CancelAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonListUser_Click(object sender, EventArgs e)
        {
          // 処理を実行してよろしいですか？
          DialogResult res;
          try
          {
            // The listing needs a directory path; without one only a notice is shown and nothing
            // starts.
            if (this.strDirectoryPath == "")
            {
              res = MessageBox.Show(this.ParentForm, "どこかのディレクトリを選択して下さい。", this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
              return;
            }
            // 処理を実行してよろしいですか？
            res = MessageBox.Show(this.ParentForm, "「ユーザ一覧が取得」されますがほんとうに実行してもよろしいですか？", this.ParentForm.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (res == DialogResult.OK)
            {
              this.ExecThread(PROCEDURE_LISTUSER);
            }
          }
          catch (Exception ex)
          {
            MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }

        /// <summary>
        /// No directory check is made here, because the update job searches from the root returned
        /// by GetLDAPRootDSE.
        /// </summary>
        private void buttonUpdatePassword_Click(object sender, EventArgs e)
        {
          // 処理を実行してよろしいですか？
          DialogResult res;
          try
          {
            // 処理を実行してよろしいですか？
            res = MessageBox.Show(this.ParentForm, "「パスワードが更新」されますが、ほんとうに実行してもよろしいですか？", this.ParentForm.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (res == DialogResult.OK)
            {
              this.ExecThread(PROCEDURE_UPDATEPASSWORD);
            }
          }
          catch (Exception ex)
          {
            MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }

        private void ExecThread(int ProcedureNo)
        {
            try
            {
                // バックグラウンド実行中は終了
                if (this.backgroundWorker.IsBusy)
                {
                    // A second start while a job runs is ignored, so m_ThreadParam is never
                    // replaced under a running worker.
                    return;
                }

                // スレッド実行中はキャンセルボタンを押下できるようにする。
                EnabledButtonOnThread(true);
                
                // パラメータクラスの初期化
                this.m_ThreadParam = new CaD_SpreadGearThreadParam();
                // Each run gets its own workbook manager, which holds the list sheet and the row
                // counter that the job advances.
                this.m_ThreadParam.wbManager = new CaD_SpreadGearWorkBookManager();

                // 処理NOの設定
                this.m_ThreadParam.ProcedureNo = ProcedureNo;

                // スレッド実行
                this.backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
              MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
              // 処理No. 画面初期化
              GC.Collect();

              // BackGroundWorker の設定
              this.m_ThreadParam.bgWorker = (System.ComponentModel.BackgroundWorker)sender;

              // bgWorker is stored before the dispatch because both jobs read CancellationPending
              // through m_ThreadParam rather than through sender.
              switch (m_ThreadParam.ProcedureNo)
              {
                case PROCEDURE_LISTUSER:
                  this.ThreadListUser(sender, e);
                  break;

                case PROCEDURE_UPDATEPASSWORD:
                  this.ThreadUpdatePassword(sender, e);
                  break;
              }
            }
            catch (Exception ex)
            {
              throw ex;
            }
        }

        private void ThreadListUser(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
          // Template path: the executable's folder plus TEMPLATENAME.
          string strFileName = Path.GetDirectoryName(Application.ExecutablePath) + "\\" + TEMPLATENAME;

          // テンプレートファイルからリストワークブックを作成する。
          CaD_SpreadGear.SpreadGearHeaderCopy(
            this.workbookView1,
            this.m_ThreadParam.wbManager, 
            strFileName, 
            CONST_OUTPUT_EXCEL_COLUMN_FreezePane,
            ProcType_SpreadGearHeaderCopy.AddNewSheet);

          try
          {
            // 作成日時
            this.workbookView1.GetLock();
            // The create time is written under the view lock, as every other sheet write is,
            // because this code runs on the worker while the view belongs to the UI thread.
            this.m_ThreadParam.wbManager.listWorkSheet.Cells[CREATEDATE_ROW, CREATEDATE_COL].Value = DateTime.Now;
            this.workbookView1.ReleaseLock();

            // 取得対象ディレクトリ取得
              using (CaD_DirectoryManager dirManager = new CaD_DirectoryManager(this.strDirectoryPath, NTAccount, NTPassword))
              {
                  // 詳細情報を取得しない場合
                  if (!checkBoxDetailInfomation.Checked)
                  {
                      // 属性セットの指定
                      dirManager.SetPropertiesToLoad(LDAPPropertiesToLoad);
                  }

                  // 取得対象ディレクトリ
                  this.workbookView1.GetLock();
                  this.m_ThreadParam.wbManager.listWorkSheet.Cells[PATH_ROW, PATH_COL].Value = dirManager.GetDirectoryPath();
                  dirManager.SetFilterUserAccounts();
                  this.workbookView1.ReleaseLock();

                  // 指定した属性を持つすべてのオブジェクトを検索する
                  SearchResultCollection searchResults;
                  try
                  {
                      // If the search fails, the message is shown through Invoke on the UI thread
                      // and the job returns without setting e.Cancel. Completion then takes the
                      // success branch and reports the current row count.
                      searchResults = dirManager.FindAll();
                  }
                  catch (Exception)
                  {
                      // 画面のスレッドで表示する（ここはバックグラウンドのスレッド）
                      this.Invoke((MethodInvoker)delegate
                      {
                          MessageBox.Show(
                              this.ParentForm,
                              "ADの検索に失敗しました。" + Environment.NewLine +
                              "対処方法" + Environment.NewLine +
                              "①「実行ユーザ変更」",
                              this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                      });
                      return;
                  }

                  // SearcherResultListの取得（キャンセルや例外で抜けても破棄する）
                  using (searchResults)
                  foreach (SearchResult searchResult in searchResults)
                  {
                          // SpreadSheet内でキャンセルボタン押下されていないかチェックする
                          if (this.m_ThreadParam.bgWorker.CancellationPending == true)
                          {
                              // Cancelling returns while the view lock is held. The finally block
                              // below releases the lock, and the using statement disposes the
                              // search results.
                              e.Cancel = true;
                              return;
                          }

                          // 一覧書き込み
                          this.workbookView1.GetLock();

                          // Rows are placed by the running count: with a count of 3, the next row
                          // goes to sheet row 12 and is numbered 4.
                          int IDX_Row = this.m_ThreadParam.wbManager.IDX_RowCount + ROW_DETAIL;

                          // 番号
                          this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_NO].Value =
                            this.m_ThreadParam.wbManager.IDX_RowCount + 1;

                          // パス
                          try
                          {
                              // Each attribute has its own try. A result that lacks the attribute
                              // throws when [0] is read, and then only that cell stays empty while
                              // the row goes on.
                              this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_PATH].Value =
                                CaD_DirectoryManager.FormatDirectoryPath(searchResult.Properties["adspath"][0].ToString());
                          }
                          catch
                          {
                          }

                          // アカウント
                          try
                          {
                              this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Account].Value =
                                searchResult.Properties["samaccountname"][0].ToString();
                          }
                          catch
                          {
                          }

                          // ユーザ一覧
                          try
                          {
                              this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_DiplayName].Value =
                                searchResult.Properties["displayname"][0].ToString();
                          }
                          catch
                          {
                          }

                          try
                          {
                              this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Mail].Value =
                                searchResult.Properties["mail"][0].ToString();
                          }
                          catch
                          {
                          }

                          // 詳細情報
                          if (checkBoxDetailInfomation.Checked)
                          {
                              // With details on, SetPropertiesToLoad was skipped, so the cell
                              // joins whatever attributes the search returned as [name=first
                              // value] pairs, for example "[cn=user1][samaccountname=user1]". A
                              // failure on any attribute leaves the whole cell empty.
                              try
                              {
                                  string strDetailInfo = "";
                                  foreach (string key in searchResult.Properties.PropertyNames)
                                  {
                                      strDetailInfo += "[" + key + "=" + searchResult.Properties[key][0].ToString() + "]";
                                  }
                                  this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_DetailInfomation].Value = strDetailInfo;
                              }
                              catch
                              {
                              }
                          }

                          this.workbookView1.ReleaseLock();

                          // The count advances only after the row is complete. A cancel always
                          // happens before any write for the row, so it never counts a
                          // half-written row.
                          this.m_ThreadParam.wbManager.IDX_RowCount++;
                          this.m_ThreadParam.SpreadDisplayReflesh();
                  }
              }
          }
          catch (Exception ex)
          {
            throw ex;
          }
          finally
          {
            // On every exit the finally stores the row count as the result and releases the lock
            // in case a return or exception left it held. Any error from that release is ignored.
            e.Result = this.m_ThreadParam.wbManager.IDX_RowCount;
            try
            {
              this.workbookView1.ReleaseLock();
            }
            catch
            {
            }
          }
        }
        private void ThreadUpdatePassword(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
          try
          {
            // 今開いているシートを設定する。
            this.workbookView1.GetLock();
            // The update works on whatever sheet is active in the view and reads the table as the
            // contiguous filled block around the header cell.
            this.m_ThreadParam.wbManager.listWorkSheet = this.workbookView1.ActiveWorksheet;
            SpreadsheetGear.IRange range = this.m_ThreadParam.wbManager.listWorkSheet.Cells[ROW_HEADER, COLUMN_NO].CurrentRegion;
            this.workbookView1.ReleaseLock();

            // 取得対象ディレクトリ取得
            using (CaD_DirectoryManager dirManager = new CaD_DirectoryManager(CaD_DirectoryManager.GetLDAPRootDSE(), NTAccount, NTPassword))
            {
              // 属性セットの指定
              dirManager.SetPropertiesToLoad_NotUsed();

              // 行ループ
              for (int i = 0, cnt = range.Rows.Count - 1; i < cnt; i++)
              {
                  // The loop runs over the region's rows minus one for the header: a header plus
                  // five users gives i = 0 to 4, which is sheet rows 9 to 13. The lock is held for
                  // the whole row, so each continue releases it first, because the ReleaseLock at
                  // the end of the loop is skipped.
                  this.workbookView1.GetLock();

                  try
                  {
                      // SpreadSheet内でキャンセルボタン押下されていないかチェックする
                      if (this.m_ThreadParam.bgWorker.CancellationPending == true)
                      {
                          e.Cancel = true;
                          // Returning here leaves the lock held; the outer finally releases it.
                          return;
                      }

                      // Row i of the region maps to sheet row i + ROW_DETAIL, the same layout the listing
                      // writes. For example, i = 0 is the first detail row, row 9.
                      int IDX_Row = i + ROW_DETAIL;

                      // アカウント取得
                      object objAccount = this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Account].Value;
                      // A row with no account is marked NG and is not counted in the result.
                      if (objAccount == null)
                      {
                          //NG; アカウント名がNULLです。
                          this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value = "NG; Error(Account)=アカウント名がNULLです。";
                          this.workbookView1.ReleaseLock();
                          continue;
                      }
                      // 行ごとのディレクトリ取得
                      DirectoryEntry DirEntry;
                      try
                      {
                          // 指定した属性を持つオブジェクトを検索する
                          dirManager.SetFilterUserAccountName(objAccount.ToString());
                          // The filter is replaced for each account. When the lookup fails or
                          // returns no match, GetDirectoryEntry cannot run, and the catch marks
                          // the row NG without counting it.
                          SearchResult res = dirManager.FindOne();
                          DirEntry = res.GetDirectoryEntry();
                      }
                      catch (Exception)
                      {
                          //NG; ADの検索に失敗しました。
                          this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value = "NG; Error(Account)=ADの検索に失敗しました。";
                          this.workbookView1.ReleaseLock();
                          continue;
                      }

                      // A row that reaches this point is counted unless an unexpected exception
                      // reaches the outer catch. bFlagOfError collects failures of the password,
                      // pwdLastSet and commit steps so the row is judged once at the end.
                      bool bFlagOfError = false;

                      // 詳細情報クリア
                      this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value = "";

                      // 行ごとのパスワード変更
                      object objPassword;
                      try
                      {
                          // The information cell is built from fragments that each begin with ";
                          // ", then prefixed with OK or NG. A set password and an empty pwdLastSet
                          // give "OK; Info(pwdLastSet)=SKIP".
                          objPassword = this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Password].Value;
                          if (objPassword != null)
                          {
                              // An empty password cell skips the change but does not make the row
                              // NG.
                              DirEntry.Invoke("SetPassword", new object[] { objPassword.ToString() });
                          }
                          else
                          {
                              this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value += "; Info(Password)=SKIP";
                          }
                      }
                      catch (Exception)
                      {
                          bFlagOfError = true;
                          this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value += "; Error(Password)=設定に失敗しました。";
                      }

                      // 行ごとの次回ログオン変更
                      object objpwdLastSet;
                      try
                      {
                          objpwdLastSet = this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_pwdLastSet].Value;
                          if (objpwdLastSet != null)
                          {
                              int nLastSet = int.Parse(objpwdLastSet.ToString());
                              // Only 0 and 1 are accepted; any other number marks the row NG. The
                              // directory takes 0 (change at next logon) or -1 (set to now), so 1 is
                              // written as -1. Text that is not an integer makes int.Parse throw, and
                              // the catch below also marks the row NG.
                              if (nLastSet == 0 || nLastSet == 1)
                              {
                                  DirEntry.Properties["pwdLastSet"].Value = nLastSet == 1 ? -1 : nLastSet;
                              }
                              else
                              {
                                  bFlagOfError = true;
                                  this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value += "; Error(pwdLastSet)=0or1以外が指定されました。";
                              }
                          }
                          else
                          {
                              this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value += "; Info(pwdLastSet)=SKIP";
                          }
                      }
                      catch (Exception)
                      {
                          bFlagOfError = true;
                          this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value += "; Error(pwdLastSet)=設定に失敗しました。";
                      }

                      // 行ごとの更新
                      try
                      {
                          // CommitChanges writes the pwdLastSet change; if it fails, the exception
                          // message is appended to the cell.
                          DirEntry.CommitChanges();
                      }
                      catch (Exception ex)
                      {
                          bFlagOfError = true;
                          this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value += "; Error(CommitChanges)=失敗しました。" + ex.Message;
                      }
                      DirEntry.Dispose();

                      // エラー判定
                      string strOkOrNg;
                      if (bFlagOfError == true)
                      {
                          strOkOrNg = "NG";
                      }
                      else
                      {
                          strOkOrNg = "OK";
                      }

                      // OK or NG is prefixed to the collected fragments.
                      this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value = strOkOrNg + this.m_ThreadParam.wbManager.listWorkSheet.Cells[IDX_Row, COLUMN_Infomation].Value;

                      this.m_ThreadParam.wbManager.IDX_RowCount++;
                      this.m_ThreadParam.SpreadDisplayReflesh();
                  }
                  catch (Exception ex)
                  {
                      // An unexpected error in the row marks it NG with the exception message, and
                      // the row is not counted; the lock is then released below.
                      this.m_ThreadParam.wbManager.listWorkSheet.Cells[i + ROW_DETAIL, COLUMN_Infomation].Value = "NG" + this.m_ThreadParam.wbManager.listWorkSheet.Cells[i + ROW_DETAIL, COLUMN_Infomation].Value + "; Error=" + ex.Message;
                  }

                  this.workbookView1.ReleaseLock();
              }
            }

            // 更新日時
            this.workbookView1.GetLock();
            // The update time is written only when the loop finishes, not on a cancel or an
            // exception.
            this.m_ThreadParam.wbManager.listWorkSheet.Cells[UPDATEDATE_ROW, UPDATEDATE_COL].Value = DateTime.Now;
            this.workbookView1.ReleaseLock();
          }
          finally
          {
            // On every exit the count is stored as the result, and a lock left held by the cancel
            // return is released.
            e.Result = this.m_ThreadParam.wbManager.IDX_RowCount;
            try
            {
              this.workbookView1.ReleaseLock();
            }
            catch
            {
            }
          }
        }

        private void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            try
            {
                // The reported progress value is shown as the processed count beside the 処理数
                // label, not as a percentage.
                this.textBoxCount.Text = e.ProgressPercentage.ToString();
            }
            catch (Exception ex)
            {
              MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// On start, every button except cancel is disabled and the count is reset to "0". On
        /// finish the buttons are reversed and the count text is left as it is.
        /// </summary>
        private void EnabledButtonOnThread(bool IsStart)
        {
            this.buttonShowWorkbook.Enabled = !IsStart;
            this.buttonSaveWorkbook.Enabled = !IsStart;

            this.buttonListUser.Enabled = !IsStart;
            this.buttonUpdatePassword.Enabled = !IsStart;
            this.buttonOutputCancel.Enabled = IsStart;

            if (IsStart)
            {
                this.textBoxCount.Text = "0";
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // An exception thrown by a job arrives here through e.Error and is only reported;
                // the sheet cursor is not moved.
                if (e.Error != null)
                {
                    MessageBox.Show(this.ParentForm, "エラー:" + e.Error.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (e.Cancelled)
                {
                    // 動作中のWorkbookのActiveSheetをListのActiveSheetにする
                    CaD_SpreadGear.MoveActiveRow(workbookView1, m_ThreadParam.wbManager);

                    MessageBox.Show(this.ParentForm, "キャンセルされました。", this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // 動作中のWorkbookのActiveSheetをListのActiveSheetにする
                    CaD_SpreadGear.MoveActiveRow(workbookView1, m_ThreadParam.wbManager);

                    // e.Result is read only on this branch, because RunWorkerCompletedEventArgs
                    // throws when Result is read after an error or a cancel.
                    int nRowCount = (int)e.Result;

                    // テキストボックス更新
                    this.textBoxCount.Text = nRowCount.ToString();
                    MessageBox.Show(this.ParentForm, nRowCount.ToString() + "個の処理を完了しました。", this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                }

                // The buttons come back on for every outcome, including an error.
                this.EnabledButtonOnThread(false);

                // 解放
                m_ThreadParam.wbManager = null;
                // Dropping the parameter object ends the run; ExecThread creates a new one for the
                // next job.
                m_ThreadParam = null;
                GC.Collect();
            }
            catch (Exception ex)
            {
              MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
