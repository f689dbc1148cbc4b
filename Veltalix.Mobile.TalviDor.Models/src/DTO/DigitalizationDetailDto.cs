/*
 * Holds one entry of a card's digitalization details, mapped from snake_case JSON;
 * UserCardDto.DigitalizationDetails is a list of these.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    public class DigitalizationDetailDto
    {
        [JsonProperty("device_name")]
        public string DeviceName { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("wallet_service_provider")]
        public string WalletServiceProvider { get; set; }

        /// <summary>
        /// The keys mix letter case ("dPan_id", "fPan_id") and are written out exactly as given
        /// here.
        /// </summary>
        [JsonProperty("dPan_id")]
        public string DPanId { get; set; }

        [JsonProperty("fPan_id")]
        public string FPanId { get; set; }
    }
}
