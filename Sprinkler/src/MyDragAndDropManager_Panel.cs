/*
 * Turns a StackPanel into a drop target that deletes a dragged repeater from the connection list.
 * The base class wires the panel's events through TypePanel. This class overrides only the drop,
 * which removes the repeater held in the drag item unless it is named "親機", then asks the owning
 * UnitRegist window to refresh its layout.
 */
using System.Windows;
using WPF.MyControls.Utilities;
using System.Windows.Controls;
using CommonUty;
namespace Sprinkler
{
    public class MyDragAndDropManager_Panel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        #region Constructor
        public MyDragAndDropManager_Panel(Window w, StackPanel itemsControl)
            : base(w)
        {
            _owner = w;
            this._itemsControl = itemsControl;
            _myDragAndDropItem = MyDragAndDropItem.GetInstance();
            this.TypePanel = itemsControl;
        }
        #endregion Constructor

        /// <summary>
        /// Drop時の挙動
        /// </summary>
        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance();
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            // Clears the highlight that the base DragEnter put on the panel.
            this.SetSelectState(sender);

            // Nothing is removed unless the drag data carries a MyDragAndDropItem. The repeater
            // itself is read from this manager's own item, not from the carried one.
            if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
            {
                var myDragDropItem = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
                if (myDragDropItem == null)
                {
                    return;
                }
                if ((_myDragAndDropItem.SourceItemType == typeof(Connect_Repeater)) && (((Connect_Repeater)(_myDragAndDropItem.SourceItem)).Name != "親機"))
                {
                    allFileDataBase.MyConnectList.Remove_Repeater((Connect_Repeater)(_myDragAndDropItem.SourceItem));
                }


                ((UnitRegist)(_owner)).UnitRegist_UpdateLayout();
            }
        }

        #region mouse event
        #endregion

        #region private fields

        private Window _owner;
        private StackPanel _itemsControl;

        #endregion private fields
    }
}
