/*
 * A user control showing a picture beside a link label; clicking the label passes the parent form,
 * the label and TargetURL to CaD_WebSite.GotoWebSite. It also declares a delegate type carrying a
 * tree view event and a path string.
 */
using System.Windows.Forms;
using Weldaria.Win.Class;

namespace Weldaria.Win.UserControl
{
    public partial class CaD_UC_CompanyLink : System.Windows.Forms.UserControl
    {
        // プロパティ
        private string _strTargetURL = "http://www.vendor.example";


        public CaD_UC_CompanyLink()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The designer code wires this to the label's LinkClicked event. It reads TargetURL at
        /// click time, so any value assigned before the click is used.
        /// </summary>
        private void linkLabelBelvonex_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CaD_WebSite.GotoWebSite( ParentForm, linkLabelBelvonex, TargetURL );
        }

        /// <summary>
        /// ターゲットとなるURL
        /// </summary>
        public string TargetURL
        {
            get
            {
                return _strTargetURL;
            }
            set
            {
                _strTargetURL = value;
            }
        }
    }

    /// <summary>
    /// フォルダーパスが変わった時に発生するイベントのデリゲータ
    /// </summary>
    public delegate void PathChangedEventHandler(object sender, TreeViewEventArgs e, string strPath);
}
