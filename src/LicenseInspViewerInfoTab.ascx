<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:NavigationBar ID="nbLicenseInfo" runat="server">
    <wx:Button ID="btnLicenseViewer" runat="server" Text="View License" Method="OnLicenseViewer" />
</wx:NavigationBar>
<wx:EditBox ID="ebInfoLicenseNo" runat="server" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" ReadOnly="true" />
<wx:EditBox ID="ebInfoLicenseType" runat="server" Caption="License Type" Bind="Inspection.LicenseApplication.LicenseType.LicenseType" ReadOnly="true" />
<wx:EditBox ID="ebInfoLicenseStatus" runat="server" Caption="Status" Bind="Inspection.LicenseApplication.BusinessLicenseStatus.Code" ReadOnly="true" />
<wx:EditBox ID="PriorityEditBox" runat="server" Caption="Priority" Bind="Inspection.LicenseApplication.Priority" ReadOnly="true" />
<wx:EditBox ID="ebLicenseCategory" runat="server" Caption="License Category" Bind="Inspection.LicenseApplication.LicenseCategory" ReadOnly="true" />
<wx:EditBox ID="ebTypeOfBusiness" runat="server" Caption="Type of Business" Bind="Inspection.LicenseApplication.TypeOfBusiness" ReadOnly="true" />
<wx:EditBox ID="ebBusinessName" runat="server" Caption="Business Name" Bind="Inspection.LicenseApplication.BusinessName" ReadOnly="true" />
<wx:EditBox ID="ebDBAName" runat="server" Caption="DBA Name" Bind="Inspection.LicenseApplication.DBAName" ReadOnly="true" />
<wx:HTMLComments ID="ebComments" runat="server" Caption="License Comments" Bind="Inspection.LicenseApplication.Comments" ReadOnly="true" />
