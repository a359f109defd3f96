/*
 * A user control whose code only loads its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using CommonUty;

namespace Sprinkler
{
	/// <summary>
	/// PrintOneList.xaml の相互作用ロジック
	/// </summary>
	public partial class PrintOneList : UserControl
	{
		public PrintOneList()
		{
			this.InitializeComponent();
		}
	}
}
