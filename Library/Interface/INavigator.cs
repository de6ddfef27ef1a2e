/*
 * Receiver side, with one handler for each INavigate event, each taking the sender plus the
 * function, profile index or switch flags. OnPowerModeChanged has the (object,
 * PowerModeChangedEventArgs) shape, so it can be attached to the Microsoft.Win32 power-mode event.
 */
using Library.Enumeration;

namespace Library.Interface
{
    public interface INavigator
    {
        void OnActivated(object sender, ProductFunction pf);

        void OnDeactivated(object sender, ProductFunction pf);

        void OnApply(object sender, ProductFunction pf);

        void OnDefault(object sender, ProductFunction pf);

        void OnSave(object sender, ProductFunction pf);

        void OnLoad(object sender, ProductFunction pf);

        void OnProfile(object sender, int index);

        void OnProfileSave(object sender, int index);

        void OnProfileDelete(object sender, int index);
        void OnSwitch(object sender, SwitchFunction sf);

        void OnPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e);
    }
}
