/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace NUA.View.UserControls
{
    public partial class NahimicVolume : UserControl
    {
        public NahimicVolume()
        {
            InitializeComponent();
        }
    }
}
