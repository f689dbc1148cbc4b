/*
 * Sends the activation code under the snake_case key activation_code.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    public class ActivateMobileArguments
    {
        [JsonProperty("activation_code")]
        public string ActivationCode { get; set; }
    }
}
