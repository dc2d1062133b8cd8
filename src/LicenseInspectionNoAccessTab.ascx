<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionNoAccessTab" %>
<p>You do not have access to view the details of this inspection.</p>
