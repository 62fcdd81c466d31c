/*
 * MProduct is a selectable Id and Ten item that raises change notices for IsSelect like MRole, and
 * MProduct_RP is its MBase list.
 */
using System.Collections.Generic;
using Xamarin.CommunityToolkit.ObjectModel;

namespace GalteVio.Models.Demo
{
    public class MProduct : ObservableObject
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

    public class MProduct_RP: MBase
    {
        public List<MProduct> data { get; set; }

        /// <summary>
        /// Starts data as an empty list, so it is non-null until something assigns it.
        /// </summary>
        public MProduct_RP()
        {
            data = new List<MProduct>();
        }
    }
}
