/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace NUA.View.UserControls
{
    public partial class NahimicNoise : UserControl
    {
        public NahimicNoise()
        {
            InitializeComponent();
        }
    }
}
