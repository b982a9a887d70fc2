using System;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // Base of the module's business objects that have an ID. The applets call Load() both after setting a key and after
    // setting a code typed by the user (theInc.Problem.Code = …; Load(), a task code check): Load() finds the record by
    // its ID when the ID's text is given, else by its key.
    public abstract class IncidentComponent : Component
    {
        public override Result Load()
        {
            foreach (string id in IDProperties)
            {
                PropertyInfo p = GetType().GetProperty(id);
                if (p != null && p.PropertyType == typeof(string) && !string.IsNullOrEmpty((string)p.GetValue(this, null)))
                    return LoadByID();
            }
            return LoadByKey();
        }
    }

    internal static class Transaction
    {
        // Runs change in one transaction of the store: committed when it succeeds, rolled back when it fails.
        internal static Result Run(IComponent owner, string name, Func<Result> change)
        {
            Result res = owner.GetProvider().BeginTransaction(name);
            if (res.HasFailed) return res;
            res = change();
            if (res.IsSuccess) return res + owner.GetProvider().Commit(name);
            owner.GetProvider().Rollback(name);
            return res;
        }
    }
}
