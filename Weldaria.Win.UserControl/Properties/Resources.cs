/*
 * Supplies the zenmevel bitmap from an embedded PNG resource and builds a new Bitmap on every
 * read.
 */
namespace Weldaria.Win.UserControl.Properties
{
    /// <summary>
    /// リソース：CaD_UC_CompanyLink のロゴ（空白のプレースホルダー画像）
    /// </summary>
    internal class Resources
    {
        internal static System.Drawing.Bitmap zenmevel
        {
            get { return new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("Weldaria.Win.UserControl.Properties.zenmevel.png")); }
        }
    }
}
