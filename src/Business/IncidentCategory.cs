using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // A category of the incident-type tree (category 1 is the root). A category name is used once under its parent:
    // the console refuses it, and so do Add and Update.
    public class IncidentCategory : IncidentComponent, IIncidentCategory
    {
        public int IncidentCategoryKey { get; set; }
        public string CategoryName { get; set; }
        public IncidentCategory ParentCategory { get { return Ref<IncidentCategory>("ParentCategory"); } }
        IIncidentCategory IIncidentCategory.ParentCategory { get { return ParentCategory; } }

        /// <summary>
        /// Parent plus name is the identity, which matches the rule above of one name per parent.
        /// </summary>
        protected override string[] IDProperties { get { return new[] { "ParentCategory", "CategoryName" }; } }

        protected override Result Validate()
        {
            // A name made only of whitespace also counts as missing.
            if (string.IsNullOrWhiteSpace(CategoryName))
                return Result.Error("A category needs a name.");
            return Result.Success;
        }
    }

    public class IncidentCategoryCollection : ComponentCollection<IncidentCategory>, IIncidentCategoryCollection
    {
        /// <summary>
        /// Write-only filter: it limits a load to the children of one parent key.
        /// </summary>
        public int ParentCategory { set { SetFilter("ParentCategory", value); } }
    }
}
