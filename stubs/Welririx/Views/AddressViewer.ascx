<%-- Stand-in for the Welririx platform (not the real product): view of AddressViewerApplet. --%>
<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:NavigationBar ID="nbAddress" runat="server">
    <wx:Button ID="btnClose" runat="server" Text="Close" Method="CloseView" />
</wx:NavigationBar>
<wx:GroupBox ID="gbAddress" runat="server" Caption="Address">
    <wx:EditBox ID="ebAddrKey" runat="server" Caption="Address Key" Bind="Address.AddressKey" ReadOnly="true" />
    <wx:EditBox ID="ebFullAddress" runat="server" Caption="Address" Bind="Address.FullAddress" ReadOnly="true" />
</wx:GroupBox>
