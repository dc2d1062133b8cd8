// Stand-in for the Welririx platform (not the real product): the address text of grid columns.
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Property
{
    /// <summary>
    /// Text of a grid column that holds an address key (GridColumn.SourceMoniker names this applet,
    /// SourceMode how much to show): "Compact" is the street part (before the first comma), any
    /// other mode the full address.
    /// </summary>
    public class AddressColumnsApplet : VisualApplet
    {
        public string GetColumnText(object addressKey, string sourceMode)
        {
            int key = Converter.CastToInt(addressKey);
            Address address = (Address)ServerApplication.NewComponent("Welririx.Property.Address", null, CurrentUser);
            address.PrimaryKey = key;
            if (key <= 1 || !address.LoadByKey().IsSuccess)
            {
                return "";
            }
            string text = address.FullAddress;
            int comma = text.IndexOf(',');
            return sourceMode == "Compact" && comma > 0 ? text.Substring(0, comma) : text;
        }
    }
}
