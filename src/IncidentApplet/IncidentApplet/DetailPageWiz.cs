/*
 * Runs a small wizard for the page attached to an incident detail type or incident event type,
 * offering four numbered choices: create a page, edit it, pick one from a list, or delete it.
 * InitView stores the type's class name, description, key and a default choice in state, then
 * opens a modal page. InitialLoad preselects the radio group from that stored choice. OnNext
 * (detail types) or OnNextEventDetail (event types) acts on the chosen number, either through a
 * child applet whose close handler ends the wizard or, for delete, by checking IsPageInUse and
 * closing directly. CleanUpStateSettings removes the stored keys.
 */
#region Using directives

using System;
using Welririx.Core;
using Welririx.Core.AgencyUtils;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

#endregion

namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for DetailPageWiz.
	/// </summary>
	///
	[System.Runtime.InteropServices.GuidAttribute("F44FA319-BD94-46fa-88B2-BD38635F58BD")]
	public class DetailPageWiz : Welririx.UI.Web.ChildVisualApplet
	{

		#region Constants
		/// <summary>
		/// Relative folder passed to the page-creation wizard in case 1 of both OnNext methods.
		/// </summary>
		private const string m_DEFAULTPATH = @"Incident/";
		#endregion

		#region Constructors

		public DetailPageWiz()
			: base()
		{
		}
		#endregion Constructors


		#region Override methods
		/// <summary>
		/// Preselects the radio group from the RadioBtnSetting value that InitView saved, so the
		/// shown choice reflects whether the type already has a page.
		/// </summary>
		protected override Welririx.Core.Result InitialLoad()
		{
			Welririx.Core.Result	result	=	Welririx.Core.Result.Success;

			this.SetControlValue("rbDetail",((string) GetStateValue("RadioBtnSetting")));

			result	=	base.InitialLoad();

			return result;
		}

		/// <summary>
		/// Both branches store the same four state keys and differ only in the key property and the
		/// page they open. Any other kind of value leaves state untouched and returns Success
		/// without opening a window.
		/// </summary>
		public override Welririx.Core.Result InitView(object val)
		{
			Welririx.Core.Result	result	= Welririx.Core.Result.Success;

			try
			{
				int			radioBtnSetting;
				string		className;
				string		description;

				string 		title;

				title 	= 	LoadLocalString("IncidentEventDetail");

				if (val is IIncidentDetailType)
				{
					IIncidentDetailType	detailType	= (IIncidentDetailType) val;

					className 		= 	detailType.ClassName;
					description		=	detailType.Description;

					// The default choice is 1 (create) when the type has no page and 2 (edit) when
					// ClassName is set. For example, ClassName "" gives 1 and "A.B.Page" gives 2.
					// These are the case numbers used in OnNext.
					radioBtnSetting	= 	1;

					if ( className.Length > 0 )
					{
						radioBtnSetting = 2;
					}

					// The key is kept so that IsPageInUse can skip this type when it looks for
					// other users of the same page.
					SaveStateValue("RadioBtnSetting",radioBtnSetting.ToString());
					SaveStateValue("ClassName", className);
					SaveStateValue("Description", description);
					SaveStateValue("DetailTypeKey", detailType.IncidentDetailTypeKey);

					result	=	OpenModalWindow(PagePath + @"/IncDetail.aspx", 320, 236, title);

				}
				else if (val is IIncidentEventType)
				{
					IIncidentEventType	eventType	= (IIncidentEventType) val;

					className 		= 	eventType.ClassName;
					description		=	eventType.Description;

					// Uses the same defaulting rule as the detail-type branch; OnNextEventDetail
					// reads this value later.
					radioBtnSetting	= 	1;

					if ( className.Length > 0 )
					{
						radioBtnSetting = 2;
					}

					SaveStateValue("RadioBtnSetting",radioBtnSetting.ToString());
					SaveStateValue("ClassName", className);
					SaveStateValue("Description", description);
					SaveStateValue("DetailTypeKey", eventType.IncidentEventTypeKey);

					result	=	OpenModalWindow(PagePath + @"/IncEventDetail.aspx", 320, 236, title);
				}
			}
			catch (Exception exception)
			{
				// Code 1001 marks a failure while opening the wizard. The exception is shown in an
				// error box and the failed result goes back to the caller.
				result = new Result(this, 1001, ResultSeverity.Error,	"There was an error while opening the Detail Wizard", exception);
				OpenErrorBox(exception);
			}

			return	result;
		}

		/// <summary>
		/// Returns true when another type already uses page as its ClassName, and in that case
		/// shows one message box listing each such use.
		/// </summary>
		private bool IsPageInUse(string page, bool bEventPage)
		{
			bool bInUse = false;
			Result		result	=	Result.Success;
			String		szMessage = "";
			// The key saved by InitView identifies the type being deleted. A match on this key is
			// that type itself and is not counted as a conflict.
			int iKey = (int)GetStateValue("DetailTypeKey");

			IIncidentDetailTypeCollection details = (IIncidentDetailTypeCollection)NewComponent("Welririx.Incident.IncidentDetailTypeCollection");
			IIncidentEventTypeCollection eventTypes = (IIncidentEventTypeCollection)NewComponent("Welririx.Incident.IncidentEventTypeCollection");
			
			// an event type's page is checked against the other event types, a detail type's against the other detail types
			result = bEventPage ? eventTypes.Load() : details.Load();

			if (result.IsSuccess && details != null)
			{
				// The message starts with the localized 'Page Used' text. One incident-code part
				// and one detail-type part are appended for each conflicting type.
				String strPageUsedMessage = "Page Used";
				result = LoadLocalString(ref strPageUsedMessage, "PageUsed");
				// If the lookup fails or finds no data, a StringNotFound notice for the missing
				// text is shown and processing continues. The same pattern recurs for every
				// localized string in this file.
				if (result.IsSuccess == false || result.IsNoDataFound == true)
				{
					String strBadLoad = "International String Not Found (63)";
					result = LoadLocalString(ref strBadLoad, "StringNotFound", strPageUsedMessage);
					OpenMessageBox(strBadLoad);
				}
				szMessage += strPageUsedMessage;

				foreach (IIncidentDetailType detail in details)
				{
					if (detail.ClassName == page && detail.IncidentDetailTypeKey != iKey)
					{
						string s1 = "Incident Code";
						result = LoadLocalString(ref s1, "IncidentCode");
						if (result.IsSuccess == false || result.IsNoDataFound == true)
						{
							String strBadLoad = "International String Not Found (64)";
							result = LoadLocalString(ref strBadLoad, "StringNotFound", s1);
							OpenMessageBox(strBadLoad);
						}
						// The localized text serves as the format pattern, and the owning
						// incident's code is its argument.
						s1 = string.Format(s1, detail.IncidentType.IncidentCode);

						string s2 = "Detail Type";
						result = LoadLocalString(ref s2, "DetailType");
						if (result.IsSuccess == false || result.IsNoDataFound == true)
						{
							String strBadLoad = "International String Not Found (65)";
							result = LoadLocalString(ref strBadLoad, "StringNotFound", s2);
							OpenMessageBox(strBadLoad);
						}
						s2 = string.Format(s2, detail.Description);

						szMessage += s1;
						szMessage += s2;

						bInUse = true;
					}
				}

				foreach (IIncidentEventType eventType in eventTypes)
				{
					if (eventType.ClassName == page && eventType.IncidentEventTypeKey != iKey)
					{
						// These are the same two message parts as for detail types, built from the
						// event type's incident code and description.
						szMessage += string.Format(LoadLocalString("Incident Code", "IncidentCode"), eventType.IncidentType.IncidentCode);
						szMessage += string.Format(LoadLocalString("Detail Type", "DetailType"), eventType.Description);
						bInUse = true;
					}
				}
			}
			// The message box appears only when a conflict was found; otherwise false is returned
			// without any message.
			if (bInUse)
			{
				OpenMessageBox(szMessage);
			}

			return bInUse;
		}

		#endregion Override methods

		#region OnClick Event Handlers

		/// <summary>
		/// Acts on the selected choice for a detail type. Cases 1 and 3 hand control to a child
		/// applet whose close handler ends this wizard, while case 4 closes it directly.
		/// </summary>
		public Welririx.Core.Result OnNext()
		{
			Welririx.Core.Result	result	=	Welririx.Core.Result.Success;

			string	path	=	m_DEFAULTPATH;
			string	title;
			// The radio value is parsed as the choice number. Any number other than 1 to 4 falls
			// to default and does nothing.
			int		detail	=	int.Parse( (string) GetControlValue(GetDecoratedName("rbDetail"))	);
			string	className;
			string	description;

			className = (string) GetStateValue("ClassName");
			description = (string) GetStateValue("Description");

			switch	(detail)
			{
				case	1:		//	create detail

					title =	"Create Incident Detail";
					result = LoadLocalString(ref title, "CreateIncidentDetail");
					if (result.IsSuccess == false || result.IsNoDataFound == true)
					{
						String strBadLoad = "International String Not Found (66)";
						result = LoadLocalString(ref strBadLoad, "StringNotFound", title);
						OpenMessageBox(strBadLoad);
					}

					// Starts the page-creation wizard with the title, the owning component name,
					// the popup applet and the Incident/ folder. DetailCreatePageClosed receives
					// its reply.
					result	=	CallChildApplet(@"Welririx.Core.AgencyUtils.CreateDetailPageWizard",new EventDelegate(DetailCreatePageClosed),title,"Welririx.Incident.Incident","Welririx.Incident.IncDetailsPopupApplet",path);

					break;

				case	2:		//  edit an existing detail

					// Edit and delete need an existing page. With an empty ClassName these cases
					// do nothing and the wizard stays open.
					if ( className.Length > 0 )
					{
						title = "Edit Incident Detail";

						result = LoadLocalString(ref title, "EditIncident");
						if (result.IsSuccess == false || result.IsNoDataFound == true)
						{
							String strBadLoad = "International String Not Found (67)";
							result = LoadLocalString(ref strBadLoad, "StringNotFound", title);
							OpenMessageBox(strBadLoad);
						}
						result = CallChildApplet("Welririx.Content.Editor.PageEditorApplet", new EventDelegate(DetailEditPageClosed), false, className, title, description);
					}

					break;

				case	3:		//  select from the list
					
					result	=	CallChildApplet("Welririx.Incident.IncDetailsPopupApplet",new EventDelegate(SelectDetailPageClosed));

					break;

				case	4:      //  delete the incident detail

					if ( className.Length > 0 )
					{
						// Slot 0 holds a class name, slot 1 an action code and slot 2 the page to
						// delete. An unused page closes with {"", 4, className}. A page still in
						// use closes with {className, 1, ""}, after IsPageInUse has already shown
						// its users.
						object[] retValue = { "" , 1 , ""};

						if (!IsPageInUse(className, false))
						{
							retValue[1] = 4;
							retValue[2] = className;
						}
						else
						{
							retValue[0] = className;
						}

						CloseModalView(retValue);						
					}

					break;

				default:
					break;
			}

			return result;
		}

		/// <summary>
		/// Follows the same flow as OnNext for event types. Create passes the IncidentEvent
		/// component and the event popup, select opens EventDetailsPopupApplet, and delete checks
		/// against other event types.
		/// </summary>
		public Welririx.Core.Result OnNextEventDetail()
		{
			Welririx.Core.Result	result	=	Welririx.Core.Result.Success;

			string	path	=	m_DEFAULTPATH;
			string	title;
			int		detail	=	int.Parse( (string) GetControlValue(GetDecoratedName("rbDetail"))	);
			string	className;
			string	description;

			className = (string) GetStateValue("ClassName");
			description = (string) GetStateValue("Description");

			switch	(detail)
			{
				case	1:		//	create detail

					title =	"Create Event Detail";
					result = LoadLocalString(ref title, "CreateEventDetail");
					if (result.IsSuccess == false || result.IsNoDataFound == true)
					{
						String strBadLoad = "International String Not Found (66)";
						result = LoadLocalString(ref strBadLoad, "StringNotFound", title);
						OpenMessageBox(strBadLoad);
					}

					result	=	CallChildApplet(@"Welririx.Core.AgencyUtils.CreateDetailPageWizard",new EventDelegate(DetailCreatePageClosed),title,"Welririx.Incident.IncidentEvent","Welririx.Incident.EventDetailsPopupApplet",path);

					break;

				case	2:		//  edit an existing detail

					if ( className.Length > 0 )
					{
						title = "Edit Event Detail";

						result = LoadLocalString(ref title, "EditIncident");
						if (result.IsSuccess == false || result.IsNoDataFound == true)
						{
							String strBadLoad = "International String Not Found (67)";
							result = LoadLocalString(ref strBadLoad, "StringNotFound", title);
							OpenMessageBox(strBadLoad);
						}
						result = CallChildApplet("Welririx.Content.Editor.PageEditorApplet", new EventDelegate(DetailEditPageClosed), false, className, title, description);
					}

					break;

				case	3:		//  select from the list
					
					result	=	CallChildApplet("Welririx.Incident.EventDetailsPopupApplet",new EventDelegate(SelectDetailPageClosed));

					break;

				case	4:      //  delete the incident detail

					if ( className.Length > 0 )
					{
						object[] retValue = { "" , 1 , ""};

						if (!IsPageInUse(className, true))
						{
							retValue[1] = 4;
							retValue[2] = className;
						}
						else
						{
							retValue[0] = className;
						}

						CloseModalView(retValue);						
					}

					break;

				default:
					break;
			}

			return result;
		}


		#endregion OnClick Event handlers

		#region OpenPageResultHandler

		/// <summary>
		/// Editing sends nothing back to the parent, so the wizard remains open after the editor
		/// closes.
		/// </summary>
		public Welririx.Core.Result DetailEditPageClosed(params object[] val)
		{
			Welririx.Core.Result	result	=	Welririx.Core.Result.Success;

			return	result;
		}

		/// <summary>
		/// Rejoins the namespace part and class part sent back by the popup. For example, "A.B" and
		/// "Page" become "A.B.Page", which is returned with action code 3. If either part is empty,
		/// nothing is closed.
		/// </summary>
		public Welririx.Core.Result SelectDetailPageClosed(params object[] val)
		{
			Welririx.Core.Result	result	=	Welririx.Core.Result.Success;
			object[] retValue = {"" , 3};

			if	( (val.Length > 0) && (val[0].ToString().Length > 0) && (val[1].ToString().Length > 0)	)
			{
				retValue[0] = val[0].ToString() + "." + val[1].ToString();
				CloseModalView(retValue);
			}
			return	result;
		}

		/// <summary>
		/// Performs the same join as SelectDetailPageClosed, but the closing array carries action
		/// code 1 for a newly created page.
		/// </summary>
		public Welririx.Core.Result DetailCreatePageClosed(params object[] val)
		{
			Welririx.Core.Result	result	=	Welririx.Core.Result.Success;
			object[] retValue = {"" , 1};

			if (	(val.Length > 0) && (val[0].ToString().Length > 0) && (val[1].ToString().Length > 0) )
			{
				retValue[0] = val[0].ToString() + "." + val[1].ToString();
				CloseModalView(retValue);
			}
			return	result;
		}
		#endregion OpenPageResultHandler

		#region CleanUpStateSettings override

		/// <summary>
		/// Base cleanup runs first. Then the four keys written by InitView are cleared so that a
		/// later opening does not see stale values.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			// Remove only our state settings
			ClearStateValue("RadioBtnSetting");
			ClearStateValue("ClassName");
			ClearStateValue("Description");
			ClearStateValue("DetailTypeKey");
		}

		#endregion CleanUpStateSettings override
	}
}
