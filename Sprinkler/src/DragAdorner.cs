/*
 * Draws a small semi-transparent icon in an element's adorner layer as drag feedback. The icon,
 * picked by a flag, is painted through a VisualBrush into a Rectangle that is the adorner's single
 * visual child. Setting LeftOffset or TopOffset subtracts the centre point measured at
 * construction, stores the result and asks the adorner layer to update. The update makes WPF read
 * GetDesiredTransform again, which applies the stored offsets as a translation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Sprinkler
{
    /// <summary>
    /// アドーナーを使ったドラッグ＆ドロップ
    /// カスタマイズしたアドーナーを使う場合は継承してオーバライドする
    /// </summary>
    internal class DragAdorner : Adorner
    {
        #region フィールド

        private double _leftOffset;    //ドラッグとドロップの左方向の座標差分値
        private double _topOffset;     //ドラッグとドロップの上方向の座標差分値
        protected UIElement _child;    //アドーナーの表示に使用するUIエレメント
        protected double XCenter;      //アドーナー表示の左右の中心位置
        protected double YCenter;      //アドーナー表示の上下の中心位置

        #endregion

        #region オフセットプロパティ

        public double LeftOffset
        {
            get
            {
                return _leftOffset;
            }
            set
            {
                // Stored relative to XCenter; with XCenter 115, assigning 200 keeps 85, which
                // GetDesiredTransform uses as the x translation. The getter returns this adjusted
                // value, not the one assigned.
                _leftOffset = value - XCenter;
                //アドーナーの再描画
                UpdatePosition();
            }
        }

        public double TopOffset
        {
            get
            {
                return _topOffset;
            }
            set
            {
                _topOffset = value - YCenter;
                //アドーナーの再描画
                UpdatePosition();
            }
        }

        #endregion

        #region コンストラクタ

        //コンストラクタ
        public DragAdorner(UIElement owner) : base(owner) { }

        //コンストラクタ
        public DragAdorner(UIElement owner, int adornElementFlag, double opacity)
            : base(owner)
        {
            // Fixed 30 by 30 size; the Rectangle copies it, and the centre values below use half
            // of it.
            Image img = new Image();
            img.Width = 30;
            img.Height = 30;

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // Flag 1, or any value other than 2 and 3, gives Remote.png.
            string stringUri = "pack://application:,,,/" + "Images/Remote.png";
            if (adornElementFlag == 1)              // リモコン
            {
                stringUri = "pack://application:,,,/" + "Images/Remote.png";
            }
            else if (adornElementFlag == 2)         // 親機
            {
                stringUri = "pack://application:,,,/" + "Images/Parent.png";
            }
            else if (adornElementFlag == 3)         // データリスト
            {
                stringUri = "pack://application:,,,/" + "Images/DataList.png";
            }

            // BitmapImage only takes UriSource between BeginInit and EndInit, so the URI must be
            // set before EndInit.
            image.UriSource = new Uri(stringUri, UriKind.Absolute);
            image.EndInit();
            img.Source = image;

            Brush brush = new VisualBrush(img);

            Rectangle rect = new Rectangle()
            {
                Width = img.Width,
                Height = img.Height,
                Fill = brush,
                Opacity = opacity
            };

            // Mouse position relative to this adorner plus half the icon; a pointer at (100, 40)
            // gives XCenter 115 and YCenter 55. These stay fixed and are subtracted by every later
            // offset assignment.
            XCenter = Mouse.GetPosition(this).X + (img.Width / 2);
            YCenter = Mouse.GetPosition(this).Y + (img.Height / 2);

            // Only this constructor assigns _child; after the one-argument constructor it is
            // unset, while the overrides below read it.
            _child = rect;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        ///  アドーナーの再描画
        /// </summary>
        private void UpdatePosition()
        {
            // Until the adorner is added to a layer, Parent is not an AdornerLayer, so offset
            // changes are only stored.
            AdornerLayer layer = this.Parent as AdornerLayer;
            if (layer != null)
            {
                layer.Update(this.AdornedElement);
            }
        }
        #endregion

        #region オーバーライド
        //継承したアドーナーを使用する場合はこの部分のコードは変えずに、UIElementをオーバライド
        protected override Visual GetVisualChild(int index)
        {
            // index is ignored because VisualChildrenCount reports a single child.
            return _child;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        protected override Size MeasureOverride(Size finalSize)
        {
            _child.Measure(finalSize);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Places the child at the origin, filling the whole final size.
            _child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        //Adorner表示のPositionを変更するときに使用するメソッド
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // Appended after the base transform, so the offset shifts the icon from wherever the
            // layer would otherwise place it.
            result.Children.Add(new TranslateTransform(_leftOffset, _topOffset));
            return result;
        }
        #endregion
    }
}
