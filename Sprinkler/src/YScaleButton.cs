/*
 * Defines a WPF control for the Y-axis zoom button. It exposes a caption string and a display flag
 * as dependency properties, so XAML can set, bind and style them. The static constructor registers
 * both properties and routes default style lookup to this type. The ThemeInfo attribute tells WPF
 * to look for that style in this assembly.
 */
#region using

using System.Windows;
using System.Windows.Controls;

#endregion using

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Sprinkler
{
    /// <summary>
    /// Ｙ軸を拡大/縮小ボタンのチェックボックスが拡張されたコントロール
    /// </summary>
    /// <remarks>
    /// YScaleButton.IsChecked または YScaleButton.IsCheckedDispプロパティがTrueになるとチェック状態。
    /// YScaleButton.IsCheckedDispプロパティを応用すると「縮小」と「拡大」を同時表示できる。
    /// </remarks>
    public class YScaleButton : Control
    {
        #region properties

        /// <summary>
        /// ボタンの見出し部
        /// </summary>
        /// <remarks>
        /// XAML上でボタンの設定を行うと通常では反映されない。
        /// 本プロパティに設定するか、ContentPresenterのContentプロパティにBinding設定する必要がある。
        /// </remarks>
        public string Text {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>
        /// ボタンが「縮小」と「拡大」を同時表示するためのプロパティ
        /// </summary>
        public bool IsCheckedDisp {
            get { return (bool)this.GetValue(IsCheckedDispProperty); }
            set { this.SetValue(IsCheckedDispProperty, value); }
        }

        /// <summary>
        /// Set once in the static constructor; the Text and IsCheckedDisp wrappers above read and
        /// write only through these identifiers.
        /// </summary>
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty IsCheckedDispProperty;
        #endregion properties

        #region constructor

        static YScaleButton() {

            // The empty-string default means Text returns a string rather than null until it is
            // set.
            TextProperty = DependencyProperty.Register(
                "Text", typeof(string), typeof(YScaleButton),
                new FrameworkPropertyMetadata("")
                );

            // No default value or callback is given, so the property starts as false and a change
            // runs no code here.
            IsCheckedDispProperty = DependencyProperty.Register(
                "IsCheckedDisp", typeof(bool), typeof(YScaleButton),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null)
            );

            // Without this the control would not find its own default style or template.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(YScaleButton),
                new FrameworkPropertyMetadata(typeof(YScaleButton))
            );
        }

        #endregion constructor
    }
}
