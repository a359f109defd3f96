/*
 * Holds one sprinkler entry's settings as a bindable object, but only SprTime_H raises
 * PropertyChanged when set; every other property is a plain auto-property that notifies no
 * listener.
 */
using System;
using System.ComponentModel;

namespace Sprinkler
{
    public class OneSprSettingsData : INotifyPropertyChanged
    {
        // 単数登録の設定データを保持するクラス
        public ushort _sprTime_H;

        public OneSprSettingsData()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int SprDataNum { get; set; }

        public ushort SprTime_H
        {
            get { return _sprTime_H; }
            set
            {
                this._sprTime_H = value;
                // No equality check precedes this, so assigning the same value still raises the
                // event.
                OnPropertyChanged("SprTime_H");
            }
        }

        public ushort SprTime_M { get; set; }

        public ushort SprTimeSpanSell { get; set; }

        public double SprRhJudgeData { get; set; }

        public ushort SprDelayTime { get; set; }

        public double SprRhJudgeOffset { get; set; }

        /// <summary>
        /// Being nullable, this holds a third state, null, besides true and false.
        /// </summary>
        public Nullable<bool> IsChecked { get; set; }

        public string SprRemoteName { get; set; }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // 対応しているコードで PropertyChanged イベントが発生したかテスト
            if (PropertyChanged != null)
            {
                // PropertyChanged イベントにプロパティ変更に関するデータを添えて発生
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Wraps the name in event args and routes through the virtual overload, so a subclass
        /// overriding it sees every notification.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
