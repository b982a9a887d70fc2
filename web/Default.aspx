<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>Incidents</title></head>
<body>
  <h1>Incidents</h1>
  <ul>
    <li><a id="IncidentTypes" href="Start.aspx?applet=Welririx.Incident.IncidentTypeBaseApplet">Incident types</a></li>
    <li><a id="CreateIncident" href="Start.aspx?applet=Welririx.Incident.CreateIncidentApplet">Create incident</a></li>
    <li><a id="LookupIncidents" href="Start.aspx?applet=Welririx.Incident.LookupIncidentApplet">Look up incidents</a></li>
  </ul>
</body>
</html>
