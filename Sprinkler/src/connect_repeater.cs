/*
 * A child tree node with a name, an image string and a Parent string. It raises change
 * notifications through a virtual hook.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Sprinkler
{
    // Connect_Repeater
    public class Connect_Repeater : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        //--------
        // Property
        //--------
        public string Name { get; set; }
        public string Wir_Image { get; set; }
        public string Parent { get; set; }
        
        // "TreeView", <HierarchicalDataTemplate IsExpanded="{Binding IsExpanded, Mode=TwoWay}" ..>
        public bool IsExpanded
        {
            // Fixed at true with no setter, so this node shows as expanded.
            get { return true; }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The event fires only when a handler is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Routes through the virtual overload, so an override in a subclass still sees the
            // change.
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
