<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebCondLicenseStatus" runat="server" Caption="License Status" Bind="Inspection.LicenseApplication.BusinessLicenseStatus.Code" ReadOnly="true" />
<wx:EditBox ID="ebCondGracePeriod" runat="server" Caption="Grace Period Ends" Bind="Inspection.LicenseApplication.GracePeriodExpireDate" DataType="date" ReadOnly="true" />
