using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Veltalix.Mobile.Framework;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor", "10-04-2020")]
    public sealed class ScreenName : IValue
    {
        #region FIELDS ====================================================================================================

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        #endregion

        #region BUILT-IN ==================================================================================================

        public ScreenName(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

        public static implicit operator int(ScreenName value)
        {
            return value._code;
        }

        public static implicit operator string(ScreenName value)
        {
            return value._label;
        }

        #endregion

        #region PROPERTIES ================================================================================================

        public int Code
        {
            get { return _code; }
        }

        public string Label
        {
            get { return _label; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        #endregion

        #region INSTANCES =================================================================================================

        public static readonly ScreenName Unknown = new ScreenName(0, "Unknown", "Inconnu");
        public static readonly ScreenName Splash = new ScreenName(1, "Splash", "Splash");
        public static readonly ScreenName Home = new ScreenName(2, "Home", "accueil");
        public static readonly ScreenName Cards = new ScreenName(3, "Cards", "cartes");
        public static readonly ScreenName Faq = new ScreenName(4, "Faq", "faq");
        public static readonly ScreenName MyAccount = new ScreenName(5, "MyAccount", "mon_compte");
        public static readonly ScreenName MyInformations = new ScreenName(6, "MyInformations", "info_perso");
        public static readonly ScreenName Solutions = new ScreenName(7, "Solutions", "solutions");
        public static readonly ScreenName Preferences = new ScreenName(8, "Preferences", "parametres");
        public static readonly ScreenName ConditionsAndRules = new ScreenName(9, "ConditionsAndRules", "conditions_reglements");
        public static readonly ScreenName CreateAccountCard = new ScreenName(10, "CreateAccountCard", "inscription_1");
        public static readonly ScreenName CreateAccountInformations = new ScreenName(11, "CreateAccountInformations", "inscription_2");
        public static readonly ScreenName CreateAccountPassword = new ScreenName(12, "CreateAccountPassword", "inscription_3");
        public static readonly ScreenName CreateAccountValidate = new ScreenName(13, "CreateAccountValidate", "confirmation_inscription");
        public static readonly ScreenName PhoneForm = new ScreenName(14, "PhoneForm", "modif_info_perso");
        public static readonly ScreenName PwdForm = new ScreenName(15, "PwdForm", "modification_mdp");
        public static readonly ScreenName Login = new ScreenName(16, "Login", "connexion");
        public static readonly ScreenName LoginError = new ScreenName(17, "LoginError", "interstitial_erreur_connexion");
        public static readonly ScreenName EmailForm = new ScreenName(18, "EmailForm", "changement_mail");
        public static readonly ScreenName DayBalance = new ScreenName(19, "DayBalance", "popin_solde_jour");
        public static readonly ScreenName TotalBalance = new ScreenName(20, "TotalBalance", "popin_solde");
        public static readonly ScreenName Transactions = new ScreenName(21, "Transactions", "transactions");
        public static readonly ScreenName Universe = new ScreenName(22, "Universe", "menu_univers");
        public static readonly ScreenName OppositionCause = new ScreenName(23, "OppositionCause", "opposition_1");
        public static readonly ScreenName OppositionValidation = new ScreenName(24, "OppositionValidation", "opposition_3");
        public static readonly ScreenName OppositionConfirmation = new ScreenName(25, "OppositionConfirmation", "opposition_2");
        public static readonly ScreenName CardManagement = new ScreenName(26, "CardManagement", "gestion_carte");
        public static readonly ScreenName CardActionManager = new ScreenName(27, "CardActionManager", "gestion_carte");
        public static readonly ScreenName CardResultManager = new ScreenName(28, "CardResultManager", "gestion_carte");
        public static readonly ScreenName AddCard = new ScreenName(31, "AddCard", "ajout_carte_1");
        public static readonly ScreenName AddCardInformations = new ScreenName(32, "AddCardInformations", "ajout_carte_2");
        public static readonly ScreenName AddCardValidate = new ScreenName(33, "AddCardValidate", "ajout_carte_ok");
        public static readonly ScreenName DeleteCardConfirmation = new ScreenName(34, "DeleteCardConfirmation", "supression_1");
        public static readonly ScreenName DeleteCardValidation = new ScreenName(35, "DeleteCardValidation", "suppression_2");
        public static readonly ScreenName MyLunches = new ScreenName(37, "MyLunches", "WCYE_mes_dejs");
        public static readonly ScreenName PartnerMap = new ScreenName(38, "PartnerMap", "map");
        public static readonly ScreenName PartnerList = new ScreenName(39, "PartnerList", "ou_utiliser_liste");
        public static readonly ScreenName Filters = new ScreenName(40, "Filters", "map_filtre");
        public static readonly ScreenName LunchDetail = new ScreenName(41, "LunchDetail", "WCYE_dej_detail");
        public static readonly ScreenName LunchConfirmationRemoved = new ScreenName(42, "LunchConfirmationRemoved", "interstitiel_WCYE_dej_suppression");
        public static readonly ScreenName PartnerDetail = new ScreenName(47, "PartnerDetail", "fiche_details_pm");
        public static readonly ScreenName LunchCreationStepOne = new ScreenName(48, "LunchCreationStepOne", "WCYE_creation_1");
        public static readonly ScreenName LunchCreationStepTwo = new ScreenName(49, "LunchCreationStepTwo", "WCYE_creation_2");
        public static readonly ScreenName ServiceError = new ScreenName(51, "ServiceError", "popin_services");
        public static readonly ScreenName NetworkError = new ScreenName(52, "NetworkError", "popin_connexion");
        public static readonly ScreenName UnknownError = new ScreenName(53, "UnknownError", "interstitiel_erreur_inconnu");
        public static readonly ScreenName LunchFilter = new ScreenName(57, "LunchFilter", "WCYE_filtre");
        public static readonly ScreenName PartnerUnlocalized = new ScreenName(58, "PartnerUnlocalized", "ou_utiliser_non_geolocalise");
        public static readonly ScreenName ErrorSessionExpired = new ScreenName(60, "ErrorSessionExpired", "intersitiel_erreur_session_expiree");
        public static readonly ScreenName LunchRemoved = new ScreenName(61, "LunchRemoved", "WCYE_dej_supprime");
        public static readonly ScreenName HomeStep1TR = new ScreenName(62, "HomeStep1TR", "on_boarding_accueil_etape_1_TR");
        public static readonly ScreenName HomeStep2TR = new ScreenName(63, "HomeStep2TR", "on_boarding_accueil_etape_2_TR");
        public static readonly ScreenName HomeStep3TR = new ScreenName(64, "HomeStep3TR", "on_boarding_accueil_etape_3_TR");
        public static readonly ScreenName HomeStep4TR = new ScreenName(65, "HomeStep4TR", "on_boarding_accueil_etape_4_TR");
        public static readonly ScreenName HomeStep1KS = new ScreenName(66, "HomeStep1KS", "on_boarding_accueil_etape_1_KS");
        public static readonly ScreenName HomeStep2KS = new ScreenName(67, "HomeStep2KS", "on_boarding_accueil_etape_2_KS");
        public static readonly ScreenName HomeStep3KS = new ScreenName(68, "HomeStep3KS", "on_boarding_accueil_etape_3_KS");
        public static readonly ScreenName HomeStep4KS = new ScreenName(69, "HomeStep4KS", "on_boarding_accueil_etape_4_KS");
        public static readonly ScreenName PinReveal = new ScreenName(70, "PinReveal", "pin_reveal");
        public static readonly ScreenName LoginIssueResetPasswordStep1 = new ScreenName(71, "LoginIssueResetPasswordStep1", "login_issue_reset_password_step_1");
        public static readonly ScreenName LoginIssueResetPasswordStep2 = new ScreenName(72, "LoginIssueResetPasswordStep2", "login_issue_reset_password_step_2");
        public static readonly ScreenName FaqTopic = new ScreenName(73, "FaqTopic", "faq_topic");
        public static readonly ScreenName FaqDetail = new ScreenName(74, "FaqDetail", "faq_detail");
        public static readonly ScreenName NewDeviceDetected = new ScreenName(75, "NewDeviceDetected", "connexion_nouveau_support");
        public static readonly ScreenName CuRgpdAcceptance = new ScreenName(78, "CuRgpdAcceptance", "cgurgpd_acceptance");
        public static readonly ScreenName ActivatingCard = new ScreenName(81, "ActivatingCard", "interstitial_activating_card");
        public static readonly ScreenName InputData = new ScreenName(83, "InputData", "interstitial_input_data");
        public static readonly ScreenName CreateAccountAction = new ScreenName(92, "CreateAccountAction", "step1_sign_up");
        public static readonly ScreenName OnBoardingAndroidPhoneLocationDisabled = new ScreenName(-92, "OnBoardingAndroidPhoneLocationDisabled", "/OnBoarding/Home/AndroidPhoneLocationDisabled");
        public static readonly ScreenName OnBoardingIosPhoneLocationDisabled = new ScreenName(93, "OnBoardingIosPhoneLocationDisabled", "/OnBoarding/Home/IosPhoneLocationDisabled");
        public static readonly ScreenName OnBoardingAppLocationDisabled = new ScreenName(-93, "OnBoardingAppLocationDisabled", "/OnBoarding/Home/AppLocationDisabled");
        public static readonly ScreenName OnBoardingInappprovIos = new ScreenName(-94, "OnBoardingInappprovIos", "/OnBoarding/Home/InappprovIos");
        public static readonly ScreenName OnBoardingInappprovDroid = new ScreenName(-83, "OnBoardingInappprovDroid", "/OnBoarding/Home/InappprovDroid");
        public static readonly ScreenName OnBoardingHomeStep2TR = new ScreenName(94, "OnBoardingHomeStep2TR", "/OnBoarding/Home/Step2/TR");
        public static readonly ScreenName OnBoardingHomeStep3TR = new ScreenName(95, "OnBoardingHomeStep3TR", "/OnBoarding/Home/Step3/TR");
        public static readonly ScreenName OnBoardingHomeStep4TR = new ScreenName(96, "OnBoardingHomeStep4TR", "/OnBoarding/Home/Step4/TR");
        public static readonly ScreenName OnBoardingHomeStep1KS = new ScreenName(97, "OnBoardingHomeStep1KS", "/OnBoarding/Home/Step1/KS");
        public static readonly ScreenName OnBoardingHomeStep2KS = new ScreenName(98, "OnBoardingHomeStep2KS", "/OnBoarding/Home/Step2/KS");
        public static readonly ScreenName OnBoardingHomeStep3KS = new ScreenName(99, "OnBoardingHomeStep3KS", "/OnBoarding/Home/Step3/KS");
        public static readonly ScreenName OnBoardingHomeStep4KS = new ScreenName(100, "OnBoardingHomeStep4KS", "/OnBoarding/Home/Step4/KS");
        public static readonly ScreenName OnBoarding = new ScreenName(101, "OnBoarding", "/OnBoarding");
        public static readonly ScreenName OnBoardingHomeStep1UniversalKS = new ScreenName(102, "OnBoardingHomeStep1UniversalKS", "/OnBoarding/Home/Step1/KS/Universal");
        public static readonly ScreenName PreConnection = new ScreenName(103, "PreConnection", "Preconnexion");
        public static readonly ScreenName LowNetwork = new ScreenName(104, "LowNetwork", "LowNetwork");
        public static readonly ScreenName ActivationInfoCard = new ScreenName(105, "ActivationInfoCard", "/ActivationInfoCard");
        public static readonly ScreenName ActivationInfoBeneficiary = new ScreenName(106, "ActivationInfoBeneficiary", "/ActivationInfoBeneficiary");
        public static readonly ScreenName ActivationValidation = new ScreenName(107, "ActivationValidation", "/ActivationValidation");
        public static readonly ScreenName LoginIssue = new ScreenName(108, "LoginIssue", "login_issue");
        public static readonly ScreenName LoginIssueResendResetEmailStep1 = new ScreenName(109, "LoginIssueResendResetEmailStep1", "login_issue_resend_reset_email_step_1");
        public static readonly ScreenName LoginIssueResendResetEmailStep2 = new ScreenName(110, "LoginIssueResendResetEmailStep2", "login_issue_resend_reset_email_step_2");
        public static readonly ScreenName LoginIssueCustomerService = new ScreenName(111, "LoginIssueCustomerService", "login_issue_customer_service");
        public static readonly ScreenName LoginIssueForgotEmailStep1 = new ScreenName(112, "LoginIssueForgotEmailStep1", "login_issue_forgot_email_step_1");
        public static readonly ScreenName LoginIssueForgotEmailStep2 = new ScreenName(113, "LoginIssueForgotEmailStep2", "login_issue_forgot_email_step_2");
        public static readonly ScreenName LoginIssueResendActivationEmailStep1 = new ScreenName(114, "LoginIssueResendActivationEmailStep1", "login_issue_resend_activation_email_step_1");
        public static readonly ScreenName LoginIssueResendActivationEmailStep2 = new ScreenName(115, "LoginIssueResendActivationEmailStep2", "login_issue_resend_activation_email_step_2");
        public static readonly ScreenName LoginIssueModifyPasswordStep1 = new ScreenName(116, "LoginIssueModifyPasswordStep1", "login_issue_modify_password_step_1");
        public static readonly ScreenName LoginIssueModifyPasswordStep2 = new ScreenName(117, "LoginIssueModifyPasswordStep2", "login_issue_modify_password_step_2");
        public static readonly ScreenName BurgerMenu = new ScreenName(119, "BurgerMenu", "burger_menu");
        public static readonly ScreenName ForceUpdate = new ScreenName(120, "ForceUpdate", "ForceUpdate");
        public static readonly ScreenName CreateAccountOptins = new ScreenName(122, "CreateAccountOptins", "inscription_4");
        public static readonly ScreenName CreateAccountFailedScreen = new ScreenName(123, "CreateAccountFailedScreen", "inscription_failed");
        public static readonly ScreenName CreateAccountSuccessScreen = new ScreenName(124, "CreateAccountSuccessScreen", "inscription_success");
        public static readonly ScreenName CategoryContentIntermediate = new ScreenName(125, "CategoryContentIntermediate", "CategoryContentIntermediate");
        public static readonly ScreenName MaxNrOfDigitalizationsError = new ScreenName(126, "MaxNrOfDigitalizationsError", "MaxNrOfDigitalizationsError");
        public static readonly ScreenName RootJailbreakWarning = new ScreenName(127, "RootJailbreakWarning", "RootJailbreakWarning");
        public static readonly ScreenName ProlongDecisionPrompt = new ScreenName(128, "ProlongDecisionPrompt", "ProlongDecisionPrompt");
        public static readonly ScreenName ProlongDecisionSuccess = new ScreenName(129, "ProlongDecisionSuccess", "ProlongDecisionSuccess");

        #endregion

        #region ENUMERATION ===============================================================================================

        public static IEnumerable<ScreenName> ToList()
        {
            return new[]
            {
                Unknown,
                Splash,
                Home,
                Cards,
                Faq,
                MyAccount,
                MyInformations,
                Solutions,
                Preferences,
                ConditionsAndRules,
                CreateAccountCard,
                CreateAccountInformations,
                CreateAccountPassword,
                CreateAccountValidate,
                PhoneForm,
                PwdForm,
                Login,
                LoginError,
                EmailForm,
                DayBalance,
                TotalBalance,
                Transactions,
                Universe,
                OppositionCause,
                OppositionValidation,
                OppositionConfirmation,
                CardManagement,
                CardActionManager,
                CardResultManager,
                AddCard,
                AddCardInformations,
                AddCardValidate,
                DeleteCardConfirmation,
                DeleteCardValidation,
                MyLunches,
                PartnerMap,
                PartnerList,
                Filters,
                LunchDetail,
                LunchConfirmationRemoved,
                PartnerDetail,
                LunchCreationStepOne,
                LunchCreationStepTwo,
                ServiceError,
                NetworkError,
                UnknownError,
                LunchFilter,
                PartnerUnlocalized,
                ErrorSessionExpired,
                LunchRemoved,
                HomeStep1TR,
                HomeStep2TR,
                HomeStep3TR,
                HomeStep4TR,
                HomeStep1KS,
                HomeStep2KS,
                HomeStep3KS,
                HomeStep4KS,
                PinReveal,
                LoginIssueResetPasswordStep1,
                LoginIssueResetPasswordStep2,
                FaqTopic,
                FaqDetail,
                NewDeviceDetected,
                CuRgpdAcceptance,
                ActivatingCard,
                InputData,
                CreateAccountAction,
                OnBoardingAndroidPhoneLocationDisabled,
                OnBoardingIosPhoneLocationDisabled,
                OnBoardingAppLocationDisabled,
                OnBoardingInappprovIos,
                OnBoardingInappprovDroid,
                OnBoardingHomeStep2TR,
                OnBoardingHomeStep3TR,
                OnBoardingHomeStep4TR,
                OnBoardingHomeStep1KS,
                OnBoardingHomeStep2KS,
                OnBoardingHomeStep3KS,
                OnBoardingHomeStep4KS,
                OnBoarding,
                OnBoardingHomeStep1UniversalKS,
                PreConnection,
                LowNetwork,
                ActivationInfoCard,
                ActivationInfoBeneficiary,
                ActivationValidation,
                LoginIssue,
                LoginIssueResendResetEmailStep1,
                LoginIssueResendResetEmailStep2,
                LoginIssueCustomerService,
                LoginIssueForgotEmailStep1,
                LoginIssueForgotEmailStep2,
                LoginIssueResendActivationEmailStep1,
                LoginIssueResendActivationEmailStep2,
                LoginIssueModifyPasswordStep1,
                LoginIssueModifyPasswordStep2,
                BurgerMenu,
                ForceUpdate,
                CreateAccountOptins,
                CreateAccountFailedScreen,
                CreateAccountSuccessScreen,
                CategoryContentIntermediate,
                MaxNrOfDigitalizationsError,
                RootJailbreakWarning,
                ProlongDecisionPrompt,
                ProlongDecisionSuccess
            };
        }

        #endregion

        #region CORE INVOCATIONS ==========================================================================================

        internal static Func<int, ScreenName> FromCodeCore()
        {
            var values = new Dictionary<int, ScreenName>
            {
                { 0, Unknown },
                { 1, Splash },
                { 2, Home },
                { 3, Cards },
                { 4, Faq },
                { 5, MyAccount },
                { 6, MyInformations },
                { 7, Solutions },
                { 8, Preferences },
                { 9, ConditionsAndRules },
                { 10, CreateAccountCard },
                { 11, CreateAccountInformations },
                { 12, CreateAccountPassword },
                { 13, CreateAccountValidate },
                { 14, PhoneForm },
                { 15, PwdForm },
                { 16, Login },
                { 17, LoginError },
                { 18, EmailForm },
                { 19, DayBalance },
                { 20, TotalBalance },
                { 21, Transactions },
                { 22, Universe },
                { 23, OppositionCause },
                { 24, OppositionValidation },
                { 25, OppositionConfirmation },
                { 26, CardManagement },
                { 27, CardActionManager },
                { 28, CardResultManager },
                { 31, AddCard },
                { 32, AddCardInformations },
                { 33, AddCardValidate },
                { 34, DeleteCardConfirmation },
                { 35, DeleteCardValidation },
                { 37, MyLunches },
                { 38, PartnerMap },
                { 39, PartnerList },
                { 40, Filters },
                { 41, LunchDetail },
                { 42, LunchConfirmationRemoved },
                { 47, PartnerDetail },
                { 48, LunchCreationStepOne },
                { 49, LunchCreationStepTwo },
                { 51, ServiceError },
                { 52, NetworkError },
                { 53, UnknownError },
                { 57, LunchFilter }, 
                { 58, PartnerUnlocalized },
                { 60, ErrorSessionExpired },
                { 61, LunchRemoved },
                { 62, HomeStep1TR },
                { 63, HomeStep2TR },
                { 64, HomeStep3TR },
                { 65, HomeStep4TR },
                { 66, HomeStep1KS },
                { 67, HomeStep2KS },
                { 68, HomeStep3KS },
                { 69, HomeStep4KS },
                { 70, PinReveal },
                { 71, LoginIssueResetPasswordStep1 },
                { 72, LoginIssueResetPasswordStep2 },
                { 73, FaqTopic },
                { 74, FaqDetail },
                { 75, NewDeviceDetected },
                { 78, CuRgpdAcceptance },
                { 81, ActivatingCard },
                { 83, InputData },
                { 92, CreateAccountAction },
                { -92, OnBoardingAndroidPhoneLocationDisabled },
                { 93, OnBoardingIosPhoneLocationDisabled },
                { -93, OnBoardingAppLocationDisabled },
                { -94, OnBoardingInappprovIos },              
                { -83, OnBoardingInappprovDroid },
                { 94, OnBoardingHomeStep2TR },
                { 95, OnBoardingHomeStep3TR },
                { 96, OnBoardingHomeStep4TR },
                { 97, OnBoardingHomeStep1KS },
                { 98, OnBoardingHomeStep2KS },
                { 99, OnBoardingHomeStep3KS },
                { 100, OnBoardingHomeStep4KS },
                { 101, OnBoarding },
                { 102, OnBoardingHomeStep1UniversalKS },
                { 103, PreConnection },
                { 104, LowNetwork },
                { 105, ActivationInfoCard },
                { 106, ActivationInfoBeneficiary },
                { 107, ActivationValidation },
                { 108, LoginIssue },
                { 109, LoginIssueResendResetEmailStep1 },
                { 110, LoginIssueResendResetEmailStep2 },
                { 111, LoginIssueCustomerService },
                { 112, LoginIssueForgotEmailStep1 },
                { 113, LoginIssueForgotEmailStep2 },
                { 114, LoginIssueResendActivationEmailStep1 },
                { 115, LoginIssueResendActivationEmailStep2 },
                { 116, LoginIssueModifyPasswordStep1 },
                { 117, LoginIssueModifyPasswordStep2 },
                { 119, BurgerMenu },
                { 120, ForceUpdate },
                { 122, CreateAccountOptins },
                { 123, CreateAccountFailedScreen },
                { 124, CreateAccountSuccessScreen },
                { 125, CategoryContentIntermediate },
                { 126, MaxNrOfDigitalizationsError },
                { 127, RootJailbreakWarning },
                { 128, ProlongDecisionPrompt },
                { 129, ProlongDecisionSuccess }
            };

            return code => values[code];
        }

        internal static Func<string, ScreenName> FromNameCore()
        {
            var values = new Dictionary<string, ScreenName>
            {
                { "unknown", Unknown },
                { "splash", Splash },
                { "home", Home },
                { "cards", Cards },
                { "faq", Faq },
                { "myaccount", MyAccount },
                { "myinformations", MyInformations },
                { "solutions", Solutions },
                { "preferences", Preferences },
                { "conditionsandrules", ConditionsAndRules },
                { "createaccountcard", CreateAccountCard },
                { "createaccountinformations", CreateAccountInformations },
                { "createaccountpassword", CreateAccountPassword },
                { "createaccountvalidate", CreateAccountValidate },
                { "phoneform", PhoneForm },
                { "pwdform", PwdForm },
                { "login", Login },
                { "loginerror", LoginError },
                { "emailform", EmailForm },
                { "daybalance", DayBalance },
                { "totalbalance", TotalBalance },
                { "transactions", Transactions },
                { "universe", Universe },
                { "oppositioncause", OppositionCause },
                { "oppositionvalidation", OppositionValidation },
                { "oppositionconfirmation", OppositionConfirmation },
                { "cardmanagement", CardManagement },
                { "cardactionmanager", CardActionManager },
                { "cardresultmanager", CardResultManager },
                { "addcard", AddCard },
                { "addcardinformations", AddCardInformations },
                { "addcardvalidate", AddCardValidate },
                { "deletecardconfirmation", DeleteCardConfirmation },
                { "deletecardvalidation", DeleteCardValidation },
                { "mylunches", MyLunches },
                { "partnermap", PartnerMap },
                { "partnerlist", PartnerList },
                { "filters", Filters },
                { "lunchdetail", LunchDetail },
                { "lunchconfirmationremoved", LunchConfirmationRemoved },
                { "partnerdetail", PartnerDetail },
                { "lunchcreationstepone", LunchCreationStepOne },
                { "lunchcreationsteptwo", LunchCreationStepTwo },
                { "serviceerror", ServiceError },
                { "networkerror", NetworkError },
                { "unknownerror", UnknownError },
                { "lunchfilter", LunchFilter },
                { "partnerunlocalized", PartnerUnlocalized },
                { "errorsessionexpired", ErrorSessionExpired },
                { "lunchremoved", LunchRemoved },
                { "homestep1tr", HomeStep1TR },
                { "homestep2tr", HomeStep2TR },
                { "homestep3tr", HomeStep3TR },
                { "homestep4tr", HomeStep4TR },
                { "homestep1ks", HomeStep1KS },
                { "homestep2ks", HomeStep2KS },
                { "homestep3ks", HomeStep3KS },
                { "homestep4ks", HomeStep4KS },
                { "pinreveal", PinReveal },
                { "loginissueresetpasswordstep1", LoginIssueResetPasswordStep1 },
                { "loginissueresetpasswordstep2", LoginIssueResetPasswordStep2 },
                { "faqtopic", FaqTopic },
                { "faqdetail", FaqDetail },
                { "newdevicedetected", NewDeviceDetected },
                { "curgpdacceptance", CuRgpdAcceptance },
                { "activatingcard", ActivatingCard },
                { "inputdata", InputData },
                { "createaccountaction", CreateAccountAction },
                { "onboardingandroidphonelocationdisabled", OnBoardingAndroidPhoneLocationDisabled },
                { "onboardingiosphonelocationdisabled", OnBoardingIosPhoneLocationDisabled },
                { "onboardingapplocationdisabled", OnBoardingAppLocationDisabled },
                { "onboardinginappprovios", OnBoardingInappprovIos },
                { "onboardinginappprovdroid", OnBoardingInappprovDroid },
                { "onboardinghomestep2tr", OnBoardingHomeStep2TR },
                { "onboardinghomestep3tr", OnBoardingHomeStep3TR },
                { "onboardinghomestep4tr", OnBoardingHomeStep4TR },
                { "onboardinghomestep1ks", OnBoardingHomeStep1KS },
                { "onboardinghomestep2ks", OnBoardingHomeStep2KS },
                { "onboardinghomestep3ks", OnBoardingHomeStep3KS },
                { "onboardinghomestep4ks", OnBoardingHomeStep4KS },
                { "onboarding", OnBoarding },
                { "onboardinghomestep1universalks", OnBoardingHomeStep1UniversalKS },
                { "preconnection", PreConnection },
                { "lownetwork", LowNetwork },
                { "activationinfocard", ActivationInfoCard },
                { "activationinfobeneficiary", ActivationInfoBeneficiary },
                { "activationvalidation", ActivationValidation },
                { "loginissue", LoginIssue },
                { "loginissueresendresetemailstep1", LoginIssueResendResetEmailStep1 },
                { "loginissueresendresetemailstep2", LoginIssueResendResetEmailStep2 },
                { "loginissuecustomerservice", LoginIssueCustomerService },
                { "loginissueforgotemailstep1", LoginIssueForgotEmailStep1 },
                { "loginissueforgotemailstep2", LoginIssueForgotEmailStep2 },
                { "loginissueresendactivationemailstep1", LoginIssueResendActivationEmailStep1 },
                { "loginissueresendactivationemailstep2", LoginIssueResendActivationEmailStep2 },
                { "loginissuemodifypasswordstep1", LoginIssueModifyPasswordStep1 },
                { "loginissuemodifypasswordstep2", LoginIssueModifyPasswordStep2 },
                { "burgermenu", BurgerMenu },
                { "forceupdate", ForceUpdate },
                { "createaccountoptins", CreateAccountOptins },
                { "createaccountfailedscreen", CreateAccountFailedScreen },
                { "createaccountsuccessscreen", CreateAccountSuccessScreen },
                { "categorycontentintermediate", CategoryContentIntermediate },
                { "maxnrofdigitalizationserror", MaxNrOfDigitalizationsError },
                { "rootjailbreakwarning", RootJailbreakWarning },
                { "prolongdecisionprompt", ProlongDecisionPrompt },
                { "prolongdecisionsuccess", ProlongDecisionSuccess }
            };

            return name => values[name.ToLower()];
        }

        #endregion

        #region INTERFACES IMPLEMENTATIONS ================================================================================

        public static readonly Func<int, ScreenName> From = FromCodeCore();
        public static readonly Func<string, ScreenName> FromName = FromNameCore();

        #endregion
    }
}
