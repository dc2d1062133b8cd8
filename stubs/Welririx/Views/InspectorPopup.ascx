<%-- Stand-in for the Welririx platform (not the real product): search layout of InspectorPopupApplet. --%>
<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
    <wx:EditBox ID="ebEmployeeID" runat="server" Caption="Employee ID" Bind="Employee.EmployeeID" />
    <wx:EditBox ID="ebName" runat="server" Caption="Name" Bind="Employee.Name" />
</wx:GroupBox>
<wx:NavigationBar ID="nbSearch" runat="server">
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gdInspectors" runat="server" Bind="Employee" KeyColumn="EMPLOYEEID" SortColumn="EMPNAME">
        <wx:GridColumn ID="gcEmployeeID" runat="server" Name="EMPLOYEEID" Caption="Employee ID" Bind="Employee.EmployeeID" />
        <wx:GridColumn ID="gcName" runat="server" Name="EMPNAME" Caption="Name" Bind="Employee.Name" />
        <wx:GridColumn ID="gcTitle" runat="server" Name="TITLE" Caption="Title" Bind="Employee.Title" />
    </wx:Grid>
</wx:SearchGridLayout>
