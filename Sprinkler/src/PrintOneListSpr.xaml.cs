/*
 * Code-behind for a printable list user control; its constructor only loads the XAML-defined
 * content, and the file adds no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Printing;

using System.Windows.Markup;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using System.Resources;
using System.Windows.Threading;
using System.IO.Packaging;


namespace Sprinkler
{
    /// <summary>
    /// PrintOneListSpr.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintOneListSpr : UserControl
    {
        public PrintOneListSpr()
        {
            InitializeComponent();
        }
    }
}
