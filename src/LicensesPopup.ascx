<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:GroupBox ID="gbLicenseCriteria" runat="server" Caption="Search Criteria">
    <wx:EditBox ID="ebLicNumber" runat="server" Caption="License #" Bind="LicenseApplication.LicenseNumber" />
    <wx:EditBox ID="ebLicBusinessName" runat="server" Caption="Business Name" Bind="LicenseApplication.BusinessName" />
    <wx:EditBox ID="ebLicType" runat="server" Caption="License Type" Bind="LicenseApplication.LicenseType.LicenseType" />
</wx:GroupBox>
<wx:NavigationBar ID="nbSearch" runat="server">
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gdLicenses" runat="server" Bind="LicenseApplication" KeyColumn="LICNO" SortColumn="LICNO">
        <wx:GridColumn ID="gcLicNumber" runat="server" Name="LICNO" Caption="License #" Bind="LicenseApplication.LicenseNumber" />
        <wx:GridColumn ID="gcLicBusinessName" runat="server" Name="BUSNAME" Caption="Business Name" Bind="LicenseApplication.BusinessName" />
        <wx:GridColumn ID="gcLicDBAName" runat="server" Name="DBANAME" Caption="DBA Name" Bind="LicenseApplication.DBAName" />
        <wx:GridColumn ID="gcLicType" runat="server" Name="LICENSETYPE" Caption="License Type" Bind="LicenseApplication.LicenseType.LicenseType" />
        <wx:GridColumn ID="gcLicStatus" runat="server" Name="LICSTATUS" Caption="Status" Bind="LicenseApplication.BusinessLicenseStatus.Code" />
    </wx:Grid>
</wx:SearchGridLayout>
