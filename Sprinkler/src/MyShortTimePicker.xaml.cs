/*
 * Code-behind that only loads the control's XAML layout and holds no logic of its own.
 */
using System.Windows.Controls;

namespace Sprinkler
{
    /// <summary>
    /// 時：分の表示（TimeSetting.SetTimeTextがHourTextとMinTextに書き込む）
    /// </summary>
    public partial class MyShortTimePicker : UserControl
    {
        public MyShortTimePicker()
        {
            InitializeComponent();
        }
    }
}
