using System.Resources;
using System.Windows.Forms;

namespace IEXplorer
{
    public partial class Mainfrm : Form
    {
        // Messages of the language pack, read by name, such as "E0022".
        public static ResourceManager localResource = MessageLanguagePack.MessageLanguagePack.ResourceManager;

        public Mainfrm()
        {
            InitializeComponent();
        }
    }
}
