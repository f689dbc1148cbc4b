/*
 * Validates properties whenever their change notification is raised. At construction, the rule
 * table from the derived class is copied into PropertiesValidation, and each key gets a
 * ReverseCommand. After that, every RaisePropertyChanged call looks up a rule under the property
 * name and applies it to the model's current value. ValidateModel lets derived code compute an
 * input state and push it through the key's command.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Veltalix.Mobile.Framework.Error;
using System;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base
{
    public abstract class ValidationViewModelBase : ViewModelBase
    {
        #region Attributes
        /// <summary>
        /// Keyed by the property name passed to RaisePropertyChanged; filled once by
        /// InitProperties.
        /// </summary>
        internal readonly Dictionary<string, ValidationModel<string>> PropertiesValidation = new Dictionary<string, ValidationModel<string>>();
        /// <summary>
        /// One command per rule key; ValidateModel executes it with the result, so its key must be
        /// registered here.
        /// </summary>
        public readonly Dictionary<string, ReverseCommand<ValidationResult>> ValidationReverseCommands = new Dictionary<string, ReverseCommand<ValidationResult>>();
        #endregion

        #region Constructors
        protected ValidationViewModelBase(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            )
            : base(
                logoutService,
                universeManager,
                cacheRepository,
                referentialRepository,
                errorHandler,
                analyticsService
                )
        {
            // ConstructValidationRules runs inside the base constructor. Derived field
            // initializers have run by then, but the derived constructor body has not.
            InitProperties();
        }
        #endregion

        #region Methods
        public override void RaisePropertyChanged([CallerMemberName()] string propertyName = null)
        {
            base.RaisePropertyChanged(propertyName);
            // Validation follows the notification; properties with no registered rule only notify.
            ValidateProperty(propertyName);
        }
        protected void ValidateModel<T>(string key, T value, Func<T, List<(ValidationRule, bool)>> validate, Func<T, bool> canValidate = null)
        {
            InputState inputState = InputState.Default;
            List<(ValidationRule, bool)> propValidationRules = new List<(ValidationRule, bool)>();

            // When canValidate rejects the value, the state stays Default and the rule list stays
            // empty.
            if (canValidate == null || canValidate(value))
            {
                propValidationRules.AddRange(validate(value));
                // For example, [(r1, true), (r2, false)] gives Error; an empty rule list gives
                // Valid, because All is true on an empty sequence.
                inputState = propValidationRules.All(x => x.Item2) ? InputState.Valid : InputState.Error;
            }

            // An unregistered key makes the dictionary indexer throw KeyNotFoundException.
            ValidationReverseCommands[key].Execute(new ValidationResult(inputState, propValidationRules));
        }
        protected abstract Dictionary<string, ValidationModel<string>> ConstructValidationRules();
        private void InitProperties()
        {
            PropertiesValidation.Clear();

            foreach (KeyValuePair<string, ValidationModel<string>> validationRule in ConstructValidationRules())
            {
                // An empty key or a null model throws here; a repeated key throws from
                // Dictionary.Add.
                if (validationRule.Key.IsNullOrWhiteSpace() || validationRule.Value == null)
                    throw new System.ArgumentException($"Validation rule is null or the property name is empty.");

                PropertiesValidation.Add(validationRule.Key, validationRule.Value);
                ValidationReverseCommands.Add(validationRule.Key, new ReverseCommand<ValidationResult>());
            }
        }
        private void ValidateProperty(string propName)
        {
            (bool hasRule, ValidationModel<string> validationModel) = PropertiesValidation.TryGetValue(propName);

            // The rule's model supplies both the value and the check applied to it.
            if (hasRule)
                validationModel.Apply(validationModel.GetValue());
        }
        #endregion
    }
}
