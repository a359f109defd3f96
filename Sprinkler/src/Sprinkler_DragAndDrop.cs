/*
 * Two base classes attach drag-and-drop handling to a StackPanel or a Label and run an in-process
 * drag with a DragAdorner that follows the pointer. Assigning TypePanel or TypeLabel moves the
 * press, move, enter, leave and drop handlers from the old control to the new one and enables
 * dropping. Subclasses override those handlers and DoDragAndDropImpFunc. StartDragInProcAdorner
 * prepares the window's root Panel to receive drag events, attaches a cursor handler and the
 * adorner-moving DragOver handler, calls DoDragAndDropImpFunc, then restores the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPF.MyControls.Utilities;
using System.Windows.Media;
using System.Windows.Documents;

namespace Sprinkler
{
    public class MyDragAndDropManager_BasePanel
    {
        #region private fields

        /// <summary>
        /// The panel wired by TypePanel. It is private, so subclasses reach it only through that
        /// property.
        /// </summary>
        private StackPanel _itemsControl;
        /// <summary>
        /// Window whose Content is used as the drag scope and whose coordinates HitPoint is stored
        /// in.
        /// </summary>
        protected Window _parentWindow;
        /// <summary>
        /// Drag payload; subclass constructors set it, and their handlers read and fill it.
        /// </summary>
        protected MyDragAndDropItem _myDragAndDropItem;

        #endregion private fields

        #region 各UIのマウスイベント
        public MyDragAndDropManager_BasePanel(Window w)
        {
            _parentWindow = w;
        }

        public StackPanel TypePanel
        {
            get { return _itemsControl; }
            // Handlers are removed from the previous panel before the new one is stored, so a
            // replaced panel no longer drives this manager; assigning null only detaches. DragOver
            // and PreviewMouseLeftButtonUp are not wired here.
            set
            {
                if (_itemsControl != null)
                {
                    _itemsControl.PreviewMouseLeftButtonDown -= this.typeView_PreviewMouseLeftButtonDown;
                    _itemsControl.PreviewMouseMove -= this.typeView_PreviewMouseMove;
                    _itemsControl.DragLeave -= this.typeView_DragLeave;
                    _itemsControl.DragEnter -= this.typeView_DragEnter;
                    _itemsControl.Drop -= this.typeView_Drop;
                }
                _itemsControl = value;

                if (_itemsControl != null)
                {
                    _itemsControl.AllowDrop = true;
                    // The handlers take MouseEventArgs, which the MouseButtonEventHandler delegate
                    // accepts because MouseButtonEventArgs derives from it.
                    _itemsControl.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.typeView_PreviewMouseLeftButtonDown);
                    _itemsControl.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(this.typeView_PreviewMouseMove);
                    _itemsControl.DragLeave += new DragEventHandler(this.typeView_DragLeave);
                    _itemsControl.DragEnter += new DragEventHandler(this.typeView_DragEnter);
                    _itemsControl.Drop += new DragEventHandler(this.typeView_Drop);
                }
            }
        }

        #region mouse event
        /// <summary>
        /// A mouse down has been detected, so mark the start 
        /// point for a drag operation.
        /// </summary>
        public virtual void typeView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //ここで文字をハイライトさせる
            var appData = new MyAppData();
            ((StackPanel)(sender)).Background =appData.GetRemoteNameSelectColor_StackPanel();
            // sender must be a StackPanel or the cast above throws. The first assignment is
            // relative to the panel, but both coordinates are then overwritten, so HitPoint ends
            // up relative to the parent window.
            HitPoint = MouseUtilities.GetMousePosition(_itemsControl);
            HitPoint.X = e.GetPosition(_parentWindow).X;
            HitPoint.Y = e.GetPosition(_parentWindow).Y;
        }

        public virtual void typeView_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        public virtual void typeView_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Attached to the root panel's PreviewDragOver during a drag. It always reports Move, and
        /// moves the adorner to the pointer only when exactly one DragAdorner sits on the sender.
        /// With none or several, nothing moves, and adorners of other types are ignored.
        /// </summary>
        public virtual void typeView_DragOver(object sender, DragEventArgs e)
        {
            //自分自身に戻ってきたときはMoveとして扱う
            e.Effects = DragDropEffects.Move;

            #region フォローの表示
            var _dragScopeElement = (FrameworkElement)(sender);
            var layer = AdornerLayer.GetAdornerLayer(_dragScopeElement);
            var dragAdorners = layer.GetAdorners(_dragScopeElement);
            // GetAdorners returns null when the element has no adorners.
            if (dragAdorners != null)
            {
                var adorners = new List<Adorner>();
                for (int i = 0; i < dragAdorners.Length; i++)
                {
                    if (dragAdorners[i].GetType() == typeof(DragAdorner))
                    {
                        adorners.Add(dragAdorners[i]);
                    }
                }
                if (adorners.Count == 1)
                {
                    var adorner = (DragAdorner)(adorners[0]);
                    adorner.LeftOffset = e.GetPosition(_dragScopeElement).X;
                    adorner.TopOffset = e.GetPosition(_dragScopeElement).Y;
                }
            }
            #endregion
        }

        public virtual void typeView_DragLeave(object sender, DragEventArgs e)
        {
            //ここで文字を通常状態に戻す
           this.SetSelectState(sender);
        }

        /// <summary>
        /// sender must be a StackPanel for the cast. A new MyAppData supplies the highlight color
        /// on each enter.
        /// </summary>
        public virtual void typeView_DragEnter(object sender, DragEventArgs e)
        {
            //ここで文字をハイライトさせる
            var appData = new MyAppData();
            ((StackPanel)(sender)).Background = appData.GetRemoteNameSelectColor();
        }

        public virtual void typeView_Drop(object sender, DragEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Drag&Drop操作を開始します
        /// </summary>
        /// <param name="item">DragDropのデータ</param>
        /// <param name="e">MouseEventArgs</param>
        public virtual void StartDragInProcAdorner(MyDragAndDropItem item, RoutedEventArgs e)
        {
            // A null argument throws before any state is changed.
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // The drag scope is the window's root content. When that is not a Panel, the method
            // returns without a drag and DoDragAndDropImpFunc is never called.
            var _dragScopeElement = _parentWindow.Content as Panel;

            // Also returns early, doing nothing, when the event source is not a DependencyObject.
            var source = e.Source as DependencyObject;
            if (source == null)
            {
                return;
            }

            if (_dragScopeElement != null)
            {
                // AllowDrop and Background are saved so they can be put back once the drag is
                // over.
                var originalAllowDrop = _dragScopeElement.AllowDrop;
                var originalBackground = _dragScopeElement.Background;

                // In WPF a null background is not hit-testable, so drag events would reach the
                // panel only over its children. Transparent makes the whole area a drop surface.
                if (_dragScopeElement.Background == null)
                {
                    _dragScopeElement.Background = Brushes.Transparent;
                }

                _dragScopeElement.AllowDrop = true;

                // Forces the hand cursor throughout the drag, and marks the event handled so the
                // default drag cursors are not applied.
                GiveFeedbackEventHandler feedbackhandler = (sender, args) =>
                {
                    Mouse.SetCursor(Cursors.Hand);
                    args.UseDefaultCursors = false;
                    args.Handled = true;
                };

                _dragScopeElement.GiveFeedback += feedbackhandler;
                // Hooking the root panel's PreviewDragOver lets typeView_DragOver follow the
                // pointer across the whole window, not just this manager's panel.
                _dragScopeElement.PreviewDragOver += typeView_DragOver;

                // The adorner goes on the same element whose PreviewDragOver was hooked, so
                // typeView_DragOver finds it there by type.
                var adorner = new DragAdorner(_dragScopeElement, 1, 0.8);
                var layer = AdornerLayer.GetAdornerLayer(_dragScopeElement);
                layer.Add(adorner);

                // The overrides call DragDrop.DoDragDrop, which blocks until the drop or
                // cancel. That is why the restore steps below run only after the drag is over.
                DoDragAndDropImpFunc();

                // Teardown mirrors the setup: properties first, then the adorner, then both
                // handlers.
                _dragScopeElement.Background = originalBackground;
                _dragScopeElement.AllowDrop = originalAllowDrop;

                AdornerLayer.GetAdornerLayer(_dragScopeElement).Remove(adorner);
                _dragScopeElement.PreviewDragOver -= typeView_DragOver;
                _dragScopeElement.GiveFeedback -= feedbackhandler;
            }

        }

        /// <summary>
        /// DragDropロジック
        /// TreeViewでドラッグした際の挙動
        /// </summary>
        public virtual void DoDragAndDropImpFunc()
        {

        }

        #endregion

        #region public properties

        /// <summary>
        /// True when the element hit under the mouse, or any of its ancestors, is a ScrollBar;
        /// false when nothing is hit.
        /// </summary>
        public bool IsMouseOverScrollbar
        {
            get
            {
                // Mouse position relative to the ListBox
                var mousePos = MouseUtilities.GetMousePosition(_itemsControl);

                // Perform hit testing
                var hit = VisualTreeHelper.HitTest(_itemsControl, mousePos);
                if (hit == null)
                {
                    return false;
                }

                // Check whether hit visual or any parent visual is a ScrollBar
                var depObj = hit.VisualHit;
                while (depObj != null)
                {
                    if (depObj is System.Windows.Controls.Primitives.ScrollBar)
                    {
                        return true;
                    }

                    // Visual and Visual3D objects are walked through the visual tree, and other
                    // objects, such as content elements, through the logical tree. The walk ends
                    // when a parent is null.
                    if (depObj is System.Windows.Media.Visual || depObj is System.Windows.Media.Media3D.Visual3D)
                    {
                        depObj = VisualTreeHelper.GetParent(depObj);
                    }
                    else
                    {
                        depObj = LogicalTreeHelper.GetParent(depObj);
                    }
                }

                return false;
            }
        }

        //ここで文字色を戻します
        public void SetSelectState(object sender)
        {
            // Only a StackPanel sender is changed; its Background is set to null, removing the
            // highlight. Other senders are left as they are.
            StackPanel currentInfo = (sender as System.Windows.Controls.StackPanel);
            if (currentInfo != null)
            {
                currentInfo.Background = null;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// 位置を取得しておく
        /// </summary>
        private Point HitPoint;
        #endregion private methods
    }

    /// <summary>
    /// Label counterpart of MyDragAndDropManager_BasePanel. It has the same handler wiring, adorner
    /// drag and scrollbar test, but no press highlight and an empty DragEnter.
    /// </summary>
    public class MyDragAndDropManager_BaseLabel
    {

        #region private fields

        private Label _itemsControl;
        protected Window _parentWindow;
        protected MyDragAndDropItem _myDragAndDropItem;

        #endregion private fields

        #region 各UIのマウスイベント
        public MyDragAndDropManager_BaseLabel(Window w)
        {
            _parentWindow = w;
        }

        /// <summary>
        /// Same swap as TypePanel: handlers leave the old label before the new one is wired and
        /// made a drop target.
        /// </summary>
        public Label TypeLabel
        {
            get { return _itemsControl; }
            set
            {
                if (_itemsControl != null)
                {
                    _itemsControl.PreviewMouseLeftButtonDown -= this.typeView_PreviewMouseLeftButtonDown;
                    _itemsControl.PreviewMouseMove -= this.typeView_PreviewMouseMove;
                    _itemsControl.DragLeave -= this.typeView_DragLeave;
                    _itemsControl.DragEnter -= this.typeView_DragEnter;
                    _itemsControl.Drop -= this.typeView_Drop;
                }
                _itemsControl = value;

                if (_itemsControl != null)
                {
                    _itemsControl.AllowDrop = true;
                    _itemsControl.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.typeView_PreviewMouseLeftButtonDown);
                    _itemsControl.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(this.typeView_PreviewMouseMove);
                    _itemsControl.DragLeave += new DragEventHandler(this.typeView_DragLeave);
                    _itemsControl.DragEnter += new DragEventHandler(this.typeView_DragEnter);
                    _itemsControl.Drop += new DragEventHandler(this.typeView_Drop);
                }
            }
        }

        #region mouse event
        /// <summary>
        /// A mouse down has been detected, so mark the start 
        /// point for a drag operation.
        /// </summary>
        public virtual void typeView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        public virtual void typeView_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        /// <summary>
        /// Same logic as the panel version: Move is always reported, and a lone DragAdorner on the
        /// sender is moved to the pointer position relative to it.
        /// </summary>
        public virtual void typeView_DragOver(object sender, DragEventArgs e)
        {
            //自分自身に戻ってきたときはMoveとして扱う
            e.Effects = DragDropEffects.Move;

            #region フォローの表示
            var _dragScopeElement = (FrameworkElement)(sender);
            var layer = AdornerLayer.GetAdornerLayer(_dragScopeElement);
            var dragAdorners = layer.GetAdorners(_dragScopeElement);
            if (dragAdorners != null)
            {
                var adorners = new List<Adorner>();
                for (int i = 0; i < dragAdorners.Length; i++)
                {
                    if (dragAdorners[i].GetType() == typeof(DragAdorner))
                    {
                        adorners.Add(dragAdorners[i]);
                    }
                }
                if (adorners.Count == 1)
                {
                    var adorner = (DragAdorner)(adorners[0]);
                    adorner.LeftOffset = e.GetPosition(_dragScopeElement).X;
                    adorner.TopOffset = e.GetPosition(_dragScopeElement).Y;
                }
            }
            #endregion
        }

        /// <summary>
        /// SetSelectState clears only StackPanel senders, so a Label sender keeps its background.
        /// </summary>
        public virtual void typeView_DragLeave(object sender, DragEventArgs e)
        {
            //ここで文字を通常状態に戻す
            this.SetSelectState(sender);
        }

        public virtual void typeView_DragEnter(object sender, DragEventArgs e)
        {
        }

        public virtual void typeView_Drop(object sender, DragEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Drag&Drop操作を開始します
        /// </summary>
        /// <param name="item">DragDropのデータ</param>
        /// <param name="e">MouseEventArgs</param>
        public virtual void StartDragInProcAdorner(MyDragAndDropItem item, RoutedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // As in the panel class, nothing happens unless the window's content is a Panel and
            // the event source is a DependencyObject.
            var _dragScopeElement = _parentWindow.Content as Panel;

            var source = e.Source as DependencyObject;
            if (source == null)
            {
                return;
            }

            if (_dragScopeElement != null)
            {
                var originalAllowDrop = _dragScopeElement.AllowDrop;
                var originalBackground = _dragScopeElement.Background;

                if (_dragScopeElement.Background == null)
                {
                    _dragScopeElement.Background = Brushes.Transparent;
                }

                _dragScopeElement.AllowDrop = true;

                GiveFeedbackEventHandler feedbackhandler = (sender, args) =>
                {
                    Mouse.SetCursor(Cursors.Hand);
                    args.UseDefaultCursors = false;
                    args.Handled = true;
                };

                _dragScopeElement.GiveFeedback += feedbackhandler;
                _dragScopeElement.PreviewDragOver += typeView_DragOver;

                var adorner = new DragAdorner(_dragScopeElement, 1, 0.8);
                var layer = AdornerLayer.GetAdornerLayer(_dragScopeElement);
                layer.Add(adorner);

                // The base DoDragAndDropImpFunc is empty, so without an override no drag takes
                // place and the setup is undone straight away.
                DoDragAndDropImpFunc();

                _dragScopeElement.Background = originalBackground;
                _dragScopeElement.AllowDrop = originalAllowDrop;

                AdornerLayer.GetAdornerLayer(_dragScopeElement).Remove(adorner);
                _dragScopeElement.PreviewDragOver -= typeView_DragOver;
                _dragScopeElement.GiveFeedback -= feedbackhandler;
            }

        }

        /// <summary>
        /// DragDropロジック
        /// TreeViewでドラッグした際の挙動
        /// </summary>
        public virtual void DoDragAndDropImpFunc()
        {

        }

        #endregion

        #region public properties

        /// <summary>
        /// Hit-tests the label at the mouse position and walks up from the hit to look for a
        /// ScrollBar, as the panel version does.
        /// </summary>
        public bool IsMouseOverScrollbar
        {
            get
            {
                // Mouse position relative to the ListBox
                var mousePos = MouseUtilities.GetMousePosition(_itemsControl);

                // Perform hit testing
                var hit = VisualTreeHelper.HitTest(_itemsControl, mousePos);
                if (hit == null)
                {
                    return false;
                }

                // Check whether hit visual or any parent visual is a ScrollBar
                var depObj = hit.VisualHit;
                while (depObj != null)
                {
                    if (depObj is System.Windows.Controls.Primitives.ScrollBar)
                    {
                        return true;
                    }

                    if (depObj is System.Windows.Media.Visual || depObj is System.Windows.Media.Media3D.Visual3D)
                    {
                        depObj = VisualTreeHelper.GetParent(depObj);
                    }
                    else
                    {
                        depObj = LogicalTreeHelper.GetParent(depObj);
                    }
                }

                return false;
            }
        }

        //ここで文字色を戻します
        public void SetSelectState(object sender)
        {
            // A Label is not a StackPanel, so for this class's own control the background stays
            // unchanged; only a StackPanel sender is cleared.
            StackPanel currentInfo = (sender as System.Windows.Controls.StackPanel);
            if (currentInfo != null)
            {
                currentInfo.Background = null;
            }
        }
        #endregion

        #region private methods
        #endregion private methods
    }
}
