/*
 * Shows a word-wrapped label capped at CollapsedLines lines above a transparent, left-aligned
 * button. Each tap of the button flips Expanded and calls Refresh, which sets the label's line cap
 * and the button's text from that one flag. The two title setters also call Refresh, but the
 * constructor does not, so the button has no text until a title is assigned.
 */
using Xamarin.Forms;

namespace MiriVan.Controls
{
    /// <summary>
    /// Text cut to a few lines, with a button below that shows all of it and cuts it back again.
    /// </summary>
    public class ExpandableLabel : StackLayout
    {
        const int CollapsedLines = 3;

        readonly Label TextLabel = new Label { LineBreakMode = LineBreakMode.WordWrap, MaxLines = CollapsedLines };
        readonly Button ExpandButton = new Button { BackgroundColor = Color.Transparent, Padding = 0, HorizontalOptions = LayoutOptions.Start };
        /// <summary>
        /// Starts false, so the label opens collapsed. Only the button's Clicked handler changes
        /// it.
        /// </summary>
        bool Expanded;
        string defaultButtonTitle = "";
        string expandedButtonTitle = "";

        public ExpandableLabel()
        {
            Spacing = 5;
            ExpandButton.Clicked += (s, e) =>
            {
                Expanded = !Expanded;
                Refresh();
            };
            Children.Add(TextLabel);
            Children.Add(ExpandButton);
        }

        public string Text { get => TextLabel.Text; set => TextLabel.Text = value; }
        public Color TextColor { get => TextLabel.TextColor; set => TextLabel.TextColor = value; }
        public double TextFontSize { get => TextLabel.FontSize; set => TextLabel.FontSize = value; }
        public TextType TextType { get => TextLabel.TextType; set => TextLabel.TextType = value; }
        public Color ButtonTextColor { get => ExpandButton.TextColor; set => ExpandButton.TextColor = value; }
        public string DefaultButtonTitle { get => defaultButtonTitle; set { defaultButtonTitle = value; Refresh(); } }
        public string ExpandedButtonTitle { get => expandedButtonTitle; set { expandedButtonTitle = value; Refresh(); } }

        void Refresh()
        {
            // A MaxLines of -1 lifts the cap so all of the text shows. Collapsing puts back the
            // limit that the field initializer set.
            TextLabel.MaxLines = Expanded ? -1 : CollapsedLines;
            ExpandButton.Text = Expanded ? expandedButtonTitle : defaultButtonTitle;
        }
    }
}
