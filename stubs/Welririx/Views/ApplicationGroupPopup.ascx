<%-- Stand-in for the Welririx platform (not the real product): search layout of ApplicationGroupPopupApplet. --%>
<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
    <wx:EditBox ID="ebGroupName" runat="server" Caption="Group Name" Bind="ApplicationGroup.ApplicationGroupName" />
</wx:GroupBox>
<wx:NavigationBar ID="nbSearch" runat="server">
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gdGroups" runat="server" Bind="ApplicationGroup" KeyColumn="APPGROUPKEY" SortColumn="APPGROUPNAME">
        <wx:GridColumn ID="gcGroupKey" runat="server" Name="APPGROUPKEY" Caption="Key" Bind="ApplicationGroup.ApplicationGroupKey" HideAlways="true" />
        <wx:GridColumn ID="gcGroupName" runat="server" Name="APPGROUPNAME" Caption="Group Name" Bind="ApplicationGroup.ApplicationGroupName" />
        <wx:GridColumn ID="gcDescription" runat="server" Name="DESCRIPT" Caption="Description" Bind="ApplicationGroup.Description" />
    </wx:Grid>
</wx:SearchGridLayout>
