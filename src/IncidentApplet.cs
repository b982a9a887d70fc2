/*
 * Gives incident applets a way to reach the persons collection of the incident component held in
 * the shared component list.
 */
using Welririx.Core;
using Welririx.Core.Web;
using Welririx.Core.Business;
using Welririx.Core.Security;

using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for IncidentApplet.
	/// </summary>
	public class IncidentApplet : VisualApplet
	{
		/// <summary>
		/// Virtual, so a derived applet can name the component-list ID of its incident. With this
		/// base value the lookup uses an empty ID.
		/// </summary>
		protected virtual string m_INCIDENT
		{
			get { return("");}
		}

		private const string m_INCIDENTTYPE = "_INCIDENTTYPE";

		public object IncidentPersonsCollection
		{
			get 
			{
				// Looks the incident up by the ID from m_INCIDENT and reads its PersonIncKey
				// property.
				IComponent incidentCmp = CompList.GetByID(m_INCIDENT);
				return incidentCmp.GetProperty("Incident.PersonIncKey");
			}
		}
	}
}
