/*
 * Turns a card payment result code into the French text shown to the user, or into an empty string
 * when the code is not in the table. The table is a dictionary local to GetMotifCore. The lambda
 * that method returns captures the dictionary, and GetMotif stores that lambda when the class is
 * first touched, so every later call to GetMotif uses the same table. Callers need no setup step
 * beyond invoking GetMotif(code). Nothing writes to the dictionary after it is built, so the
 * captured table never changes for the life of the lambda. Many codes share one message, so a
 * message cannot be traced back to a single code.
 */
using System;
using System.Collections.Generic;
using Veltalix.Mobile.Framework.Extensions;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    /// <summary>
    /// Maps card payment result codes to French messages for the user.
    /// </summary>
    public static class ResultCodePPSMotifErreur
    {
        /// <summary>
        /// Builds the table once and returns a lookup that closes over it, so each call skips
        /// rebuilding the dictionary.
        /// </summary>
        internal static Func<string, string> GetMotifCore()
        {
            // Keys must stay unique: a duplicate key makes the initializer throw when the static
            // field is set, which fails the type initializer. Two entries start with a space that
            // is shown as is.
            var motifs = new Dictionary<string, string>()
            {
                { "TRS0002", "Votre carte est arrivée à échéance. Vous ne pouvez plus l'utiliser" },
{ "TRS0003", "Erreur (transaction non aboutie)" },
{ "TRS0004", "Votre carte est bloquée suite aux informations que vous nous avez communiquées. Elle doit être remplacée." },
{ "TRS0005", "Votre carte est bloquée suite aux informations que vous nous avez communiquées. Elle doit être remplacée." },
{ "TRS0010", "Votre solde est insuffisant." },
{ "TRS0011", "Soupçon de doublon" },
{ "TRS0015", "Erreur (transaction non autorisée)" },
{ "TRS0016", "Code PIN incorrect" },
{ "TRS0017", "Dépassement essais code PIN INCORRECT" },
{ "TRS0018", "Dépassement essais code PIN" },
{ "TRS0019", "Cryptogramme incorrect" },
{ "TRS0020", "Cryptogramme incorrect" },
{ "TRS0021", "Devise non autorisée" },
{ "TRS0022", "Montant inférieur au minimum autorisé" },
{ "TRS0023", "Montant supérieur au maximum autorisé" },
{ "TRS0024", "Erreur (transaction non aboutie)" },
{ "TRS0025", "Erreur (transaction non aboutie)" },
{ "TRS0026", "Erreur (transaction non aboutie)" },
{ "TRS0027", "Erreur (transaction non aboutie)" },
{ "TRS0028", "Erreur (transaction non aboutie)" },
{ "TRS0031", "Votre carte est bloquée suite aux informations que vous nous avez communiquées. Elle doit être remplacée." },
{ "TRS0035", "Votre carte doit être activée avant la première utilisation." },
{ "TRS0036", "Erreur (transaction non aboutie)" },
{ "TRS0037", "Votre carte est endommagée. Elle doit être remplacée." },
{ "TRS0038", "Erreur (transaction non aboutie)" },
{ "TRS0041", "Erreur (transaction non aboutie)" },
{ "TRS0043", "Erreur (transaction non aboutie)" },
{ "TRS0045", "Erreur (transaction non aboutie)" },
{ "TRS0046", "Erreur (transaction non aboutie)" },
{ "TRS0048", "Commerçant non autorisé" },
{ "TRS0049", "Commerçant non autorisé" },
{ "TRS0050", "Commerçant non autorisé" },
{ "TRS0051", "Commerçant non autorisé" },
{ "TRS0052", "Erreur (transaction non aboutie)" },
{ "TRS0053", "Erreur (transaction non aboutie)" },
{ "TRS0058", " Erreur (transaction non aboutie)" },
{ "TRS0060", " Erreur (transaction non aboutie)" },
{ "TRS0074", "Erreur (transaction non aboutie)" },
{ "TRS0075", "Erreur (transaction non aboutie)" },
{ "TRS0080", "Erreur (transaction non aboutie)" },
{ "TRS0082", "Commerçant non autorisé" },
{ "TRS0084", "Erreur (transaction non autorisée)" },
{ "TRS0085", "Erreur (transaction non autorisée)" },
{ "TRS0086", "Erreur (transaction non aboutie)" },
{ "TRS0088", "Commerçant non autorisé" },
{ "TRS0089", "Erreur (transaction non aboutie)" },
{ "TRS0090", "Erreur (transaction non aboutie)" },
{ "TRS0092", "Erreur (transaction non autorisée)" },
{ "TRS0093", "Erreur (transaction non aboutie)" },
{ "TRS0096", "Erreur (transaction non aboutie)" },
{ "TRS0097", "Erreur (transaction non aboutie)" },
{ "TRS0098", "Erreur (transaction non autorisée)" },
{ "TRS0099", "Erreur (transaction non aboutie)" },
{ "TRS0100", "Cryptogramme incorrect" },
{ "TRS0101", "Erreur (transaction non aboutie)" },
{ "TRS0103", "Carte définitivement bloquée après la saisie de 3 codes PIN incorrects" },
{ "TRS0104", "Erreur (transaction non aboutie)" },
{ "TRS0105", "Erreur (transaction non aboutie)" },
{ "TRS0107", "Erreur (transaction non aboutie)" },
{ "TRS0109", "Erreur (transaction non aboutie)" },
{ "TRS0110", "Erreur (transaction non aboutie)" },
{ "TRS0122", "Dépassement du plafond quotidien" },
{ "TRS0123", "Dépassement du plafond quotidien" },
{ "TRS0128", "Dépassement du plafond hebdomadaire" },
{ "TRS0129", "Dépassement du plafond hebdomadaire" },
{ "TRS0152", "Erreur (transaction non aboutie)" },
{ "TRS0157", "Erreur (transaction non aboutie)" },
{ "TRS0158", "Erreur (transaction non aboutie)" },
{ "TRS0159", "Erreur (transaction non aboutie)" },
{ "TRS0163", "Erreur (transaction non aboutie)" },
{ "TRS0164", "Erreur (transaction non aboutie)" },
{ "TRS0165", "Erreur (transaction non aboutie)" },
{ "TRS0167", "Commerçant non autorisé" },
{ "TRS0169", "Erreur (transaction non aboutie)" },
{ "TRS0170", "Erreur (transaction non aboutie)" },
{ "TRS0171", "Erreur (transaction non aboutie)" },
{ "TRS0174", "Tentative d'utilisation hors périodes autorisées" },
{ "TRS0175", "Erreur (transaction non autorisée)" },
{ "TRS0176", "Dépassement du plafond quotidien" },
{ "TRS0178", "Erreur (transaction non aboutie)" },
{ "TRS0187", "Erreur (transaction non aboutie)" },
{ "TRS0188", "Erreur (transaction non aboutie)" },
{ "TRS0191", "Commerçant non autorisé" },
{ "TRS0193", "Erreur (transaction non aboutie)" },
{ "TRS0194", "Cryptogramme incorrect" },
{ "TRS0195", "Cryptogramme incorrect" },
{ "TRS0196", "Cryptogramme incorrect" },
{ "TRS0206", "Tentative d'utilisation hors des périodes autorisées" },
{ "TRS0218", "Paiement NFC refusé" },
{ "TRS9998", "Erreur (transaction non aboutie)" },
{ "TRS9999", "Erreur (transaction non aboutie)" },
            };

            // Unknown codes give an empty string, never null; a null code depends on the
            // TryGetValue extension.
            return code =>
            {
                // TryGetValue is called with one argument and its result is deconstructed into a
                // pair, so it resolves to an extension method rather than to the dictionary's own
                // out-parameter method. The dictionary uses the default string comparer, which is
                // ordinal and case-sensitive, and it matches keys whole. For example, "TRS0010"
                // finds "Votre solde est insuffisant.", while "trs0010" or "TRS0010 " with a
                // trailing space find nothing. Codes must therefore arrive in exactly the
                // upper-case, seven-character form used as keys.
                var (success, motif) = motifs.TryGetValue(code);
                // Every entry in the table has non-empty text, so an empty result marks a code
                // that is absent rather than a known code with a blank message. For example,
                // "TRS0001" is not a key and yields string.Empty, which a caller can test with
                // string.IsNullOrEmpty before showing anything. Different codes can yield
                // identical text: TRS0019 and TRS0020 both give "Cryptogramme incorrect", and
                // TRS0004, TRS0005 and TRS0031 share the blocked-card message.
                return success ? motif : string.Empty;
            };
        }

        /// <summary>
        /// Initialized once when the class is first used; the field is public and writable, so it
        /// can be replaced at run time.
        /// </summary>
        public static Func<string, string> GetMotif = GetMotifCore();
    }
}
