/*
 * Builds the delivery page in code, binding its form, package list and deliver button to
 * VMDeliveryCustomer and its header bar to VMNavigationBar.
 */
using GalteVio.ViewModels.Logistic;
using System;
using System.Collections.Generic;
using GalteVio.Resources.Language;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.Common.Helpers;
using Plugin.NFC;
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.NavigationBar;

namespace GalteVio.Views.Logistic
{
    public partial class DeliveryCustomerPage : ContentPage
    {
        /// <summary>
        /// The styles are added to Resources first because later controls look them up by key. The
        /// package list and the scan prompt share body row 1, with visibility bound to ShowListID
        /// and ShowScanStage.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.White;

            this.Resources.Add("EntryCustom", new Style(typeof(BorderlessEntry))
            {
                Setters =
                {
                    new Setter { Property = BorderlessEntry.BorderWidthProperty, Value = 0 },
                    new Setter { Property = BorderlessEntry.IsForcusColorChangeProperty, Value = false },
                    new Setter { Property = BorderlessEntry.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = BorderlessEntry.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                }
            });
            this.Resources.Add("Icon", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = (Color)Application.Current.Resources["ThemeMainColor"] },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.FontFamilyProperty, Value = FamilyFont.LightStyle }
                }
            });
            this.Resources.Add("FrameBoder", new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.BorderColorProperty, Value = Color.FromHex("#eaeaea") },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Frame.PaddingProperty, Value = new Thickness(15) },
                    new Setter { Property = Frame.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 3f },
                }
            });
            this.Resources.Add("Title", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(25,-10,0,0) },
                    new Setter { Property = Label.FontSizeProperty, Value = 14d },
                    new Setter { Property = Label.PaddingProperty, Value = new Thickness(10,0,10,0) },
                    new Setter { Property = Label.BackgroundColorProperty, Value = Color.White },
                }
            });
            this.Resources.Add("ContentTile", new Style(typeof(Grid))
            {
                Setters =
                {
                    new Setter { Property = Grid.ColumnDefinitionsProperty, Value = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("20,*") },
                    new Setter { Property = Grid.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Grid.ColumnSpacingProperty, Value = 10d },
                    new Setter { Property = Grid.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                }
            });

            BindingContext = new VMDeliveryCustomer();

            Grid content = new Grid();
            content.SetValue(Grid.RowSpacingProperty, 0d);
            content.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*");

            gridNavBar = new Grid();
            gridNavBar.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            gridNavBar.SetValue(BackgroundColorProperty, (Color)Application.Current.Resources["ThemeMainColor"]);
            gridNavBar.BindingContext = new VMNavigationBar();

            statusBarRow = new RowDefinition();
            statusBarRow.SetBinding(RowDefinition.HeightProperty, new Binding("StartusBarHeight"));
            gridNavBar.RowDefinitions.Add(statusBarRow);
            navBarRow = new RowDefinition();
            navBarRow.SetBinding(RowDefinition.HeightProperty, new Binding("NavigationBarHeight"));
            gridNavBar.RowDefinitions.Add(navBarRow);

            gridNavBar.ColumnDefinitions.Add(new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            gridNavBar.ColumnDefinitions.Add(new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

            btnNavBarBack = new Button();
            btnNavBarBack.SetValue(Grid.RowProperty, 1);
            btnNavBarBack.SetValue(Grid.ColumnProperty, 0);
            btnNavBarBack.SetValue(View.MarginProperty, new Thickness(0));
            btnNavBarBack.SetValue(Button.PaddingProperty, new Thickness(0));
            btnNavBarBack.SetValue(BackgroundColorProperty, Color.Transparent);
            btnNavBarBack.Clicked += btnNavBarBack_Clicked;
            btnNavBarBack.SetValue(Button.FontFamilyProperty, FamilyFont.SolidStyle);
            btnNavBarBack.SetValue(Button.FontSizeProperty, 18d);
            btnNavBarBack.SetValue(Button.TextProperty, ((IMarkupExtension<string>)new PlatformAwesomeFontIconMarkup { Icon = FontAwesomeIcon.EnumIcon.ChevronLeft, Text = "{0}" }).ProvideValue(null));
            btnNavBarBack.TextColor = (Color)Application.Current.Resources["NavicationTextColor"];
            btnNavBarBack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            btnNavBarBack.SetValue(WidthRequestProperty, 45d);

            gridNavBar.Children.Add(btnNavBarBack);

            lblNavTitle = new Label();
            lblNavTitle.SetValue(Grid.RowProperty, 1);
            lblNavTitle.SetValue(Grid.ColumnProperty, 1);
            lblNavTitle.TextColor = (Color)Application.Current.Resources["NavicationTextColor"];
            lblNavTitle.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));
            lblNavTitle.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 0));
            lblNavTitle.SetValue(Label.FontSizeProperty, 16d);
            lblNavTitle.SetValue(Label.TextProperty, "Giao hàng cho khách");
            lblNavTitle.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

            gridNavBar.Children.Add(lblNavTitle);

            content.Children.Add(gridNavBar);

            Grid bodyGrid = new Grid();
            bodyGrid.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10));
            bodyGrid.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto");
            bodyGrid.SetValue(Grid.RowSpacingProperty, 0d);
            bodyGrid.SetValue(Grid.RowProperty, 1);

            Grid tile1 = new Grid();
            tile1.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 15, 10, 20));

            Frame frameBoder1 = new Frame();
            frameBoder1.SetValue(Grid.RowProperty, 0);
            frameBoder1.Style = (Style)Resources["FrameBoder"];

            Grid contentTile1 = new Grid();
            contentTile1.Style = (Style)Resources["ContentTile"];

            Label icon1 = new Label();
            icon1.SetValue(Label.TextProperty, ((IMarkupExtension<string>)new PlatformAwesomeFontIconMarkup { Icon = FontAwesomeIcon.EnumIcon.Address_Card, Text = "{0}" }).ProvideValue(null));
            icon1.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            icon1.Style = (Style)Resources["Icon"];
            contentTile1.Children.Add(icon1);

            txtTen = new BorderlessEntry();
            txtTen.SetValue(BorderlessEntry.IsForcusColorChangeProperty, false);
            txtTen.Style = (Style)Resources["EntryCustom"];
            txtTen.SetValue(Entry.PlaceholderProperty, "Nhập CMND/CCCD");
            txtTen.CustomBackgroundColor = Color.Transparent;
            txtTen.SetValue(Grid.ColumnProperty, 1);
            txtTen.SetValue(InputView.KeyboardProperty, (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString("Default"));
            txtTen.SetBinding(Entry.TextProperty, new Binding("TextName"));
            txtTen.TextColor = (Color)Application.Current.Resources["ThemeTextColor"];
            txtTen.SetValue(Entry.FontSizeProperty, 14d);
            txtTen.SetValue(Entry.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));
            txtTen.SetValue(Entry.ReturnTypeProperty, ReturnType.Next);

            contentTile1.Children.Add(txtTen);
            frameBoder1.Content = contentTile1;
            tile1.Children.Add(frameBoder1);

            Label title2 = new Label();
            title2.SetValue(Grid.RowProperty, 0);
            title2.Style = (Style)Resources["Title"];
            title2.SetValue(Label.FormattedTextProperty, new FormattedString
            {
                Spans =
                {
                    new Span(){Text = "TÊN KHÁCH HÀNG "},
                    new Span(){ Text = "(" },
                    new Span { Text = "*", TextColor = Color.Red  }  ,
                    new Span(){ Text = ")" },
                }
            });
            tile1.Children.Add(title2);

            Frame frameBoder2 = new Frame();
            frameBoder2.SetValue(Grid.RowProperty, 1);
            frameBoder2.Style = (Style)Resources["FrameBoder"];

            Grid contentTile2 = new Grid();
            contentTile2.Style = (Style)Resources["ContentTile"];

            Label icon2 = new Label();
            icon2.SetValue(Label.TextProperty, ((IMarkupExtension<string>)new PlatformAwesomeFontIconMarkup { Icon = FontAwesomeIcon.EnumIcon.Address_Card, Text = "{0}" }).ProvideValue(null));
            icon2.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            icon2.Style = (Style)Resources["Icon"];
            contentTile2.Children.Add(icon2);

            txtSoDienThoai = new BorderlessEntry();
            txtSoDienThoai.SetValue(BorderlessEntry.IsForcusColorChangeProperty, false);
            txtSoDienThoai.Style = (Style)Resources["EntryCustom"];
            txtSoDienThoai.SetValue(Entry.PlaceholderProperty, "Nhập CMND/CCCD");
            txtSoDienThoai.CustomBackgroundColor = Color.Transparent;
            txtSoDienThoai.SetValue(Grid.ColumnProperty, 1);
            txtSoDienThoai.SetValue(InputView.KeyboardProperty, (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString("Default"));
            txtSoDienThoai.SetBinding(Entry.TextProperty, new Binding("TextPhone"));
            txtSoDienThoai.TextColor = (Color)Application.Current.Resources["ThemeTextColor"];
            txtSoDienThoai.SetValue(Entry.FontSizeProperty, 14d);
            txtSoDienThoai.SetValue(Entry.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));
            txtSoDienThoai.SetValue(Entry.ReturnTypeProperty, ReturnType.Next);

            contentTile2.Children.Add(txtSoDienThoai);
            frameBoder2.Content = contentTile2;
            tile1.Children.Add(frameBoder2);

            Label title1 = new Label();
            title1.SetValue(Grid.RowProperty, 1);
            title1.Style = (Style)Resources["Title"];
            title1.SetValue(Label.FormattedTextProperty, new FormattedString
            {
                Spans =
                {
                    new Span(){Text = "SỐ ĐIỆN THOẠI "},
                    new Span(){ Text = "(" },
                    new Span { Text = "*", TextColor = Color.Red  }  ,
                    new Span(){ Text = ")" },
                }
            });
            tile1.Children.Add(title1);

            bodyGrid.Children.Add(tile1);

            Frame tileListKien = new Frame();
            tileListKien.SetValue(Frame.HasShadowProperty, false);
            tileListKien.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
            tileListKien.SetValue(Grid.RowProperty, 1);
            tileListKien.SetValue(Frame.PaddingProperty, new Thickness(0));
            tileListKien.SetValue(Frame.BorderColorProperty, Color.FromHex("#eaeaea"));
            tileListKien.SetValue(Frame.MarginProperty, new Thickness(10, 0, 10, 0));
            tileListKien.SetValue(Frame.CornerRadiusProperty, 10f);
            tileListKien.SetBinding(IsVisibleProperty, new Binding("ShowListID"));

            StackLayout stackListKien = new StackLayout();
            stackListKien.SetValue(StackLayout.SpacingProperty, 0d);

            StackLayout headerStack = new StackLayout();
            headerStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            headerStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            headerStack.SetValue(BackgroundColorProperty, Color.White);

            Label lblListKien = new Label();
            lblListKien.SetValue(Label.TextProperty, "Danh sách kiện hàng");
            lblListKien.TextColor = (Color)Application.Current.Resources["ThemeTextColor"];
            lblListKien.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));
            lblListKien.SetValue(Label.FontSizeProperty, 14d);
            headerStack.Children.Add(lblListKien);
            stackListKien.Children.Add(headerStack);

            Grid headerGrid = new Grid();
            headerGrid.SetValue(BackgroundColorProperty, Color.Gray);
            headerGrid.SetValue(HeightRequestProperty, 40d);

            Label lblCodeKien = new Label();
            lblCodeKien.SetValue(Label.TextProperty, "Mã kiện hàng");
            lblCodeKien.SetValue(Label.TextColorProperty, Color.White);
            lblCodeKien.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            lblCodeKien.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            lblCodeKien.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));
            headerGrid.Children.Add(lblCodeKien);

            Label lblCodeSatus = new Label();
            lblCodeSatus.SetValue(Label.TextProperty, "Trạng thái");
            lblCodeSatus.SetValue(Label.TextColorProperty, Color.White);
            lblCodeSatus.SetValue(Grid.ColumnProperty, 1);
            lblCodeSatus.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            lblCodeSatus.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            lblCodeSatus.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));
            headerGrid.Children.Add(lblCodeSatus);
            stackListKien.Children.Add(headerGrid);

            CollectionView listBarcode = new CollectionView();
            listBarcode.SetValue(ItemsView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never);
            listBarcode.SetBinding(ItemsView.ItemsSourceProperty, new Binding("List"));
            listBarcode.SetValue(SelectableItemsView.SelectionModeProperty, SelectionMode.None);
            listBarcode.ItemTemplate = new Xamarin.Forms.DataTemplate(() =>
            {
                Label lblCode = new Label();
                lblCode.SetBinding(Label.TextProperty, new Binding("CODE"));
                Label lblStatus = new Label();
                lblStatus.SetBinding(Label.TextProperty, new Binding("STATUS"));

                Grid productListGrid = new Grid()
                {
                    Children =
                    {
                         new Frame(){ Content = lblCode },
                         new Frame() { Content = lblStatus , VerticalOptions = LayoutOptions.Center}
                    }
                };

                Grid.SetColumn(productListGrid.Children[1], 1);
                return productListGrid;
            });

            stackListKien.Children.Add(listBarcode);
            tileListKien.Content = stackListKien;
            bodyGrid.Children.Add(tileListKien);

            StackLayout mainStack = new StackLayout();
            mainStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            mainStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            mainStack.SetBinding(IsVisibleProperty, new Binding("ShowScanStage"));
            mainStack.SetValue(Grid.RowProperty, 1);

            scanLogo = new Grid();

            Image imgScanState = new Image();
            imgScanState.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            imgScanState.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            imgScanState.Source = (ImageSource)((IMarkupExtension)new EmbeddedImageResourceMarkup
            {
                Source = "NFC_CARDHAND.png",
            }).ProvideValue(null);

            imgScanState.SetValue(WidthRequestProperty, 150d);
            imgScanState.SetValue(HeightRequestProperty, 150d);
            scanLogo.Children.Add(imgScanState);

            mainStack.Children.Add(scanLogo);

            Label lblscantext = new Label();
            lblscantext.SetValue(Label.TextProperty, "Vui lòng bật NFC và đặt điện thoại gần tem RFID để quét");
            lblscantext.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            lblscantext.SetValue(View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
            lblscantext.SetValue(WidthRequestProperty, 200d);
            lblscantext.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            lblscantext.SetValue(View.MarginProperty, new Thickness(0, 40, 0, 0));

            mainStack.Children.Add(lblscantext);

            bodyGrid.Children.Add(mainStack);

            Grid gridGiaohang = new Grid();
            gridGiaohang.SetValue(Grid.RowProperty, 2);
            gridGiaohang.SetValue(View.MarginProperty, new Thickness(0, 10, 0, 0));

            Button btnGiaohang = new Button();
            btnGiaohang.SetValue(Button.TextProperty, "Giao hàng");
            btnGiaohang.SetValue(Button.TextTransformProperty, TextTransform.None);
            btnGiaohang.SetValue(Button.CornerRadiusProperty, 10);
            btnGiaohang.SetBinding(Button.CommandProperty, new Binding("SetListStickIDProduct"));
            btnGiaohang.SetValue(Button.TextColorProperty, Color.White);
            btnGiaohang.BackgroundColor = (Color)Application.Current.Resources["ThemeMainColor"];
            btnGiaohang.SetBinding(IsVisibleProperty, new Binding("ShowListID"));
            gridGiaohang.Children.Add(btnGiaohang);

            bodyGrid.Children.Add(gridGiaohang);

            content.Children.Add(bodyGrid);

            Content = content;
        }
    }
}
