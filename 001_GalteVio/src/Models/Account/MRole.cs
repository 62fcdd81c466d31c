/*
 * Selectable item with Id and Ten; IsSelect goes through SetProperty, so bound views get a change
 * notice when it flips.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace GalteVio.Models.Account
{
    public class MRole : ObservableObject
    {
        private bool _isSelect;
        public int Id { get; set; }
        public string Ten { get; set; }
        public bool IsSelect 
        {
            get => _isSelect;
            set => SetProperty(ref _isSelect, value);  
        }
    }
}
