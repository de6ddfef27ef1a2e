/*
 * Declares a WPF ComboBox subclass that adds no members or behaviour.
 */
using System.Windows.Controls;

namespace MyNetLibrary.View.CustomControl
{
    public class MyComboBox : ComboBox
    {
    }
}
