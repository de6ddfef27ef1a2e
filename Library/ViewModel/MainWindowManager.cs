/*
 * Tracks which main function is selected through the base class ProductFunction. It exposes that
 * choice as two bound flags, one for Sound and one for LED. Setting either flag selects its
 * function and refreshes both flags so the other button clears.
 */
using Library.Enumeration;
using Library.Interface;

namespace Library.ViewModel
{
    public class MainWindowManager : ViewManagerBase
    {
        private MainWindowVM mainWindowVM;
        public MainWindowManager(MainWindowVM mainWindowVM)
        {
            this.mainWindowVM = mainWindowVM;
        }

        /// <summary>
        /// Changes reported by registered pages are ignored here.
        /// </summary>
        public override void OnNavigatorChanged(INavigator navigator)
        {
        }

        private void OnPropertyChangedAllFunctionButtons()
        {
            OnPropertyChanged(nameof(IsSoundChecked));
            OnPropertyChanged(nameof(IsLedChecked));
        }

        public bool IsSoundChecked
        {
            get { return ProductFunction == ProductFunction.SOUND; }
            set
            {
                // The assigned bool is not read: any write, even false, selects Sound.
                ProductFunction = ProductFunction.SOUND;
                OnPropertyChangedAllFunctionButtons();
            }
        }

        public bool IsLedChecked
        {
            get { return ProductFunction == ProductFunction.LED; }
            set
            {
                ProductFunction = ProductFunction.LED;
                OnPropertyChangedAllFunctionButtons();
            }
        }
    }
}
