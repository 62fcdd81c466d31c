/*
 * Builds this page's whole visual tree in code: a root grid with an auto-height navigation bar
 * over a body that fills the rest of the screen. The navigation bar binds to its own
 * VMNavigationBar instance. The body inherits the page's binding context and binds to box details,
 * the tag list, scan state and commands by property name. The tag list and the NFC scan stage
 * share body row 1, and the bound ShowListID and ShowScanStage flags decide which shows. Resources
 * must be filled before any child is built, because each builder reads colours through
 * FindResource as it runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.ViewModels.NavigationBar;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;

namespace GalteVio.Views.ProductTracking.ComboPacking
{
	public partial class BoxPack_Content : ContentPage
	{
		/// <summary>
		/// Holds the page itself; InitializeComponent sets it first.
		/// </summary>
		private ContentPage PageView;
		private Grid gridNavBar;
		private RowDefinition statusBarRow;
		private RowDefinition navBarRow;
		private Button btnNavBarBack;
		private Label lblNavTitle;
		/// <summary>
		/// Kept in a field so the camera view can be reached after layout; its scan results go to
		/// qrScanner_OnScanResult.
		/// </summary>
		private ZXingScannerView qrScanner;

		public BoxPack_Content ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Builds the page in a fixed order: resources, page flags, then the root grid. The
		/// builders run inside the two Children.Add calls, so they see the resources already set.
		/// </summary>
		private void InitializeComponent ()
		{
			PageView = this;

			// Replaces any existing page dictionary. FindResource checks this dictionary first and
			// only then the application's.
			Resources = new ResourceDictionary ();
			Resources.Add ("TextColor", Color.FromHex ("#222222"));
			// Keyed style for BorderlessEntry: zero border, no focus colour change, transparent
			// background and horizontal fill.
			Resources.Add ("EntryCustom", new Style (typeof (BorderlessEntry))
			{
				Setters =
				{
					new Setter { Property = BorderlessEntry.BorderWidthProperty, Value = 0 },
					new Setter { Property = BorderlessEntry.IsForcusColorChangeProperty, Value = false },
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
					new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill }
				}
			});

			// Hides the platform navigation bar; the grid from CreateNavigationBar draws one
			// instead.
			NavigationPage.SetHasNavigationBar (this, false);
			BackgroundColor = Color.White;

			// Row 0 (Auto) takes the navigation bar and row 1 (Star) the body; CreateBody moves
			// its grid into row 1 itself.
			var rootGrid = new Grid
			{
				RowSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				}
			};
			rootGrid.Children.Add (CreateNavigationBar ());
			rootGrid.Children.Add (CreateBody ());

			Content = rootGrid;
		}

		/// <summary>
		/// Builds the custom bar. Its BindingContext is a new VMNavigationBar, so its row heights
		/// and back command bind to that object, not to the page's context.
		/// </summary>
		private Grid CreateNavigationBar ()
		{
			var navigationBar = new VMNavigationBar ();
			// The back tap is observed here through the event and also bound as a command on the
			// button below.
			navigationBar.BackButtonTapped += VMNavigationBar_BackButtonTapped;

			// Row 0 covers the status bar area and row 1 holds the bar content; both heights come
			// from the bound properties as named.
			statusBarRow = new RowDefinition ();
			statusBarRow.SetBinding (RowDefinition.HeightProperty, "StartusBarHeight");
			navBarRow = new RowDefinition ();
			navBarRow.SetBinding (RowDefinition.HeightProperty, "NavigationBarHeight");

			gridNavBar = new Grid
			{
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = FindResource<Color> ("ThemeMainColor"),
				BindingContext = navigationBar,
				RowDefinitions = { statusBarRow, navBarRow },
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};

			// A fixed 45-unit width keeps the icon button in the Auto column from collapsing to
			// the glyph's size.
			btnNavBarBack = new Button
			{
				Margin = new Thickness (0),
				Padding = new Thickness (0),
				BackgroundColor = Color.Transparent,
				FontFamily = FamilyFont.SolidStyle,
				FontSize = 18,
				Text = FontIcon (FontAwesomeIcon.EnumIcon.ChevronLeft),
				TextColor = FindResource<Color> ("NavicationTextColor"),
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 45
			};
			btnNavBarBack.SetBinding (Button.CommandProperty, "BackButtonCommand");
			// Column 0, row 1: the button sits below the status bar row.
			gridNavBar.Children.Add (btnNavBarBack, 0, 1);

			lblNavTitle = new Label
			{
				TextColor = FindResource<Color> ("NavicationTextColor"),
				FontAttributes = FontAttributes.Bold,
				Margin = new Thickness (0, 0, 0, 0),
				FontSize = 16,
				VerticalOptions = LayoutOptions.Center,
				MaxLines = 1,
				LineBreakMode = LineBreakMode.TailTruncation
			};
			// The title text comes from a translation binding rather than a fixed string.
			lblNavTitle.SetBinding (Label.TextProperty, Translate ("BoxCartonPackageFeature"));
			gridNavBar.Children.Add (lblNavTitle, 1, 1);

			return gridNavBar;
		}

		/// <summary>
		/// Builds the four-row body. Five children go in because the tag list and the scan stage
		/// both use row 1 (Star) and take turns through their visibility bindings.
		/// </summary>
		private Grid CreateBody ()
		{
			var bodyGrid = new Grid
			{
				Padding = new Thickness (10),
				RowSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			// Places the body in the root grid's Star row.
			Grid.SetRow (bodyGrid, 1);

			bodyGrid.Children.Add (CreateBoxInfo ());
			bodyGrid.Children.Add (CreateTagList ());
			bodyGrid.Children.Add (CreateScanStage ());
			bodyGrid.Children.Add (CreateScanBar ());
			bodyGrid.Children.Add (CreateActionBar ());

			return bodyGrid;
		}

		/// <summary>
		/// Builds the box header: three label rows, then a 0.5-unit absolute row holding a thin
		/// separator.
		/// </summary>
		private Grid CreateBoxInfo ()
		{
			var infoGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = new GridLength (0.5) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				},
				Margin = new Thickness (0, 0, 0, 10)
			};
			Grid.SetRow (infoGrid, 0);

			// Dotted paths such as SelectedName.Ten resolve property by property on the inherited
			// binding context.
			AddInfoRow (infoGrid, 0, "TÊN:", "SelectedName.Ten");
			AddInfoRow (infoGrid, 1, "SỐ LƯỢNG:", "ContentQuantity");
			AddInfoRow (infoGrid, 2, "TEM HỘP:", "RootTagID");

			var separator = new BoxView
			{
				HeightRequest = 0.5,
				HorizontalOptions = LayoutOptions.Fill,
				Color = FindResource<Color> ("DarkRedColor")
			};
			// The separator goes in row 3 and spans both columns, so it runs under caption and
			// value alike.
			infoGrid.Children.Add (separator, 0, 3);
			Grid.SetColumnSpan (separator, 2);

			return infoGrid;
		}

		/// <summary>
		/// Adds a fixed caption in column 0 (Auto, so it sizes to the widest caption) and a value
		/// label in column 1 bound to valuePath. Each call fills one row; the row index must exist
		/// in the grid.
		/// </summary>
		private void AddInfoRow (Grid grid, int row, string caption, string valuePath)
		{
			var captionLabel = new Label
			{
				Text = caption,
				FontFamily = FamilyFont.RobotoBold,
				FontAttributes = FontAttributes.Bold,
				FontSize = 13,
				TextColor = FindResource<Color> ("DarkRedColor"),
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness (20, 0, 10, 0)
			};
			grid.Children.Add (captionLabel, 0, row);

			var valueLabel = new Label
			{
				FontFamily = FamilyFont.RobotoBold,
				FontAttributes = FontAttributes.Bold,
				FontSize = 13,
				TextColor = FindResource<Color> ("ThemeTextColor"),
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness (0, 0, 20, 0)
			};
			valueLabel.SetBinding (Label.TextProperty, valuePath);
			grid.Children.Add (valueLabel, 1, row);
		}

		/// <summary>
		/// Builds the framed tag list: a clear-all link, a grey column header, then the bound
		/// collection. The frame is shown only while ShowListID is true.
		/// </summary>
		private Frame CreateTagList ()
		{
			var clearAllLabel = new Label
			{
				TextColor = FindResource<Color> ("RedC62828Color"),
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Margin = new Thickness (0, 8, 15, 8),
				FormattedText = new FormattedString
				{
					Spans =
					{
						new Span { FontFamily = FamilyFont.RobotoRegular, FontSize = 14, Text = "Xóa tất cả " },
						new Span { FontFamily = FamilyFont.SolidStyle, FontSize = 14, Text = FontIcon (FontAwesomeIcon.EnumIcon.TraskAlt) }
					}
				}
			};
			// A Label has no Command, so the toolkit's TouchEffect attached command makes it
			// tappable and bound to ClearAllTagListCommand.
			clearAllLabel.SetBinding (TouchEffect.CommandProperty, "ClearAllTagListCommand");

			var headerGrid = new Grid
			{
				BackgroundColor = Color.Gray,
				RowDefinitions = { new RowDefinition { Height = new GridLength (20) } },
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto }
				},
				Padding = new Thickness (15, 0)
			};
			headerGrid.Children.Add (CreateHeaderLabel ("No."), 0, 0);
			headerGrid.Children.Add (CreateHeaderLabel ("TrueDataID"), 1, 0);
			// Created with null text because its text comes from a translation binding, unlike the
			// two fixed headers.
			var statusHeader = CreateHeaderLabel (null);
			statusHeader.SetBinding (Label.TextProperty, Translate ("StatusTitle"));
			headerGrid.Children.Add (statusHeader, 2, 0);

			// KeepScrollOffset holds the visible position when ListTag changes; selection is off.
			var tagList = new CollectionView
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				SelectionMode = SelectionMode.None,
				ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
				ItemsLayout = new LinearItemsLayout (ItemsLayoutOrientation.Vertical)
			};
			// Items come from ListTag; each one is drawn by the template from
			// CreateBoxItemTemplate.
			tagList.SetBinding (ItemsView.ItemsSourceProperty, "ListTag");
			tagList.ItemTemplate = CreateBoxItemTemplate ();

			var tagFrame = new Frame
			{
				HasShadow = false,
				VerticalOptions = LayoutOptions.Fill,
				Padding = new Thickness (0),
				BorderColor = Color.FromHex ("#EAEAEA"),
				Margin = new Thickness (10, 0, 10, 0),
				CornerRadius = 10,
				Content = new StackLayout
				{
					Spacing = 0,
					Padding = new Thickness (0, 0, 0, 5),
					Children = { clearAllLabel, headerGrid, tagList }
				}
			};
			Grid.SetRow (tagFrame, 1);
			tagFrame.SetBinding (VisualElement.IsVisibleProperty, "ShowListID");

			return tagFrame;
		}

		/// <summary>
		/// Shared style for the white, bold, centred header captions.
		/// </summary>
		private static Label CreateHeaderLabel (string text)
		{
			return new Label
			{
				Text = text,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				FontAttributes = FontAttributes.Bold
			};
		}

		/// <summary>
		/// Builds the NFC hint: an image plus a translated instruction. It shares body row 1 with
		/// the tag list, shown through ShowScanStage.
		/// </summary>
		private StackLayout CreateScanStage ()
		{
			var nfcImage = new Image
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Source = (ImageSource)((IMarkupExtension)new EmbeddedImageResourceMarkup { Source = "NFC_CARDHAND.png" }).ProvideValue (null),
				WidthRequest = 150,
				HeightRequest = 150
			};

			var hintLabel = new Label
			{
				FontFamily = FamilyFont.RobotoItalic,
				FontAttributes = FontAttributes.Italic,
				FontSize = 14,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 200,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness (0, 40, 0, 0)
			};
			hintLabel.SetBinding (Label.TextProperty, Translate ("HowToScanTrueDataByNFC"));

			var scanStage = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.Fill,
				Children = { nfcImage, hintLabel }
			};
			// Visibility is driven only by this binding; nothing here hides the tag list when this
			// shows.
			scanStage.SetBinding (VisualElement.IsVisibleProperty, "ShowScanStage");
			Grid.SetRow (scanStage, 1);

			return scanStage;
		}

		/// <summary>
		/// Builds the scan row: a round camera preview on top, then the camera switch, a caption
		/// and the chip scan button.
		/// </summary>
		private Grid CreateScanBar ()
		{
			var scanGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				},
				HorizontalOptions = LayoutOptions.Fill
			};
			// Body row 2, between the list area and the action buttons.
			Grid.SetRow (scanGrid, 2);

			qrScanner = new ZXingScannerView
			{
				Margin = new Thickness (0, 5, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 100,
				WidthRequest = 100
			};
			// IsScanning and IsVisible share ShowCamera, so the camera runs only while it is
			// shown.
			qrScanner.SetBinding (ZXingScannerView.IsScanningProperty, "ShowCamera");
			qrScanner.SetBinding (VisualElement.IsVisibleProperty, "ShowCamera");
			// A radius of 50 on a 100 by 100 view rounds it into a circle.
			qrScanner.SetValue (RoundCornersEffect.CornerRadiusProperty, 50);
			qrScanner.OnScanResult += qrScanner_OnScanResult;
			scanGrid.Children.Add (qrScanner, 0, 0);
			// Spanning all three columns centres the preview over the whole bar.
			Grid.SetColumnSpan (qrScanner, 3);

			var cameraSwitch = new Switch
			{
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness (0, 5, 0, 0)
			};
			// OneTime reads ShowCamera once for the start state; later changes come from the user
			// and reach Switch_Toggled, not the binding.
			cameraSwitch.SetBinding (Switch.IsToggledProperty, new Binding ("ShowCamera", BindingMode.OneTime));
			cameraSwitch.Toggled += Switch_Toggled;
			scanGrid.Children.Add (cameraSwitch, 0, 1);

			var qrCaption = new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness (0, 0, 0, 0),
				Text = "Quét QRCode",
				TextColor = FindResource<Color> ("DarkRedColor"),
				FontFamily = FamilyFont.RobotoBold,
				FontSize = 16,
				FontAttributes = FontAttributes.Bold
			};
			scanGrid.Children.Add (qrCaption, 1, 1);

			var scanTagButton = new Button
			{
				Text = "Quét Chip",
				TextTransform = TextTransform.None,
				CornerRadius = 10,
				TextColor = Color.DarkBlue,
				BackgroundColor = Color.LightBlue,
				FontAttributes = FontAttributes.Bold
			};
			// Command and visibility bind separately, so ShowScanTagButton alone decides whether
			// chip scanning is offered.
			scanTagButton.SetBinding (Button.CommandProperty, "ShowScanTagCommand");
			scanTagButton.SetBinding (VisualElement.IsVisibleProperty, "ShowScanTagButton");
			scanGrid.Children.Add (scanTagButton, 2, 1);

			return scanGrid;
		}

		/// <summary>
		/// Builds the bottom row with previous and confirm buttons; only the confirm button is tied
		/// to ShowListID.
		/// </summary>
		private Grid CreateActionBar ()
		{
			var actionGrid = new Grid
			{
				Margin = new Thickness (0, 10, 0, 0),
				RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
			};
			// Body row 3, the last row.
			Grid.SetRow (actionGrid, 3);

			var previousButton = new Button
			{
				TextTransform = TextTransform.None,
				CornerRadius = 10,
				TextColor = Color.White,
				BackgroundColor = FindResource<Color> ("RedEF9A9AColor")
			};
			previousButton.SetBinding (Button.TextProperty, Translate ("PreviousButton"));
			previousButton.SetBinding (Button.CommandProperty, "PreviousCommand");
			actionGrid.Children.Add (previousButton, 0, 0);

			var confirmButton = new Button
			{
				TextTransform = TextTransform.None,
				CornerRadius = 10,
				TextColor = Color.White,
				BackgroundColor = FindResource<Color> ("ThemeMainColor")
			};
			confirmButton.SetBinding (Button.TextProperty, Translate ("ConfirmButton"));
			confirmButton.SetBinding (Button.CommandProperty, "ConfirmCommand");
			// Confirm shows under the same flag as the tag list, so it appears only with the list.
			confirmButton.SetBinding (VisualElement.IsVisibleProperty, "ShowListID");
			actionGrid.Children.Add (confirmButton, 1, 0);

			return actionGrid;
		}

		/// <summary>
		/// Looks up a resource by key, first in the page dictionary and then in the application
		/// dictionary. The cast to T throws InvalidCastException if the stored value is of another
		/// type.
		/// </summary>
		private T FindResource<T> (string key)
		{
			if (Resources != null && Resources.TryGetValue (key, out object value))
				return (T)value;
			// Only keys set in InitializeComponent live in the page dictionary; every other key
			// read here, such as ThemeMainColor, comes from this line.
			return (T)Application.Current.Resources[key];
		}

		/// <summary>
		/// Calls TranslateExtension directly with a null service provider and returns the
		/// BindingBase it gives back, for use with SetBinding.
		/// </summary>
		private static BindingBase Translate (string key)
		{
			return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue (null);
		}

		/// <summary>
		/// Gets a FontAwesome glyph string from PlatformAwesomeFontIconMarkup, passing the icon
		/// with the format text {0}.
		/// </summary>
		private static string FontIcon (FontAwesomeIcon.EnumIcon icon)
		{
			return ((IMarkupExtension<string>)new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" }).ProvideValue (null);
		}
	}
}
