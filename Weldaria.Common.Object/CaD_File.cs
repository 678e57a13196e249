/*
 * Static helpers for file work: delete, copy, move, zip a folder's files, adjust a path ending and
 * find the per-user configuration file. Each wraps a System.IO, System.Configuration or Ionic.Zip
 * call and lets its exceptions propagate, and none of them keeps state.
 */
using System;
using System.Windows.Forms;

using System.Security;
using System.IO;

using System.Configuration;
using Ionic.Zip;

namespace Weldaria.Common.Object
{
    /// <summary>ファイルに関する操作を定めたクラス
    /// </summary>
    public class CaD_File
    {
        /// <summary>
        /// ファイル削除
        /// </summary>
        public static void Static_DeleteFile(string strFileName)
        {
            // A file that does not exist is skipped without error.
            System.IO.FileInfo FileObj = new System.IO.FileInfo(strFileName);
            try
            {
                if (FileObj.Exists == true)
                {
                    // 読み取り専用属性機能解除
                    if ((FileObj.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // Clearing the read-only flag first lets Delete succeed on read-only
                        // files; setting Normal also drops any other attributes.
                        FileObj.Attributes = FileAttributes.Normal;
                    }
                    // ダウンロード一時ファイル削除
                    FileObj.Delete();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static void Static_CopyFile(string p_strFrom_FullPath, string p_strTo_FullPath)
        {
            try
            {
                // The third argument allows an existing destination file to be overwritten.
                System.IO.File.Copy(p_strFrom_FullPath, p_strTo_FullPath, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void Static_CopyFile(string p_strFrom_Path, string p_strFrom_FileName, string p_strTo_Path, string p_strTo_FileName)
        {
            // The parts are joined without a separator, so each path must end with one: "C:\data\"
            // + "a.txt" works, but "C:\data" + "a.txt" gives "C:\dataa.txt".
            Static_CopyFile(p_strFrom_Path + p_strFrom_FileName, p_strTo_Path + p_strTo_FileName);
        }

        public static void Static_MoveFile(string p_strFrom_FullPath, string p_strTo_FullPath)
        {
            // Unlike the copy, File.Move does not overwrite and throws if the destination already
            // exists.
            try
            {

                // ダウンロード一時ファイル移動
                System.IO.File.Move(p_strFrom_FullPath, p_strTo_FullPath);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void Static_MoveFile(string p_strFrom_Path, string p_strFrom_FileName, string p_strTo_Path, string p_strTo_FileName)
        {
            Static_MoveFile(p_strFrom_Path + p_strFrom_FileName, p_strTo_Path + p_strTo_FileName);
        }

        /// <summary>
        /// ローカルディスクに作成された現在のユーザー、現在のローミングユーザー、および現在のクライアントのローカル構成ファイルのローカルファイルシステムパスを取得します。
        /// </summary>
        /// <returns>ローカルディスクに作成された現在のユーザー、現在のローミングユーザー、および現在のクライアントのローカル構成ファイルのローカルファイルシステムパスを含む文字列。</returns>
        public static string PerUserRoamingAndLocal_FileFullPath
        {
            get
            {
                // PerUserRoamingAndLocal selects the local user-level configuration file of the
                // running executable.
                Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                return configuration.FilePath;
            }
        }

        /// <summary>フルパスの最後に「\」若しくは、指定がなければファイル名に影響ない文字五「．」【ピリオド】付加して、返す。（全角スペース対策）
        /// </summary>
        /// <param name="strFullPath">対象文字列</param>
        /// <param name="IsDirectory">true:ディレクトリ、false:ファイル</param>
        /// <returns>加工後文字列</returns>
        public static string GetFullPathFix(string strFullPath, bool IsDirectory)
        {
            if (IsDirectory == true)
            {
                //「\」付加
                return strFullPath + @"\";
            }
            else if (strFullPath.Substring(strFullPath.Length - 1) == "\u3000")
            {
                //「．」付加
                //「\u3000」は全角スペース
                return strFullPath + ".";
            }


            return strFullPath;
        }

        /// <summary>
        /// 指定されたフルパスからZIPファイルを生成する。同一フォルダ内のファイルは全て同梱される。
        /// </summary>
        /// <param name="p_strFullPath">Zipファイルにするフォルダ</param>
        /// <param name="p_strZipFullPathFileName">完成したZipのフルパスファイル名</param>
        public static void Static_ZipFromFullPath(string p_strFullPath, string p_strZipFullPathFileName)
        {
            //1. 指定フォルダのファイルを一覧を retFiles[] に格納する
            string[] retFiles = Directory.GetFiles(p_strFullPath);

            // Only top-level files are listed, and the list is taken before saving, so subfolders
            // are left out while an older archive already in the folder would be packed too.
            using (ZipFile zip = new ZipFile())
            {
                //2. retFiles[] のファイル全てを zip　に追加する
                foreach (string filename in retFiles)
                {
                    zip.AddFile(filename);
                }

                //3. Zip を整理して、完成する
                zip.Save(p_strZipFullPathFileName);
            }
        }
    }
}
