/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    /// <summary>
    /// PrintOneListMarge.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintOneListMarge : UserControl
    {
        public PrintOneListMarge()
        {
            InitializeComponent();
        }
    }
}
