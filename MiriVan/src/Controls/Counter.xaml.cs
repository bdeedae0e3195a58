/*
 * A plus/minus stepper control that holds an integer Quantity as a two-way bindable property.
 * Button clicks change Quantity through ButtonClicked, which then raises QuantityChanged. Any
 * change to Quantity, whether from a click or a binding, refreshes the label and dims the minus
 * button's text at zero.
 */
using System;
using System.Runtime.CompilerServices;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    public partial class Counter : PancakeView
    {
        public static readonly BindableProperty QuantityProperty =
        BindableProperty.Create(
        propertyName: "Quantity",
        returnType: typeof(int),
        declaringType: typeof(Counter),
        defaultValue: 0,
        defaultBindingMode: BindingMode.TwoWay);

        public EventHandler<int> QuantityChanged;

        public Counter()
        {
            InitializeComponent();

            DeductBtn.Clicked += (s, e) =>
            {
                // Clicks never take Quantity below zero: at 1, one minus click sets 0, and further
                // minus clicks do nothing.
                if (Quantity > 0)
                {
                    ButtonClicked(add: false);
                }
            };

            AddBtn.Clicked += (s, e) =>
            {
                ButtonClicked(add: true);
            };
            // The default 0 raises no property change, so the label is filled here once.
            QuantityLabel.Text = Quantity.ToString();
        }

        void ButtonClicked(bool add)
        {
            if (add)
            {
                Quantity = (Quantity) + 1;
            }
            else
            {
                Quantity = (Quantity) - 1;
            }

            // Raised after Quantity is set, so handlers get the new value, with a null sender;
            // binding-driven changes don't raise it.
            QuantityChanged?.Invoke(null, Quantity);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == QuantityProperty.PropertyName)
            {
                QuantityLabel.Text = Quantity.ToString();
                // At zero the minus text uses the button colour at half alpha.
                DeductBtn.ContentColor = (Quantity == 0 ? AppConstants.GetColors().TextOnButton.MultiplyAlpha(0.5) : AppConstants.GetColors().TextOnButton);
            }
        }

        public int Quantity
        {
            get { return (int)GetValue(QuantityProperty); }
            set { SetValue(QuantityProperty, value); }
        }
    }
}
