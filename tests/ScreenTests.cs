// Job 9: screens with no logic of their own open and show their controls: each view of the module declares every control its code-behind holds.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Welririx.CDR.BusinessLicense;
using Xunit;

namespace Welririx.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void EveryViewDeclaresTheControlsItsCodeBehindHolds()
        {
            // The module's assembly is found through one of its types, and each code-behind type
            // is resolved in it.
            Assembly module = typeof(LicenseComplianceInfo).Assembly;
            int checkedViews = 0;
            foreach (string view in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Views")))
            {
                string markup = File.ReadAllText(view);
                // The class named in the view's Inherits attribute is looked up; views whose class
                // is not in the module are skipped.
                Type codeBehind = module.GetType(Regex.Match(markup, "Inherits=\"([^\"]+)\"").Groups[1].Value);
                if (codeBehind == null)
                {
                    continue;
                }
                checkedViews++;
                // Only non-public instance fields declared on the code-behind class itself, of a
                // Control type, are checked.
                foreach (FieldInfo f in codeBehind.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType)))
                {
                    // The ID is matched case-insensitively anywhere in the markup.
                    Assert.True(Regex.IsMatch(markup, "ID=\"" + f.Name + "\"", RegexOptions.IgnoreCase), Path.GetFileName(view) + " lacks " + f.Name);
                }
            }
            // At least twenty views must be checked, so that a missing Views folder or unresolved
            // classes cannot let the test pass with nothing checked.
            Assert.True(checkedViews >= 20);
        }
    }
}
