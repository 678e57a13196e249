/*
 * Reads and writes an array of SettingsAtExecutePath records, each holding one UNC string, as XML
 * through XmlSerializer. The file is Settings.xml beside the executable. Its path is rebuilt on
 * every access from CaD_FileWin.GetExecutableDirectoryPath, so load and save always use the same
 * file.
 */
namespace Weldaria.Win.Class
{
    //XMLﾌｧｲﾙの読み書き
    public static class CaD_XMLFileWin
    {
        static string XMLAtExecutablePathSetting = "Settings.xml";
        /// <summary>
        /// 実行ﾌｧｲﾙの場所
        /// </summary>
        public static string XMLAtExecutablePathFullPath
        {
            get { return CaD_FileWin.GetExecutableDirectoryPath() + @"\" + XMLAtExecutablePathSetting; }
        }
        /// <summary>
        /// 実行ﾌｧｲﾙの場所の「XML」ﾌｧｲﾙ「Settings.xml」のﾛｰﾄﾞ
        /// </summary>
        public static SettingsAtExecutePath[] XMLAtExecutablePathLoad()
        {
            // A missing file gives null rather than an empty array, so callers must check for
            // null.
            if (
                System.IO.File.Exists(XMLAtExecutablePathFullPath)
                )
            {
                System.Xml.Serialization.XmlSerializer serial = new System.Xml.Serialization.XmlSerializer(typeof(SettingsAtExecutePath[]));
                System.IO.FileStream fileStream = new System.IO.FileStream(XMLAtExecutablePathFullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                try
                {
                    return (SettingsAtExecutePath[])serial.Deserialize(fileStream);
                }
                finally
                {
                    //読めないﾌｧｲﾙでも閉じる
                    fileStream.Close();
                }
            }
            else
                return null;
        }
        /// <summary>
        /// 実行ﾌｧｲﾙの場所の「XML」ﾌｧｲﾙ「Settings.xml」のｾｰﾌﾞ
        /// </summary>
        public static void XMLAtExecutablePathSave(SettingsAtExecutePath[] settingsAtExecutePaths)
        {
            System.Xml.Serialization.XmlSerializer serial = new System.Xml.Serialization.XmlSerializer(typeof(SettingsAtExecutePath[]));
            // FileMode.Create replaces an existing Settings.xml and creates the file when it is
            // absent.
            System.IO.FileStream fileStream = new System.IO.FileStream(XMLAtExecutablePathFullPath, System.IO.FileMode.Create);
            serial.Serialize(fileStream, settingsAtExecutePaths);
            fileStream.Close();
        }
    }
    //実行ﾌｧｲﾙの場所「Settings.xml」のｸﾗｽ
    public class SettingsAtExecutePath
    {
        /// <summary>
        /// XmlSerializer writes this public field as an element named UNC inside each array item.
        /// </summary>
        public string UNC;
    }
}
