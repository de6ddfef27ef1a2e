/*
 * Keeps the values of a ten-band sound equalizer for a view. Band values come in through the
 * EqNNHzVM setters, which format a signed display string, encode the value as a byte into an
 * AudioEQModel and save it into application settings. Settings hold two profiles: EQGroup0 has one
 * default preset, and EQGroup1 has custom groups numbered 1 to 6 that each hold named presets;
 * EQGroup_Select records the group last used. Choosing a group runs a clickGroupN method, then
 * ControlProFileGroup finds or creates that group, and SelectProfileIndex loads the chosen preset
 * into the bands. The constructor migrates and seeds settings before restoring the saved group,
 * and device-change events and navigation calls keep the DSD and 384000 flags current.
 */
using MyNetLibrary.ViewModel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Library.Interface;
using Library.Enumeration;
using Library.Model;
using Library.Properties;

namespace Library.ViewModel
{
    /// <summary>
    /// Implements INavigator so navigation can show and hide the equalizer; of the interface
    /// members only OnActivated and OnDeactivated do any work here.
    /// </summary>
    public class SoundEQVM : ViewModelBase,INavigator
    {

        /// <summary>
        /// Static, so a single instance is created for the type and shared by every SoundEQVM.
        /// </summary>
        public static AudioLibModel usbLib = new AudioLibModel();
        
        /// <summary>
        /// Receives each band in the byte form computed by the band setters; positive and zero
        /// gains are stored as they are and negative gains as 256 plus the gain.
        /// </summary>
        AudioEQModel eqSetting = new AudioEQModel();
        // Sound EQ
        EQProfile eqProfile1 = Settings.Default.EQGroup1;
        /// <summary>
        /// The preset currently selected in a custom group; the band setters change it and write it
        /// back into eqSelectGroup.Items at selectProfileIndex, and clickApplicationDel removes it.
        /// </summary>
        EQAppSetting appeq;
        /// <summary>
        /// The custom group entry now in use; ControlProFileGroup replaces it with the entry from
        /// eqProfile1 whose Group matches SelectionGroup, or with a newly created one.
        /// </summary>
        FWEQSGroupSetting eqSelectGroup = new FWEQSGroupSetting();
        /// <summary>
        /// Profile with group 0, saved as EQGroup0; the custom groups live in eqProfile1, saved as
        /// EQGroup1. Both start from the stored settings and may be null on first run.
        /// </summary>
        EQProfile eqProfile0 = Settings.Default.EQGroup0;
        /// <summary>
        /// The group 0 entry; its first preset is the default that the band setters update when
        /// SelectionGroup is 0.
        /// </summary>
        FWEQSGroupSetting eqG0AppSet = new FWEQSGroupSetting();
        /// <summary>
        /// The group 0 default preset; after a change it is written back into eqG0AppSet.Items[0]
        /// before EQGroup0 is saved.
        /// </summary>
        EQAppSetting defappEQ;
        AudioCoreModel myCoreAudio = AudioCoreModel.Instance;
        /// <summary>
        /// True when myCoreAudio reports all four of its enable flags as false; set in the
        /// constructor and again on every default device change.
        /// </summary>
        private bool isDSDMode;

        /// <summary>
        /// Raises a change on every assignment, even when the value does not change.
        /// </summary>
        public bool IsDSDMode
        {
            get { return isDSDMode; }
            set
            {
                isDSDMode = value;
                OnPropertyChanged("IsDSDMode");
            }
        }
        /// <summary>
        /// Prepares settings, restores the last group and its preset, creates the commands and
        /// starts watching for default device changes. The order matters: profiles must exist
        /// before any band setter or clickGroupN call touches them.
        /// </summary>
        public SoundEQVM()
        {
            // Settings.Upgrade copies values from the previous application version's settings. It
            // runs before the profiles are used, so they are the migrated ones. The flag is then
            // cleared and saved, so this runs once per new version.
            bool isUpgradeRequired = Settings.Default.IsUpgradeRequired;
            if (isUpgradeRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.IsUpgradeRequired = false;

                Settings.Default.Save();
                // Read again after Upgrade, because the field initializers ran before the
                // migration and still hold the values from before it.
                eqProfile1 = Settings.Default.EQGroup1;
                eqProfile0 = Settings.Default.EQGroup0;
            }

            // First run with no stored group 0: builds one entry with Group 0, name default and
            // Select 0, holding one preset whose ten bands are all 0, then saves it.
            if (eqProfile0 == null)
            {
                eqProfile0 = new EQProfile();
                if (eqProfile0.Items == null)
                {
                    eqProfile0.Items = new List<FWEQSGroupSetting>();
                    eqG0AppSet.Group = 0;
                    eqG0AppSet.groupname = "default";
                    eqG0AppSet.Select = 0;
                    eqProfile0.Items.Add(eqG0AppSet);
                    eqG0AppSet.Items = new List<EQAppSetting>();
                    defappEQ._32Hz = 0;
                    defappEQ._64Hz = 0;
                    defappEQ._125Hz = 0;
                    defappEQ._250Hz = 0;
                    defappEQ._500Hz = 0;
                    defappEQ._1KHz = 0;
                    defappEQ._2KHz = 0;
                    defappEQ._4KHz = 0;
                    defappEQ._8KHz = 0;
                    defappEQ._16KHz = 0;
                    eqG0AppSet.Items.Add(defappEQ);

                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
            else
            {
                // Group 0 must hold at least one entry with at least one preset; otherwise
                // indexing with [0] throws. The first of each becomes eqG0AppSet and defappEQ.
                eqProfile0.Items = Settings.Default.EQGroup0.Items;
                eqG0AppSet = eqProfile0.Items[0];
                defappEQ = eqG0AppSet.Items[0];
            }

            // First run with no custom profile: stores one empty group 1 named Custom1. In this
            // branch the saved selection is not restored, so the view starts in group 0 with every
            // band at 0.
            if (eqProfile1 == null)
            {
                eqProfile1 = new EQProfile();
                if (eqProfile1.Items == null)
                {
                    eqProfile1.Items = new List<FWEQSGroupSetting>();
                    FWEQSGroupSetting eqTemp = new FWEQSGroupSetting();
                    eqTemp.Group = 1;
                    eqTemp.groupname = "Custom1";
                    eqTemp.Select = 0;
                    eqProfile1.Items.Add(eqTemp);

                    Settings.Default.EQGroup1 = eqProfile1;
                    Settings.Default.Save();
                }
            }
            else
            {
                // Restores the group saved in EQGroup_Select. A value outside 0 to 6 matches no
                // case, so bands stay at 0 and no group is selected.
                switch (Settings.Default.EQGroup_Select)
                {
                    case 0:
                        // Assigns the backing fields, not the properties, so no band change is
                        // raised, eqSetting is not written and nothing is saved; only the display
                        // strings are set. For example a stored 4 shows as +4 and a stored -4 as
                        // -4.
                        eq32HzVM = defappEQ._32Hz;
                        eq64HzVM = defappEQ._64Hz;
                        eq125HzVM = defappEQ._125Hz;
                        eq250HzVM = defappEQ._250Hz;
                        eq500HzVM = defappEQ._500Hz;
                        eq1KHzVM = defappEQ._1KHz;
                        eq2KHzVM = defappEQ._2KHz;
                        eq4KHzVM = defappEQ._4KHz;
                        eq8KHzVM = defappEQ._8KHz;
                        eq16KHzVM = defappEQ._16KHz;
                        if (eq32HzVM > 0)
                            Streq32 = "+" + eq32HzVM.ToString();
                        else
                            Streq32 = eq32HzVM.ToString();
                        if (eq64HzVM > 0)
                            Streq64 = "+" + eq64HzVM.ToString();
                        else
                            Streq64 = eq64HzVM.ToString();
                        if (eq125HzVM > 0)
                            Streq125 = "+" + eq125HzVM.ToString();
                        else
                            Streq125 = eq125HzVM.ToString();
                        if (eq250HzVM > 0)
                            Streq250 = "+" + eq250HzVM.ToString();
                        else
                            Streq250 = eq250HzVM.ToString();
                        if (eq500HzVM > 0)
                            Streq500 = "+" + eq500HzVM.ToString();
                        else
                            Streq500 = eq500HzVM.ToString();
                        if (eq1KHzVM > 0)
                            Streq1K = "+" + eq1KHzVM.ToString();
                        else
                            Streq1K = eq1KHzVM.ToString();
                        if (eq2KHzVM > 0)
                            Streq2K = "+" + eq2KHzVM.ToString();
                        else
                            Streq2K = eq2KHzVM.ToString();
                        if (eq4KHzVM > 0)
                            Streq4K = "+" + eq4KHzVM.ToString();
                        else
                            Streq4K = eq4KHzVM.ToString();
                        if (eq8KHzVM > 0)
                            Streq8K = "+" + eq8KHzVM.ToString();
                        else
                            Streq8K = eq8KHzVM.ToString();
                        if (eq16KHzVM > 0)
                            Streq16K = "+" + eq16KHzVM.ToString();
                        else
                            Streq16K = eq16KHzVM.ToString();
                        break;
                    case 1:
                        // Takes the same path as pressing the group button, with a null argument,
                        // so the group's stored preset is loaded through SelectProfileIndex.
                        clickGroup1(null);
                        break;
                    case 2:
                        clickGroup2(null);
                        break;
                    case 3:
                        clickGroup3(null);
                        break;
                    case 4:
                        clickGroup4(null);
                        break;
                    case 5:
                        clickGroup5(null);
                        break;
                    case 6:
                        clickGroup6(null);
                        break;
                }

                // Copies each stored group name into its backing field by Group number. The fields
                // are set directly, so nothing is saved again; numbers outside 1 to 6 are ignored,
                // and a later entry with the same number overwrites an earlier one.
                if (eqProfile1.Items != null)
                {
                    for (int i = 0; i < eqProfile1.Items.Count; i++)
                    {
                        switch (eqProfile1.Items[i].Group)
                        {
                            case 1:
                                strGroup1Name = eqProfile1.Items[i].groupname;
                                break;
                            case 2:
                                strGroup2Name = eqProfile1.Items[i].groupname;
                                break;
                            case 3:
                                strGroup3Name = eqProfile1.Items[i].groupname;
                                break;
                            case 4:
                                strGroup4Name = eqProfile1.Items[i].groupname;
                                break;
                            case 5:
                                strGroup5Name = eqProfile1.Items[i].groupname;
                                break;
                            case 6:
                                strGroup6Name = eqProfile1.Items[i].groupname;
                                break;
                        }
                    }
                }
            }
            // The commands are created after the restore above, which calls the click handlers
            // directly rather than through these commands.
            CmdSaveProfile = new RelayCommand(clickSave);
            CmdDelAppProfile = new RelayCommand(clickApplicationDel);
            CmdSelectGroup1 = new RelayCommand(clickGroup1);
            CmdSelectGroup2 = new RelayCommand(clickGroup2);
            CmdSelectGroup3 = new RelayCommand(clickGroup3);
            CmdSelectGroup4 = new RelayCommand(clickGroup4);
            CmdSelectGroup5 = new RelayCommand(clickGroup5);
            CmdSelectGroup6 = new RelayCommand(clickGroup6);

            // After a version upgrade each band is set to 0 through its setter, so the zeros are
            // also written into whichever preset the restore selected, and saved.
            if (isUpgradeRequired)
            {
                Eq32HzVM = 0;
                Eq64HzVM = 0;
                Eq125HzVM = 0;
                Eq250HzVM = 0;
                Eq500HzVM = 0;
                Eq1KHzVM = 0;
                Eq2KHzVM = 0;
                Eq4KHzVM = 0;
                Eq8KHzVM = 0;
                Eq16KHzVM = 0;
            }

            // Keeps IsDSDMode current whenever the default device changes; the test right below
            // sets the starting value.
            myCoreAudio.AudioDefaultDeviceChange += MyCoreAudio_DefRenderDeviceChange;

            // DSD mode holds only when none of the four enable flags is true; any single enabled
            // one clears it.
            if (myCoreAudio.IsSpeakerEnable == false && (myCoreAudio.IsSpdifEnable == false) && (myCoreAudio.IsMicEnable == false) && (myCoreAudio.IsLineEnable == false))
            {
                IsDSDMode = true;
            }
            else
            {
                IsDSDMode = false;
            }
        }

        /// <summary>
        /// Runs on each AudioDefaultDeviceChange event and repeats the constructor's test against
        /// the current flags; the event arguments are not used.
        /// </summary>
        private void MyCoreAudio_DefRenderDeviceChange(object sender, AudioCoreModel.AudioDefaultDeviceChangedArgs e)
        {
            if (myCoreAudio.IsSpeakerEnable == false && (myCoreAudio.IsSpdifEnable == false) && (myCoreAudio.IsMicEnable == false) && (myCoreAudio.IsLineEnable == false))
            {
                IsDSDMode = true;
            }
            else
            {
                IsDSDMode = false;
            }
        }

        /// <summary>
        /// Band gains as signed integers, where 0 is flat. They change through the EqNNHzVM
        /// setters, except for the constructor's group 0 restore, which writes them directly.
        /// </summary>
        int eq32HzVM;
        int eq64HzVM;
        int eq125HzVM;
        int eq250HzVM;
        int eq500HzVM;
        int eq1KHzVM;
        int eq2KHzVM;
        int eq4KHzVM;
        int eq8KHzVM;
        int eq16KHzVM;

        // soundEQ 32Hz
        public int Eq32HzVM
        {
            get { return eq32HzVM; }
            // Every band setter follows the same order: store the value, set the display string,
            // encode it into eqSetting, raise the change, then save it into the active preset.
            // Each call saves settings once.
            set
            {
                eq32HzVM = value;
                if (eq32HzVM > 0)
                    Streq32 = "+" + eq32HzVM.ToString();
                else
                    Streq32 = eq32HzVM.ToString();

                // Negative gains are encoded as 0xFF + (1 + gain), which equals 256 + gain. For
                // example -3 becomes 255 - 2 = 253, and 0 or +3 stay 0 and 3.
                if (eq32HzVM >= 0)
                    eqSetting.Eq32Hzset = eq32HzVM;
                else
                    eqSetting.Eq32Hzset = 0xFF + (1 + eq32HzVM);
                OnPropertyChanged("Eq32HzVM");

                // In a custom group the value is saved only when a preset is selected; with
                // selectProfileIndex at -1 the band changes on screen but is saved nowhere.
                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._32Hz = eq32HzVM;
                        // The index must be below eqSelectGroup.Items.Count, or the list indexer
                        // throws.
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    // Group 0 has only one preset, so the value always goes into Items[0] and
                    // EQGroup0 is saved.
                    defappEQ._32Hz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 64Hz
        public int Eq64HzVM
        {
            get { return eq64HzVM; }
            // Same steps as the 32Hz setter, applied to the 64Hz band.
            set
            {
                eq64HzVM = value;
                if (eq64HzVM > 0)
                    Streq64 = "+" + eq64HzVM.ToString();
                else
                    Streq64 = eq64HzVM.ToString();

                // Example: -12 is encoded as 255 + (1 - 12) = 244.
                if (eq64HzVM >= 0)
                    eqSetting.Eq64Hzset = eq64HzVM;
                else
                    eqSetting.Eq64Hzset = 0xFF + (1 + eq64HzVM);
                OnPropertyChanged("Eq64HzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        // Reads the property back, which returns the value stored a few lines
                        // above.
                        appeq._64Hz = Eq64HzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._64Hz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 125Hz
        public int Eq125HzVM
        {
            get { return eq125HzVM; }
            // Same steps as the 32Hz setter, for the 125Hz band.
            set
            {
                eq125HzVM = value;
                if (eq125HzVM > 0)
                    Streq125 = "+" + eq125HzVM.ToString();
                else
                    Streq125 = eq125HzVM.ToString();

                if (eq125HzVM >= 0)
                    eqSetting.Eq125Hzset = eq125HzVM;
                else
                    eqSetting.Eq125Hzset = 0xFF + (1 + eq125HzVM);
                OnPropertyChanged("Eq125HzVM");

                // In a custom group with no selected preset the save is skipped, as in the other
                // band setters.
                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._125Hz = Eq125HzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._125Hz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 250Hz
        public int Eq250HzVM
        {
            get { return eq250HzVM; }
            // Same steps as the 32Hz setter, for the 250Hz band. IsSamplerate384000 can force this
            // band to 0.
            set
            {
                eq250HzVM = value;
                if (eq250HzVM > 0)
                    Streq250 = "+" + eq250HzVM.ToString();
                else
                    Streq250 = eq250HzVM.ToString();

                if (eq250HzVM >= 0)
                    eqSetting.Eq250Hzset = eq250HzVM;
                else
                    eqSetting.Eq250Hzset = 0xFF + (1 + eq250HzVM);
                OnPropertyChanged("Eq250HzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._250Hz = Eq250HzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._250Hz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 500Hz
        public int Eq500HzVM
        {
            get { return eq500HzVM; }
            // Same steps as the 32Hz setter, for the 500Hz band.
            set
            {
                eq500HzVM = value;
                if (eq500HzVM > 0)
                    Streq500 = "+" + eq500HzVM.ToString();
                else
                    Streq500 = eq500HzVM.ToString();

                if (eq500HzVM >= 0)
                    eqSetting.Eq500Hzset = eq500HzVM;
                else
                    eqSetting.Eq500Hzset = 0xFF + (1 + eq500HzVM);
                OnPropertyChanged("Eq500HzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._500Hz = Eq500HzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._500Hz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 1KHz
        public int Eq1KHzVM
        {
            get { return eq1KHzVM; }
            // Same steps as the 32Hz setter, for the 1KHz band. IsSamplerate384000 can force this
            // band to 0.
            set
            {
                eq1KHzVM = value;
                if (eq1KHzVM > 0)
                    Streq1K = "+" + eq1KHzVM.ToString();
                else
                    Streq1K = eq1KHzVM.ToString();

                if (eq1KHzVM >= 0)
                    eqSetting.Eq1KHzset = eq1KHzVM;
                else
                    eqSetting.Eq1KHzset = 0xFF + (1 + eq1KHzVM);
                OnPropertyChanged("Eq1KHzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._1KHz = Eq1KHzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._1KHz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 2KHz
        public int Eq2KHzVM
        {
            get { return eq2KHzVM; }
            // Same steps as the 32Hz setter, for the 2KHz band.
            set
            {
                eq2KHzVM = value;
                if (eq2KHzVM > 0)
                    Streq2K = "+" + eq2KHzVM.ToString();
                else
                    Streq2K = eq2KHzVM.ToString();

                if (eq2KHzVM >= 0)
                    eqSetting.Eq2KHzset = eq2KHzVM;
                else
                    eqSetting.Eq2KHzset = 0xFF + (1 + eq2KHzVM);
                OnPropertyChanged("Eq2KHzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._2KHz = Eq2KHzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._2KHz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 4KHz
        public int Eq4KHzVM
        {
            get { return eq4KHzVM; }
            // Same steps as the 32Hz setter, for the 4KHz band. IsSamplerate384000 can force this
            // band to 0.
            set
            {
                eq4KHzVM = value;
                if (eq4KHzVM > 0)
                    Streq4K = "+" + eq4KHzVM.ToString();
                else
                    Streq4K = eq4KHzVM.ToString();

                if (eq4KHzVM >= 0)
                    eqSetting.Eq4KHzset = eq4KHzVM;
                else
                    eqSetting.Eq4KHzset = 0xFF + (1 + eq4KHzVM);
                OnPropertyChanged("Eq4KHzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._4KHz = Eq4KHzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._4KHz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 8KHz
        public int Eq8KHzVM
        {
            get { return eq8KHzVM; }
            // Same steps as the 32Hz setter, for the 8KHz band.
            set
            {
                eq8KHzVM = value;
                if (eq8KHzVM > 0)
                    Streq8K = "+" + eq8KHzVM.ToString();
                else
                    Streq8K = eq8KHzVM.ToString();

                if (eq8KHzVM >= 0)
                    eqSetting.Eq8KHzset = eq8KHzVM;
                else
                    eqSetting.Eq8KHzset = 0xFF + (1 + eq8KHzVM);
                OnPropertyChanged("Eq8KHzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._8KHz = Eq8KHzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._8KHz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        // SoundEQ 16KHz
        public int Eq16KHzVM
        {
            get { return eq16KHzVM; }
            // Same steps as the 32Hz setter, for the 16KHz band.
            set
            {
                eq16KHzVM = value;
                if (eq16KHzVM > 0)
                    Streq16K = "+" + eq16KHzVM.ToString();
                else
                    Streq16K = eq16KHzVM.ToString();

                if (eq16KHzVM >= 0)
                    eqSetting.Eq16KHzset = eq16KHzVM;
                else
                    eqSetting.Eq16KHzset = 0xFF + (1 + eq16KHzVM);
                OnPropertyChanged("Eq16KHzVM");

                if (SelectionGroup != 0)
                {
                    if (selectProfileIndex >= 0)
                    {
                        appeq._16KHz = Eq16KHzVM;
                        eqSelectGroup.Items[selectProfileIndex] = appeq;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
                else
                {
                    defappEQ._16KHz = value;
                    eqG0AppSet.Items[0] = defappEQ;
                    Settings.Default.EQGroup0 = eqProfile0;
                    Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Copies all ten bands into the selected preset and saves once, instead of once per band
        /// as the setters do. It does nothing in group 0 or when no preset is selected.
        /// </summary>
        void OnPropertyUpdateAppEQSetting()
        {
            if (SelectionGroup != 0 && selectProfileIndex >= 0)
            {
                appeq._32Hz = Eq32HzVM;
                appeq._64Hz = Eq64HzVM;
                appeq._125Hz = Eq125HzVM;
                appeq._250Hz = Eq250HzVM;
                appeq._500Hz = Eq500HzVM;
                appeq._1KHz = Eq1KHzVM;
                appeq._2KHz = Eq2KHzVM;
                appeq._4KHz = Eq4KHzVM;
                appeq._8KHz = Eq8KHzVM;
                appeq._16KHz = Eq16KHzVM;

                eqSelectGroup.Items[selectProfileIndex] = appeq;
                Settings.Default.EQGroup1 = eqProfile1;
                Settings.Default.Save();
            }

        }

        /// <summary>
        /// The display strings start as "0" to match bands that start at 0; the band setters and
        /// the constructor's group 0 restore replace them.
        /// </summary>
        string streq32 = "0";
        public string Streq32
        {
            get { return streq32; }
            set
            {
                streq32 = value;
                OnPropertyChanged("Streq32");
            }
        }
        string streq64 = "0";
        public string Streq64
        {
            get { return streq64; }
            set
            {
                streq64 = value;
                OnPropertyChanged("Streq64");
            }
        }
        string streq125 = "0";
        public string Streq125
        {
            get { return streq125; }
            set
            {
                streq125 = value;
                OnPropertyChanged("Streq125");
            }
        }
        string streq250 = "0";
        public string Streq250
        {
            get { return streq250; }
            set
            {
                streq250 = value;
                OnPropertyChanged("Streq250");
            }
        }
        string streq500 = "0";
        public string Streq500
        {
            get { return streq500; }
            set
            {
                streq500 = value;
                OnPropertyChanged("Streq500");
            }
        }
        string streq1K = "0";
        public string Streq1K
        {
            get { return streq1K; }
            set
            {
                streq1K = value;
                OnPropertyChanged("Streq1K");
            }
        }
        string streq2K = "0";
        public string Streq2K
        {
            get { return streq2K; }
            set
            {
                streq2K = value;
                OnPropertyChanged("Streq2K");
            }
        }
        string streq4K = "0";
        public string Streq4K
        {
            get { return streq4K; }
            set
            {
                streq4K = value;
                OnPropertyChanged("Streq4K");
            }
        }
        string streq8K = "0";
        public string Streq8K
        {
            get { return streq8K; }
            set
            {
                streq8K = value;
                OnPropertyChanged("Streq8K");
            }
        }
        string streq16K = "0";
        public string Streq16K
        {
            get { return streq16K; }
            set
            {
                streq16K = value;
                OnPropertyChanged("Streq16K");
            }
        }

        /// <summary>
        /// Index of the selected preset in eqSelectGroup.Items; -1 means none, which stops the band
        /// setters from saving into a custom group.
        /// </summary>
        int selectProfileIndex = -1;
        public int SelectProfileIndex
        {
            get { return selectProfileIndex; }
            // Selecting a preset saves its index as the group's Select and the group number as
            // EQGroup_Select. It then loads each band through its setter, which encodes it into
            // eqSetting and saves again, so selecting one preset saves settings eleven times.
            set
            {
                selectProfileIndex = value;

                if (eqSelectGroup.Items != null)
                {
                    if (eqSelectGroup.Items.Count > 0)
                    {
                        // With -1 and a non-empty group nothing is loaded, and the bands keep
                        // their current values.
                        if (selectProfileIndex >= 0)
                        {
                            // The index must be below Items.Count; a larger value makes the list
                            // indexer throw.
                            appeq = eqSelectGroup.Items[selectProfileIndex];
                            eqSelectGroup.Select = selectProfileIndex;
                            Settings.Default.EQGroup1 = eqProfile1;
                            Settings.Default.EQGroup_Select = (int)SelectionGroup;
                            Settings.Default.Save();

                            Eq32HzVM = appeq._32Hz;
                            Eq64HzVM = appeq._64Hz;
                            Eq125HzVM = appeq._125Hz;
                            Eq250HzVM = appeq._250Hz;
                            Eq500HzVM = appeq._500Hz;
                            Eq1KHzVM = appeq._1KHz;
                            Eq2KHzVM = appeq._2KHz;
                            Eq4KHzVM = appeq._4KHz;
                            Eq8KHzVM = appeq._8KHz;
                            Eq16KHzVM = appeq._16KHz;
                        }
                    }
                    else
                    {
                        // If the group has no presets, the list box is cleared and no preset is
                        // selected, so the band setters do not write into the empty list.
                        selectProfileIndex = -1;
                        LoadListBoxData = null;
                        OnPropertyChanged("SelectProfileIndex");
                    }
                }
                else
                {
                    // A group with no list is treated like an empty one: no selection and no list
                    // box data.
                    selectProfileIndex = -1;
                    LoadListBoxData = null;
                    OnPropertyChanged("SelectProfileIndex");
                }
                // Raised again after the branch-specific notices, so the view reads the final
                // index even when it was reset to -1.
                OnPropertyChanged("SelectProfileIndex");
            }
        }


        /// <summary>
        /// Delete the current selected profile
        /// </summary>
        public ICommand CmdDelAppProfile { get; private set; }

        /// <summary>
        /// Removes the selected preset from the current group, clears its Select, saves and
        /// refreshes the list. If the group is then empty, it falls back to group 0 with every band
        /// at 0.
        /// </summary>
        void clickApplicationDel(object obj)
        {

            if (eqSelectGroup.Items != null)
                eqSelectGroup.Items.Remove(appeq);
            eqSelectGroup.Select = -1;
            Settings.Default.EQGroup1 = eqProfile1;
            Settings.Default.Save();
            ListGroupProfileAppName();
            OnPropertyChanged("LoadListBoxData");
            try
            {
                // Because SelectionGroup is set to 0 first, the band zeros that follow are saved
                // into the group 0 default preset, not into the emptied group.
                if (eqSelectGroup.Items != null && eqSelectGroup.Items.Count == 0)
                {
                    SelectionGroup = 0;
                    // Goes through the setter's empty-group branch, which clears the list box
                    // data.
                    SelectProfileIndex = -1;
                    LoadListBoxData = null;
                    Settings.Default.EQGroup_Select = 0;
                    Settings.Default.Save();

                    Eq32HzVM = 0;
                    Eq64HzVM = 0;
                    Eq125HzVM = 0;
                    Eq250HzVM = 0;
                    Eq500HzVM = 0;
                    Eq1KHzVM = 0;
                    Eq2KHzVM = 0;
                    Eq4KHzVM = 0;
                    Eq8KHzVM = 0;
                    Eq16KHzVM = 0;
                }
            }
            catch { }
        }
        /// <summary>
        /// Save the new profile.
        /// </summary>
        public ICommand CmdSaveProfile { get; private set; }

        /// <summary>
        /// Set by clickSave and read once by SaveNewAppProfile, which always clears it.
        /// </summary>
        bool bWillSaveNewprofile;

        /// <summary>
        /// Only sets the flag; the preset is created later by SaveNewAppProfile, using the name
        /// then held in StrAppName.
        /// </summary>
        void clickSave(object obj)
        {
            // Trigger the AppProfileName to enable
            bWillSaveNewprofile = true;
        }
        /// <summary>
        /// Set EQ Group Number and Name
        /// </summary>
        private void ControlProFileGroup()
        {
            // Makes eqSelectGroup point to the custom group matching SelectionGroup, creating it
            // when absent, and saves SelectionGroup as EQGroup_Select. SelectionGroup must be set
            // before this is called.
            bool IsExist = false;

            // With no group list at all, the current eqSelectGroup entry is given the new number
            // and a name such as Custom3 for group 3, and becomes the list's only item.
            if (eqProfile1.Items == null)
            {
                eqProfile1.Items = new List<FWEQSGroupSetting>();
                eqSelectGroup.Group = SelectionGroup;
                eqSelectGroup.groupname = "Custom" + SelectionGroup.ToString();
                eqSelectGroup.Select = -1;
                eqProfile1.Items.Add(eqSelectGroup);

                Settings.Default.EQGroup_Select = (int)SelectionGroup;
                Settings.Default.Save();
            }
            else
            {
                // Linear search by Group number; the first match wins.
                for (int i = 0; i < eqProfile1.Items.Count; i++)
                {
                    if (eqProfile1.Items[i].Group == SelectionGroup)
                    {
                        IsExist = true;
                        eqSelectGroup = eqProfile1.Items[i];

                        // The list is filled before the index is set, so the view has items when
                        // the stored selection arrives.
                        ListGroupProfileAppName();//Load List Data

                        // Restores the group's stored Select; a value of 0 or more loads that
                        // preset's bands through SelectProfileIndex.
                        SelectProfileIndex = eqSelectGroup.Select;
                        break;
                    }
                }

                // A missing group is created with name "Custom" plus its number, no selection and
                // an empty preset list, and becomes the current group.
                if (!IsExist)
                {
                    FWEQSGroupSetting eqTemp = new FWEQSGroupSetting();
                    eqTemp.Group = SelectionGroup;
                    eqTemp.groupname = "Custom" + SelectionGroup.ToString();
                    eqTemp.Select = -1;
                    eqTemp.Items = new List<EQAppSetting>();

                    eqProfile1.Items.Add(eqTemp);
                    eqSelectGroup = eqTemp;
                    Settings.Default.EQGroup1 = eqProfile1;
                }
                // Runs for both found and new groups, so the next start restores this group.
                Settings.Default.EQGroup_Select = (int)SelectionGroup;
                Settings.Default.Save();
            }
        }
        /// <summary>
        /// Hide TextBox when App profile >= 5
        /// </summary>
        bool isListItemOver5;
        public bool IsListItemOver5
        {
            get { return isListItemOver5; }
            set
            {
                // Stores the negation of the value assigned: assigning true makes the getter
                // return false. ListGroupProfileAppName assigns true for five or more presets, so
                // this property is true only when fewer than five presets exist.
                isListItemOver5 = !value;
                OnPropertyChanged("IsListItemOver5");
            }
        }
        /// <summary>
        /// Bind Listbiox is application name
        /// </summary>
        ArrayList applist;
        /// <summary>
        /// Holds the preset names shown in the list box, in the same order as eqSelectGroup.Items,
        /// so a list box index maps directly to SelectProfileIndex.
        /// </summary>
        public ArrayList LoadListBoxData
        {
            get { return applist; }
            set
            {
                applist = value;
                OnPropertyChanged("LoadListBoxData");
            }
        }
        /// <summary>
        /// Rebuilds the list box data from the names of the current group's presets and sets
        /// IsListItemOver5 from their count.
        /// </summary>
        void ListGroupProfileAppName()
        {
            ArrayList applist_tmp = new ArrayList();
            if (eqSelectGroup.Items != null)
            {
                for (int z = 0; z < eqSelectGroup.Items.Count; z++)
                {
                    applist_tmp.Add(eqSelectGroup.Items[z].appname);
                }
                LoadListBoxData = applist_tmp;

                if (eqSelectGroup.Items.Count == 5)
                {
                    IsListItemOver5 = true;
                    OnPropertyChanged("IsListItemOver5");
                }
                else
                {
                    IsListItemOver5 = false;
                    OnPropertyChanged("IsListItemOver5");
                }

                // This test decides the final value: 3 presets assigns false (stored true), while
                // 5 or 7 assign true (stored false).
                if (eqSelectGroup.Items.Count < 5)
                {
                    IsListItemOver5 = false;
                    OnPropertyChanged("IsListItemOver5");
                }
                else
                {
                    IsListItemOver5 = true;
                    OnPropertyChanged("IsListItemOver5");
                }
            }
            else
            {
                // With no preset list the list box gets an empty list, and IsListItemOver5 is
                // assigned false, so it reads true.
                LoadListBoxData = applist_tmp;
                IsListItemOver5 = false;
                OnPropertyChanged("IsListItemOver5");
            }
            OnPropertyChanged("LoadListBoxData");
        }
        /// <summary>
        /// Save New Application Profile
        /// </summary>
        public void SaveNewAppProfile()
        {
            // Creates a preset named StrAppName from the current ten bands and appends it to the
            // current custom group. It acts only after clickSave set the flag, and clears the flag
            // on every call.
            if (bWillSaveNewprofile)
            {
                if (eqSelectGroup.Items == null) { eqSelectGroup.Items = new List<EQAppSetting>(); }

                // In group 0 no preset is added, but EQGroup1 is still saved below.
                if (SelectionGroup != 0)
                {
                    EQAppSetting appTemp = new EQAppSetting();
                    appTemp.appname = StrAppName;
                    appTemp._32Hz = Eq32HzVM;
                    appTemp._64Hz = Eq64HzVM;
                    appTemp._125Hz = Eq125HzVM;
                    appTemp._250Hz = Eq250HzVM;
                    appTemp._500Hz = Eq500HzVM;
                    appTemp._1KHz = Eq1KHzVM;
                    appTemp._2KHz = Eq2KHzVM;
                    appTemp._4KHz = Eq4KHzVM;
                    appTemp._8KHz = Eq8KHzVM;
                    appTemp._16KHz = Eq16KHzVM;

                    // Names are not checked, so two presets in a group may share a name; the new
                    // preset is not selected.
                    eqSelectGroup.Items.Add(appTemp);

                    ListGroupProfileAppName();
                    OnPropertyChanged("LoadListBoxData");
                }
                Settings.Default.EQGroup1 = eqProfile1;
                Settings.Default.Save();
            }
            bWillSaveNewprofile = false;
        }

        /// <summary>
        /// Raises no change notification; SaveNewAppProfile reads it as the name of the next
        /// preset.
        /// </summary>
        string strAppName = "New Name";
        public string StrAppName
        {
            get { return strAppName; }
            set
            {
                strAppName = value;
            }
        }
        /// <summary>
        /// Group names start as Custom1 to Custom6, and the constructor replaces them with stored
        /// names.
        /// </summary>
        string strGroup1Name = "Custom1";
        public string StrGroup1Name
        {
            get { return strGroup1Name; }
            set
            {
                strGroup1Name = value;
                // Renames every group with number 1 and saves once per match; eqProfile1.Items
                // must not be null. No change notification is raised for the name.
                for (int i = 0; i < eqProfile1.Items.Count; i++)
                {
                    if (eqProfile1.Items[i].Group == 1)
                    {
                        eqProfile1.Items[i].groupname = strGroup1Name;

                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
            }
        }
        string strGroup2Name = "Custom2";
        public string StrGroup2Name
        {
            get { return strGroup2Name; }
            set
            {
                // Same as the group 1 name setter, for the group numbered 2.
                strGroup2Name = value;
                for (int i = 0; i < eqProfile1.Items.Count; i++)
                {
                    if (eqProfile1.Items[i].Group == 2)
                    {
                        eqProfile1.Items[i].groupname = strGroup2Name;

                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
            }
        }
        string strGroup3Name = "Custom3";
        public string StrGroup3Name
        {
            get { return strGroup3Name; }
            set
            {
                // Same as the group 1 name setter, for the group numbered 3.
                strGroup3Name = value;
                for (int i = 0; i < eqProfile1.Items.Count; i++)
                {
                    if (eqProfile1.Items[i].Group == 3)
                    {
                        eqProfile1.Items[i].groupname = strGroup3Name;

                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
            }
        }
        string strGroup4Name = "Custom4";
        public string StrGroup4Name
        {
            get { return strGroup4Name; }
            set
            {
                // Same as the group 1 name setter, for the group numbered 4.
                strGroup4Name = value;
                for (int i = 0; i < eqProfile1.Items.Count; i++)
                {
                    if (eqProfile1.Items[i].Group == 4)
                    {
                        eqProfile1.Items[i].groupname = strGroup4Name;

                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
            }
        }
        string strGroup5Name = "Custom5";
        public string StrGroup5Name
        {
            get { return strGroup5Name; }
            set
            {
                // Same as the group 1 name setter, for the group numbered 5.
                strGroup5Name = value;

                for (int i = 0; i < eqProfile1.Items.Count; i++)
                {
                    if (eqProfile1.Items[i].Group == 5)
                    {
                        eqProfile1.Items[i].groupname = strGroup5Name;
                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
            }
        }
        string strGroup6Name = "Custom6";
        public string StrGroup6Name
        {
            get { return strGroup6Name; }
            set
            {
                // Same as the group 1 name setter, for the group numbered 6.
                strGroup6Name = value;
                for (int i = 0; i < eqProfile1.Items.Count; i++)
                {
                    if (eqProfile1.Items[i].Group == 6)
                    {
                        eqProfile1.Items[i].groupname = strGroup6Name;

                        Settings.Default.EQGroup1 = eqProfile1;
                        Settings.Default.Save();
                    }
                }
            }
        }
        /// <summary>
        /// Current group: 0 is the default group with one preset, and 1 to 6 are the custom groups.
        /// The band setters and SaveNewAppProfile branch on it.
        /// </summary>
        uint selectionGroup;
        public uint SelectionGroup
        {
            get { return selectionGroup; }
            set
            {
                // No change is raised for SelectionGroup itself; the view follows the IsGNBtn
                // flags instead.
                selectionGroup = value;
                // Returning to group 0 clears all ten button flags and assigns true to
                // IsListItemOver5, which stores false.
                if (selectionGroup == 0)
                {
                    IsG1Btn = false;
                    IsG2Btn = false;
                    IsG3Btn = false;
                    IsG4Btn = false;
                    IsG5Btn = false;
                    IsG6Btn = false;
                    IsG7Btn = false;
                    IsG8Btn = false;
                    IsG9Btn = false;
                    IsG10Btn = false;
                    IsListItemOver5 = true;
                }
            }
        }
        /// <summary>
        /// Select Group 1 , Group Action is reset control.
        /// </summary>
        public ICommand CmdSelectGroup1 { get; private set; }
        /// <summary>
        /// Selects custom group 1: sets the number, marks only the group 1 button, then loads the
        /// group through ControlProFileGroup.
        /// </summary>
        void clickGroup1(object obj)
        {
            SelectionGroup = 1;
            // IsG9Btn = IsG10Btn = false is a chained assignment that clears both flags.
            IsG1Btn = true; IsG2Btn = false; IsG3Btn = false; IsG4Btn = false; IsG5Btn = false; IsG6Btn = false; IsG7Btn = false; IsG8Btn = false; IsG9Btn = IsG10Btn = false;
            // SelectProfileIndex is raised again after ControlProFileGroup, so the list box shows
            // the restored selection even when the index did not change.
            ControlProFileGroup(); OnPropertyChanged("SelectProfileIndex");
        }
        /// <summary>
        /// Select Group 2 , Group Action is reset control.
        /// </summary>
        public ICommand CmdSelectGroup2 { get; private set; }
        /// <summary>
        /// Same steps as clickGroup1, for custom group 2.
        /// </summary>
        void clickGroup2(object obj)
        {
            SelectionGroup = 2;
            IsG2Btn = true; IsG1Btn = false; IsG3Btn = false; IsG4Btn = false; IsG5Btn = false; IsG6Btn = false; IsG7Btn = false; IsG8Btn = false; IsG9Btn = IsG10Btn = false;
            ControlProFileGroup(); OnPropertyChanged("SelectProfileIndex");
        }
        /// <summary>
        /// Select Group 3 , Group Action is reset control.
        /// </summary>
        public ICommand CmdSelectGroup3 { get; private set; }
        /// <summary>
        /// Same steps as clickGroup1, for custom group 3.
        /// </summary>
        void clickGroup3(object obj)
        {
            SelectionGroup = 3;
            IsG3Btn = true; IsG1Btn = false; IsG2Btn = false; IsG4Btn = false; IsG5Btn = false; IsG6Btn = false; IsG7Btn = false; IsG8Btn = false; IsG9Btn = IsG10Btn = false;
            ControlProFileGroup(); OnPropertyChanged("SelectProfileIndex");

        }
        /// <summary>
        /// Select Group 4 , Group Action is reset control.
        /// </summary>
        public ICommand CmdSelectGroup4 { get; private set; }
        /// <summary>
        /// Same steps as clickGroup1, for custom group 4.
        /// </summary>
        void clickGroup4(object obj)
        {
            SelectionGroup = 4;
            IsG4Btn = true; IsG1Btn = false; IsG2Btn = false; IsG3Btn = false; IsG5Btn = false; IsG6Btn = false; IsG7Btn = false; IsG8Btn = false; IsG9Btn = IsG10Btn = false;
            ControlProFileGroup(); OnPropertyChanged("SelectProfileIndex");
        }

        /// <summary>
        /// Select Group 5 , Group Action is reset control.
        /// </summary>
        public ICommand CmdSelectGroup5 { get; private set; }
        /// <summary>
        /// Same steps as clickGroup1, for custom group 5.
        /// </summary>
        void clickGroup5(object obj)
        {
            SelectionGroup = 5;
            IsG5Btn = true; IsG1Btn = false; IsG2Btn = false; IsG3Btn = false; IsG4Btn = false; IsG6Btn = false; IsG7Btn = false; IsG8Btn = false; IsG9Btn = IsG10Btn = false;
            ControlProFileGroup(); OnPropertyChanged("SelectProfileIndex");
        }
        /// <summary>
        /// Select Group 6 , Group Action is reset control.
        /// </summary>
        public ICommand CmdSelectGroup6 { get; private set; }
        /// <summary>
        /// Same steps as clickGroup1, for custom group 6.
        /// </summary>
        void clickGroup6(object obj)
        {
            SelectionGroup = 6;
            IsG6Btn = true; IsG1Btn = false; IsG2Btn = false; IsG3Btn = false; IsG4Btn = false; IsG5Btn = false; IsG7Btn = false; IsG8Btn = false; IsG9Btn = IsG10Btn = false;
            ControlProFileGroup(); OnPropertyChanged("SelectProfileIndex");
        }

        bool isSamplerate384000;
        /// <summary>
        /// Raises no change itself; OnActivated raises it after setting the value. Setting it also
        /// sets IsUnSamplerate384000 to the opposite value.
        /// </summary>
        public bool IsSamplerate384000
        {
            get { return isSamplerate384000; }
            set
            {
                isSamplerate384000 = value;
                IsUnSamplerate384000 = !value;

                // When set to true outside DSD mode, the 250Hz, 1KHz and 4KHz bands are set to 0
                // through their setters, so the zeros are also saved into the active preset.
                if (isSamplerate384000)
                {
                    if (!isDSDMode)
                    {
                        Eq250HzVM = 0;
                        Eq1KHzVM = 0;
                        Eq4KHzVM = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Starts true to match IsSamplerate384000 starting false.
        /// </summary>
        bool isUnSamplerate384000 = true;
        public bool IsUnSamplerate384000
        {
            get { return isUnSamplerate384000; }
            set
            {
                isUnSamplerate384000 = value;

                OnPropertyChanged("IsUnSamplerate384000");
            }
        }

        // SoundEQ Load Button
        bool isG1Btn;
        /// <summary>
        /// There are ten button flags, but only groups 1 to 6 have commands; every clickGroupN
        /// keeps flags 7 to 10 false.
        /// </summary>
        public bool IsG1Btn
        {
            get { return isG1Btn; }
            set
            {
                isG1Btn = value;
                OnPropertyChanged("IsG1Btn");
            }
        }

        bool isG2Btn;
        public bool IsG2Btn
        {
            get { return isG2Btn; }
            set
            {
                isG2Btn = value;
                OnPropertyChanged("IsG2Btn");
            }
        }

        bool isG3Btn;
        public bool IsG3Btn
        {
            get { return isG3Btn; }
            set
            {
                isG3Btn = value;
                OnPropertyChanged("IsG3Btn");
            }
        }
        bool isG4Btn;

        public bool IsG4Btn
        {
            get { return isG4Btn; }
            set
            {
                isG4Btn = value;
                OnPropertyChanged("IsG4Btn");
            }
        }
        bool isG5Btn;

        public bool IsG5Btn
        {
            get { return isG5Btn; }
            set
            {
                isG5Btn = value;
                OnPropertyChanged("IsG5Btn");
            }
        }
        bool isG6Btn;

        public bool IsG6Btn
        {
            get { return isG6Btn; }
            set
            {
                isG6Btn = value;
                OnPropertyChanged("IsG6Btn");
            }
        }
        bool isG7Btn;

        public bool IsG7Btn
        {
            get { return isG7Btn; }
            set
            {
                isG7Btn = value;
                OnPropertyChanged("IsG7Btn");
            }
        }
        bool isG8Btn;

        public bool IsG8Btn
        {
            get { return isG8Btn; }
            set
            {
                isG8Btn = value;
                OnPropertyChanged("IsG8Btn");
            }
        }
        bool isG9Btn;

        public bool IsG9Btn
        {
            get { return isG9Btn; }
            set
            {
                isG9Btn = value;
                OnPropertyChanged("IsG9Btn");
            }
        }
        bool isG10Btn;

        public bool IsG10Btn
        {
            get { return isG10Btn; }
            set
            {
                isG10Btn = value;
                OnPropertyChanged("IsG10Btn");
            }
        }

        private bool isSoundEQVisible;

        public bool IsSoundEQVisible
        {
            get { return isSoundEQVisible; }
            set
            {
                // Raises a change only when the value actually changes.
                if (isSoundEQVisible != value)
                {
                    isSoundEQVisible = value;
                    OnPropertyChanged("IsSoundEQVisible");
                }
            }
        }

        private bool isWindows7;

        /// <summary>
        /// Only stores the value and raises no change; OnActivated reads the field to decide
        /// whether to check the sample format.
        /// </summary>
        public bool IsWindows7
        {
            get { return isWindows7; }
            set
            {
                isWindows7 = value;
            }
        }

        private bool isWindows81;

        /// <summary>
        /// Only stores the value; when this flag or IsWindows7 is true, OnActivated does not change
        /// IsSamplerate384000.
        /// </summary>
        public bool IsWindows81
        {
            get { return isWindows81; }
            set
            {
                isWindows81 = value;
            }
        }

        #region INavigator
        /// <summary>
        /// Only the SOUND_EQ function is handled: it shows the equalizer and, unless either Windows
        /// flag is set, sets IsSamplerate384000 from the stored defaultBitSample setting.
        /// </summary>
        public void OnActivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SOUND_EQ)
            {
                IsSoundEQVisible = true;

                if (!isWindows81 && !isWindows7)
                {
                    // The six listed values set IsSamplerate384000 to true, which also zeroes
                    // three bands outside DSD mode; any other value sets it to false.
                    switch (Properties.Settings.Default.defaultBitSample)
                    {
                        case 6:
                        case 7:
                        case 14:
                        case 15:
                        case 22:
                        case 23:
                            {
                                IsSamplerate384000 = true;
                                OnPropertyChanged("IsSamplerate384000");
                            }
                            break;

                        default:
                            {
                                IsSamplerate384000 = false;
                                OnPropertyChanged("IsSamplerate384000");
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Empty: applying changes needs no action, because the band setters already save each
        /// change.
        /// </summary>
        public void OnApply(object sender, ProductFunction pf)
        {
        }

        /// <summary>
        /// Hides the equalizer only when SOUND_EQ is deactivated; other functions are ignored.
        /// </summary>
        public void OnDeactivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SOUND_EQ)
            {
                IsSoundEQVisible = false;
            }
        }

        /// <summary>
        /// Empty: this class handles no defaults, load, power, profile or switch notifications;
        /// OnDefault and the members after it do nothing.
        /// </summary>
        public void OnDefault(object sender, ProductFunction pf)
        {
        }

        public void OnLoad(object sender, ProductFunction pf)
        {
        }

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
