/*
 * Hosts the game in an Android activity and manages the ads around it. OnCreate starts the ads
 * SDK, begins the consent flow, places the game's view in a FrameLayout and adds a banner strip
 * over it before running the game. OnStop tears the banner down and OnStart builds it again, while
 * PreloadInterstitialAd loads a full-screen ad on the UI thread behind a shared loading flag.
 * Consent runs through chained callbacks: an info update, then a form load, then a display that
 * repeats while consent is still required. Small listener classes adapt C# delegates to the Java
 * callback interfaces.
 */
using System;

using Android.App;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Google.UserMesssagingPlatform;
using Microsoft.Xna.Framework;

namespace Color_Lines
{
    /// <summary>
    /// Runs as a single instance in portrait only; because orientation, keyboard and screen-size
    /// changes are listed as handled here, Android does not recreate the activity, and with it the
    /// game, on those events.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, Icon = "@drawable/icon", AlwaysRetainTaskState = true,
        LaunchMode = Android.Content.PM.LaunchMode.SingleInstance,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class Activity1 : Microsoft.Xna.Framework.AndroidGameActivity
    {
        /// <summary>
        /// Null whenever the banner is torn down; CreateBannerAd builds it again.
        /// </summary>
        AdView bannerAd;
        public AdView BannerAd => bannerAd;

        /// <summary>
        /// PreloadInterstitialAd asks for a new interstitial only while this is null.
        /// </summary>
        public InterstitialAd interstitialAd;

        Game1 g;

        const string bannerID = "ca-app-pub-0000000000000000/0000000000";
        const string testDeviceID = "test";
        /// <summary>
        /// ll holds the banner strip, and a null ll means no banner is attached; fl is the root
        /// view holding the game and the banner.
        /// </summary>
        LinearLayout ll;
        FrameLayout fl;

        #region consent

        /// <summary>
        /// Compared with ConsentInformation.ConsentStatus to decide whether the form must be shown.
        /// </summary>
        const int consentStatusRequired = 2;

        /// <summary>
        /// This field and the one below are filled only in the form-load success callback; until
        /// then the display methods do nothing but log.
        /// </summary>
        Xamarin.Google.UserMesssagingPlatform.IConsentForm  googleUMPConsentForm = null;

        Xamarin.Google.UserMesssagingPlatform.IConsentInformation googleUMPConsentInformation = null;
        
        #endregion


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //ad -- start it here 
            Android.Gms.Ads.MobileAds.Initialize(ApplicationContext);

            // SetGDPR returns once its requests are issued; its results arrive later through
            // callbacks.
            SetGDPR();

            g = new Game1();
            
            fl = new FrameLayout(this);
            // The game exposes its rendering surface as a View service, which becomes the bottom
            // layer of the frame.
            fl.AddView((View)g.Services.GetService(typeof(View)));
           
            SetContentView(fl);
          
            // Needs fl, so it must come after the frame is created.
            CreateBannerAd();

            // The game loop starts last, once the view hierarchy is in place.
            g.Run();
        }

        protected override void OnStop()
        {
            try
            {
                // Exceptions from the game's exit handling are swallowed, so the banner is still
                // removed and base.OnStop still runs.
                if (g != null)
                    g._OnExiting();
            }
            catch (Exception)
            { }


            HideBannerAd();
            base.OnStop();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // OnStart follows OnCreate in the Android lifecycle, so this runs right after the
            // first CreateBannerAd; ll is set by then, so it only sends another ad request.
            CreateBannerAd();
        }

        public void CreateBannerAd()
        {
            // The layout and AdView are built only when no banner exists; otherwise the existing
            // view just gets a new ad request.
            if (ll == null)
            {
                HideBannerAd();

                ll = new LinearLayout(this);
                ll.Orientation = Orientation.Horizontal;
                // Places the banner centred horizontally at the bottom.
                ll.SetGravity(GravityFlags.CenterHorizontal | GravityFlags.Bottom);

                bannerAd = new AdView(this);
                bannerAd.AdSize = getAdaptiveAdSize();
                bannerAd.AdUnitId = bannerID;
                ll.AddView(bannerAd);
                // Added after the game view, so the banner is drawn on top of the game.
                fl.AddView(ll);
            }

            // Every call requests a new ad, including calls that reuse an existing view.
            this.bannerAd.LoadAd(new AdRequest.Builder().Build());
        }

        private AdSize getAdaptiveAdSize()
        {
            // Determine the screen width (less decorations) to use for the ad width.
            Xamarin.Essentials.DisplayInfo displayInfo = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;

            double widthPixels = displayInfo.Width;
            double density = displayInfo.Density;
            // Converts pixels to density-independent units: 1080 px at a density of 2.75 gives
            // 392.
            int adWidth = (int)(widthPixels / density);

            // Get adaptive ad size and return for setting on the ad view.
            return AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(this, adWidth);
        }


        public void HideBannerAd()
        {
            // Repeated calls do nothing. Views are detached from their parents, and the ad is
            // destroyed before being disposed.
            if (ll != null)
            {
                fl.RemoveView(ll);
                ll.RemoveView(bannerAd);
                // The ad is destroyed before it is disposed, and both fields are nulled, so the
                // next CreateBannerAd rebuilds the strip and the view.
                bannerAd.Destroy();
                bannerAd.Dispose();
                bannerAd = null;
                ll.Dispose();
                ll = null;
            }
        }

        public void PreloadInterstitialAd()
        {
            // The null check and the flag change run inside the UI-thread callback too, so they
            // happen on the same thread as the load.
            this.RunOnUiThread(() => {
                if (interstitialAd == null)
                {
                    // Commons.IsAdsLoading blocks a second request while one is pending; this
                    // method sets it and never clears it.
                    if (Commons.IsAdsLoading == false)
                    {
                        Commons.IsAdsLoading = true;

                        AdRequest adRequest = new AdRequest.Builder().Build();

                        // InterstitialAd.Load is static and requires the main thread
                        InterstitialAd.Load( this /* Context */,
                                               "ca-app-pub-0000000000000000/0000000001",
                                               adRequest , new InterstitialCallbackOverride());
                    }
                }
            });
        }


        #region consent

        void SetGDPR()
        {
            Console.WriteLine("DEBUG: MainActivity.OnCreate: Starting consent management flow, \r\nvia UserMessagingPlatform.");

            try
            {
                // The request parameters mark the user as not under the age of consent.
                var googleUMPParams = new Xamarin.Google.UserMesssagingPlatform.ConsentRequestParameters.Builder()
                    .SetTagForUnderAgeOfConsent(false)
                    .Build();

                // A local that shadows the field; its value reaches the field only once a form has
                // loaded.
                var googleUMPConsentInformation
                    = Xamarin.Google.UserMesssagingPlatform.UserMessagingPlatform.GetConsentInformation(this);

                googleUMPConsentInformation
                    .RequestConsentInfoUpdate(this, googleUMPParams,
                    new GoogleUMPConsentUpdateSuccessListener(() => {

                        // A form is loaded only when the SDK reports one available; otherwise the
                        // flow ends with a log line.
                        if (googleUMPConsentInformation.IsConsentFormAvailable)
                        {
                            //Now that we have the IConsentInformation (googleUMPConsentInformation),
                            //load the consent form in case we need it:
                            Xamarin.Google.UserMesssagingPlatform.UserMessagingPlatform
                                .LoadConsentForm(
                                    this,
                                    new GoogleUMPFormLoadSuccessListener((f) => {
                                        googleUMPConsentForm = f;
                                        // Both fields are set before the display call, which needs
                                        // them non-null.
                                        this.googleUMPConsentInformation = googleUMPConsentInformation;
                                        Console.WriteLine("DEBUG: MainActivity.OnCreate: \r\n" +
                                            "Consent management flow: LoadConsentForm has loaded a form, which will be shown if necessary,\r\n" +
                                            " once the ViewModel is ready.");
                                        DisplayAdvertisingConsentFormIfNecessary();
                                    }),
                                    new GoogleUMPFormLoadFailureListener((e) => {
                                        Console.WriteLine(
                                            "ERROR: MainActivity.OnCreate: " +
                                            "Consent management flow: failed in LoadConsentForm with error " + e.Message);
                                    }));
                        }
                        else
                        {
                            Console.WriteLine("DEBUG: MainActivity.OnCreate: Consent \r\n" +
                                "management flow: RequestConsentInfoUpdate succeeded but no consent form was available.");
                        }
                    }),
                    new GoogleUMPConsentUpdateFailureListener((e) => {
                        Console.WriteLine(
                            "ERROR: MainActivity.OnCreate: Consent management flow:\r\n" +
                            " failed in RequestConsentInfoUpdate with error " + e.Message);
                    }));
            }
            catch (Exception e)
            {
                // Catches exceptions thrown while the requests are being issued; failures reported
                // later come through the failure listeners instead.
                Console.WriteLine
                    ("ERROR: MainActivity.OnCreate: Exception thrown during consent\r\n management flow: " + e);
            }

        }

        /// <summary>
        /// Each listener class stores a delegate and calls it from the matching Java callback;
        /// deriving from Java.Lang.Object lets instances be passed to the Java SDK.
        /// </summary>
        public class GoogleUMPConsentFormDismissedListener
            : Java.Lang.Object,
            Xamarin.Google.UserMesssagingPlatform.IConsentFormOnConsentFormDismissedListener
        {
            Action<Xamarin.Google.UserMesssagingPlatform.FormError> a;
            public GoogleUMPConsentFormDismissedListener(Action<Xamarin.Google.UserMesssagingPlatform.FormError> failureAction)
            {
                a = failureAction;
            }
            public void OnConsentFormDismissed(Xamarin.Google.UserMesssagingPlatform.FormError f)
            {
                a(f);
            }
        }

        /// <summary>
        /// Reports a failed consent-info update, with its FormError, through the stored delegate.
        /// </summary>
        public class GoogleUMPConsentUpdateFailureListener
            : Java.Lang.Object,
            Xamarin.Google.UserMesssagingPlatform.IConsentInformationOnConsentInfoUpdateFailureListener
        {
            Action<Xamarin.Google.UserMesssagingPlatform.FormError> a;
            public GoogleUMPConsentUpdateFailureListener(Action<Xamarin.Google.UserMesssagingPlatform.FormError> failureAction)
            {
                a = failureAction;
            }
            public void OnConsentInfoUpdateFailure(Xamarin.Google.UserMesssagingPlatform.FormError f)
            {
                a(f);
            }
        }

        /// <summary>
        /// Reports a successful info update; the delegate takes no arguments.
        /// </summary>
        public class GoogleUMPConsentUpdateSuccessListener :
            Java.Lang.Object,
            Xamarin.Google.UserMesssagingPlatform.IConsentInformationOnConsentInfoUpdateSuccessListener
        {
            Action a;
            public GoogleUMPConsentUpdateSuccessListener(Action successAction)
            {
                a = successAction;
            }
            public void OnConsentInfoUpdateSuccess()
            {
                a();
            }
        }

        /// <summary>
        /// Reports a failed form load, with its error, through the stored delegate.
        /// </summary>
        public class GoogleUMPFormLoadFailureListener :
            Java.Lang.Object,
            Xamarin.Google.UserMesssagingPlatform.UserMessagingPlatform.IOnConsentFormLoadFailureListener
        {
            Action<Xamarin.Google.UserMesssagingPlatform.FormError> a;
            public GoogleUMPFormLoadFailureListener(Action<Xamarin.Google.UserMesssagingPlatform.FormError> failureAction)
            {
                a = failureAction;
            }
            public void OnConsentFormLoadFailure(Xamarin.Google.UserMesssagingPlatform.FormError e)
            {
                a(e);
            }
        }

        /// <summary>
        /// Hands the loaded form to the delegate, which SetGDPR uses to store it.
        /// </summary>
        public class GoogleUMPFormLoadSuccessListener :
            Java.Lang.Object,
            Xamarin.Google.UserMesssagingPlatform.UserMessagingPlatform.IOnConsentFormLoadSuccessListener
        {
            Action<Xamarin.Google.UserMesssagingPlatform.IConsentForm> a;
            public GoogleUMPFormLoadSuccessListener( Action<Xamarin.Google.UserMesssagingPlatform.IConsentForm> successAction)
            {
                a = successAction;
            }

            public void OnConsentFormLoadSuccess(Xamarin.Google.UserMesssagingPlatform.IConsentForm f)
            {
                a(f);
            }
        }

        //These 2 methods must be called from the main (UI) thread, from Xamarin.Android
        public void DisplayAdvertisingConsentFormIfNecessary()
        {
            try
            {
                // Both fields stay null until a form has loaded, so this guard covers a load that
                // failed or is still pending.
                if (googleUMPConsentForm != null
                    && googleUMPConsentInformation != null)
                {
                    //https://developers.google.com/admob/android/privacy#change-consent
                    //If the ConsentStatus value is required, the application should call 
                    //UserMessagingPlatform.loadConsentForm() in case the user later changes their 
                    //consent status. Otherwise, it's safe to skip this step
                    if (googleUMPConsentInformation.ConsentStatus == consentStatusRequired)
                    {
                        Console.WriteLine(
                            "DEBUG: MainActivity.\r\n" +
                            "DisplayAdvertisingConsentFormIfNecessary: Consent form is being displayed.");
                        // The form is shown only when the status equals consentStatusRequired; any
                        // other status is only logged.
                        DisplayAdvertisingConsentForm();
                    }
                    else
                    {
                        Console.WriteLine(
                            "DEBUG: MainActivity.\r\n" +
                            "DisplayAdvertisingConsentFormIfNecessary: Consent form is not being displayed because consent\r\n" +
                            " status is " + googleUMPConsentInformation.ConsentStatus);
                    }
                }
                else
                {
                    Console.WriteLine(
                        "ERROR: MainActivity.DisplayAdvertisingConsentFormIfNecessary:\r\n" +
                        " consent form or consent information missing.");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine
                    ("ERROR: MainActivity.DisplayAdvertisingConsentFormIfNecessary:\r\n" +
                    " Exception thrown: " + e);
            }
        }

        public void DisplayAdvertisingConsentForm()
        {
            try
            {
                if (googleUMPConsentForm != null
                    && googleUMPConsentInformation != null)
                {
                    Console.WriteLine
                        ("DEBUG: MainActivity.DisplayAdvertisingConsentForm: \r\n" +
                        "Consent form is being displayed.");
                    // The dismissal callback given to Show checks the consent status again once
                    // the form closes.
                    googleUMPConsentForm
                        .Show(this,
                            new GoogleUMPConsentFormDismissedListener(f => {
                            // If consent is still required after dismissal, the form is shown
                            // again, so it keeps coming back until the status changes.
                            if (googleUMPConsentInformation.ConsentStatus == consentStatusRequired)
                            {
                                //this is fatal, as it may mean the user hasn't given consent
                                //as needed in Europe Economic Area (and some other countries):
                                //https://developers.google.com/admob/ios/privacy
                                //https://developers.google.com/admob/android/privacy
                                Console.WriteLine
                                    ("ERROR: \r\n" +
                                    "MainActivity.DisplayAdvertisingConsentForm: Consent was dismissed; \r\n" +
                                    "showing it again because consent is still required.");
                                DisplayAdvertisingConsentForm();
                            }
                        }));
                }
                else
                {
                    Console.WriteLine(
                        "ERROR: MainActivity.DisplayAdvertisingConsentForm:\r\n" +
                        " consent form or consent information missing.");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine
                    ("ERROR: MainActivity.DisplayAdvertisingConsentForm:\r\n" +
                    " Exception thrown: " + e);
            }
        }
        #endregion
    }
}
