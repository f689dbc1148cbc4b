/*
 * Carries one wallet product code, fixed at construction; CardItemViewModel sends it right after
 * switching the current universe.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using Veltalix.Mobile.TalviDor.Models.Enums;

    /// <summary>
    /// OpenUniverseMessage
    /// Dependencies : N/A
    /// </summary>
    public class OpenUniverseMessage
    {
        public OpenUniverseMessage(WalletProductCode productCode)
        {
            ProductCode = productCode;
        }

        public WalletProductCode ProductCode { get; }
    }
}
