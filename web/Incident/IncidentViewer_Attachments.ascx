<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Attachments" %>
<wx:AttachmentsCtl ID="acAttachment" runat="server" />
