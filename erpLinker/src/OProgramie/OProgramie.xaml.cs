/*
 * The "O programie" tab: the program's name and version.
 */
using System.Reflection;
using System.Windows.Controls;

namespace erpLinker.OProgramie
{
    public partial class OProgramie : UserControl
    {
        public OProgramie()
        {
            InitializeComponent();
            textBlockWersja.Text = "Wersja: " + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
        }
    }
}
