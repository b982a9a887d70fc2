using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Incident
{
    // An incident type, known by its code, filed under a category.
    public class IncidentType : IncidentComponent, IIncidentType
    {
        // What the console answers with "CannotDeleteIncidentType".
        public const int InUse = 6012;

        public int IncidentTypeKey { get; set; }
        public string IncidentCode { get; set; }
        public string Description { get; set; }
        public DateTime ExpireDate { get; set; }
        public string Comments { get; set; }
        public IncidentCategory Category { get { return Ref<IncidentCategory>("Category"); } }
        public IncidentDetailTypeCollection IncidentTypesDtlFK { get { return Children<IncidentDetailTypeCollection>("IncidentType"); } }
        IIncidentCategory IIncidentType.Category { get { return Category; } }
        IIncidentDetailTypeCollection IIncidentType.IncidentTypesDtlFK { get { return IncidentTypesDtlFK; } }

        protected override string[] IDProperties { get { return new[] { "IncidentCode" }; } }

        // Whether a type has this code already (the console's "already taken" check): NoDataFound when it is free.
        public override Result Inquire() { return new IncidentType { IncidentCode = IncidentCode }.LoadByID(); }

        // What the viewer's UpdateRule shows on the code box: no code or one with '.' / '_' (the tree's node ids
        // split on '.'), and a code another type has.
        public const int BadCode = 9412998, CodeTaken = 9412999;
        protected override Result Validate()
        {
            // The code is trimmed only for this check; the lookup below uses it as it was given.
            string code = (IncidentCode ?? "").Trim();
            // For example, "A.B", "A_B" and "  " are all rejected with BadCode.
            if (code.Length == 0 || code.IndexOfAny(new[] { '.', '_' }) >= 0)
                return new Result(BadCode, ResultSeverity.Error, "Enter an incident code without '.' or '_'.");
            IncidentType other = new IncidentType { IncidentCode = IncidentCode };
            Result found = other.LoadByID();
            // A match on this type's own key is its own record, so re-saving is allowed. A failed
            // lookup does not block the save.
            if (found.IsSuccess && !found.IsNoDataFound && other.IncidentTypeKey != IncidentTypeKey)
                return new Result(CodeTaken, ResultSeverity.Error, IncidentCode + " is already taken.");
            return Result.Success;
        }

        // A type that incidents use stays; otherwise its tasks, event types, detail types and constraints go with it.
        public override Result Delete()
        {
            // Checked before any deletion: a single incident of this type stops the delete with
            // InUse.
            IncidentCollection incidents = new IncidentCollection { IncidentType = IncidentTypeKey };
            Result loaded = incidents.Load();
            if (loaded.HasFailed)
                return loaded;
            if (incidents.Count > 0)
                return new Result(InUse, ResultSeverity.Error, "Incident type " + IncidentCode + " is used by incidents.");
            // The collections are built here but are loaded and deleted only inside the
            // transaction.
            ComponentCollection[] definitions = {
                new IncidentTaskCollection { IncidentType = IncidentTypeKey },
                new IncidentEventTypeCollection { IncidentType = IncidentTypeKey },
                new IncidentDetailTypeCollection { IncidentType = IncidentTypeKey },
                new IncidentConstraintCollection { IncidentType = IncidentTypeKey } };
            return Transaction.Run(this, "DeleteIncidentType", () =>
            {
                Result res = Result.Success;
                foreach (ComponentCollection collection in definitions)
                    if (res.IsSuccess && (res = collection.Load()).IsSuccess) res = collection.Delete();
                return res.IsSuccess ? base.Delete() : res;
            });
        }
    }

    public class IncidentTypeCollection : ComponentCollection<IncidentType>, IIncidentTypeCollection
    {
        public int Category { set { SetFilter("Category", value); } }
        public int IncidentTypeKey { set { SetFilter("IncidentTypeKey", value); } }
        IIncidentType IIncidentTypeCollection.this[int index] { get { return this[index]; } }

        // The types whose code contains the keyword (any case), by code; NoDataFound when there are none.
        public Result LoadByKeyWord(string keyWord)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            // For example, " ab " gives "*ab*"; a null or blank keyword gives "**", which matches
            // every code.
            string pattern = "*" + (keyWord ?? "").Trim() + "*";
            where.Add(new IDOperativeByCommonID("Incident", "IncidentType.IncidentCode", ComparisonOperator.EqualsWithWildcard, pattern));
            SetOrderBy("IncidentCode", OrderByDirection.Ascending);
            return Load(where);
        }
    }
}
