/*
 * Sends a password-reset request for the entered email and reports the result through the
 * inherited Action as LoginFormActionArgs. ForgotPasswordCommand runs ProcessForgotPassword, which
 * sets Loading, checks Username and calls ClientDataAPIService.API_ForgotPassword. Every failure,
 * whether local or from the service, becomes an exception that the catch block maps to a message
 * and a field to flag.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MiriVan.Models;
using MiriVan.Services.SiQAPIService;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Reuses Username, Loading and Action from the log-in form.
    /// </summary>
    public class ForgotPasswordViewModel : LogInPageViewModel
    {
        #region Public Properties

        public ICommand ForgotPasswordCommand { get; internal set; }

        #endregion Public Properties

        #region Public Constructors

        public ForgotPasswordViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // The async lambda needs no handler of its own, because ProcessForgotPassword catches
            // its exceptions internally.
            ForgotPasswordCommand = new Command(async () =>
            {
                await ProcessForgotPassword();
            });
        }

        #endregion Public Constructors

        #region Public Methods

        public async Task ProcessForgotPassword()
        {
            try
            {
                Loading = true;

                //CHECK VALIDITY

                //email
                if (string.IsNullOrEmpty(Username)) { throw new Exception("Please enter your email", new Exception("1")); }

                var response = await ClientDataAPIService.API_ForgotPassword(Username);

                // A failed response is thrown so that it takes the same error path as a validation
                // failure.
                if (!response.Success) { throw new Exception(response.Message); }

                // Loading is cleared before Action is raised, so handlers see the form idle.
                Loading = false;
                // On success, the service's own message is passed on.
                Action?.Invoke(null, new LoginFormActionArgs { Success = true, Message = response.Message });
            }
            catch (Exception ex)
            {
                Loading = false;

                LoginFormFieldType fieldType = LoginFormFieldType.NONE;
                // Message carries the error text, including the empty-email prompt.
                string message = ex.Message;

                if (ex.InnerException != null)
                {
                    // The inner "1" marker comes only from the empty-email check, which separates
                    // that case from service errors.
                    if (ex.InnerException.Message == "1")
                    {
                        fieldType = LoginFormFieldType.Username;
                    }
                }

                // An "Invalid" response clears Username and flags the email field.
                if (ex.Message.Contains("Invalid"))
                {
                    fieldType = LoginFormFieldType.Username;
                    message = ex.Message;
                    Username = "";
                }

                // A service failure whose message lacks "Invalid" keeps fieldType NONE, so no
                // field is flagged.
                Action?.Invoke(null, new LoginFormActionArgs { Success = false, Message = message, FieldType = fieldType });
            }
        }

        #endregion Public Methods
    }
}
