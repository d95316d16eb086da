// Stand-in for the vendor's grid suite: a plain busy indicator that shows its content.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadBusyIndicator : ContentControl
    {
    }
}
