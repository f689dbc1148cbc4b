/*
 * Reason code strings and one reason description, held as static fields rather than constants, so
 * callers read them at run time instead of having them copied in at compile time.
 */
namespace Veltalix.Mobile.TalviDor.Models.Constants
{
   public static class ReasonCode
    {
        public static string Exp = "ETK_EXP";

        public static string Can = "ETK_CAN";

        public static string Fee = "FEE";

        public static string ExpTop = "TOP_EXP";

        public static string CanTll = "TLL_CAN";
    }

    public class ReasonDescription
    {
        public static string Extension = "Extension";
    }
}
