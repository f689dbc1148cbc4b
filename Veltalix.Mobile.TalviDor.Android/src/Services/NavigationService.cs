/*
 * Implements view-model navigation on Android by mapping each view model's simple type name to the
 * activity that shows it. Navigate and both BackTo overloads look the name up in Links, build an
 * intent against the application context, optionally attach the parameter as JSON, and start the
 * activity. Names missing from the map are ignored without error. Back starts no activity; it
 * broadcasts GoBackToPreviousScreenMessage through the MVVM Light messenger for whichever screen
 * listens.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Veltalix.Mobile.TalviDor.Android.Views.Activities;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Account;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Card;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Home;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Interstitial;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Partners;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Rating;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.Services;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    public class NavigationService : NavigationServiceBase
    {
        /// <summary>
        /// Keys are Type.Name values, not full names, so view models with the same simple name in
        /// different namespaces share one entry. Dictionary.Add throws on a repeated key, so each
        /// name can be registered only once.
        /// </summary>
        private Dictionary<string, Type> Links = new Dictionary<string, Type>();

        public NavigationService()
        {
            Links.Add("PreConnectionViewModel", typeof(PreConnectionActivity));
            Links.Add("HomeViewModel", typeof(HomeActivity));
            Links.Add("UniverseViewModel", typeof(UniverseActivity));
            Links.Add("PartnerDetailViewModel", typeof(DetailPartnerActivity));
            Links.Add("PartnerViewModel", typeof(PartnersActivity));
            Links.Add("CardTransactionsViewModel", typeof(CardTransactionsActivity));
            Links.Add("FiltersViewModel", typeof(FilterOutletsActivity));
            Links.Add("CategoryContentIntermediateViewModel", typeof(CategoryContentIntermediateActivity));
            Links.Add("BurgerMenuViewModel", typeof(BurgerMenuActivity));
            Links.Add("CardsListManagerViewModel", typeof(CardsListManagerActivity));
            Links.Add("CardActionManagerViewModel", typeof(CardActionManagerActivity));
            Links.Add("CardResultManagerViewModel", typeof(CardResultManagerActivity));
            Links.Add("OnBoardingMainViewModel", typeof(GenericOnBoardingActivity));
            Links.Add("AccountIssueForgotUsernameInitViewModel", typeof(AccountIssueForgotUsernameInitActivity));
            Links.Add("AccountIssueForgotUsernameResultViewModel", typeof(AccountIssueForgotUsernameResultActivity));
            Links.Add("GenericInterstitialViewModel", typeof(GenericInterstitialActivity));
            Links.Add("InterstitialFragmentContainerViewModel", typeof(InterstitialFragmentContainerActivity));
            Links.Add("AccountIssueForgotPasswordInitViewModel", typeof(AccountIssueForgotPasswordInitActivity));
            Links.Add("AccountIssueForgotPasswordResultViewModel", typeof(AccountIssueForgotPasswordResultActvity));
            Links.Add("HomeTermsAcceptanceViewModel", typeof(HomeTermsAcceptanceActivity));
            Links.Add("RatingViewModel", typeof(RatingFragmentContainerActivity));
            Links.Add("RatingCommentViewModel", typeof(RatingCommentFragmentContainerActivity));
            Links.Add("RatingThanksViewModel", typeof(RatingThanksFragmentContainerActivity));
        }

        public override void Back(bool shouldAlsoNavigateBackFromInterstitial = true)
        {
            Messenger.Default.Send(new GoBackToPreviousScreenMessage());
        }
            
        /// <summary>
        /// Returns to an existing screen: ClearTop brings the activity forward and finishes those
        /// above it in the task. NewTask is required because the intent is started from the
        /// application context rather than from an activity.
        /// </summary>
        public override void BackTo<TViewModel>()
        {
            var name = typeof(TViewModel).Name;

            if (Links.ContainsKey(name))
            {
                Type targetPage = Links[name];
                // Disposing releases the managed wrapper of the Java intent after StartActivity
                // has used it.
                using (var intent = new Intent(Application.Context, targetPage))
                {
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    Application.Context.StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Uses the same lookup and flags as BackTo without a parameter; a non-null parameter is
        /// wrapped and serialized before the activity starts.
        /// </summary>
        public override void BackTo<TViewModel, TParameter>(TParameter navigationParameter)
        {
            var name = typeof(TViewModel).Name;

            if (Links.ContainsKey(name))
            {
                Type targetPage = Links[name];
                using (var intent = new Intent(Application.Context, targetPage))
                {
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    Bundle data = new Bundle();
                    if (navigationParameter != null)
                    {
                        // The parameter goes into a NavigationParameterEnvelope, is serialized
                        // with Json.NET and is stored under the "navigationParameter" extra, the
                        // key the target activity reads it back from.
                        var navigationParameterEnveloppe = new NavigationParameterEnvelope(navigationParameter);
                        var json = JsonConvert.SerializeObject(navigationParameterEnveloppe);
                        data.PutString("navigationParameter", json);
                        intent.PutExtras(data);
                    }
                    Application.Context.StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Opens a screen with only NewTask, which starting from the application context requires,
        /// and without ClearTop. Example: Navigate&lt;HomeViewModel, T&gt;(p) resolves
        /// "HomeViewModel" to HomeActivity and starts it with p as JSON.
        /// </summary>
        public override void Navigate<TViewModel, TParameter>(TParameter navigationParameter)
        {
            var name = typeof(TViewModel).Name;

            if (Links.ContainsKey(name))
            {
                Type targetPage = Links[name];
                using (var intent = new Intent(Application.Context, targetPage))
                {
                    intent.AddFlags(ActivityFlags.NewTask);
                    // The bundle is attached only when there is a parameter, so a null parameter
                    // starts the activity with no extras.
                    Bundle data = new Bundle();
                    if (navigationParameter != null)
                    {
                        var navigationParameterEnveloppe = new NavigationParameterEnvelope(navigationParameter);
                        var json = JsonConvert.SerializeObject(navigationParameterEnveloppe);
                        data.PutString("navigationParameter", json);
                        intent.PutExtras(data);
                    }
                    Application.Context.StartActivity(intent);
                }
            }
        }
    }
}
