/*
 * Checks HtmlStyle.GetFormatedHTMLText on two full help pages, given white and black colour
 * strings: a page that already links style.css must come back unchanged, and a page with neither a
 * head nor a plain html tag must keep its body text.
 */
using DORRIFEN.Logic;
using NUnit.Framework;

namespace DORRIFEN.Tests.Resources
{
    /// <summary>
    /// Help texts are shown as HTML pages that link the program's style sheet.
    /// </summary>
    [TestFixture]
    public class HtmlStyleTest
    {
        [Test]
        public void AFullPageThatLinksTheStyleSheetIsShownAsItIs()
        {
            const string page = "<!DOCTYPE html><html><head><link rel=\"stylesheet\" href=\"style.css\"></head><body>Max forward speed</body></html>";

            Assert.AreEqual(page, HtmlStyle.GetFormatedHTMLText(page, "#FFFFFFFF", "#FF000000"));
        }

        [Test]
        public void AFullPageWithoutHeadOrHtmlTagKeepsItsText()
        {
            const string page = "<!DOCTYPE html><html lang=\"de\"><body>Max forward speed</body></html>";

            // Only containment is checked, so any markup the method adds around the text may go
            // anywhere.
            StringAssert.Contains("Max forward speed", HtmlStyle.GetFormatedHTMLText(page, "#FFFFFFFF", "#FF000000"));
        }
    }
}
