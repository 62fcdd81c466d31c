/*
 * Exposes a bindable list of strings and a DetaiJourneys command that takes a string parameter.
 * The command is created once in the constructor.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.ViewModels.BindingContextExtend;
using System.Collections.ObjectModel;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Logistic
{
    public class VMJourneysLogistic : BindingExtent
    {
        Request request = new Request();
        public VMJourneysLogistic()
        {
            // The generic Command<string> is stored in a non-generic Command property; a binding's
            // CommandParameter is passed on as the string argument.
            DetaiJourneys = new Command<string>(DetaiJourneyActives);

        }
        /// <summary>
        /// Stays null until assigned; replacing it goes through SetProperty so bound views refresh.
        /// </summary>
        private ObservableCollection<string> _list;
        public ObservableCollection<string> List
        {
            get { return _list; }
            set
            {
                SetProperty(ref _list, value);
            }
        }
        public Command DetaiJourneys { get; set; }
        private void DetaiJourneyActives(string s)
        {

        }
    }
}
