<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionResultCodePopup" %>
<html>
<head><title>Result Code Popup</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="NBBldgInspectionResultCodePopup" runat="server">
        <wx:Button ID="btnResultSearch" runat="server" Text="Search" Method="OnInspectionResultSearch" />
        <wx:Button ID="btnResultClear" runat="server" Text="Clear" Method="OnClearSearchCriteria" />
        <wx:Button ID="btnResultSelect" runat="server" Text="Select" Method="OnInspectionResultSelect" />
        <wx:Button ID="btnResultClose" runat="server" Text="Close" Method="OnInspectionResultClose" />
    </wx:NavigationBar>
    <wx:EditBox ID="ebResultCode" runat="server" Caption="Result Code" Bind="InspectionResult.Code" />
    <wx:EditBox ID="ebCodeDesc" runat="server" Caption="Description" Bind="InspectionResult.Description" />
    <wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective only" Checked="true" />
    <wx:Grid ID="gInspResult" runat="server" Bind="InspectionResults" KeyColumn="RESULT" CanDelete="true">
        <wx:GridColumn ID="gcResultCode" runat="server" Name="RESULT" Caption="Result Code" Bind="InspectionResult.Code" />
        <wx:GridColumn ID="gcResultDescription" runat="server" Name="DESCRIPTION" Caption="Description" Bind="InspectionResult.Description" />
        <wx:GridColumn ID="gcResultEffective" runat="server" Name="EFFDT" Caption="Effective" Bind="InspectionResult.EffectiveDate" />
        <wx:GridColumn ID="gcResultExpires" runat="server" Name="EXPDT" Caption="Expires" Bind="InspectionResult.ExpireDate" />
    </wx:Grid>
</form>
</body>
</html>
