/*
 * Lets rows of a ListView be dragged onto other controls, and accepts drops of tree items onto its
 * rows. A left-button press records the list as the drag source. A move while a row of one of five
 * data types is selected stores that row in the drag item and starts the drag.
 * DoDragAndDropImpFunc runs the blocking DoDragDrop. It then uses the target type and item that
 * the drop handlers filled in to insert a repeater, add a remote or copy a time value into a
 * label. The managers share drag state only through MyDragAndDropItem objects taken from
 * MyDragAndDropItem.GetInstance().
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WPF.MyControls.Utilities;
using System.Windows.Media;

namespace Sprinkler
{
    /// <summary>
    /// ListViewのDrag&Drop操作を管理するクラス
    /// </summary>
    public class MyDragAndDropManager_ListView : MyDragAndDropManager_Base, IMyDrawgAndDropManager<ListView>
    {
        #region private member
        /// <summary>
        /// Window passed to the constructor. DoDragAndDropImpFunc casts it to UnitRegist to refresh
        /// its layout after a tree drop, so it must be that window type or the cast throws.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// Position relative to TypeView at the last left-button press.
        /// </summary>
        private Point _lastMouseDown;
        #endregion private member
        #region public properties

        /// <summary>
        /// マウスの座標からIndexを取得する
        /// </summary>
        public int IndexUnderDragCursor
        {
            // Walks the rows from index 0 and returns the first one IsMouseOver accepts, or -1.
            // IsMouseOver here returns true for any target, so the result is 0 when the list has
            // at least one item and -1 when it is empty.
            get
            {
                var listView = (_itemsControl as ListView);

                int index = -1;
                for (int i = 0; i < listView.Items.Count; ++i)
                {
                    // Null while containers are not yet generated or when the row is virtualized;
                    // IsMouseOver is still called with it.
                    ListViewItem item = this.GetListViewItem(i);
                    if (this.IsMouseOver(item))
                    {
                        index = i;
                        break;
                    }
                }
                return index;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Keeps the window for the UnitRegist refresh and takes the drag item from
        /// MyDragAndDropItem.GetInstance() before TypeView is assigned.
        /// </summary>
        public MyDragAndDropManager_ListView(Window w, ItemsControl itemsControl)
            : base(w)
        {
            _owner = w;
            _myDragAndDropItem = MyDragAndDropItem.GetInstance();

            this.TypeView = itemsControl;
        }
        #endregion Constructor

        #region 各UIのマウスイベント

        /// <summary>
        /// 移動開始できるかを調査する
        /// </summary>
        public override void typeView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Records where the press happened and marks the list as the drag source, ahead of the
            // PreviewMouseMove that may start the drag.
            _lastMouseDown = MouseUtilities.GetMousePosition(TypeView);
            _myDragAndDropItem.SourceType = typeof(ListView);
        }

        /// <summary>
        /// マウスが移動された際の挙動
        /// </summary>
        public override void typeView_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var listView = _itemsControl as ListView;
            // A drag starts only while the left button is down, a row is selected and the pointer
            // is not over a scrollbar. There is no minimum travel, so the first move with the
            // button held can start it.
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }

            if (listView.SelectedItem == null)
            {
                return;
            }

            if (this.IsMouseOverScrollbar)
            {
                return;
            }

            // The checks on the selected row's container and data type run only when TypeView is
            // exactly a ListView, not a subclass of it.
            if (TypeView.GetType() == typeof(System.Windows.Controls.ListView))
            {
                // The selected row must have a realized container; otherwise no drag starts.
                ListViewItem container = this.GetListViewItem(listView.SelectedIndex);

                if (container != null)
                {
                    object item = (_itemsControl as ListView).SelectedItem;
                    if (item == null)
                    {
                        return;
                    }
                    var type = item.GetType();
                    // Only these five data types can be dragged out of the list. The exact runtime
                    // type is compared, so subclasses are rejected. The type and the row object
                    // are stored for DoDragAndDropImpFunc to read after the drop.
                    if ((type.Equals(typeof(RepeaterData))) || (type.Equals(typeof(RemoteData))) || (type.Equals(typeof(DataListObject))) || (type.Equals(typeof(DataListObjectSprinkler))) || (type.Equals(typeof(DataListMargeObject))))
                    {
                        _myDragAndDropItem.SourceItemType = type;
                        _myDragAndDropItem.SourceItem = item;

                    }
                    else
                    {
                        return;
                    }

                }
                else
                {
                    return;
                }

            }
            StartDragInProcAdorner(_myDragAndDropItem, e);
        }


        /// <summary>
        /// Drop時の挙動
        /// </summary>
        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // The drop is refused and marked handled first, so every early return below leaves the
            // effect at None.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            this.SetSelectState(sender);

            // Verify that this is a valid drop and then store the drop target information in the item
            ListViewItem item = this.GetNearestContainer(e.OriginalSource as UIElement);
            // A drop outside any row leaves the target unset.
            if (item != null)
            {
                if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
                {
                    var myDragDropItem = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
                    if (myDragDropItem == null)
                    {
                        return;
                    }

                    // The target type is written on this manager's own drag item, while the target
                    // row is written on the item carried in the drag data.
                    _myDragAndDropItem.TargetType = typeof(ListView);
                    // Only tree items, which arrive with Connect_Repeater or Connect_Remote as
                    // source type, get a target. The stored target is the ListViewItem container,
                    // not its data object.
                    if (myDragDropItem.SourceItemType == typeof(Connect_Repeater))
                    {
                        myDragDropItem.TargetItem = item;
                        myDragDropItem.TargetItemType = typeof(Connect_Repeater);
                    }
                    else if (myDragDropItem.SourceItemType == typeof(Connect_Remote))
                    {
                        myDragDropItem.TargetItem = item;
                        myDragDropItem.TargetItemType = typeof(Connect_Remote);
                    }

                    // Move is reported only when some target item is set on the carried item.
                    if (myDragDropItem.TargetItem != null)
                    {
                        e.Effects = DragDropEffects.Move;
                    }
                }
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Mouseの座標下かを取得する
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool IsMouseOver(Visual target)
        {
            // Returns true for any target without testing the mouse position.
            return true;
        }

        /// <summary>
        /// 座標に最も近いコントロールを探す。
        /// ここではListViewのみを検査するため不要かも。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public ListViewItem GetNearestContainer(UIElement element)
        {
            // Walk up the element tree to the nearest tree view item.
            ListViewItem container = element as ListViewItem;
            // Climbs visual parents from the hit element until a ListViewItem is found. Returns
            // null for a null element, at the root, or at a parent that is not a UIElement.
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as ListViewItem;
            }
            return container;
        }

        private ListViewItem GetListViewItem(int index)
        {
            // ContainerFromIndex is consulted only once the generator reports ContainersGenerated;
            // before that, null is returned.
            if (_itemsControl.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            return _itemsControl.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }
        #endregion

        #region private methods

        /// <summary>
        /// DragDropロジックを実行
        /// </summary>
        public override void DoDragAndDropImpFunc()
        {
            // DoDragDrop blocks until the drop or cancel, so the branches below see the target
            // fields the drop handler filled in.
            DragDrop.DoDragDrop(TypeView, _myDragAndDropItem, DragDropEffects.Move);

            var allFileDataBase = AllFileDataBase.GetInstance();

            // Drop on the tree, handled by case. A RepeaterData row on a Connect_Repeater node not
            // named "親機" is inserted there. A RepeaterData row on a RemoteData target does
            // nothing. With no target node, a RemoteData row is added as a remote.
            if (_myDragAndDropItem.TargetType != null && _myDragAndDropItem.TargetType.Equals(typeof(System.Windows.Controls.TreeView)))
            {
                if (_myDragAndDropItem.TargetItem != null)
                {
                    if ((_myDragAndDropItem.SourceItemType.Equals(typeof(RepeaterData))) && (_myDragAndDropItem.TargetItemType.Equals(typeof(Connect_Repeater))))
                    {
                        var rep = _myDragAndDropItem.TargetItem as Connect_Repeater;
                        if ((rep != null) && (rep.Name != "親機"))
                        {
                            //親機以外は移動可能
                            allFileDataBase.MyConnectList.Insert_Repeater(_myDragAndDropItem.SourceItem, _myDragAndDropItem.TargetItem);
                        }
                    }
                    else if ((_myDragAndDropItem.SourceItemType.Equals(typeof(RepeaterData))) && (_myDragAndDropItem.TargetItemType.Equals(typeof(RemoteData))))
                    {
                        //リモコンが引数の場合動かさない
                    }
                }
                else
                {
                    // TargetItem stays null when the tree drop landed outside any node.
                    if ((_myDragAndDropItem.SourceItemType != null) && (_myDragAndDropItem.SourceItemType.Equals(typeof(RemoteData))) && (_myDragAndDropItem.TargetType.Equals(typeof(System.Windows.Controls.TreeView))))
                    {
                        allFileDataBase.MyConnectList.Add_Remote((RemoteData)(_myDragAndDropItem.SourceItem));
                    }
                }
                // The drag item is cleared and the list refreshed only in the tree and label
                // branches; any other outcome leaves the source fields in place.
                _myDragAndDropItem.Clear();
                _itemsControl.Items.Refresh();
                ((UnitRegist)(_owner)).UnitRegist_UpdateLayout();
            }
            else if ((_myDragAndDropItem.TargetType != null) && (_myDragAndDropItem.TargetType.Equals(typeof(System.Windows.Controls.Label))) && (_myDragAndDropItem.TargetItem != null))
            {
                // Drop on a label: a DataListMargeObject row writes its TimeData into the label's
                // content, and other row types change nothing.
                if ((_myDragAndDropItem.SourceItemType == typeof(DataListMargeObject)))
                {
                    ((Label)(_myDragAndDropItem.TargetItem)).Content = ((DataListMargeObject)(_myDragAndDropItem.SourceItem)).TimeData;
                }
                _myDragAndDropItem.Clear();
                _itemsControl.Items.Refresh();
            }
        }


        #endregion


    }

}
