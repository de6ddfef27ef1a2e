/*
 * Source side of function, profile and switch notifications, holding registered INavigator objects
 * and the current ProductFunction. Each event's signature matches the INavigator method named with
 * an On prefix, so those methods convert directly to the EventHandler<T> delegates these events
 * take.
 */
using System;
using Library.Enumeration;

namespace Library.Interface
{
    public interface INavigate
    {
        void Register(INavigator navigator);

        void Remove(INavigator navigator);

        void OnNavigatorChanged(INavigator navigator);

        event EventHandler<ProductFunction> Activated;
        event EventHandler<ProductFunction> Deactivated;
        event EventHandler<ProductFunction> Apply;
        event EventHandler<ProductFunction> Default;
        event EventHandler<ProductFunction> Save;
        event EventHandler<ProductFunction> Load;
        event EventHandler<int> Profile;
        event EventHandler<int> ProfileSave;
        event EventHandler<int> ProfileDelete;

        event EventHandler<SwitchFunction> Switch;

        ProductFunction ProductFunction { get; set; }

    }
}
