/*
 * Declares the server-side controls of a page whose form holds three group boxes, each pairing an
 * asset control with an edit box, plus a navigation bar. ASP.NET ties each protected field to the
 * markup control with the same ID. No behaviour is defined here, because Page_Load is empty.
 */
using System;

namespace Welririx.Incident
{
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;
	using Welririx.Core.Security;
	using Welririx.Core.Business;

	/// <summary>
	/// Summary description for CreateAssetsEntry.
	/// </summary>
	public class CreateAssetsEntry : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm IncidentAsset;
		protected Welririx.UI.Web.Controls.GroupBox gbAsset;
		protected Welririx.UI.Web.Controls.AssetControl AssetControl1;
		protected Welririx.UI.Web.Controls.EditBox ebInvolvement;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.AssetControl AssetControl2;
		protected Welririx.UI.Web.Controls.EditBox ebSentLoc;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.AssetControl AssetControl3;
		protected Welririx.UI.Web.Controls.EditBox EditBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		/// <summary>
		/// Empty, so this class sets nothing on load and the controls show whatever the markup and
		/// the base Page give them.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
