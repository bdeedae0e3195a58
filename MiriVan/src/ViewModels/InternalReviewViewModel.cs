using MiriVan.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Private feedback after a thumbs-down: sends the written feedback with the lowest rating.
    /// </summary>
    public class InternalReviewViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised once the feedback is sent, with the text to show the client.
        /// </summary>
        public EventHandler<BoolPlusString> FeedbackSent;
        public ICommand SendCommand { get; private set; }

        public InternalReviewViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            SendCommand = new Command(async () => await Send());
        }

        private string _Feedback;
        public string Feedback
        {
            get => _Feedback;
            set => SetProperty(ref _Feedback, value);
        }

        private bool _Loading;
        public bool Loading
        {
            get => _Loading;
            set => SetProperty(ref _Loading, value);
        }

        private async Task Send()
        {
            // A second tap while sending is ignored; the page also hides the button meanwhile.
            if (Loading)
            {
                return;
            }
            Loading = true;
            try
            {
                var result = await Base.LeaveFeedback(1, Feedback ?? "");
                if (result.Success && string.IsNullOrEmpty(result.Message))
                {
                    result.Message = "Thank you for your feedback!";
                }
                FeedbackSent?.Invoke(this, result);
            }
            finally
            {
                Loading = false;
            }
        }
    }
}
