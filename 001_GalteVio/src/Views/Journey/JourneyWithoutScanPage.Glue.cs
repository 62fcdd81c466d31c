using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GalteVio.Views.Journey
{
    // The page has no XAML: this builds it from the pieces' templates, bound to
    // VMProductJourneyWithoutScan, and names the page "PageView" for the templates' commands.
    public partial class JourneyWithoutScanPage
    {
        private JourneyWithoutScanPage PageView;

        private DataTemplate CreateIngredientItemTemplate() => CreateMaterialItemTemplate();

        private DataTemplate CreateAdditionalInfoItemTemplate() => CreateUnitValueTemplate();

        private void InitializeComponent()
        {
            PageView = this;
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("PageView", this);
            NavigationPage.SetHasNavigationBar(this, false);

            var close = new Button();
            close.SetBinding(Button.TextProperty, Translate("CloseButton"));
            close.SetBinding(Button.CommandProperty, "ClosePageCommand");
            var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18 };
            title.SetBinding(Label.TextProperty, "ProductName");
            var status = new Label();
            status.SetBinding(Label.TextProperty, "TrangThai");
            var description = new Button { Text = "Mô tả" };
            description.Clicked += Button_Clicked;

            var body = new StackLayout { Children = { close, title, status, description } };
            AddList(body, "ScheduleItemsSource", new DataTemplate(CreateJourneyItemView));
            AddList(body, "ThongTinDongGoiSanPham", CreateChildProductItemTemplate());
            AddList(body, "ProductExtent", CreateProductTemplate()).SetBinding(IsVisibleProperty, "ShowSanPhamLienQuan");
            AddList(body, "ThongTinHienThiThem", CreateTitleValueTemplate());
            Content = new ScrollView { Content = body };
        }

        private static StackLayout AddList(StackLayout body, string path, DataTemplate template)
        {
            var list = new StackLayout();
            list.SetBinding(BindableLayout.ItemsSourceProperty, path);
            BindableLayout.SetItemTemplate(list, template);
            body.Children.Add(list);
            return list;
        }
    }
}
