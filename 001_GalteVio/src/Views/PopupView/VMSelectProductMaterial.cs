/*
 * Backs a popup where the user picks one product or one material from two lists, attaches
 * additional-information entries (each with a unit and a value) to it, and confirms. The
 * constructor loads both lists, copies any earlier item's entries into an editable collection and
 * preselects the matching list items. Commands bound to the view then add or remove entries,
 * change an entry's unit, toggle search and close. Each SearchText change re-filters the visible
 * Products and Materials from the unfiltered origin lists. Confirming validates, builds
 * NewItemSelected and raises ConfirmEvent only from the callback of a second confirmation popup,
 * after which the top Rg popup is popped.
 */
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Models.ProductMaterial;
using GalteVio.ViewModels.BindingContextExtend;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    public class VMSelectProductMaterial : BindingExtent
    {
        /// <summary>
        /// Item passed in for editing, or null when choosing fresh; this class only sets and reads
        /// it in the constructor.
        /// </summary>
        public MProductMaterialValue OldItemSelected = null;
        /// <summary>
        /// Built by ConfirmAction after validation and handed to ConfirmEvent subscribers.
        /// </summary>
        public MProductMaterialValue NewItemSelected = null;

        private MInfoDanhMuc _productSelectedItem = null;
        private MInfoDanhMuc _materialSelectedItem = null;
        /// <summary>
        /// Unfiltered lists kept so Search can rebuild Products and Materials on each text change;
        /// the observable collections hold only the current matches.
        /// </summary>
        private List<MInfoDanhMuc> ProductsOrigin = null;
        private ObservableCollection<MInfoDanhMuc> _products = new ObservableCollection<MInfoDanhMuc>();
        private List<MInfoDanhMuc> MaterialsOrigin = null;
        private ObservableCollection<MInfoDanhMuc> _materials = new ObservableCollection<MInfoDanhMuc>();
        private List<MProductAdditional> _productAdditional = null;
        private ObservableCollection<MAdditionalValue> _listAdditionalValueEditting = new ObservableCollection<MAdditionalValue>();
        private bool _isVisibleSearchBar = false;
        private bool _isVisibleSearchButton = true;
        private string _searchText = "";
        /// <summary>
        /// Set by the selection setters and by the add and remove paths; ClosePageAction reads it
        /// to decide whether to ask before leaving.
        /// </summary>
        public bool HasEdited;
        private ICommand _confirmCommand;
        private ICommand _addNewAdditionalCommand;
        private ICommand _removeAdditionalCommand;
        private ICommand _loadUnitsForSelectCommand;
        private ICommand _closePageCommand;
        private ICommand _tapSearchButtonCommand;

        public VMSelectProductMaterial(List<MInfoDanhMuc> sanPham, List<MInfoDanhMuc> nguyenLieu, List<MProductAdditional> danhMucThongTinBoSung, MProductMaterialValue oldItemSelected)
        {
            LoadInitData(sanPham, nguyenLieu); 

            ProductAdditional = danhMucThongTinBoSung;

            OldItemSelected = oldItemSelected;
            ListAdditionalValueEditting = new ObservableCollection<MAdditionalValue>();
            if (oldItemSelected != null)
            {
                // Each entry is copied into a new MAdditionalValue, so edits made in the popup
                // change the copies, not the objects held by oldItemSelected.
                foreach (var item in oldItemSelected.AdditionalInfo)
                {
                    ListAdditionalValueEditting.Add(new MAdditionalValue
                    {
                        IdProductAddition = item.IdProductAddition,
                        NameProductAddition = item.NameProductAddition,
                        IdProductUnit = item.IdProductUnit,
                        NameProductUnit = item.NameProductUnit,
                        Value = item.Value,
                        IsNumber = item.IsNumber
                    });
                }

                // The old item's Id is looked up in both lists, and whichever list contains it
                // gets a selection. If both do, ConfirmAction later prefers the product. These
                // setters also set HasEdited to true.
                ProductSelectedItem = sanPham.Find(m => m.Id == oldItemSelected.Item.Id);
                MaterialSelectedItem = nguyenLieu.Find(m => m.Id == oldItemSelected.Item.Id);
            }

            ConfirmCommand = new Command(ConfirmAction);
            ClosePageCommand = new Command(ClosePageAction);
            AddNewAdditionalCommand = new Command(AddNewAdditionalAction);
            RemoveAdditionalCommand = new Command<MAdditionalValue>(RemoveAdditionalAction);
            LoadUnitsForSelectCommand = new Command<MAdditionalValue>(LoadUnitsForSelectAction);
            TapSearchButtonCommand = new Command(TapSearchButtonAction);

            // Must come after the preselection above, whose setters set HasEdited, so that an
            // untouched popup closes without a prompt.
            HasEdited = false;
        }

        public MInfoDanhMuc ProductSelectedItem
        {
            get => _productSelectedItem;
            set
            {
                SetProperty(ref _productSelectedItem, value);
                // Clearing the selection to null does not count as an edit.
                if (value != null)
                {
                    HasEdited = true;
                }
            }
        }
        public MInfoDanhMuc MaterialSelectedItem
        {
            get => _materialSelectedItem;
            set
            {
                SetProperty(ref _materialSelectedItem, value);
                if (value != null)
                {
                    HasEdited = true;
                }
            }
        }
        public ObservableCollection<MInfoDanhMuc> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }
        public ObservableCollection<MInfoDanhMuc> Materials
        {
            get => _materials;
            set => SetProperty(ref _materials, value);
        }
        public List<MProductAdditional> ProductAdditional
        {
            get => _productAdditional;
            set => SetProperty(ref _productAdditional, value);
        }
        public ObservableCollection<MAdditionalValue> ListAdditionalValueEditting
        {
            get => _listAdditionalValueEditting;
            set => SetProperty(ref _listAdditionalValueEditting, value);
        }
        public bool IsVisibleSearchBar
        { 
            get => _isVisibleSearchBar;
            set => SetProperty(ref _isVisibleSearchBar, value);
        }
        public bool IsVisibleSearchButton
        {
            get => _isVisibleSearchButton;
            set
            {
                SetProperty(ref _isVisibleSearchButton, value);
                // Keeps the search bar and the search button mutually exclusive: showing one hides
                // the other.
                IsVisibleSearchBar = !IsVisibleSearchButton;
            }
        }
        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // Every change re-filters at once, so typing narrows both lists live.
                Search();
            }
        }

        /// <summary>
        /// Raised with NewItemSelected once the second confirmation succeeds; the popup is popped
        /// right after.
        /// </summary>
        public event EventHandler<MProductMaterialValue> ConfirmEvent;

        public ICommand ConfirmCommand
        {
            get => _confirmCommand;
            set => SetProperty(ref _confirmCommand, value);
        }
        public ICommand AddNewAdditionalCommand
        {
            get => _addNewAdditionalCommand;
            set => SetProperty(ref _addNewAdditionalCommand, value, "AddNewAdditionalAction");
        }
        public ICommand RemoveAdditionalCommand
        {
            get => _removeAdditionalCommand;
            set => SetProperty(ref _removeAdditionalCommand, value);
        }
        public ICommand LoadUnitsForSelectCommand
        {
            get => _loadUnitsForSelectCommand;
            set => SetProperty(ref _loadUnitsForSelectCommand, value);
        }
        public ICommand ClosePageCommand
        {
            get => _closePageCommand;
            set => SetProperty(ref _closePageCommand, value);
        }
        public ICommand TapSearchButtonCommand
        {
            get => _tapSearchButtonCommand;
            set => SetProperty(ref _tapSearchButtonCommand, value);
        }

        private async void ConfirmAction()
        {
            if (await ValidateConfirm())
            {
                // The product wins when both lists have a selection.
                NewItemSelected = new MProductMaterialValue
                {
                    Item = ProductSelectedItem ?? MaterialSelectedItem,
                    AdditionalInfo = ListAdditionalValueEditting.ToList(),
                };

                // Nothing is raised here directly. ConfirmEvent and the pop happen only when this
                // popup invokes the callback passed as its last argument.
                new CustomAlerPopPopup(
                    App.translateMarkup.GetTranslate("MessageBoxPleaseDoubleCheck"), 
                    App.translateMarkup.GetTranslate("AreYouSureThisNameMessage") + ":\n\"" + NewItemSelected.Item.Ten + "\"?",
                    App.translateMarkup.GetTranslate("CloseButton"),
                    App.translateMarkup.GetTranslate("ConfirmButton"),
                    () =>
                    {
                        ConfirmEvent?.Invoke(this, NewItemSelected);
                        // Pops only when a popup is on the stack; the null-conditional makes a
                        // missing stack count as empty.
                        if (PopupNavigation.Instance.PopupStack?.Count > 0)
                        {
                            PopupNavigation.Instance.PopAsync();
                        }
                    });
            }
        }
        private async Task<bool> ValidateConfirm()
        {
            bool result = true;
            // At least one of the two selections is required.
            if (ProductSelectedItem == null && MaterialSelectedItem == null)
            {
                result = false;
                await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"),
                    App.translateMarkup.GetTranslate("PleaseSelectProductOrIngredientMessage"),
                    App.translateMarkup.GetTranslate("CloseButton"));
            }
            else
            {
                if (ListAdditionalValueEditting != null)
                {
                    // Stops at the first entry with a blank value, so only one alert is shown and
                    // it names that entry. Entries added by AddNewAdditionalAction start blank and
                    // fail here until they are filled.
                    foreach(MAdditionalValue item in ListAdditionalValueEditting)
                    {
                        if (item.Value.IsEmptyOrWhiteSpaceOrNull())
                        {
                            result = false;
                            await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"),
                                App.translateMarkup.GetTranslate("PleaseInputValueOfMessage") + " \"" + item.NameProductAddition + "\"",
                                App.translateMarkup.GetTranslate("CloseButton"));

                            break;
                        }
                    }
                }
            }

            return result;
        }
        private async void AddNewAdditionalAction()
        {
            // Offers only additional kinds not already present, matched by id. Example:
            // ProductAdditional ids 1, 2, 3 with an editing list holding 2 offers 1 and 3.
            var  nonExistAdditionals= ProductAdditional.Where(m => !ListAdditionalValueEditting.Any(n => n.IdProductAddition == m.id));

            // Ids become strings for the combobox and are parsed back with int.Parse in the
            // handler below.
            var page = new SimpleComboboxPopupPage(nonExistAdditionals?.ToList()?.ConvertAll(m => new MInfoDanhMuc() { Id = m.id.ToString(), Ten = m.ten }).ToList(), App.translateMarkup.GetTranslate("SelectAdditionalTitle"));
            page.ItemSelect += (s, e) =>
            {
                MProductAdditional info = ProductAdditional.Find(m => m.id == int.Parse(e.Id));

                // The new entry defaults to the kind's first unit. With no units, the unit fields
                // stay null and IsNumber falls back to false.
                ListAdditionalValueEditting.Add(new MAdditionalValue
                {
                    IdProductAddition = info.id,
                    NameProductAddition = info.ten,
                    IdProductUnit = info.DanhSachDonVi?.FirstOrDefault()?.id,
                    NameProductUnit = info.DanhSachDonVi?.FirstOrDefault()?.ma,
                    IsNumber = info.DanhSachDonVi?.FirstOrDefault()?.isNumber ?? false,
                    Value = ""
                });

                HasEdited = true;
            };
            await page.PushOneRgPopup(true);
        }
        private async void RemoveAdditionalAction(MAdditionalValue context)
        {
            // The removal and HasEdited happen only inside the callback given to AlertMessage.
            await Application.Current.MainPage.AlertMessage(
                            App.translateMarkup.GetTranslate("MessageBoxNotification"), 
                            App.translateMarkup.GetTranslate("WantToDeleteMessage"), 
                            App.translateMarkup.GetTranslate("YesButton"), App.translateMarkup.GetTranslate("NoButton"),
                            () =>
                            {
                                ListAdditionalValueEditting.Remove(context);
                                HasEdited = true;
                            });
        }
        private async void LoadUnitsForSelectAction(MAdditionalValue context)
        {
            // Lists the units of the entry's own kind, shown by Ten, while the handler stores the
            // unit's ma as the displayed name.
            var page = new SimpleComboboxPopupPage(ProductAdditional.Find(m => m.id == context.IdProductAddition)?.DanhSachDonVi.ConvertAll(m => new MInfoDanhMuc() { Id = m.id.ToString(), Ten = m.ten }), App.translateMarkup.GetTranslate("SelectUnitTitle"));
            page.ItemSelect += (s, e) =>
            {
                // The kind is looked up again, and the unit is found by parsing the chosen string
                // id back to int.
                MProductUnit unit = ProductAdditional.Find(m => m.id == context.IdProductAddition)?.DanhSachDonVi.Find(m => m.id == int.Parse(e.Id));

                // The change is written straight into the bound entry object, so the list row
                // shows the new unit.
                context.IdProductUnit = unit.id; 
                context.NameProductUnit = unit.ma;
            };
            await page.PushOneRgPopup(true);
        }
        private async void ClosePageAction()
        {
            // With changes pending, the user is asked. The first callback runs the full
            // ConfirmAction path, validation and second popup included. The second callback pops
            // the popup and drops the edits.
            if (HasEdited)
            {
                await Application.Current.MainPage.AlertMessage(
                            App.translateMarkup.GetTranslate("MessageBoxNotification"),
                            App.translateMarkup.GetTranslate("WantToLeaveMessage"),
                            App.translateMarkup.GetTranslate("YesButton"), App.translateMarkup.GetTranslate("NoButton"),
                            () =>
                            {
                                ConfirmAction();
                            },
                            () =>
                            {
                                if (PopupNavigation.Instance.PopupStack?.Count > 0)
                                {
                                    PopupNavigation.Instance.PopAsync();
                                }
                            });
            }
            else
            {
                // Nothing was changed, so the popup closes straight away.
                if (PopupNavigation.Instance.PopupStack?.Count > 0)
                {
                    PopupNavigation.Instance.PopAsync();
                }
            }
        }
        private void TapSearchButtonAction()
        {
            // Flipping the button also flips the bar through the IsVisibleSearchButton setter.
            IsVisibleSearchButton = !IsVisibleSearchButton;
        }
        private void LoadInitData(List<MInfoDanhMuc> products = null, List<MInfoDanhMuc> materials = null)
        {
            // The origin lists are kept by reference, and the observable collections receive the
            // same item objects.
            ProductsOrigin = products;
            MaterialsOrigin = materials;

            Products = new ObservableCollection<MInfoDanhMuc>();
            Materials = new ObservableCollection<MInfoDanhMuc>();

            // A null list leaves its collection empty.
            if (ProductsOrigin != null)
            {
                foreach (var item in ProductsOrigin)
                {
                    Products.Add(item);
                }
            }

            if (MaterialsOrigin != null)
            {
                foreach (var item in MaterialsOrigin)
                {
                    Materials.Add(item);
                }
            }
        }
        private void Search()
        {
            // Matching is a lower-cased substring test on Ten. Example: the text "Ca" becomes
            // "ca", so "Cake" and "Cacao" stay and "Bread" drops. An empty text matches every item
            // and restores the full lists.
            var searchValue = SearchText.ToLower();

            // Ten goes through IsNullOrEmptyThen("") before ToLower is called on the result.
            var products = ProductsOrigin.FindAll(m => m.Ten.IsNullOrEmptyThen("").ToLower().Contains(searchValue));
            var materials = MaterialsOrigin.FindAll(m => m.Ten.IsNullOrEmptyThen("").ToLower().Contains(searchValue));

            // The same collection instances are cleared and refilled, so each change reaches the
            // view as collection-change notifications.
            Products.Clear();
            Materials.Clear();

            if (products != null && products.Count > 0)
            {
                foreach (var item in products)
                {
                    Products.Add(item);
                }
            }

            if (materials != null && materials.Count > 0)
            {
                foreach (var item in materials)
                {
                    Materials.Add(item);
                }
            }
        }
    }
}
