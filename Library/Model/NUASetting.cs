/*
 * Exposes the start-minimized flag from the application settings as a static property. The setter
 * changes only the value in Settings.Default, and Save writes it out.
 */
using Library.Properties;
using MyNetLibrary.Class;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace Library.Model
{
    public class NUASetting
    {
        public static bool IsStartMinimized
        {
            get
            {
                return Settings.Default.StartMinimized;
            }

            set
            {
                Settings.Default.StartMinimized = value;
            }
        }

        public static void Save()
        {
            Settings.Default.Save();
        }
    }

}
