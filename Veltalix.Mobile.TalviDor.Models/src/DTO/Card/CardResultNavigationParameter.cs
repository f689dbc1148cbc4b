/*
 * Carries a card action's type, csn and niss. The type key is capitalized as Type, while the other
 * keys are lowercase.
 */
using System;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    public class CardResultNavigationParameter
    {
        [JsonProperty("Type")]
        public CardManagementActionType Type { get; set; }

        [JsonProperty("csn")]
        public string Csn { get; set; }

        [JsonProperty("niss")]
        public string Niss { get; set; }
    }
}
