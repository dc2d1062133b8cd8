<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionDetailBlankPage" %>
<p>Select an inspection detail to see it here.</p>
