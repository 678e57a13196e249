/*
 * Returns the folder that holds the running executable, which is the Windows Forms application
 * path without its file name.
 */
using System;

namespace Weldaria.Win.Class
{
    public class CaD_FileWin : Weldaria.Common.Object.CaD_File
    {
        /// <summary>
        /// 実行ﾌｧｲﾙのある場所
        /// </summary>
        public static string GetExecutableDirectoryPath()
        {
            return System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
        }
    }
}
