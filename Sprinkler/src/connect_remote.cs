/*
 * A top-level tree node that holds a name, an image string and a growable list of Connect_Repeater
 * children, and raises change notifications through a virtual hook.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Sprinkler
{
    // Connect_Remote
    public class Connect_Remote : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        //--------
        // Property
        //--------
        public string Name { get; set; }
        public string Wir_Image { get; set; }
        
        // "TreeView", <HierarchicalDataTemplate IsExpanded="{Binding IsExpanded, Mode=TwoWay}" ..>
        public bool IsExpanded
        {
            // Always true and with no setter, so every node shows as expanded.
            get { return true; }
        }

        //-----------------------------------
        //-----------------------------------
        private ObservableCollection<Connect_Repeater> _connect;

        /// <summary>
        /// XmlArray writes the children as one wrapped list. The getter-only, lazily created
        /// collection is filled in place rather than replaced.
        /// </summary>
        [XmlArray]
        public ObservableCollection<Connect_Repeater> Connect
        {
            get
            {
                // Created on first access, so the getter never returns null.
                if (_connect == null)
                {
                    _connect = new ObservableCollection<Connect_Repeater>();
                }
                return _connect;
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // No handlers means no event is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Wraps the name in event args and goes through the virtual method, so a subclass
            // override also sees these changes.
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
