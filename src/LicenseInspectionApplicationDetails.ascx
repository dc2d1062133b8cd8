<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:NavigationBar ID="nbLicenseDetails" runat="server">
    <wx:Button ID="btnAddLicenseDetail" runat="server" Text="Add" Method="OnAddLicenseDetail" />
    <wx:Button ID="btnEditLicenseDetail" runat="server" Text="Edit" Method="OnEditDetail" />
</wx:NavigationBar>
<wx:Grid ID="gridApplicationDetails" runat="server" Bind="Inspection.LicenseApplication.LicenseDetails" KeyColumn="LICDTLKEY">
    <wx:GridColumn ID="gcLicDetailKey" runat="server" Name="LICDTLKEY" Caption="Key" Bind="LicenseDetail.LicenseDetailKey" HideAlways="true" />
    <wx:GridColumn ID="gcLicDetailType" runat="server" Name="LICDTLTYPE" Caption="License Detail" Bind="LicenseDetail.LicenseDetailType.Description" />
    <wx:GridColumn ID="gcLicDetailValue" runat="server" Name="DTLVALUE" Caption="Value" Bind="LicenseDetail.DetailValue" />
</wx:Grid>
