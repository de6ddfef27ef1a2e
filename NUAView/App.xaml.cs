using System.Windows;

namespace NUA.View
{
    public partial class App : Application
    {
    }
}
