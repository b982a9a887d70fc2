/*
 * Exposes the controls of a page as protected fields bound by ID: a navigation bar, a group box,
 * three text templates, six labels and a sub-process box. Page_Load is empty, so the class never
 * sets label text or reacts to the navigation bar.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	public class PostSubmitInc : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;
		protected Welririx.UI.Web.Controls.Label label2;
		protected Welririx.UI.Web.Controls.Label lbIncidentNo;
		protected Welririx.UI.Web.Controls.TextTemplate Texttemplate3;
		protected Welririx.UI.Web.Controls.Label label3;
		protected Welririx.UI.Web.Controls.Label Label4;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
		protected Welririx.UI.Web.Controls.Label label1;
		protected Welririx.UI.Web.Controls.Label lbIncwithNewTypeMessage;
		/// <summary>
		/// This sub-process box is declared like the other controls and is not used anywhere in
		/// this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.SubProcessBox SummarySubProcessBox;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
