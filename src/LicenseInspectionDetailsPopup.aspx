<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionDetailsPopupGrid" %>
<html>
<head><title>Inspection Detail Types</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="PageNavBar" runat="server">
        <wx:Button ID="NavBarSelectButton" runat="server" Text="Select" Method="OnGridSelected" />
        <wx:Button ID="button1" runat="server" Text="Use Marked Row" Method="OnRowSelected" />
        <wx:Button ID="button2" runat="server" Text="Cancel" Method="CloseModalView" />
        <wx:Button ID="button3" runat="server" Text="Help" Visible="false" />
    </wx:NavigationBar>
    <wx:Grid ID="InspectionDetailTypeGrid" runat="server" KeyColumn="APLICINSPDTLTYPEKEY">
        <wx:GridColumn ID="intName" runat="server" Name="APLICINSPDTLTYPEKEY" Caption="Key" Bind="InspectionDetailType.InspectionDetailTypeKey" HideAlways="true" />
        <wx:GridColumn ID="gridColumn1" runat="server" Name="DESCRIPT" Caption="Inspection Detail" Bind="InspectionDetailType.Description" />
        <wx:GridColumn ID="gridColumn2" runat="server" Name="DISPLAYNAME" Caption="Add-on Condition" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" />
        <wx:GridColumn ID="gridColumn3" runat="server" Name="DISPLAYORDER" Caption="Order" Bind="InspectionDetailType.DisplayOrder" HideAlways="true" />
        <wx:GridColumn ID="gridColumn4" runat="server" Name="PAGEPATH" Caption="Page" Bind="InspectionDetailType.PagePath" HideAlways="true" />
        <wx:GridColumn ID="gridColumn5" runat="server" Name="CLASSNAME" Caption="Class" Bind="InspectionDetailType.ClassName" HideAlways="true" />
        <wx:GridColumn ID="gridColumn6" runat="server" Name="ACCESSID" Caption="Access" Bind="InspectionDetailType.AccessItem" HideAlways="true" />
    </wx:Grid>
</form>
</body>
</html>
