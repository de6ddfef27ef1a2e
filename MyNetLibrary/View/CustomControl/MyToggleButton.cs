/*
 * Declares a WPF ToggleButton subclass that adds no members or behaviour.
 */
using System.Windows.Controls.Primitives;

namespace MyNetLibrary.View.CustomControl
{
    public class MyToggleButton : ToggleButton
    {
    }
}
