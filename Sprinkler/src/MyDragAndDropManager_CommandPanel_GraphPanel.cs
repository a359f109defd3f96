/*
 * Opens a unit's graph when its timer data is dropped on the graph command panel, by calling
 * MySprinklerUty.GraphPanel_ClickImp with the unit name. The handler sets the drop effect to None
 * and marks the event handled. It then updates the selection state, and returns early when the
 * data is not a MyDragAndDropItem or its source has another type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    public class MyDragAndDropManager_CommandPanel_GraphPanel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        private Window              _owner;
        private StackPanel          _itemsControl;
        public MyDragAndDropManager_CommandPanel_GraphPanel(Window w, StackPanel   itemsControl) : base(w)
        {
            _owner = w;
            _itemsControl = itemsControl;
            _myDragAndDropItem = MyDragAndDropItem.GetInstance();

            TypePanel = itemsControl;

        }

        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // とりあえずNoneにしておく
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            // SetSelectState runs before any check on the data, so even a rejected drop updates
            // the selection state.
            SetSelectState(sender);

            if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
            {
                // データの取得
                MyDragAndDropItem   dataItem    = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
                if (dataItem == null)
                {
                    return;
                }

                // Only a unit's timer data opens a graph; other sources are ignored.
                if (dataItem.SourceItem.GetType() != typeof(RemoteTimeData))
                {
                    return;
                }

                // The graph is opened by unit name, with _owner passed for any dialogs.
                MySprinklerUty.GraphPanel_ClickImp(((RemoteTimeData)dataItem.SourceItem).Name, _owner);



            }
        }


    }
}
