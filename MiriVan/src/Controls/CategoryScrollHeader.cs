/*
 * Draws a horizontal strip of tappable category tabs and tracks which one is selected. Tabs are
 * added with AddItem, each becoming an auto-width column of one grid row, and the strip becomes
 * visible on the first add. A tap or a call to SelectItem clears the selection on every tab before
 * selecting one, and ItemView restyles itself whenever its Text or IsSelected changes. Taps raise
 * ItemSelected with the tab's text, while SelectItem selects without raising it.
 */
using static MiriVan.Services.Constants;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiriVan.Controls
{
    public class CategoryScrollHeader : SafeScrollView
    {
        /// <summary>
        /// Holds only ItemView children, which Unselect and SelectItem cast without checking.
        /// </summary>
        Grid ItemsGrid;
        public EventHandler<string> ItemSelected;

        public CategoryScrollHeader()
        {
            HeightRequest = 40;

            Padding = new Thickness(10, 0);
            BackgroundColor = AppConstants.GetColors().Primary;

            Orientation = ScrollOrientation.Horizontal;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never;

            ItemsGrid = new Grid() { ColumnSpacing = 0 };
            Content = ItemsGrid;
            IsVisible = false;
        }

        private void AddItemToGrid(ItemView view)
        {
            // The new child's column index is the child count before adding, so tabs run left to
            // right in insertion order.
            ItemsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ItemsGrid.Children.Add(view, ItemsGrid.Children.Count, 0);
        }

        private void Unselect()
        {
            foreach (var item in ItemsGrid.Children)
            {
                var child = (ItemView)item;
                child.IsSelected = false;
            }
        }

        /// <summary>
        /// A placeholder with empty Text stands in until a match is found, so no scroll happens
        /// when nothing new gets selected.
        /// </summary>
        public async Task SelectItem(string itemName)
        {
            var selectedView = new ItemView()
            {
                Text = ""
            };

            foreach (var item in ItemsGrid.Children)
            {
                var child = (ItemView)item;
                // A tab that is already selected is skipped, which also skips the scroll. With
                // duplicate texts, each later match clears the earlier one, so the last match
                // stays selected.
                if (child.Text == itemName && !child.IsSelected)
                {
                    Unselect();

                    child.IsSelected = true;
                    selectedView = child;
                }
            }

            // Scrolls only when there are more than three tabs.
            if (ItemsGrid.Children.Count > 3 && !string.IsNullOrEmpty(selectedView.Text))
            {
                await ScrollToItem(selectedView);
            }

        }

        async Task ScrollToItem(ItemView view)
        {
            await Task.Delay(10);
            // Subtracting 10 matches the header's left padding, so the tab lands just inside the
            // padded edge.
            await ScrollToAsync(view.X - 10, 0, true);

        }

        public void Reset()
        {
            ItemsGrid.Children.Clear();
        }

        public void AddItem(string Title, bool isSeleted)
        {
            // isSeleted sets only this tab; other tabs already marked selected stay selected.
            var itemView = new ItemView() { Text = Title, IsSelected = isSeleted };

            var event_ = new TapGestureRecognizer();
            event_.Tapped += (s, e) =>
            {
                Unselect();
                itemView.IsSelected = true;
                // Raised with a null sender; the argument is the tapped tab's text.
                ItemSelected?.Invoke(null, itemView.Text);
            };
            itemView.GestureRecognizers.Add(event_);
            AddItemToGrid(itemView);

            if(!IsVisible)
                IsVisible = true;
        }



        public class ItemView : Grid
        {
            /// <summary>
            /// Both properties are two-way and default to an empty string and false.
            /// </summary>
            public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ItemView), "", BindingMode.TwoWay, null, null, null, null, null);

            public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ItemView), false, BindingMode.TwoWay, null, null, null, null, null);
            Label _Label;
            BoxView _BoxView;
            public ItemView()
            {
                BackgroundColor = AppConstants.GetColors().Primary;
                RowSpacing = 0;
                // The 37-unit text row plus the 3-unit underline row add up to the header's height
                // of 40.
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = 37},
                    new RowDefinition(){ Height = 3},
                };

                // Text and IsSelected still hold their defaults here because object initializers
                // run after the constructor. OnPropertyChanged applies the real values once they
                // are set.
                _Label = new Label() { Text = Text, FontFamily = IsSelected ? AppConstants.GetFonts().Bold : AppConstants.GetFonts().Regular, TextColor = AppConstants.GetColors().TextOnPrimary, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center,
                    FontSize = App.AccountCode == "kao001" ? AppConstants.GetLabelFontSizes().Large : AppConstants.GetLabelFontSizes().Medium,
                    Margin = new Thickness(10, 0)
                };
                Children.Add(_Label, 0, 0);
                _BoxView = new BoxView() { HeightRequest = 3, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = IsSelected ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().Primary };
                Children.Add(_BoxView, 0, 1);


            }



            /// <summary>
            /// Earlier property sets in the constructor, such as BackgroundColor, also arrive here
            /// before _Label exists. They pass through safely because only Text and IsSelected
            /// touch the child views.
            /// </summary>
            protected override void OnPropertyChanged(string propertyName = null)
            {
                base.OnPropertyChanged(propertyName);
                if (propertyName == TextProperty.PropertyName)
                {
                    _Label.Text = Text;
                }

                if (propertyName == IsSelectedProperty.PropertyName)
                {
                    _Label.FontFamily = IsSelected ? AppConstants.GetFonts().Bold : AppConstants.GetFonts().Regular;
                    _BoxView.BackgroundColor = IsSelected ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().Primary;
                }
            }

            public string Text
            {
                get { return (string)GetValue(TextProperty); }
                set { SetValue(TextProperty, value); }
            }

            public bool IsSelected
            {
                get { return (bool)GetValue(IsSelectedProperty); }
                set { SetValue(IsSelectedProperty, value); }
            }
        }
    }
}
