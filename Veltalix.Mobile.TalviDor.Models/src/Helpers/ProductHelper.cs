/*
 * Converts between product code strings and WalletProductCode values.
 */
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Models.Helpers
{
	public static class ProductHelper
	{
		/// <summary>
		/// Matching is case-insensitive. Each of the first four products accepts two spellings, so
		/// "etr" and "TRE" both map to TRE. Null, empty or unknown text gives UNKNOWN.
		/// </summary>
		public static WalletProductCode ToEnum(this string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return WalletProductCode.UNKNOWN;
			}
			switch (code.ToUpper())
			{
				case "TCE":
				case "ETC":
					return WalletProductCode.TCE;
				case "TRE":
				case "ETR":
					return WalletProductCode.TRE;
				case "SCE":
				case "ESC":
					return WalletProductCode.SCE;
				case "ECE":
				case "EEC":
					return WalletProductCode.ECE;
				case "CVE":
					return WalletProductCode.CVE;
				case "TRL":
					return WalletProductCode.TRL;
				case "TCL":
					return WalletProductCode.TCL;
				default:
					return WalletProductCode.UNKNOWN;
			}
		}

		/// <summary>
		/// Returns a spelling with only its first letter upper-case, so ToEnum("tre") followed by
		/// this gives "Etr". UNKNOWN and unlisted values give an empty string.
		/// </summary>
		public static string EnumToPpsString(WalletProductCode code)
		{
			switch (code)
			{
				case WalletProductCode.TRE:
					return "Etr";
				case WalletProductCode.TCE:
					return "Etc";
				case WalletProductCode.SCE:
					return "Esc";
				case WalletProductCode.ECE:
					return "Eec";
				case WalletProductCode.CVE:
					return "Cve";
				case WalletProductCode.TRL:
					return "Trl";
				case WalletProductCode.TCL:
					return "Tcl";
				default:
					return "";
			}
		}
	}
}
