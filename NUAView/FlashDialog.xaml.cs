using System.Windows;

namespace NUA.View
{
    /// <summary>
    /// Tells the user that a newer firmware for the card is available. It only informs: nothing
    /// here flashes the card.
    /// </summary>
    public partial class FlashDialog : Window
    {
        public FlashDialog()
        {
            InitializeComponent();
        }
    }
}
