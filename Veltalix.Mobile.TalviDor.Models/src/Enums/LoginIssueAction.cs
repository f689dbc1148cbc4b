using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    [GeneratedCode("Veltalix.Mobile.TalviDor","10-04-2020")]
    public sealed class LoginIssueAction : IValue
    {
        public static readonly LoginIssueAction ForgotPassword = new LoginIssueAction(0,"ForgotPassword","ForgotPassword");
        public static readonly LoginIssueAction DidNotReceivedResetEmail = new LoginIssueAction(1,"DidNotReceivedResetEmail","DidNotReceivedResetEmail");
        public static readonly LoginIssueAction ForgotEmail = new LoginIssueAction(2,"ForgotEmail","ForgotEmail");
        public static readonly LoginIssueAction DidNotReceivedActivationEmail = new LoginIssueAction(3,"DidNotReceivedActivationEmail","DidNotReceivedActivationEmail");

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private LoginIssueAction(int code, string label, string description)
        {
            _code = code;
            _label = label;
            _displayName = description;
        }

		public static implicit operator int(LoginIssueAction value)
		{
            return value._code;
		}

		public static implicit operator string(LoginIssueAction value)
		{
            return value._label;
		}

        public int Code => _code;

        public string Label => _label;

        public string DisplayName => _displayName;
        public static IEnumerable<LoginIssueAction> ToList()
        {
            return new[]
            {
                ForgotPassword,
                DidNotReceivedResetEmail,
                ForgotEmail,
                DidNotReceivedActivationEmail,
            };
        }

        internal static Func<int, LoginIssueAction> FromCodeCore()
        {
            var dictionary = new Dictionary<int, LoginIssueAction>()
            {
                {0, ForgotPassword},
                {1, DidNotReceivedResetEmail},
                {2, ForgotEmail},
                {3, DidNotReceivedActivationEmail},
            };
            return args => dictionary[args];
        }

        internal static Func<string, LoginIssueAction> FromNameCore()
        {
            var dictionary = new Dictionary<string, LoginIssueAction>()
            {
                {"forgotpassword", ForgotPassword},
                {"didnotreceivedresetemail", DidNotReceivedResetEmail},
                {"forgotemail", ForgotEmail},
                {"didnotreceivedactivationemail", DidNotReceivedActivationEmail},
            };
            return args => dictionary[args.ToLower()];
        }

        public static readonly Func<int, LoginIssueAction> From = FromCodeCore();

        public static readonly Func<string, LoginIssueAction> FromName = FromNameCore();

    }
}
