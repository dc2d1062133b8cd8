// Stand-in for the Welririx platform (not the real product): the address viewer.
using System.Web;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Property
{
    /// <summary>
    /// Shows an address (inspection viewer OnAddressInfoViewer) on the platform's view page.
    /// </summary>
    public class AddressViewerApplet : ChildVisualApplet
    {
        public const string LayoutPath = "/Welririx/AddressViewer.ascx";

        public Result InitView(int addressKey, bool modal)
        {
            Address address = (Address)ServerApplication.NewComponent("Welririx.Property.Address", null, CurrentUser);
            address.PrimaryKey = addressKey;
            Result res = address.LoadByKey();
            if (res.IsNoDataFound)
            {
                return OpenMessageBox("Address " + addressKey + " was not found.");
            }
            CompList.Add(address, "Address");
            string url = "/Welririx/View.aspx?path=" + HttpUtility.UrlEncode(LayoutPath);
            return res.HasFailed ? res : modal ? OpenModalWindow(url, 500, 300, "Address") : SetViewPage(url);
        }
    }
}
