// Stand-in for the I2 Localization plugin (plugin not available here).
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        // The translation table, term to text; a host fills it. A missing term comes back as itself.
        public static Dictionary<string, string> Terms = new Dictionary<string, string>();

        public static string Get(string Term, bool FixForRTL = false, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return Terms.TryGetValue(Term, out string text) ? text : Term;
        }
    }

    // Marks a string field as a term picked from a list in the editor.
    public class TermsPopup : PropertyAttribute
    {
        public TermsPopup(string filter = "")
        {
        }
    }
}
