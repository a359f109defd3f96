/*
 * Holds a graph-data object and a slider offset for data binding. Each setter raises
 * PropertyChanged with its property's name, even when the new value equals the old one.
 */
using System.ComponentModel;

namespace Sprinkler
{
    public class GraphData : INotifyPropertyChanged
    {
        private double _sliderOffset;
        private MakeGraphData _makeGraphObject;

        public GraphData()
        {
            // Going through the property raises PropertyChanged, but no handler can be attached
            // yet, so nothing fires.
            MakeGraphObject = new MakeGraphData();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public MakeGraphData MakeGraphObject
        {
            get { return _makeGraphObject; }
            set
            {
                _makeGraphObject = value;
                if (PropertyChanged != null)
                {
                    // The name string must match the property name exactly, or bound views won't
                    // refresh.
                    this.PropertyChanged(this, 
                        new PropertyChangedEventArgs("MakeGraphObject"));
                }
            }
        }

        public double SliderDataOffset
        {
            get { return _sliderOffset; }
            set
            {
                // No range check is made, so any double is stored and announced.
                _sliderOffset = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, 
                        new PropertyChangedEventArgs("SliderDataOffset"));
                }
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        
        /// <summary>
        /// Wraps the name in event args and sends it through the virtual overload, so a subclass
        /// override also sees it.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
