/*
 * A payment-card entry control that keeps three two-way bindable strings (card number, expiry,
 * CVC) in step with three text entries. Typed text is reduced to digits and stored unformatted in
 * the properties, while the entries show it formatted with a dash after every four digits or a
 * slash after every two. Setting a property from code or a binding reformats the matching entry
 * through OnPropertyChanged, which closes the loop with the TextChanged handlers. The first edit
 * in any field raises Touched once. Completing a field moves focus from card number to expiry to
 * CVC, and completing the CVC raises Completed.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    public partial class CreditCardView : PancakeView
    {
        /// <summary>
        /// Raised with a null sender and null args when the CVC entry completes.
        /// </summary>
        public EventHandler Completed;
        public EventHandler Touched;
        /// <summary>
        /// Cleared by FirstTouch and never set back, so Touched fires at most once per instance.
        /// </summary>
        private bool Untouched = true;

        public static readonly BindableProperty CardNoProperty = BindableProperty.Create("CardNo", typeof(string),
            typeof(CreditCardView), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty ExpProperty = BindableProperty.Create("Exp", typeof(string),
            typeof(CreditCardView), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty CvcProperty = BindableProperty.Create("Cvc", typeof(string),
            typeof(CreditCardView), string.Empty, BindingMode.TwoWay);

        public string CardNo
        {
            get => (string)GetValue(CardNoProperty);
            set => SetValue(CardNoProperty, value);
        }

        public string Exp
        {
            get => (string)GetValue(ExpProperty);
            set => SetValue(ExpProperty, value);
        }

        public string Cvc
        {
            get => (string)GetValue(CvcProperty);
            set => SetValue(CvcProperty, value);
        }

        public CreditCardView()
        {
            InitializeComponent();

            // One account code gets a solid primary colour; every other code gets a diagonal
            // gradient from 50% to 80% alpha of the primary colour.
            if (App.AccountCode == "solrolin")
            {
                BackgroundColor = Services.Constants.AppConstants.GetColors().Primary;
            } else
            {
                BackgroundGradientStartPoint = new Point(0, 0);
                BackgroundGradientEndPoint = new Point(1, 1);
                BackgroundGradientStops = new Xamarin.Forms.PancakeView.GradientStopCollection()
                {
                    new Xamarin.Forms.PancakeView.GradientStop() { Color = Services.Constants.AppConstants.GetColors().Primary.MultiplyAlpha(0.5), Offset = 0 },
                    new Xamarin.Forms.PancakeView.GradientStop() { Color = Services.Constants.AppConstants.GetColors().Primary.MultiplyAlpha(0.8), Offset = 1 }
                };
            }
        }

        private void FirstTouch()
        {
            if (Untouched)
            {
                Untouched = false;
                Touched?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Keeps only the characters 0–9, in order, so "12/3a" becomes "123"; a null text throws in
        /// the loop and the catch returns "".
        /// </summary>
        string Numerise(string text)
        {
            try
            {
                var result = "";
                foreach (var c in text)
                {
                    if ("0123456789".Contains(c))
                    {
                        result += c.ToString();
                    }
                }
                return result;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Digits only, with a separator after each 4th (card) or 2nd (expiry) digit except the
        /// last: "12345678" gives "1234-5678" and "122" gives "12/2"; null input ends in the catch
        /// and yields "".
        /// </summary>
        string Format(string text, bool isCardNo)
        {
            try
            {
                if (isCardNo)
                {
                    var result = "";
                    text = Numerise(text);
                    for (int i = 1; i <= text.Length; i++)
                    {
                        result += text[i - 1];
                        // The i < text.Length test stops a trailing separator, so "1234" stays
                        // "1234" rather than "1234-".
                        if ((i != 0) && (i % 4 == 0) && i < text.Length)
                        {
                            result += "-";
                        }
                    }
                    return result;
                }
                else
                {
                    var result = "";
                    text = Numerise(text);
                    for (int i = 1; i <= text.Length; i++)
                    {
                        result += text[i - 1];
                        if ((i > 0) && (i % 2 == 0) && i < text.Length)
                        {
                            result += "/";
                        }
                    }
                    return result;
                }
            }
            catch
            {
                return "";
            }
        }

        private void CardNoCompleted(object sender, EventArgs e)
        {
            ExpEntry.Focus();
        }

        private void ExpCompleted(object sende, EventArgs e)
        {
            CvcEntry.Focus();
        }

        private void CvcCompleted(object sender, EventArgs e)
        {
            Completed?.Invoke(null, null);
        }

        private void CardNoChanged(object sender, TextChangedEventArgs e)
        {
            if (Untouched)
                FirstTouch();
            // Up to 16 digits are accepted; a 17th restores the old text, which raises this
            // handler again with that old value.
            if (Numerise(e.NewTextValue).Length < 17)
            {
                if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue))
                {
                    // Reformats only when the text grew, so old "1234" and new "12345" set the
                    // entry to "1234-5". Setting Text raises TextChanged again, and that pass
                    // stops because the text already equals its formatted form. Deletions are left
                    // as typed here.
                    if ((e.NewTextValue != Format(e.NewTextValue, true)) && e.OldTextValue.Length < e.NewTextValue.Length)
                    {
                        CardNoEntry.Text = Format(e.NewTextValue, true);
                    }
                }

                // The property holds bare digits. When it changes, OnPropertyChanged writes
                // Format(CardNo) back, so deleting from "1234-5" to "1234-" stores "1234" and the
                // entry becomes "1234".
                if (CardNo != Numerise(e.NewTextValue))
                {
                    CardNo = Numerise(e.NewTextValue);
                }
            }
            else
            {
                CardNoEntry.Text = e.OldTextValue;
            }
        }

        private void ExpChanged(object sender, TextChangedEventArgs e)
        {
            if (Untouched)
            {
                FirstTouch();
            }

            // Up to four digits are accepted; a fifth restores the previous text.
            if (Numerise(e.NewTextValue).Length < 5)
            {
                if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue))
                {
                    if ((e.NewTextValue != Format(e.NewTextValue, false)) && e.OldTextValue.Length < e.NewTextValue.Length)
                    {
                        ExpEntry.Text = Format(e.NewTextValue, false);
                    }
                }

                if (Exp != Numerise(e.NewTextValue))
                {
                    Exp = Numerise(e.NewTextValue);
                }
            }
            else
            {
                ExpEntry.Text = e.OldTextValue;
            }
        }

        private void CvcChanged(object sender, TextChangedEventArgs e)
        {
            if (Untouched)
            {
                FirstTouch();
            }

            // The CVC is not digit-filtered: any characters count toward the four-character limit,
            // and null counts as zero.
            if ((e.NewTextValue?.Length ?? 0) < 5)
            {
                if (Cvc != e.NewTextValue)
                {
                    Cvc = e.NewTextValue;
                }
            }
            else
            {
                CvcEntry.Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Comparing before writing avoids setting Text to the same value, since each write raises
        /// the entry's TextChanged handler again.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == CardNoProperty.PropertyName)
            {
                if (CardNoEntry.Text != Format(CardNo, true))
                {
                    CardNoEntry.Text = Format(CardNo, true);
                }
            }

            if (propertyName == ExpProperty.PropertyName)
            {
                if (ExpEntry.Text != Format(Exp, false))
                {
                    ExpEntry.Text = Format(Exp, false);
                }
            }

            if (propertyName == CvcProperty.PropertyName)
            {
                // The CVC is copied unformatted.
                CvcEntry.Text = Cvc;
            }
        }
    }
}
