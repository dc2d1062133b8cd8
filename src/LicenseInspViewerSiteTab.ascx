<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:NavigationBar ID="nbSite" runat="server">
    <wx:Button ID="btnAddressViewer" runat="server" Text="View Address" Method="OnAddressInfoViewer" />
</wx:NavigationBar>
<wx:EditBox ID="ebAddress" runat="server" Caption="Address" Bind="Inspection.LicenseApplication.Address.FullAddress" ReadOnly="true" />
<wx:EditBox ID="ebAsset" runat="server" Caption="Asset" Bind="Inspection.LicenseApplication.Asset.AssetKey" ReadOnly="true" PopupMethod="OnAssetInfoViewer" />
<wx:EditBox ID="ebApplLocation" runat="server" Caption="Location" Bind="Inspection.Location" ReadOnly="true" />
