/*
 * Lets nodes of a TreeView be dragged, and acts as a drop target for tree and list drags. A press
 * records the start point. A move of 2 or more pixels on either axis over an expandable top-level
 * node stores the selected node in the drag item and starts the drag. While dragging, repeater
 * nodes other than "親機" turn blue on enter and black on leave. A drop records the node as the
 * target, or the tree itself when no node is hit. After the blocking DoDragDrop,
 * DoDragAndDropImpFunc may move a repeater, and the move handler then clears the drag item and
 * refreshes the tree.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using WPF.MyControls.Utilities;

namespace Sprinkler
{
    /// <summary>
    /// TreeViewのDrag&Drop操作を管理するクラス
    /// </summary>
    public class MyDragAndDropManager_TreeView : MyDragAndDropManager_Base, IMyDrawgAndDropManager<TreeView>
    {

        #region fields

        /// <summary>
        /// Press position relative to TypeView; PreviewMouseMove measures its 2-pixel drag
        /// threshold from here.
        /// </summary>
        private Point _lastMouseDown;
        #endregion

        #region public properties

        /// <summary>
        /// マウスの位置からTreeViewの選択Indexを取得
        /// </summary>
        public int IndexUnderDragCursor
        {
            // Returns 0 when some top-level node with child items lies under the mouse, otherwise
            // -1. The index starts at -1 and is incremented once before the break, so it is not
            // the node's position. Nodes without a generated container or without children are
            // skipped.
            get
            {
                int index = -1;
                foreach (var item in (_itemsControl as TreeView).Items)
                {
                    //TreeView判定
                    if (this.TypeView.GetType().Equals(typeof(System.Windows.Controls.TreeView)) == true)
                    {
                        var container = _itemsControl.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        if (container != null && container.Items.Count > 0)
                        {
                            if (this.IsMouseOver(container))
                            {
                                index++;
                                break;
                            }
                        }
                    }
                }
                return index;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Unlike the list manager, the window only goes to the base constructor and is not kept
        /// here.
        /// </summary>
        public MyDragAndDropManager_TreeView(Window w, ItemsControl itemsControl)
            : base(w)
        {
            _myDragAndDropItem = MyDragAndDropItem.GetInstance();
            this.TypeView = itemsControl;
        }
        #endregion

        #region 各UIのマウスイベント

        /// <summary>
        /// 移動開始できるかを調査する
        /// </summary>
        public override void typeView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _lastMouseDown = e.GetPosition(this.TypeView);
        }

        /// <summary>
        /// マウスが移動された際の挙動
        /// </summary>
        public override void typeView_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }

            Point currentPosition = e.GetPosition(this.TypeView);

            // Moves shorter than 2 pixels on both axes are ignored. From a press at (10,10), a
            // move to (11,11) returns here, while (12,10) continues because the X change of 2 is
            // not below 2.
            if ((Math.Abs(currentPosition.X - _lastMouseDown.X) < 2) && (Math.Abs(currentPosition.Y - _lastMouseDown.Y) < 2))
            {
                return;
            }

            if (this.IsMouseOverScrollbar)
            {
                return;
            }

            if (TypeView.GetType() == typeof(TreeView))
            {
                // This only tells whether the pointer is over some expandable top-level node. The
                // dragged object is the tree's SelectedItem, which may be a different node.
                int index = this.IndexUnderDragCursor;
                if (index > -1)
                {
                    object item = (_itemsControl as TreeView).SelectedItem;
                    if (item == null)
                    {
                        return;
                    }
                    _myDragAndDropItem.SourceType = typeof(TreeView);

                    // Repeaters named "子機" or "親機" cannot be dragged. Any other selected object is
                    // recorded as Connect_Remote, and the as cast leaves SourceItem null if it is
                    // not one.
                    if (item.GetType() == typeof(Connect_Repeater))
                    {
                        var repeater = item as Connect_Repeater;
                        if ((repeater.Name != "子機") && (repeater.Name != "親機"))
                        {
                            _myDragAndDropItem.SourceItemType = typeof(Connect_Repeater);
                            _myDragAndDropItem.SourceItem = item as Connect_Repeater;
                            StartDragInProcAdorner(_myDragAndDropItem, e);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        _myDragAndDropItem.SourceItemType = typeof(Connect_Remote);
                        _myDragAndDropItem.SourceItem = item as Connect_Remote;
                        StartDragInProcAdorner(_myDragAndDropItem, e);
                    }
                }
                else
                {
                    return;
                }

                // Runs after StartDragInProcAdorner has returned. Clearing the drag item and
                // refreshing the tree resets state for the next drag, since DoDragAndDropImpFunc
                // here does not clear anything.
                _myDragAndDropItem.Clear();
                _itemsControl.Items.Refresh();
            }


        }



        /// <summary>
        /// DragEnter時の挙動
        /// </summary>
        public override void typeView_DragEnter(object sender, DragEventArgs e)
        {
            // GetNearestContainer gives the TreeViewItem around whatever element was hit. Only
            // repeater nodes are highlighted, and the "親機" node keeps its color.
            TreeViewItem item = this.GetNearestContainer(e.OriginalSource as UIElement);
            if ((item != null) && (item.Header.GetType() == typeof(Connect_Repeater)))
            {
                var repeater = item.Header as Connect_Repeater;
                if (repeater.Name != "親機")
                {
                    item.Foreground = Brushes.Blue;
                }
            }
        }

        /// <summary>
        /// DragLeave時の挙動
        /// </summary>
        public override void typeView_DragLeave(object sender, DragEventArgs e)
        {
            // Puts black back on the same nodes that DragEnter turned blue.
            TreeViewItem item = this.GetNearestContainer(e.OriginalSource as UIElement);
            if ((item != null) && (item.Header.GetType() == typeof(Connect_Repeater)))
            {
                var repeater = item.Header as Connect_Repeater;
                if (repeater.Name != "親機")
                {
                    item.Foreground = Brushes.Black;
                }
            }
        }

        /// <summary>
        /// Drop時の挙動
        /// </summary>
        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // Refused and handled up front, so any early return leaves the effect at None.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            this.SetSelectState(sender);

            // Verify that this is a valid drop and then store the drop target information in the item
            TreeViewItem item = this.GetNearestContainer(e.OriginalSource as UIElement);
            if (item != null)
            {
                if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
                {
                    var myDragDropItem = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
                    if (myDragDropItem == null)
                    {
                        return;
                    }
                    // TargetType goes on this manager's drag item, while the node goes on the item
                    // carried in the drag data.
                    _myDragAndDropItem.TargetType = typeof(TreeView);

                    // The target is the node's Header object, compared by exact type. Headers of
                    // any other type leave TargetItem as it was.
                    if (item.Header.GetType() == typeof(Connect_Repeater))
                    {
                        myDragDropItem.TargetItem = item.Header as Connect_Repeater;
                        myDragDropItem.TargetItemType = typeof(Connect_Repeater);
                    }
                    else if (item.Header.GetType() == typeof(Connect_Remote))
                    {
                        myDragDropItem.TargetItem = item.Header as Connect_Remote;
                        myDragDropItem.TargetItemType = typeof(Connect_Remote);
                    }
                    if (myDragDropItem.TargetItem != null)
                    {
                        e.Effects = DragDropEffects.Move;
                    }
                }
            }
            else if (sender.GetType().Equals(typeof(TreeView)))
            {
                _myDragAndDropItem.TargetType = typeof(TreeView);
                _myDragAndDropItem.TargetObject = _itemsControl as TreeView;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Mouseの座標がTreeItemにあるかを判定する
        /// </summary>
        public bool IsMouseOver(Visual target)
        {
            // TreeItemCurrentPosition can come back >0 despite the fact that the mouse position is not over the TreeItem.
            // Bounds appear to stay around after the control is drawn - so for the purposes of this test rely only on the mouse position.
            // We test that the bounds contain the mouse position to simplify working out which is the closest _itemsControl. 

            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            // The position is taken relative to target, so it shares the coordinate space of the
            // descendant bounds.
            var mousePos = MouseUtilities.GetMousePosition(target);
            return bounds.Contains(mousePos);
        }

        /// <summary>
        /// マウスの座標から最寄りのTreeViewのItemを取得する
        /// </summary>
        public TreeViewItem GetNearestContainer(UIElement element)
        {
            // Walk up the element tree to the nearest tree view item.
            TreeViewItem container = element as TreeViewItem;
            // Climbs visual parents until a TreeViewItem is found. Returns null for a null
            // element, at the root, or at a parent that is not a UIElement.
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }
        #endregion

        #region private methods

        /// <summary>
        /// DragDropロジックを実行
        /// </summary>
        public override void DoDragAndDropImpFunc()
        {
            var allFileDataBase = AllFileDataBase.GetInstance();

            // Blocks until the drop or cancel. The check below relies on the TargetItem and types
            // set by the drop handler during the drag.
            System.Windows.DragDrop.DoDragDrop(TypeView, _myDragAndDropItem, DragDropEffects.Move);

            // No clearing happens here; PreviewMouseMove clears the drag item once the drag has
            // returned.
            if (_myDragAndDropItem.TargetItem != null)
            {
                // Only a repeater dropped on another repeater inside the tree, other than the
                // "親機" row, is moved; every other combination leaves the connection list unchanged.
                if ((_myDragAndDropItem.SourceType == typeof(TreeView)) && (_myDragAndDropItem.TargetType == typeof(TreeView))
                    && (_myDragAndDropItem.SourceItemType.Equals(typeof(Connect_Repeater)))
                    && (_myDragAndDropItem.TargetItemType.Equals(typeof(Connect_Repeater)))
                    && (((Connect_Repeater)_myDragAndDropItem.TargetItem).Name != "親機"))
                {
                    //親機以外は移動可能
                    allFileDataBase.MyConnectList.Move_Repeater((Connect_Repeater)(_myDragAndDropItem.SourceItem), (Connect_Repeater)(_myDragAndDropItem.TargetItem));
                }
            }
        }


        /// <summary>
        /// SourceがContainerの子孫かを判定する
        /// </summary>
        private static bool ContainsAtItemsControl(ItemsControl itemsControl, DependencyObject child)
        {
            // True when child sits inside one of the control's item containers. A null control or
            // null child gives false without calling ContainerFromElement.
            return (itemsControl != null) && (child != null) && (ItemsControl.ContainerFromElement(itemsControl, child) != null);
        }

        #endregion

    }
}
