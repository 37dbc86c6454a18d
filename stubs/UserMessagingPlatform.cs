// Stand-in for Google's User Messaging Platform (the consent SDK). No consent server or dialog
// exists here; requests succeed at once, a form is always available, and showing the form stands
// for the player answering it, so consent becomes obtained.
using System;
using Android.App;
using Android.Content;

namespace Xamarin.Google.UserMesssagingPlatform
{
    /// <summary>
    /// Parameters of a consent info update.
    /// </summary>
    public class ConsentRequestParameters
    {
        ConsentRequestParameters(bool tagForUnderAgeOfConsent)
        {
            IsTagForUnderAgeOfConsent = tagForUnderAgeOfConsent;
        }

        public bool IsTagForUnderAgeOfConsent { get; private set; }

        /// <summary>
        /// Builds ConsentRequestParameters.
        /// </summary>
        public class Builder
        {
            bool tagForUnderAgeOfConsent;

            public Builder SetTagForUnderAgeOfConsent(bool underAgeOfConsent)
            {
                tagForUnderAgeOfConsent = underAgeOfConsent;
                return this;
            }

            public ConsentRequestParameters Build()
            {
                return new ConsentRequestParameters(tagForUnderAgeOfConsent);
            }
        }
    }

    /// <summary>
    /// An error from the consent SDK.
    /// </summary>
    public class FormError
    {
        public FormError(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    /// <summary>
    /// The app's consent state. ConsentStatus is 2 (required) until a form has been shown, then
    /// 3 (obtained).
    /// </summary>
    public interface IConsentInformation
    {
        bool IsConsentFormAvailable { get; }

        int ConsentStatus { get; }

        void RequestConsentInfoUpdate(Activity activity, ConsentRequestParameters parameters,
            IConsentInformationOnConsentInfoUpdateSuccessListener onConsentInfoUpdateSuccess,
            IConsentInformationOnConsentInfoUpdateFailureListener onConsentInfoUpdateFailure);
    }

    /// <summary>
    /// A loaded consent form.
    /// </summary>
    public interface IConsentForm
    {
        void Show(Activity activity, IConsentFormOnConsentFormDismissedListener onConsentFormDismissed);
    }

    /// <summary>
    /// Told when a consent info update succeeds.
    /// </summary>
    public interface IConsentInformationOnConsentInfoUpdateSuccessListener
    {
        void OnConsentInfoUpdateSuccess();
    }

    /// <summary>
    /// Told when a consent info update fails.
    /// </summary>
    public interface IConsentInformationOnConsentInfoUpdateFailureListener
    {
        void OnConsentInfoUpdateFailure(FormError error);
    }

    /// <summary>
    /// Told when a consent form is dismissed; the error is null when it closed normally.
    /// </summary>
    public interface IConsentFormOnConsentFormDismissedListener
    {
        void OnConsentFormDismissed(FormError error);
    }

    /// <summary>
    /// Entry point of the consent SDK. All callers share one consent state.
    /// </summary>
    public static class UserMessagingPlatform
    {
        static readonly ConsentInformation consentInformation = new ConsentInformation();

        /// <summary>
        /// Told when a consent form has loaded.
        /// </summary>
        public interface IOnConsentFormLoadSuccessListener
        {
            void OnConsentFormLoadSuccess(IConsentForm form);
        }

        /// <summary>
        /// Told when a consent form fails to load.
        /// </summary>
        public interface IOnConsentFormLoadFailureListener
        {
            void OnConsentFormLoadFailure(FormError error);
        }

        public static IConsentInformation GetConsentInformation(Context context)
        {
            return consentInformation;
        }

        public static void LoadConsentForm(Context context, IOnConsentFormLoadSuccessListener onConsentFormLoadSuccess,
            IOnConsentFormLoadFailureListener onConsentFormLoadFailure)
        {
            onConsentFormLoadSuccess.OnConsentFormLoadSuccess(new ConsentForm(consentInformation));
        }

        /// <summary>
        /// The shared consent state.
        /// </summary>
        sealed class ConsentInformation : IConsentInformation
        {
            public bool IsConsentFormAvailable
            {
                get { return true; }
            }

            public int ConsentStatus { get; set; } = 2;

            public void RequestConsentInfoUpdate(Activity activity, ConsentRequestParameters parameters,
                IConsentInformationOnConsentInfoUpdateSuccessListener onConsentInfoUpdateSuccess,
                IConsentInformationOnConsentInfoUpdateFailureListener onConsentInfoUpdateFailure)
            {
                Console.WriteLine("consent info requested");
                onConsentInfoUpdateSuccess.OnConsentInfoUpdateSuccess();
            }
        }

        /// <summary>
        /// A form whose showing counts as the player giving an answer.
        /// </summary>
        sealed class ConsentForm : IConsentForm
        {
            readonly ConsentInformation information;

            public ConsentForm(ConsentInformation information)
            {
                this.information = information;
            }

            public void Show(Activity activity, IConsentFormOnConsentFormDismissedListener onConsentFormDismissed)
            {
                Console.WriteLine("consent form shown");
                information.ConsentStatus = 3;
                onConsentFormDismissed.OnConsentFormDismissed(null);
            }
        }
    }
}
