/*
 * Makes a StackPanel row a drag source, and a drop target that accepts the drag without acting on
 * it. A mouse move with the left button pressed puts the row's RemoteTimeData, read from its
 * DataGridInfo DataContext, into the shared MyDragAndDropItem. It then starts the drag with an
 * adorner. The drag runs through DragDrop.DoDragDrop as a Move, and the shared item is cleared
 * afterwards. Mouse-down and drag-leave are overridden with empty bodies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sprinkler
{
    public class MyDragAndDropManager_MainPanel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        private StackPanel  _itemsControl;

        public MyDragAndDropManager_MainPanel(Window w, StackPanel  itemsControl) : base(w)
        {
            _itemsControl = itemsControl;

            _myDragAndDropItem = MyDragAndDropItem.GetInstance();

            TypePanel = itemsControl;

        }

        public override void typeView_PreviewMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
        }
        public override void typeView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // 抜けた
            if (e.LeftButton != MouseButtonState.Pressed) { return; }

            if (TypePanel.GetType() == typeof(StackPanel))
            {
                if (_itemsControl == null) { return; }
                // The row's DataContext must be a DataGridInfo, or this cast throws an
                // InvalidCastException.
                _myDragAndDropItem.SourceItem = ((DataGridInfo)_itemsControl.DataContext).MyRemoteTimeData;
            }

            StartDragInProcAdorner(_myDragAndDropItem, e);
        }


        public override void typeView_DragLeave(object sender, DragEventArgs e)
        {
        }
        /// <summary>
        /// Move is offered on enter so the drop shows as allowed; the drop handler then resets the
        /// effect to None.
        /// </summary>
        public override void typeView_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
        }
        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // とりあえずNoneにしておく
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
            {
                // データの取得
                MyDragAndDropItem   dataItem    = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
            }
        }
        public override void DoDragAndDropImpFunc()
        {
            // DoDragDrop blocks until the drag ends, so the Clear below runs only after the
            // target's Drop handler has read the shared item.
            DragDrop.DoDragDrop(TypePanel,
                                    _myDragAndDropItem,
                                    DragDropEffects.Move);
            // Empties the shared item, so no later drag sees this drop's target.
            _myDragAndDropItem.Clear();
        }


    }
}
