namespace Weldaria.Win.UserControl
{
    /// <summary>
    /// ユーザコントロールの基本クラス：ディレクトリに接続するアカウントとパスワード
    /// </summary>
    public class CaD_UserControl_0100 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set by the host form like DirectoryPath; null binds the directory without an account.
        /// </summary>
        public string NTAccount { get; set; }
        public string NTPassword { get; set; }
    }
}
