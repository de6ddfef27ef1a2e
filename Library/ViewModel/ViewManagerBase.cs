/*
 * Base for page managers. It keeps the current and previous ProductFunction plus a set of
 * SwitchFunction flags, and passes changes as events to every INavigator given to Register.
 * Assigning ProductFunction raises Deactivated with the page being left, then Activated with the
 * new one. Changing any of the five switch properties raises Switch with the full flag set. The
 * public raise methods let callers broadcast apply, default, save, load and profile actions. A
 * navigator stays subscribed, including to the static SystemEvents.PowerModeChanged, until Remove
 * is called with the same instance.
 */
using Library.Enumeration;
using Library.Interface;
using MyNetLibrary.ViewModel;
using Microsoft.Win32;
using System;

namespace Library.ViewModel
{
	public abstract class ViewManagerBase : ViewModelBase, INavigate
    {
        #region NavigatorChange 핸들러
	    /// <summary>
	    /// Written by the ProductFunction setter; Deactivated reports this value rather than the
	    /// current one.
	    /// </summary>
	    private ProductFunction prevProductFunction;
        private ProductFunction productFunction;
        /// <summary>
        /// Abstract hook for subclasses; nothing in this class calls it.
        /// </summary>
        public abstract void OnNavigatorChanged(INavigator navigator);
        #endregion

        #region INavigate 이벤트
        /// <summary>
        /// Activated
        /// </summary>
        public event EventHandler<ProductFunction> Activated;

        /// <summary>
        /// Deactivated
        /// </summary>
        public event EventHandler<ProductFunction> Deactivated;

        /// <summary>
        /// Apply
        /// </summary>
        public event EventHandler<ProductFunction> Apply;

        /// <summary>
        /// Default
        /// </summary>
        public event EventHandler<ProductFunction> Default;

        /// <summary>
        /// Save
        /// </summary>
        public event EventHandler<ProductFunction> Save;

        /// <summary>
        /// Load
        /// </summary>
        public event EventHandler<ProductFunction> Load;

        /// <summary>
        /// Profile
        /// </summary>
        public event EventHandler<int> Profile;

        /// <summary>
        /// ProfileSave
        /// </summary>
        public event EventHandler<int> ProfileSave;

        /// <summary>
        /// ProfileDelete
        /// </summary>
        public event EventHandler<int> ProfileDelete;

        /// <summary>
        /// Switch
        /// </summary>
        public event EventHandler<SwitchFunction> Switch;
        #endregion

        #region INavigator 등록 및 이벤트 메소드
        /// <summary>
        /// Register
        /// </summary>
        /// <param name="navigator">INavigator</param>
        public void Register(INavigator navigator)
        {
            // Subscribes every callback of the navigator. Calling Register twice with the same
            // instance adds each handler twice, so the navigator receives each event twice.
            Activated += navigator.OnActivated;
            Deactivated += navigator.OnDeactivated;
            Apply += navigator.OnApply;
            Default += navigator.OnDefault;
            Save += navigator.OnSave;
            Load += navigator.OnLoad;
            Profile += navigator.OnProfile;
            ProfileSave += navigator.OnProfileSave;
            ProfileDelete += navigator.OnProfileDelete;
            Switch += navigator.OnSwitch;
			// PowerModeChanged is a static event, so it keeps a reference to the navigator until
			// Remove detaches it.
			SystemEvents.PowerModeChanged += navigator.OnPowerModeChanged;
		}

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="navigator">INavigator</param>
        public void Remove(INavigator navigator)
        {
            // Each -= removes one matching subscription, so a navigator registered twice needs two
            // Remove calls.
            Activated -= navigator.OnActivated;
            Deactivated -= navigator.OnDeactivated;
            Apply -= navigator.OnApply;
            Default -= navigator.OnDefault;
            Save -= navigator.OnSave;
            Load -= navigator.OnLoad;
            Profile -= navigator.OnProfile;
            ProfileSave -= navigator.OnProfileSave;
            ProfileDelete -= navigator.OnProfileDelete;
            Switch -= navigator.OnSwitch;
			SystemEvents.PowerModeChanged -= navigator.OnPowerModeChanged;
		}

        /// <summary>
        /// OnApply
        /// </summary>
        public void OnApply()
        {
            // Each raise method skips the call when nothing is subscribed. Handlers receive this
            // manager as sender and the current function.
            if (Apply != null)
            {
                Apply(this, productFunction);
            }
        }

        /// <summary>
        /// OnDefault
        /// </summary>
        public void OnDefault()
        {
            if (Default != null)
            {
                Default(this, productFunction);
            }
        }

        /// <summary>
        /// OnSave
        /// </summary>
        public void OnSave()
        {
            if (Save != null)
            {
                Save(this, productFunction);
            }
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        public void OnLoad()
        {
            if (Load != null)
            {
                Load(this, productFunction);
            }
        }

        /// <summary>
        /// OnProfile
        /// </summary>
        /// <param name="index">ProfileIndex</param>
        public void OnProfile(int index)
        {
            // Profile events carry the caller's index unchanged; no range check is made here.
            if (Profile != null)
            {
                Profile(this, index);
            }
        }

        /// <summary>
        /// OnProfileSave
        /// </summary>
        /// <param name="index">ProfileIndex</param>
        public void OnProfileSave(int index)
        {
            if (ProfileSave != null)
            {
                ProfileSave(this, index);
            }
        }

        /// <summary>
        /// OnProfileDelete
        /// </summary>
        /// <param name="index">ProfileIndex</param>
        public void OnProfileDelete(int index)
        {
            if (ProfileDelete != null)
            {
                ProfileDelete(this, index);
            }
        }

        /// <summary>
        /// OnSwitch
        /// </summary>
        public void OnSwitch()
        {
            // Broadcasts the stored flag combination. The switch property setters call this after
            // updating switchFunction.
            if (Switch != null)
            {
                Switch(this, switchFunction);
            }
        }

        /// <summary>
        /// OnSwitch
        /// </summary>
        public void OnSwitch(SwitchFunction switchFunction)
        {
            // Broadcasts the given flags without storing them, so IsOsd and the other getters keep
            // reflecting the stored switchFunction.
            if (Switch != null)
            {
                Switch(this, switchFunction);
            }
        }

        /// <summary>
        /// OnActivated
        /// </summary>
        private void OnActivated()
        {
            if (Activated != null)
            {
                // Fired only from the ProductFunction setter, after the new value is stored.
                Activated(this, productFunction);
            }
        }

        /// <summary>
        /// OnDeactivated
        /// </summary>
        private void OnDeactivated()
        {
            if (Deactivated != null)
            {
                // Sends prevProductFunction, which the setter assigns before calling this, so
                // listeners learn which page is being left.
                Deactivated(this, prevProductFunction);
            }
        }
        #endregion

        #region ProductFunction 바인딩 프로퍼티
        /// <summary>
        /// ProductFunction
        /// </summary>
        public ProductFunction ProductFunction
        {
            get
            {
                return productFunction;
            }
            set
            {
                // On a change the order is: remember the old value, raise Deactivated(old), store
                // the new value, raise Activated(new). Deactivated handlers therefore still read
                // the old value from this property. Example: DEVICE to EQ raises
                // Deactivated(DEVICE), then Activated(EQ).
                if (productFunction != value)
                {
                    prevProductFunction = productFunction;
                    OnDeactivated();
                    productFunction = value;
                    OnActivated();
                    
                }
                else
                {
                    // Reassigning SETUP while SETUP is current swaps back. The current value
                    // becomes the stored previous one, previous becomes SETUP, and
                    // Deactivated(SETUP) then Activated(restored) fire. Example: EQ to SETUP, then
                    // SETUP again, returns to EQ. Any other unchanged assignment does nothing.
                    if (value == ProductFunction.SETUP)
                    {
                        productFunction = prevProductFunction;
                        prevProductFunction = value;
                        OnDeactivated();
                        OnActivated();
                    }
                }
            }
        }
        #endregion

        #region Switch Fuction 바인딩 프로퍼티
	    /// <summary>
	    /// Bit flags of enabled switches; each Is* property reads or writes one bit.
	    /// </summary>
	    private SwitchFunction switchFunction;

        /// <summary>
        /// IsOsd
        /// </summary>
        public bool IsOsd
        {
            get
            {
                // True only when the OSD bit is set, whatever the other bits are.
                return ((switchFunction & SwitchFunction.OSD) == SwitchFunction.OSD);
            }
            set
            {
                // Acts only on a real change. It sets or clears the bit, raises Switch with all
                // flags, then notifies the binding. Example: with only OSD set, setting IsLed true
                // sends OSD|LED.
                if (IsOsd != value)
                {
                    if (value)
                    {
                        switchFunction |= SwitchFunction.OSD;
                    }
                    else
                    {
                        switchFunction &= ~SwitchFunction.OSD;
                    }

                    OnSwitch();

                    OnPropertyChanged("IsOsd");
                }
            }
        }

        /// <summary>
        /// IsHwm
        /// </summary>
        public bool IsHwm
        {
            get
            {
                return ((switchFunction & SwitchFunction.HWM) == SwitchFunction.HWM);
            }
            set
            {
                // Same pattern for the HWM bit; the | and &~ masks leave every other bit as it
                // was.
                if (IsHwm != value)
                {
                    if (value)
                    {
                        switchFunction |= SwitchFunction.HWM;
                    }
                    else
                    {
                        switchFunction &= ~SwitchFunction.HWM;
                    }

                    OnSwitch();

                    OnPropertyChanged("IsHwm");
                }
            }
        }

        /// <summary>
        /// IsLed
        /// </summary>
        public bool IsLed
        {
            get
            {
                return ((switchFunction & SwitchFunction.LED) == SwitchFunction.LED);
            }
            set
            {
                // Same pattern for the LED bit.
                if (IsLed != value)
                {
                    if (value)
                    {
                        switchFunction |= SwitchFunction.LED;
                    }
                    else
                    {
                        switchFunction &= ~SwitchFunction.LED;
                    }

                    OnSwitch();

                    OnPropertyChanged("IsLed");
                }
            }
        }

        /// <summary>
        /// IsXoc
        /// </summary>
        public bool IsXoc
        {
            get
            {
                return ((switchFunction & SwitchFunction.XOC) == SwitchFunction.XOC);
            }
            set
            {
                // Same pattern for the XOC bit.
                if (IsXoc != value)
                {
                    if (value)
                    {
                        switchFunction |= SwitchFunction.XOC;
                    }
                    else
                    {
                        switchFunction &= ~SwitchFunction.XOC;
                    }

                    OnSwitch();

                    OnPropertyChanged("IsXoc");
                }
            }
        }

        /// <summary>
        /// IsBoost
        /// </summary>
        public bool IsBoost
        {
            get
            {
                return ((switchFunction & SwitchFunction.BOOST) == SwitchFunction.BOOST);
            }
            set
            {
                // Same pattern for the BOOST bit; Switch is raised before the property
                // notification.
                if (IsBoost != value)
                {
                    if (value)
                    {
                        switchFunction |= SwitchFunction.BOOST;
                    }
                    else
                    {
                        switchFunction &= ~SwitchFunction.BOOST;
                    }

                    OnSwitch();

                    OnPropertyChanged("IsBoost");
                }
            }
        }
        #endregion
    }
}
