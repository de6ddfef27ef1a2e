/*
 * Tracks whether the Nahimic sound page is shown, acting as a navigator registered with a page
 * manager. Of all the navigator callbacks, only activation and deactivation do anything. They turn
 * IsSoundNahimicVisible on or off when the function passed in is SOUND_NAHIMIC, and the rest are
 * empty.
 */
using Library.Enumeration;
using Library.Interface;
using MyNetLibrary.ViewModel;
using Microsoft.Win32;

namespace Library.ViewModel
{
    public class SoundNahimicLibVM : ViewModelBase, INavigator
    {
        private bool isSoundNahimicVisible = false;

        public SoundNahimicLibVM()
        {
        }

        public bool IsSoundNahimicVisible
        {
            get
            {
                return isSoundNahimicVisible;
            }
            set
            {
                // Raising the notification only on a real change keeps repeated assignments of the
                // same value from refreshing the binding.
                if (isSoundNahimicVisible != value)
                {
                    isSoundNahimicVisible = value;
                    OnPropertyChanged("IsSoundNahimicVisible");
                }
            }
        }

        #region INavigator 멤버

        /// <summary>
        /// Activated carries the newly selected function, so the page is shown when the manager
        /// switches to SOUND_NAHIMIC. Other functions leave the flag as it is.
        /// </summary>
        public void OnActivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SOUND_NAHIMIC)
            {
                IsSoundNahimicVisible = true;
            }
        }

        public void OnApply(object sender, ProductFunction pf)
        {
        }

        /// <summary>
        /// Deactivated carries the function being left, so moving away from SOUND_NAHIMIC hides the
        /// page.
        /// </summary>
        public void OnDeactivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SOUND_NAHIMIC)
            {
                IsSoundNahimicVisible = false;
            }
        }

        public void OnDefault(object sender, ProductFunction pf)
        {
        }

        public void OnLoad(object sender, ProductFunction pf)
        {
        }

        /// <summary>
        /// Power-mode changes reach this method through SystemEvents rather than the manager and
        /// are ignored here.
        /// </summary>
        public void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
        }

        public void OnProfile(object sender, int index)
        {
        }

        public void OnProfileDelete(object sender, int index)
        {
        }

        public void OnProfileSave(object sender, int index)
        {
        }

        public void OnSave(object sender, ProductFunction pf)
        {
        }

        public void OnSwitch(object sender, SwitchFunction sf)
        {
        }
        #endregion
    }
}
