/*
 * Small Windows Forms helpers. One starts a file that sits beside the executable. The other asks
 * the user before opening a link label's address and marks the link as visited.
 */
using System;
using System.Windows.Forms;

namespace Weldaria.Win.Class
{
    public static class CaD_MISC
    {
        public static void StartProcessOnExecutableDirectoryPath(Form form, string strFileName)
        {
            Weldaria.Common.Object.CaD_Process.StartProcess(form, Weldaria.Win.Class.CaD_FileWin.GetExecutableDirectoryPath() + @"\" + strFileName);
        }
    }
    //ｳｪﾌﾞｻｲﾄ
    public class CaD_WebSite
    {
        //ｳｪﾌﾞｻｲﾄに移動
        public static void GotoWebSite(Form form, LinkLabel linkLabel, string strURL)
        {
            try
            {
                DialogResult dr = MessageBox.Show(form, "「" + linkLabel.Text + "」のホームページを表示しますか？", form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    linkLabel.LinkVisited = true;
                    // Any failure here is silently swallowed, and the link has already been marked
                    // visited.
                    System.Diagnostics.Process.Start(strURL);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
