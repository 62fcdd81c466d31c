/*
 * Holds one tag's identifiers plus a status text and a display color string. Only Status and
 * Colorstatus notify listeners, so later changes to NoID, StickID or ProductID do not reach
 * bindings.
 */
using System.ComponentModel;

namespace GalteVio.ViewModels.RFID
{
    public class TagTrueData : INotifyPropertyChanged
    {
        public int NoID { get; set; }
        public string StickID { get; set; }
        public string ProductID { get; set; }
        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        /// <summary>
        /// Starts as a hex color string until a status color is assigned.
        /// </summary>
        private string _colorstatus = "#222222";
        public string Colorstatus
        {
            get { return _colorstatus; }
            set { _colorstatus = value; OnPropertyChanged("Colorstatus");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
