/*
 * Pairs a card management action type with a card's csn, serialized under the lowercase keys
 * actiontype and csn.
 */
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    public class CardActionManagerNavigationParameter
    {
        [JsonProperty("actiontype")]
        public CardManagementActionType ActionType { get; set; }

        [JsonProperty("csn")]
        public string Csn { get; set; }
    }
}
