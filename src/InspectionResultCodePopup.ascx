<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.BusinessLicenseInspectionResultCodePopup" %>
<wx:EditBox ID="ebResultCode" runat="server" Caption="Result Code" Bind="InspectionResult.Code" />
<wx:EditBox ID="ebCodeDesc" runat="server" Caption="Description" Bind="InspectionResult.Description" />
<wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective only" Checked="true" />
<wx:NavigationBar ID="nbSearch" runat="server">
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gInspResult" runat="server" Bind="InspectionResult" KeyColumn="RESULT" SortColumn="RESULT">
        <wx:GridColumn ID="gcResultCode" runat="server" Name="RESULT" Caption="Result Code" Bind="InspectionResult.Code" />
        <wx:GridColumn ID="gcResultDescription" runat="server" Name="DESCRIPTION" Caption="Description" Bind="InspectionResult.Description" />
        <wx:GridColumn ID="gcResultEffective" runat="server" Name="EFFDT" Caption="Effective" Bind="InspectionResult.EffectiveDate" />
        <wx:GridColumn ID="gcResultExpires" runat="server" Name="EXPDT" Caption="Expires" Bind="InspectionResult.ExpireDate" />
    </wx:Grid>
</wx:SearchGridLayout>
