/*
 * Turns a scanned product's response into a flat list of titled journey sections and closes the
 * popup when going back. The response constructor first chains to the parameterless one, which
 * sets up the popup service and the back command. It then walks farms, factories and shops in that
 * order and merges each entry's item lists into one section. Finally it assigns the finished list
 * to ListData.
 */
using Newtonsoft.Json;
using GalteVio.Common.Helpers;
using GalteVio.Common.Models.BodyResponses;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.Views.Journey.ViewModels
{
    public class ScanProductJourneyViewModel : BaseViewModel
    {
        /// <summary>
        /// Taken from the shared popup instance; Back uses it to pop the topmost popup.
        /// </summary>
        private readonly IPopupNavigation _popupNavigation;

        #region -- Command --
        public ICommand BackCommand { get; set; }
        #endregion

        #region -- Constructor --
        public ScanProductJourneyViewModel()
        {
            _popupNavigation = PopupNavigation.Instance;

            // Command
            BackCommand = new Command(Back);
        }

        /// <summary>
        /// Requires response and response.Data to be non-null. A null or empty Farm, Factory or
        /// Shop list simply adds no sections of that kind, while an entry whose item lists are all
        /// empty still adds a section with an empty Items list.
        /// </summary>
        public ScanProductJourneyViewModel (ScanProductResponse response) : this()
        {
            var data = new List<ScanProductJourneyModel>();
            if ((response.Data.Farm?.Count ?? 0) > 0)
            {
                for (int i = 0; i < response.Data.Farm.Count; i++)
                {
                    // Farm info items go in before base meta items, and Items keeps that order.
                    var items = new List<ScanProductJourneyModel>();
                    var model = response.Data.Farm[i];
                    if ((model.ObjectFarmInfo?.Count ?? 0) > 0)
                    {
                        items.AddRange(model.ObjectFarmInfo);
                    }
                    if ((model.ObjectBaseInfoMeta?.Count ?? 0) > 0)
                    {
                        items.AddRange(model.ObjectBaseInfoMeta);
                    }

                    // The title appends a one-based index to Lblue_JourneyFarm, so the second
                    // farm, at i = 1, gets 2 appended.
                    var dataType = new ScanProductJourneyModel()
                    {
                        Title = Lblue_JourneyFarm + (i + 1),
                        Items = items
                    };

                    data.Add(dataType);
                }
            }

            if ((response.Data.Factory?.Count ?? 0) > 0)
            {
                var tList = response.Data.Factory;

                for (int i = 0; i < tList.Count; i++)
                {
                    // Four lists are merged in a fixed order: harvesting, processing, purchaser
                    // shares, then base info. A null list is skipped instead of failing.
                    var items = new List<ScanProductJourneyModel>();

                    if ((tList[i].InformationHarvesting?.Count ?? 0) > 0)
                    {
                        items.AddRange(tList[i].InformationHarvesting);
                    }
                    if ((tList[i].ProcessingInfo?.Count ?? 0) > 0)
                    {
                        items.AddRange(tList[i].ProcessingInfo);
                    }
                    if ((tList[i].PurchaserSharesProductInfo?.Count ?? 0) > 0)
                    {
                        items.AddRange(tList[i].PurchaserSharesProductInfo);
                    }
                    if ((tList[i].BaseInfo?.Count ?? 0) > 0)
                    {
                        items.AddRange(tList[i].BaseInfo);
                    }

                    var dataType = new ScanProductJourneyModel()
                    {
                        Title = Lblue_JourneyFactory + (i + 1),
                        Items = items
                    };

                    data.Add(dataType);
                }
            }

            if ((response.Data.Shop?.Count ?? 0) > 0)
            {
                for (int i = 0; i < response.Data.Shop.Count; i++)
                {
                    var items = new List<ScanProductJourneyModel>();
                    var model = response.Data.Shop[i];
                    if ((model.ListShopShare?.Count ?? 0) > 0)
                    {
                        items.AddRange(model.ListShopShare);
                    }
                    if ((model.LisObjectBaseInfoMeta?.Count ?? 0) > 0)
                    {
                        items.AddRange(model.LisObjectBaseInfoMeta);
                    }

                    // Shop sections come after the farm and factory ones, and their numbering
                    // starts again at 1.
                    var dataType = new ScanProductJourneyModel()
                    {
                        Title = Lblue_JourneyShop + (i + 1),
                        Items = items
                    };

                    data.Add(dataType);
                }
            }

            // Assigned once, after every farm, factory and shop section has been collected.
            ListData = data;
        }
        #endregion

        #region -- Private Helper --
        /// <summary>
        /// Pops the topmost popup with animation. Because this is async void, an exception from
        /// PopAsync is not passed back to the command that called it.
        /// </summary>
        async void Back()
        {
            await _popupNavigation.PopAsync(true);
        }
        #endregion
    }
}
