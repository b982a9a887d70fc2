/*
 * Drives the "Link Incidents" popup, which collects an incident number and hands it back to the
 * applet that opened it. InitView(int, string) records whether the caller is a service request or
 * a case, along with its number, in state values. InitialLoad and OpenIncidentLookup read those
 * values back to relabel the field and to choose how to call the lookup applet. The lookup's
 * callback writes the selected key into ebLinkTo, and OnLinkIncident returns that value through
 * CloseModalView. CleanUpStateSettings removes the three state values.
 */
using System;

namespace Welririx.Incident
{
	using Welririx.Core;
	using Welririx.Core.Web;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.Core.Security;
	using Welririx.Core.Business;

	/// <summary>
	/// Summary description for LinkedIncidentApplet.
	/// </summary>
	public class LinkedIncidentApplet : ChildVisualApplet
	{
		private const string m_REQUESTLABELTXT = "Link selected request to";

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/LinkIncidentPopup.aspx";
			}
		}
		/// <summary>
		/// Initialize default member variables
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			
			// base default values
			res = base.SetDefaultValues();
			if (res.IsSuccess)
			{
				// Empties the component list, so this applet holds no business components and
				// works only through control and state values.
				res = CompList.Clear(); ;
			}
			
			return res;
		}

		protected override void CleanUpStateSettings()
		{
            base.CleanUpStateSettings();
			ClearStateValue("ServiceRequestNumber");
			ClearStateValue("FromType");
			ClearStateValue("ApplicationNumber");
		}
		
		
		/// <summary>
		/// Handles the view initialization
		/// </summary>
		/// <returns>Result</returns>
		public override Result InitView()
		{
			Result res = Result.Success;

			// load applet
			res = OpenModalWindow(PageUrl, 350, 306, "Link Incidents");

			return res;
		}
		public Result InitView(int keyNumber, string sType)
		{
			Result res = Result.Success;
			
			// Only the exact strings "ServiceRequest" and "Case" store anything. Any other type
			// still opens the window, but with no number saved.
			if (sType == "ServiceRequest")
			{
				SaveStateValue("ServiceRequestNumber",keyNumber);
				SaveStateValue("FromType", sType);
			}
			if (sType == "Case")
			{
				SaveStateValue("ApplicationNumber",keyNumber);
				SaveStateValue("FromType", sType);
			}
			

			// load applet
			res = OpenModalWindow(PageUrl, 350, 306, "Link Incidents");
			
			return res;
		}
		/// <summary>
		/// Initial load of the view; sets the link label when called from a service request
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			res = base.InitialLoad();  // Mandatory

			// Only a service-request caller gets the alternative label. A case caller or a plain
			// InitView keeps the label from the markup.
			if ((string) GetStateValue("FromType") == "ServiceRequest")
				SetControlAttribute("ebLinkTo", "LabelText", m_REQUESTLABELTXT);

			return res;
		}

		/// <summary>
		/// Triggered when user click the "Link" button, saves the incident # and returns to parent applet
		/// </summary>
		public Result OnLinkIncident()
		{
			Result res = Result.Success;

			object keyNumber = GetControlValue("ebLinkTo");
			// Returns the raw control value to the parent applet. It may be empty if the user
			// clicked Link without entering a number.
			res = CloseModalView(keyNumber);		
			
			return res;
		}

		/// <summary>
		/// Closes the window without doing anything.
		/// </summary>
		public Result ClosePopupNoAction()
		{
			Result res = Result.Success;

		
			// Passing false instead of an incident number lets the parent's callback tell a cancel
			// apart from a link.
			res = CloseModalView(false);

			return res;
		}

		public Result OpenIncidentLookup()
		{
			Result res = Result.Success;



			int iServiceRequestNumber = Converter.CastToInt(GetStateValue("ServiceRequestNumber"));
			int iApplicationNumber = Converter.CastToInt(GetStateValue("ApplicationNumber"));

			// The service-request number is checked first. For example, if ServiceRequestNumber is
			// 0 and ApplicationNumber is 42, the lookup is called with 42 and "Case". If neither
			// is above 1, it is called with only true.
			if (iServiceRequestNumber > 1)
			{
				string	sType = (string) GetStateValue("FromType");
				res = CallChildApplet("Welririx.Incident.LookupIncidentApplet", new EventDelegate(CallBackDelegate), iServiceRequestNumber, "ServiceRequest");
			}
			else if (iApplicationNumber > 1)
			{
				string	sType = (string) GetStateValue("FromType");
				res = CallChildApplet("Welririx.Incident.LookupIncidentApplet", new EventDelegate(CallBackDelegate), iApplicationNumber, "Case");
			}
			else
			{
				res = CallChildApplet("Welririx.Incident.LookupIncidentApplet", new EventDelegate(CallBackDelegate), true);
			}

			return res;
		}

		public Result CallBackDelegate(params object[] info)
		{
			Result res = Result.Success;
			
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				GridState gs = info[0] as GridState;
				// Only a non-null selected key overwrites ebLinkTo, so a lookup closed without a
				// selection leaves the field as it was.
				if (gs.SelectedKey != null)
				{
					string IncidentKey = gs.SelectedKey.ToString();
					SetControlValue("ebLinkTo", IncidentKey);
				}
			}
			return res;
		}

		protected Result HandleSessionExpiration()
		{
			Result res = Result.Success;

			// The view is closed only if showing the message succeeded. Otherwise the failed
			// result is returned and the view stays open.
			res = OpenMessageBox("Your session has expired.");

			if (res.IsSuccess)
			{
				res = CloseView();
			}

			return res;
		}
	}
}
