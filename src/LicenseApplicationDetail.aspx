<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head><title>License Details</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbLicenseDetail" runat="server">
        <wx:Button ID="btnEditDetail" runat="server" Text="Edit" Method="OnEditDetail" />
        <wx:Button ID="btnSaveDetail" runat="server" Text="Save" Method="OnSaveDetail" />
        <wx:Button ID="btnCloseDetail" runat="server" Text="Close" Method="OnClose" />
    </wx:NavigationBar>
    <wx:EditBox ID="ebDetailLicenseNo" runat="server" Caption="License #" Bind="LicenseApplication.LicenseNumber" ReadOnly="true" />
    <wx:Grid ID="gdDetails" runat="server" Bind="LicenseApplication.LicenseDetails" KeyColumn="LICDTLKEY">
        <wx:GridColumn ID="gcDetailKey" runat="server" Name="LICDTLKEY" Caption="Key" Bind="LicenseDetail.LicenseDetailKey" HideAlways="true" />
        <wx:GridColumn ID="gcDetailType" runat="server" Name="LICDTLTYPE" Caption="License Detail" Bind="LicenseDetail.LicenseDetailType.Description" />
        <wx:GridColumn ID="gcDetailValue" runat="server" Name="DTLVALUE" Caption="Value" Bind="LicenseDetail.DetailValue" />
    </wx:Grid>
    <wx:GroupBox ID="gbDetail" runat="server" Caption="Detail">
        <wx:EditBox ID="ebDetailType" runat="server" Caption="License Detail" Bind="LicenseDetail.LicenseDetailType.Description" ReadOnly="true" />
        <wx:EditBox ID="ebDetailDescription" runat="server" Caption="Description" Bind="LicenseDetail.Description" />
        <wx:EditBox ID="ebDetailValue" runat="server" Caption="Value" Bind="LicenseDetail.DetailValue" />
        <wx:EditBox ID="ebDetailComments" runat="server" Caption="Comments" Bind="LicenseDetail.Comments" TextMode="MultiLine" Rows="3" />
    </wx:GroupBox>
</form>
</body>
</html>
