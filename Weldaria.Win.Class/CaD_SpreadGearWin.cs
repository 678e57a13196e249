/*
 * Gives a form that hosts a WorkbookView two static helpers. One saves the view's active workbook
 * as an .xlsx file chosen in a save dialog. The other, after a yes/no confirmation, opens a
 * WorkbookDesigner window over the view's workbook set. Each takes the view's lock before touching
 * the workbook set and releases it in a finally block, so an exception never leaves the set
 * locked.
 */
using System;
using System.IO;
using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public class CaD_SpreadGearWin : Weldaria.Common.Object.CaD_SpreadGear
    {
        public static void SaveFileDialog(Form form, WorkbookView sgwb,string strPrifixFileName)
        {
            // The lock is held while the dialog is open, so other code that takes the set's lock
            // waits until the user answers.
            sgwb.GetLock();
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // The proposed name joins the prefix, an underscore and the local time to the
                // second, so saves made in different seconds suggest different names.
                saveFileDialog.FileName = strPrifixFileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx";
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(Application.ExecutablePath);
                saveFileDialog.Filter = "Excel ブック(*.xlsx)|*.xlsx";
                saveFileDialog.Title = "名前をつけて保存";
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.OverwritePrompt = true;
                // Cancelling or closing the dialog skips both the save and the confirmation
                // message.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    sgwb.ActiveWorkbook.SaveAs(saveFileDialog.FileName, FileFormat.OpenXMLWorkbook);
                    MessageBox.Show(form, "[" + saveFileDialog.FileName + "]に保存しました。", form.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                saveFileDialog.Dispose();
            }
            finally
            {
                sgwb.ReleaseLock();
            }
        }
        #region "WorkbookDesigner"
        //WorkbookDesigner
        public static void ShowWorkboook(Form form, WorkbookView sgwb)
        {
            DialogResult dr = MessageBox.Show(form, "「ワークブック」を表示しますか？" + Environment.NewLine + Environment.NewLine +
                "注意：「はい(Y)」ボタンを押すと、以下のフォルダーに「user.config」ﾌｧｲﾙが出力されます。" + Environment.NewLine +
                Weldaria.Common.Object.CaD_File.PerUserRoamingAndLocal_FileFullPath
                , form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Any answer but Yes returns without touching the view or its lock.
            if (dr == DialogResult.Yes)
            {
                sgwb.GetLock();
                try
                {
                    IWorkbookSet workbookSet = sgwb.ActiveWorkbookSet;
                    WorkbookDesigner wd = new WorkbookDesigner(workbookSet);
                    wd.Show(sgwb);
                    wd = null;
                }
                finally
                {
                    sgwb.ReleaseLock();
                }
            }
        }
        #endregion
    }
}
