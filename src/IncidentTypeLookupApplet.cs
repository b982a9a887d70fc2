/*
 * Lookup page for incident types, opened as a popup. Both InitView overloads set SV_ISPOPUP and
 * SV_MODAL in state, and one of them also sets SV_INCIDENT. InitialLoad reads these flags to
 * insert a Select button bound to OnSelect and to prefill the incident code search box. OnSelect
 * returns the selected grid rows to the parent by closing the view. CleanUpStateSettings removes
 * all three state values.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Permission;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	/// <summary>
	/// Applet Used for incident type navigation
	/// </summary>
	public class IncidentTypeLookupApplet : SearchApplet
	{ 
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/IncidentTypeLookup.ascx";
			}
		}

		/// <summary>
		/// Exceptions are shown in an error box rather than thrown, and the method returns whatever
		/// result was assigned last.
		/// </summary>
		protected override Result SetDefaultValues ()
		{
			Result rValue = Result.Success;
			try
			{
				rValue = base.SetDefaultValues ();
				if(rValue.IsSuccess)
				{
					rValue = CompList.Clear ();
				}
			}
			catch(Exception oEx)
			{
				OpenErrorBox(oEx);
			};
			return rValue;
		}

		public override Result InitView()
		{
			SaveStateValue("SV_ISPOPUP", true);
			SaveStateValue("SV_MODAL", true);
			return base.InitView(true, true, PageUrl, false, "Incident", "IncidentType.ExpireDate");
		}

		//used when calling the incident type lookup as a pop up from an incident
		public Result InitView(string incidentType)
		{
			SaveStateValue("SV_ISPOPUP", true);
			SaveStateValue("SV_INCIDENT", incidentType);
			SaveStateValue("SV_MODAL", true);
			return base.InitView(true, true, PageUrl, false, "Incident", "IncidentType.ExpireDate");
		}

		protected override Result InitialLoad()
		{
			Result rValue = Result.Success;
			object popup = GetStateValue("SV_ISPOPUP");
			// The stored value is cast to bool, so SV_ISPOPUP must hold a boolean when present.
			if(popup != null && (bool)popup == true)
			{
				NavigationBar nb = (NavigationBar)GetByID("NavigationBar1");
				if(nb != null)
				{
					Button b = new Button();
					b.PredefinedType = Button.PredefinedButtons.Select;
					b.ClickRuleId = "OnSelect";
					// Index 0 places Select first in the navigation bar.
					nb.Items.AddButtonAt(0, b);
					object incidentvalue = GetStateValue("SV_INCIDENT");
					// The search box is prefilled only for a non-empty incident value.
					if(incidentvalue != null && incidentvalue.ToString().Length > 0)
					{
						EditBox eb = (EditBox)FindControl ("SearchEdit_ebIncCode");
						if(eb != null)
						{
							eb.Text = Converter.CastToString(incidentvalue);
						}
					}
				}
			}
			// The result of base.InitialLoad is not used, and the method returns rValue, which is
			// still Success.
			base.InitialLoad();
			return rValue;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			ClearStateValue("SV_ISPOPUP");
			ClearStateValue("SV_INCIDENT");
			ClearStateValue("SV_MODAL");
		}

		/// <summary>
		/// Returns the first ControlValues key ending with sName, or "" when none matches.
		/// </summary>
		private string GetDecoratedName(string sName)
		{
			foreach (DictionaryEntry entry in VContext.ControlValues)
			{
				if (entry.Key.ToString().EndsWith(sName))
				{
					return entry.Key.ToString();
				}
			}
			return "";
		}

		protected string SessionPopupSource
		{
			get
			{
				// Builds a key from the view instance id plus "_SOURCE", so each instance gets its
				// own key.
				return VContext.InstanceId + "_SOURCE";
			}
		}

        	/// <summary>
        	/// Does nothing without a parent delegate or without SV_MODAL in state. Both InitView
        	/// overloads set SV_MODAL to true, so they take the CloseModalView path and pass back
        	/// the grid state.
        	/// </summary>
        	public Result OnSelect()
		{
			Result rValue = Result.Success;
			VisualDelegate del = ParentDelegate;
			if(del != null)
			{
				GridState selected = GetControlValueContaining("gIncType") as GridState;
				if(selected != null && selected.SelectedRows.Count > 0)
				{
					object isModal = GetStateValue("SV_MODAL");
					if(isModal != null)
					{
						if( (bool)isModal == true)
						{							
							rValue = CloseModalView( selected );
						}
						else
						{
							rValue = CloseView(selected);
						}
					}
				}	
				else
				{	
					OpenMessageBox("Select a row from the grid.");
				}
			}
			return rValue;
		}
	}

}
