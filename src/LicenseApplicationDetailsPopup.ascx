<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:NavigationBar ID="nbSearch" runat="server">
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gdDetailTypes" runat="server" Bind="LicenseDetailType" KeyColumn="LICDTLTYPEKEY" SortColumn="DESCRIPT">
        <wx:GridColumn ID="gcDetailTypeKey" runat="server" Name="LICDTLTYPEKEY" Caption="Key" Bind="LicenseDetailType.LicenseDetailTypeKey" HideAlways="true" />
        <wx:GridColumn ID="gcDetailTypeDescription" runat="server" Name="DESCRIPT" Caption="License Detail" Bind="LicenseDetailType.Description" />
        <wx:GridColumn ID="gcDetailTypeLicenseType" runat="server" Name="LICENSETYPE" Caption="License Type" Bind="LicenseDetailType.LicenseType.LicenseType" />
        <wx:GridColumn ID="gcDetailTypeClass" runat="server" Name="CLASSNAME" Caption="Class" Bind="LicenseDetailType.ClassName" HideAlways="true" />
    </wx:Grid>
</wx:SearchGridLayout>
