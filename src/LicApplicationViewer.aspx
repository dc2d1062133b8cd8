<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head><title>License</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbLicense" runat="server">
        <wx:Button ID="btnLicenseClose" runat="server" Text="Close" Method="CloseView" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbLicense" runat="server" Caption="License">
        <wx:EditBox ID="ebLicNumber" runat="server" Caption="License #" Bind="LicenseApplication.LicenseNumber" ReadOnly="true" />
        <wx:EditBox ID="ebLicType" runat="server" Caption="License Type" Bind="LicenseApplication.LicenseType.LicenseType" ReadOnly="true" />
        <wx:EditBox ID="ebLicStatus" runat="server" Caption="Status" Bind="LicenseApplication.BusinessLicenseStatus.Code" ReadOnly="true" />
        <wx:EditBox ID="ebLicBusinessName" runat="server" Caption="Business Name" Bind="LicenseApplication.BusinessName" ReadOnly="true" />
        <wx:EditBox ID="ebLicDBAName" runat="server" Caption="DBA Name" Bind="LicenseApplication.DBAName" ReadOnly="true" />
        <wx:EditBox ID="ebLicTypeOfBusiness" runat="server" Caption="Type of Business" Bind="LicenseApplication.TypeOfBusiness" ReadOnly="true" />
        <wx:EditBox ID="ebLicCategory" runat="server" Caption="License Category" Bind="LicenseApplication.LicenseCategory" ReadOnly="true" />
        <wx:EditBox ID="ebLicPriority" runat="server" Caption="Priority" Bind="LicenseApplication.Priority" ReadOnly="true" />
        <wx:EditBox ID="ebLicLocation" runat="server" Caption="Location" Bind="LicenseApplication.Location" ReadOnly="true" />
        <wx:EditBox ID="ebLicExpireDate" runat="server" Caption="Expires" Bind="LicenseApplication.ExpireDate" DataType="date" ReadOnly="true" />
        <wx:EditBox ID="ebLicGracePeriod" runat="server" Caption="Grace Period Ends" Bind="LicenseApplication.GracePeriodExpireDate" DataType="date" ReadOnly="true" />
        <wx:HTMLComments ID="hcLicComments" runat="server" Caption="Comments" Bind="LicenseApplication.Comments" />
    </wx:GroupBox>
    <wx:Grid ID="gdLicenseDetails" runat="server" Caption="License Details" Bind="LicenseApplication.LicenseDetails" KeyColumn="LICDTLKEY">
        <wx:GridColumn ID="gcLicDetailKey" runat="server" Name="LICDTLKEY" Caption="Key" Bind="LicenseDetail.LicenseDetailKey" HideAlways="true" />
        <wx:GridColumn ID="gcLicDetailType" runat="server" Name="LICDTLTYPE" Caption="License Detail" Bind="LicenseDetail.LicenseDetailType.Description" />
        <wx:GridColumn ID="gcLicDetailValue" runat="server" Name="DTLVALUE" Caption="Value" Bind="LicenseDetail.DetailValue" />
    </wx:Grid>
</form>
</body>
</html>
