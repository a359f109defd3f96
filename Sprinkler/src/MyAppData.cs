/*
 * Reads shared data that the application registered in its resource dictionary, plus a few brush
 * helpers for drawing.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Sprinkler
{
    /// <summary>
    /// アプリケーションのリソースに登録されている共通データを返すクラスです
    /// </summary>
    public class MyAppData
    {
        /// <summary>親機情報一覧（App が "ParentInfo001" に登録したもの）</summary>
        public ParentInfoCollection MyParentInfoCollection
        {
            // "as" gives null when the key is missing or holds another type, so callers must check
            // for null.
            get { return Application.Current.Resources["ParentInfo001"] as ParentInfoCollection; }
        }

        /// <summary>子機情報一覧（App が "RemoteInfo001" に登録したもの）</summary>
        public RemoteInfoCollection MyRemoteInfoCollection
        {
            // The resource key comes from Define, so it has to match the key used when
            // registering.
            get { return Application.Current.Resources[Define.REMOTEINFO] as RemoteInfoCollection; }
        }

        /// <summary>中継機情報一覧（App が "RepeaterInfo001" に登録したもの）</summary>
        public RepeaterInfoCollection MyRepeaterInfoCollection
        {
            get { return Application.Current.Resources[Define.REPEATERINFO] as RepeaterInfoCollection; }
        }

        /// <summary>デザイナ上で動作しているか</summary>
        public bool IsInDesignMode()
        {
            // A fresh DependencyObject serves only as a probe to read the design-mode attached
            // property.
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }

        /// <summary>子機名の背景色</summary>
        public Brush GetRemoteNameColor()
        {
            // Null when the resource is missing or is not a Brush.
            return Application.Current.Resources[Define.REMOTENAMEBACK_COLOR] as Brush;
        }

        /// <summary>選択時の子機名の背景色</summary>
        public Brush GetRemoteNameSelectColor()
        {
            return Application.Current.Resources[Define.REMOTENAMESELECT_COLOR] as Brush;
        }

        /// <summary>選択時の子機名パネルの背景色</summary>
        public Brush GetRemoteNameSelectColor_StackPanel()
        {
            // Returns the same brush as GetRemoteNameSelectColor.
            return GetRemoteNameSelectColor();
        }

        /// <summary>グラフの目盛線の色</summary>
        public SolidColorBrush GetScaleLineColor()
        {
            return RetBrush(Colors.Gray);
        }

        /// <summary>指定色のブラシを返します</summary>
        public SolidColorBrush RetBrush(Color color)
        {
            // A new, unfrozen brush on every call; callers do not share one instance.
            return new SolidColorBrush(color);
        }
    }
}
