/*
 * Provides the shared drag-and-drop plumbing that derived managers build on. Assigning TypeView
 * hooks five mouse and drag handlers onto an ItemsControl, and most of those handlers are empty
 * virtual methods for derived classes to fill in. StartDragInProcAdorner prepares the window's
 * root Panel, lays a DragAdorner image over it, calls the virtual DoDragAndDropImpFunc, and then
 * undoes each change it made. While that call runs, typeView_DragOver is wired to the panel's
 * PreviewDragOver and moves the adorner to follow the pointer. RetImageFlag picks the adorner
 * image from the dragged item's source type, and IsMouseOverScrollbar reports whether the pointer
 * is over a scroll bar inside the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using WPF.MyControls.Utilities;
using System.Xml.Schema;

namespace Sprinkler {
    /// <summary>
    /// ドラッグ＆ドロップの基本クラス
    /// </summary>
    public class MyDragAndDropManager_Base {
        #region 初期化
        /// <summary>
        /// Changed only through TypeView, so the handler wiring always follows it;
        /// IsMouseOverScrollbar reads it and needs TypeView to have been set first.
        /// </summary>
        protected ItemsControl _itemsControl;
        protected Window _parentWindow;
        protected MyDragAndDropItem _myDragAndDropItem;
        /// <summary>
        ///  -- ドラッグ＆ドロップの基本クラスのコンストラクタ --
        /// </summary>
        /// <param name="w">ドラッグ＆ドロップが行われるWindow</param>
        public MyDragAndDropManager_Base(Window w) {
            // StartDragInProcAdorner reads this window's Content and acts only when that content
            // is a Panel.
            _parentWindow = w;
        }
        //
        /// <summary>
        ///  -- ドラッグ＆ドロップをするItemsControlへの設定処理 --
        /// </summary>
        public ItemsControl TypeView {
            get {
                return _itemsControl;
            }
            set {
                // Handlers are removed from the previous control first, so reassigning TypeView
                // never leaves the old list wired or attaches a handler twice; assigning null only
                // detaches.
                if ( _itemsControl != null ) {
                    _itemsControl.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler( typeView_PreviewMouseLeftButtonDown );
                    _itemsControl.PreviewMouseMove -= new MouseEventHandler( typeView_PreviewMouseMove );
                    _itemsControl.DragLeave -= new DragEventHandler( typeView_DragLeave );
                    _itemsControl.DragEnter -= new DragEventHandler( typeView_DragEnter );
                    _itemsControl.Drop -= new DragEventHandler( typeView_Drop );
                }
                _itemsControl = value;
                if ( _itemsControl != null ) {
                    // AllowDrop must be true for DragEnter, DragLeave and Drop to be raised on the
                    // control. The mouse-down handler takes MouseEventArgs yet fits
                    // MouseButtonEventHandler, because a delegate accepts a method whose parameter
                    // type is less derived.
                    _itemsControl.AllowDrop = true;
                    _itemsControl.PreviewMouseLeftButtonDown += new MouseButtonEventHandler( typeView_PreviewMouseLeftButtonDown );
                    _itemsControl.PreviewMouseMove += new MouseEventHandler( typeView_PreviewMouseMove );
                    _itemsControl.DragLeave += new DragEventHandler( typeView_DragLeave );
                    _itemsControl.DragEnter += new DragEventHandler( typeView_DragEnter );
                    _itemsControl.Drop += new DragEventHandler( typeView_Drop );
                }
            }
        }
        #endregion
        //
        //  -- マウスダウン処理 --
        /// <summary>
        /// -- マウスダウン処理（仮想） --
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void typeView_PreviewMouseLeftButtonDown( object sender, MouseEventArgs e ) {
        }
        //
        //  -- マウスドラッグ処理 --
        /// <summary>
        /// -- マウスドラッグ処理（仮想） --
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void typeView_PreviewMouseMove( object sender, MouseEventArgs e ) {
        }
        //
        //  -- ドロップされたときの予備処理 --
        /// <summary>
        /// -- ドロップされたときの予備処理 --
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void typeView_DragOver( object sender, DragEventArgs e ) {
            // Not hooked by TypeView; it is attached to the root panel's PreviewDragOver only for
            // the length of StartDragInProcAdorner, so sender is that panel and its adorner layer
            // holds the DragAdorner added there.
            e.Effects = DragDropEffects.Move;
            FrameworkElement element = (FrameworkElement)sender;
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer( element );
            Adorner[] adorners = adornerLayer.GetAdorners( element );

            if ( adorners != null ) {
                List<Adorner> dragAdorners = new List<Adorner>( );
                for ( int index = 0; index < adorners.Length; index++ ) {
                    // Exact type comparison, so a subclass of DragAdorner is not counted.
                    if ( adorners[index].GetType( ) == typeof( DragAdorner ) ) {
                        dragAdorners.Add( adorners[index] );
                    }
                }
                // The image moves only when exactly one DragAdorner is found; with none or
                // several, nothing moves. For example, a pointer at (120, 45) within the panel
                // sets LeftOffset to 120 and TopOffset to 45.
                if ( dragAdorners.Count == 1 ) {
                    DragAdorner da = (DragAdorner)dragAdorners[0];
                    da.LeftOffset = e.GetPosition( element ).X;
                    da.TopOffset = e.GetPosition( element ).Y;
                }
            }
        }
        //
        //  -- ドロップするエリアを離れた時の処理（仮想） --
        /// <summary>
        /// -- ドロップするエリアを離れた時の処理（仮想） --
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void typeView_DragLeave( object sender, DragEventArgs e ) {
        }
        //
        //  -- ドロップするエリアに入った時の処理（仮想） --
        /// <summary>
        /// -- ドロップするエリアに入った時の処理（仮想） --
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void typeView_DragEnter( object sender, DragEventArgs e ) {
        }
        //
        //  -- ドラッグ＆ドロップ後の処理（仮想） --
        /// <summary>
        /// -- ドラッグ＆ドロップ後の処理（仮想） --
        /// </summary>
        /// <param name="sender">Window, UserControl等</param>
        /// <param name="e">データ</param>
        public virtual void typeView_Drop( object sender, DragEventArgs e ) {
        }
        //
        //  -- ドラッグ＆ドロップの処理 --
        /// <summary>
        /// -- ドラッグ＆ドロップの処理 --
        /// -- 対象Window(UserControl)上にDataTemplate（グラフィックス図形テンプレート）を合成して表示する
        /// </summary>
        /// <param name="item">ドラッグ＆ドロップのデータ</param>
        /// <param name="e">マウスイベント</param>
        public virtual void StartDragInProcAdorner( MyDragAndDropItem item, RoutedEventArgs e ) {
            if ( e == null )
            {
                throw new ArgumentNullException("e");
            }
            // ドラッグ中の図形オブジェクト化

            Panel parentPanel = _parentWindow.Content as Panel;

            // Returns quietly when the event source is not a DependencyObject, before anything on
            // the panel is touched.
            DependencyObject source = e.Source as DependencyObject;
            if (source == null) return;

            // When the window content is not a Panel, no adorner is shown and DoDragAndDropImpFunc
            // is not called.
            if (parentPanel != null)
            {
                // Background and AllowDrop are saved so they can be restored after the drag. A
                // null background is replaced with Transparent because WPF does not hit-test a
                // panel that has no background, and drag events would then not fire over its empty
                // areas.
                var originalBackground = parentPanel.Background;
                #region DragAdonerをくっつける
                if (parentPanel.Background == null)  parentPanel.Background = Brushes.Transparent;
                var originalAllowDrop = parentPanel.AllowDrop;

                parentPanel.AllowDrop = true;

                // Only replaces the system drag cursors with the hand cursor; Handled stops any
                // further GiveFeedback handling.
                GiveFeedbackEventHandler gfe = (sender, args) =>    //マウスの形を変えるだけ？
                {
                    Mouse.SetCursor(Cursors.Hand);
                    args.UseDefaultCursors = false;
                    args.Handled = true;
                };
                parentPanel.GiveFeedback += gfe;

                parentPanel.PreviewDragOver += new DragEventHandler(typeView_DragOver);
                //
                // 表示するアイテムの画像を設定
                // 1 = RemoteImageFlag, 2 = RepeaterImageFlag, 3 = SprinklerImageFlag
                int ImageFlag = RetImageFlag( item );

                // The number from RetImageFlag goes straight to the adorner; 0 means the source
                // type matched none of the known types.
                DragAdorner dragAdorner = new DragAdorner( parentPanel, ImageFlag, 0.8 );
                AdornerLayer layer = AdornerLayer.GetAdornerLayer( parentPanel );
                layer.Add( dragAdorner );


                // All setup happens before this call and is undone after it returns, so the
                // adorner, cursor and drag-over tracking last exactly as long as the derived
                // implementation keeps the drag running.
                DoDragAndDropImpFunc( );

                parentPanel.Background = originalBackground;
                parentPanel.AllowDrop = originalAllowDrop;
                // Removal uses the same dragAdorner reference that was added above.
                AdornerLayer.GetAdornerLayer( parentPanel ).Remove( dragAdorner );

                // A new delegate over the same method and target compares equal to the one added,
                // so this detaches it. The lambda has no such name, so it is removed through the
                // saved gfe variable.
                parentPanel.PreviewDragOver -= new DragEventHandler(typeView_DragOver);
                parentPanel.GiveFeedback -= gfe;
            }
            #endregion
        }
        //
        //  -- ドラックオペレーションの処理 --
        /// <summary>
        /// -- ドラックオペレーションの処理（仮想） --
        /// </summary>
        public virtual void DoDragAndDropImpFunc( ) {
        }
        //
        //  -- ドラッグ中にスクロールを認識する処理 --
        /// <summary>
        /// -- ドラッグ中にスクロールを認識する処理 --
        /// </summary>
        public bool IsMouseOverScrollbar {
            get {
                // Hit-tests the mouse position within the list, then walks up from the hit element
                // until it finds a ScrollBar or runs out of parents. Visual and Visual3D nodes
                // climb the visual tree, and other nodes climb the logical tree. A null hit means
                // the pointer is over no visible part, which gives false.
                Point p = MouseUtilities.GetMousePosition(_itemsControl);
                HitTestResult r = VisualTreeHelper.HitTest(_itemsControl, p);
                if ( r == null ) {
                    return false;
                }
                DependencyObject result = r.VisualHit;
                while ( result != null ) {
                    if ( result is ScrollBar ) {
                        return true;
                    }
                    if ( ( result is Visual ) || ( result is System.Windows.Media.Media3D.Visual3D ) ) {
                        result = VisualTreeHelper.GetParent( result );
                    } else {
                        result = LogicalTreeHelper.GetParent( result );
                    }
                }
                return false;
            }
        }
        //
        //  -- 移動先のアイテムが選択された際の処理 --
        /// <summary>
        /// -- 移動先のアイテムが選択された際の処理 --
        /// </summary>
        /// <param name="sender"></param>
        public void SetSelectState( object sender ) {
            // Only a StackPanel sender has its background cleared; any other sender is ignored.
            StackPanel item = sender as StackPanel;
            if( item != null ) {
                item.Background = null;
            }
        }
        //
        //  -- ドラッグ表示用で表示する図形データ番号を求める処理 --
        /// <summary>
        /// -- ドラッグ表示用で表示する図形データ番号を求める処理 --
        /// </summary>
        /// <param name="item">移動項目</param>
        /// <returns>図形データ番号</returns>
        public int RetImageFlag( MyDragAndDropItem item ) {
            // The first matching branch wins: the remote types give 1, the repeater types give 2,
            // the three list object types give 3, and any other type keeps 0.
            int ImageFlag = 0;
            if( item.SourceItemType == typeof( Connect_Remote ) ||
               item.SourceItemType == typeof( RemoteData ) ) {
                ImageFlag = 1;
            } else if( item.SourceItemType == typeof( Connect_Repeater ) ||
               item.SourceItemType == typeof( RepeaterData ) ) {
                ImageFlag = 2;
            } else if( item.SourceItemType == typeof( DataListObject ) ||
              item.SourceItemType == typeof( DataListObjectSprinkler ) ||
				item.SourceItemType == typeof( DataListMargeObject ) ) {
                ImageFlag = 3;
            }
            return ImageFlag;
		}
    }
}
