/*
 * Reads Incident.config from the application folder into a flat list of workflow items, each
 * carrying a display name, default create and edit values, and its own lists of create and edit
 * options. The caller constructs the object, calls Load, then reads Items. Load builds each item
 * first and then fills that item's option lists in place, because the item holds the same list
 * references. All four classes are marked Serializable, so a loaded configuration can be
 * serialized as one object graph.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

using Welririx.Core;
using System.Data.SqlClient;


namespace Welririx.Incident
{
    [Serializable]
    public class IncWorkFlowConfig
    {
        /// <summary>
        /// This name is appended to the path given to Load. The commented XML below shows the
        /// layout that the XPath queries in Load expect, including the CATAGORIES/CATAGORY
        /// spelling, which must match the file exactly.
        /// </summary>
        const string CONFIGFILENAME = "Incident.config";
        //<INCIDENTCONFIG>
        //  <CATAGORIES>
        //    <CATAGORY id="ACTION">
        //      <ITEM id="WorkOrder" displayname="Work Order" defaultcreate="Sign" defaultedit="Hide">
        //        <CREATE>
        //          <OPTIONS>
        //            <OPTION id="Sign" value="SIGN">
        //          </OPTIONS>
        //        </CREATE>
        //        <EDIT>
        //          <OPTIONS>
        //            <OPTION id="Hide" value="HIDE">
        //          </OPTIONS>
        //        </EDIT>
        //      </ITEM>
        //  </CATAGORIES>
        // </INCIDENTCONFIG>
       
        

        private ArrayList _Items = new ArrayList();

        /// <summary>
        /// Items starts as an empty list; only Load or the Items setter puts anything in it.
        /// </summary>
        public IncWorkFlowConfig()
        {
        }

        /// <summary>
        /// Returns the Result of loading the XML file; a failed load leaves Items unchanged.
        /// Parsing errors are not turned into a Result: a missing attribute throws instead.
        /// </summary>
        public Result Load(string ApplicationPath)
        {
            Result res = Result.Success;

            XmlDocument doc = null;

            // Appends a backslash only when one is missing, so "C:\App" and "C:\App\" both yield
            // "C:\App\Incident.config" rather than "C:\AppIncident.config".
            if (!ApplicationPath.EndsWith("\\"))
            {
                ApplicationPath = ApplicationPath + "\\";
            }

            // The document is returned through the ref argument, and this result replaces the
            // initial Success value.
            res = Welririx.Core.XmlUtils.LoadXMLDomFromFile(ApplicationPath + CONFIGFILENAME, ref doc);

            if (res.IsSuccess)
            {

                // Selects ITEM nodes across all categories into one list; the category id
                // attribute is not kept anywhere, so items from different categories become
                // indistinguishable apart from their own ids.
                XmlNodeList rootItems = doc.SelectNodes("//INCIDENTCONFIG/CATAGORIES/CATAGORY/ITEM");
                foreach (XmlNode item in rootItems)
                {
                    // XmlAttributeCollection returns null for an absent attribute, so an ITEM
                    // lacking any of these four attributes makes .Value throw and aborts Load part
                    // way, with the earlier items already added.
                    string IDstr = item.Attributes["id"].Value;
                    string displayname = item.Attributes["displayname"].Value;
                    string defaultcreate = item.Attributes["defaultcreate"].Value;
                    string defaultedit = item.Attributes["defaultedit"].Value;

                    // The lists are created empty and handed to the item before they are filled;
                    // the item stores these same references, so options added below appear in the
                    // item.
                    ArrayList createOptions = new ArrayList();
                    ArrayList editOptions = new ArrayList();

                    IncWorkFlowItem wfItem = new IncWorkFlowItem(IDstr, displayname, defaultcreate, defaultedit, createOptions, editOptions);
                    // _Items is never cleared, so calling Load twice adds every item a second
                    // time.
                    _Items.Add(wfItem);

                    // This relative path is evaluated from the current ITEM, so only that item's
                    // own create options are collected; an item with none gets an empty list.
                    XmlNodeList createNodes = item.SelectNodes("CREATE/OPTIONS/OPTION");
                    foreach (XmlNode optNode in createNodes)
                    {
                        IncWorkFlowCreateOption createOpt = new IncWorkFlowCreateOption();
                        // Both id and value must be present on every OPTION, or the Attributes
                        // lookup yields null and .Value throws.
                        createOpt.ID = optNode.Attributes["id"].Value;
                        createOpt.ItemValue = optNode.Attributes["value"].Value;

                        createOptions.Add(createOpt);
                    }

                    // The same pattern as the create options, but read from the EDIT branch into
                    // the second list.
                    XmlNodeList editNodes = item.SelectNodes("EDIT/OPTIONS/OPTION");
                    foreach (XmlNode optNode in editNodes)
                    {
                        IncWorkFlowEditOption editOpt = new IncWorkFlowEditOption();
                        editOpt.ID = optNode.Attributes["id"].Value;
                        editOpt.ItemValue = optNode.Attributes["value"].Value;

                        editOptions.Add(editOpt);
                    }

                }

            }
            return res;

        }


        /// <summary>
        /// The setter swaps in a whole new list; a later Load appends to whatever list is set at
        /// that point.
        /// </summary>
        public ArrayList Items
        {
            get { return _Items; }
            set { _Items = value; }
        }


    }


    /// <summary>
    /// Holds one ITEM's attributes and option lists. The only constructor assigns every field
    /// through the property setters, storing the option lists by reference rather than copying
    /// them.
    /// </summary>
    [Serializable]
    public class IncWorkFlowItem
    {
        private string _ID;
        private string _DisplayName;
        private string _DefaultCreate;
        private string _DefaultEdit;

        /// <summary>
        /// The only constructor overwrites both initial lists, so these initializers never survive;
        /// passing null leaves the property null.
        /// </summary>
        private ArrayList _CreateOptions = new ArrayList();
        private ArrayList _EditOptions = new ArrayList();


        public IncWorkFlowItem(string _id, string _displayName, string _defaultcreate, string _defaultedit, ArrayList _CreateOptions, ArrayList _EditOptions)
        {
            ID = _id;
            DisplayName = _displayName;
            DefaultCreate = _defaultcreate;
            DefaultEdit = _defaultedit;
            CreateOptions = _CreateOptions;
            EditOptions = _EditOptions;
        }

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        public string DefaultCreate
        {
            get { return _DefaultCreate; }
            set { _DefaultCreate = value; }
        }

        public string DefaultEdit
        {
            get { return _DefaultEdit; }
            set { _DefaultEdit = value; }
        }

        public ArrayList CreateOptions
        {
            get { return _CreateOptions; }
            set { _CreateOptions = value; }
        }

        public ArrayList EditOptions
        {
            get { return _EditOptions; }
            set { _EditOptions = value; }
        }



 

    }

    /// <summary>
    /// Holds one create OPTION; ID and ItemValue stay "" until set, and Load sets both from the id
    /// and value attributes.
    /// </summary>
    [Serializable]
    public class IncWorkFlowCreateOption
    {
        string _ID = "";
        string _ItemValue = "";

        public IncWorkFlowCreateOption()
        {
        }
        
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string ItemValue
        {
            get { return _ItemValue; }
            set { _ItemValue = value; }
        }

    }

    /// <summary>
    /// Has the same shape as the create option; Load fills one of these for each OPTION under an
    /// item's EDIT branch.
    /// </summary>
    [Serializable]
    public class IncWorkFlowEditOption
    {
        string _ID = "";
        string _ItemValue = "";

        public IncWorkFlowEditOption()
        {
        }

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string ItemValue
        {
            get { return _ItemValue; }
            set { _ItemValue = value; }
        }
    }

}
