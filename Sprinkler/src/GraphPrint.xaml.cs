using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommonUty;

namespace Sprinkler
{
    /// <summary>
    /// GraphPrint.xamlの相互作用ロジック
    /// </summary>
    public partial class GraphPrint : UserControl
    {
        private double GridW_Base = 636;
        private double GridH_Base = 856;

        public GraphPrint()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be an ImageBrush, or this cast throws. The same brush paints the grid
        /// through the Background binding.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ImageSource imgSource = ((System.Windows.Media.ImageBrush)(this.DataContext)).ImageSource;

            // Width and Height are set before the margin because GetMargin reads them from the
            // grid.
            Size size = GetSize(imgSource);
            printGrid.Width = size.Width;
            printGrid.Height = size.Height;

            // マージン再取得
            printGrid.Margin = GetMargin(printGrid);
        }

        /// <summary>
        /// Fits the image into 636 x 856, keeping its aspect ratio and never enlarging it. Example:
        /// a 1272 x 636 landscape image becomes 636 x 318. A square image is fitted as a portrait one.
        /// </summary>
        private Size GetSize(ImageSource imgSource)
        {
            Size size = new Size();
            size.Height = GridH_Base;
            size.Width = GridW_Base;

            if (imgSource.Height < imgSource.Width) 
            {
                //print size landscape
                if (size.Width < imgSource.Width)
                {
                    //Shrink to fit drawing area 
                    size.Height = imgSource.Height * (GridW_Base / imgSource.Width);
                    
                }
                else
                {
                    //Print at native size
                    size.Width = imgSource.Width;
                    size.Height = imgSource.Height;
                }
            }
            else
            {
                //Print size Portrait mode
                if (size.Height < imgSource.Height || size.Width < imgSource.Width)
                {
                    //Shrink to fit drawing area, by the side that needs it most
                    double scale = System.Math.Min(GridW_Base / imgSource.Width, GridH_Base / imgSource.Height);
                    size.Width = imgSource.Width * scale;
                    size.Height = imgSource.Height * scale;
                }
                else
                {
                    //Print at native size
                    size.Width = imgSource.Width;
                    size.Height = imgSource.Height;
                }
            }

            return size;
        }

        /// <summary>
        /// Centres the grid on the point (408, 528). A 636 x 856 grid gets Left 90 and Top 100. A
        /// grid larger than twice those offsets gets negative margins.
        /// </summary>
        private Thickness GetMargin(Grid grid)
        {
            Thickness margin = new Thickness();
            margin.Top = 528.0 - grid.Height / 2.0;
            margin.Left = 408.0 - grid.Width / 2.0;
            return margin;
        }

        private Thickness GetMargin(ImageSource imgsource)
        {
            Thickness margin = new Thickness();
            margin.Top = 528.0 - imgsource.Height / 2.0;
            margin.Left = 408.0 - imgsource.Width / 2.0;
            return margin;
        }
    }
}
