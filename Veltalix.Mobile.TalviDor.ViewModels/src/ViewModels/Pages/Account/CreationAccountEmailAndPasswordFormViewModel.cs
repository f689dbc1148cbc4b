/*
 * Backs the account-creation step where the user types an email, its confirmation, a new password
 * and its confirmation. Each setter stores its value and, when the value changes, makes the
 * validation command re-run its can-execute check. That check enables the command only when every
 * field passes its rules and both pairs match. ConstructValidationRules hands per-field validation
 * models to the base class, and each confirmation field gets an equality rule placed ahead of its
 * format rules. When the command runs, it invokes the callback passed to the constructor, which
 * decides what happens after this step.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class CreationAccountEmailAndPasswordFormViewModel
        : ValidationViewModelBase
    {
        #region --- Private members ---

        /// <summary>
        /// All four fields start as empty strings rather than null, so the equality comparisons and
        /// rule calls always receive a string, even before the user types anything.
        /// </summary>
        private string _email = string.Empty;
        private string _confirmEmail = string.Empty;
        private string _newPassword = string.Empty;
        private string _confirmNewPassword = string.Empty;

        private AsyncCommand _emailAndPasswordValidationCommand;

        private readonly Func<Task> _emailAndPasswordValidatedAsync;

        #endregion --- Private members ---

        #region --- Public properties ---

        public string Email
        {
            get => _email;
            set
            {
                // The command re-evaluates only when Set returns true, meaning the stored value
                // changed. Reading EmailAndPasswordValidationCommand here also creates the command
                // if the view has not asked for it yet.
                if (Set(ref _email, value))
                {
                    EmailAndPasswordValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public string ConfirmEmail
        {
            get => _confirmEmail;
            set
            {
                if (Set(ref _confirmEmail, value))
                {
                    EmailAndPasswordValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string NewPassword
        {
            get => _newPassword;
            set
            {
                if (Set(ref _newPassword, value))
                {
                    EmailAndPasswordValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string ConfirmNewPassword
        {
            get => _confirmNewPassword;
            set
            {
                if (Set(ref _confirmNewPassword, value))
                {
                    EmailAndPasswordValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The command is created on first access and then cached. It runs the constructor's
        /// callback directly and asks CanExecuteEmailAndPasswordValidation whether it may run.
        /// </summary>
        public AsyncCommand EmailAndPasswordValidationCommand => _emailAndPasswordValidationCommand ?? (_emailAndPasswordValidationCommand = new AsyncCommand(_emailAndPasswordValidatedAsync, CanExecuteEmailAndPasswordValidation));
        #endregion --- Public properties ---

        public CreationAccountEmailAndPasswordFormViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService,
            Func<Task> emailAndPasswordValidatedAsync)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            // The callback is required, so a null argument throws at construction rather than when
            // the command later executes.
            _emailAndPasswordValidatedAsync = emailAndPasswordValidatedAsync
                ?? throw new ArgumentNullException(nameof(emailAndPasswordValidatedAsync));
        }

        /// <summary>
        /// Enables the command only when the confirmation email passes the mail rules and equals
        /// the email, both password fields pass the password-change rules, and the two passwords
        /// are equal. Each rule yields (rule, passed) pairs; All returns true for an empty list.
        /// </summary>
        private bool CanExecuteEmailAndPasswordValidation()
        {
            if (Rules.Mail.IsValid(_confirmEmail).All(x => x.Item2) && _email == _confirmEmail)
            {
                if (Rules.PasswordChange.IsValid(_newPassword).All(x => x.Item2))
                {
                    if (Rules.PasswordChange.IsValid(_confirmNewPassword).All(x => x.Item2))
                    {
                        // Both passwords have already passed the rules at this point, so the
                        // result depends only on an exact match; for example, "Abc12345" and
                        // "abc12345" give false.
                        return ConfirmNewPassword == NewPassword;
                    }
                }
            }
            return false;
        }

        protected override Dictionary<string, ValidationModel<string>> ConstructValidationRules()
        {
            // Keys are property names, so the base class can look up a field's model by name. Only
            // the Email entry also passes Rules.Mail.CanValidate; the other three entries pass
            // just their rule function.
            return new Dictionary<string, ValidationModel<string>>
            {
                [nameof(Email)] = ValidationModel.Of(nameof(Email), () => _email, value => ValidateModel(nameof(Email), value, Rules.Mail.IsValid, Rules.Mail.CanValidate)),
                [nameof(ConfirmEmail)] = ValidationModel.Of(nameof(ConfirmEmail), () => _confirmEmail, value => ValidateModel(nameof(ConfirmEmail), value, EmailEquality)),
                [nameof(NewPassword)] = ValidationModel.Of(nameof(NewPassword), () => _newPassword, value => ValidateModel(nameof(NewPassword), value, Rules.PasswordChange.IsValid)),
                [nameof(ConfirmNewPassword)] = ValidationModel.Of(nameof(ConfirmNewPassword), () => _confirmNewPassword, value => ValidateModel(nameof(ConfirmNewPassword), value, PasswordsEquality)),
            };
        }

        private List<(ValidationRule, bool)> EmailEquality(string confirmEmail)
        {
            var ret = new List<(ValidationRule, bool)>(1)
            {
                (ValidationRule.EmailEquality, Email == confirmEmail),
            };
            return ret.Concat(Rules.Mail.IsValid(confirmEmail)).ToList();
        }

        /// <summary>
        /// Has the same shape as EmailEquality, applied to the password confirmation. It compares
        /// confirmPwd with NewPassword in a PasswordsEquality pair, then appends the
        /// password-change rule results for confirmPwd.
        /// </summary>
        private List<(ValidationRule, bool)> PasswordsEquality(string confirmPwd)
        {
            var ret = new List<(ValidationRule, bool)>(1)
            {
                (ValidationRule.PasswordsEquality, NewPassword == confirmPwd)
            };
            return ret.Concat(Rules.PasswordChange.IsValid(confirmPwd)).ToList();
        }
    }

}
