/*
 * Describes a wallet digitalization request. The wallet key is always written, while nonce, its
 * signature and the certificates are left out of the JSON whenever they are null.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    public class CardDigitalizationDto
    {
        [JsonProperty("wallet")]
        public string Wallet { get; set; }

        [JsonProperty("nonce", NullValueHandling = NullValueHandling.Ignore)]
        public string Nonce { get; set; }

        [JsonProperty("nonce_signature", NullValueHandling = NullValueHandling.Ignore)]
        public string NonceSignature { get; set; }

        [JsonProperty("wsp_certificates", NullValueHandling = NullValueHandling.Ignore)]
        public string[] WspCertificates { get; set; }
    }
}
