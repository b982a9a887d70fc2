// Stand-in for the suite's security (Welririx.Core.Security): the signed-in user, answered from the data file.
// Tables: WelririxUser (WelririxUserKey, UserID, UserName, Employee = the employee's key) and UserAccess
// (UserAccessKey, WelririxUser = the user's key, AccessID, AccessPath): one row per right the user holds.
// Licences are not rights: HasLicense always answers "not licensed"; no key, setting or test switches it.
using System;
using System.Collections;
using System.Data;

namespace Welririx.Core.Security
{
    using Welririx.Core;
    using Welririx.Core.Data;
    public interface IUserInfo
    {
        Welririx.Resources.IEmployee Employee { get; }
        IProvider GetProvider();
        bool HasAccess(int accessId);
        bool HasLicense(string license);
        bool HaveAccRight(string accessPath);
        IProvider UsersDefaultProvider { get; }
    }

    public class UserInfo : IUserInfo
    {
        readonly string userId;

        // The user whose UserID is given (or, for null, the signed-in one).
        public UserInfo(string userId) { this.userId = userId; }

        // The signed-in user: WELRIRIX_USER if set, else the web.config setting "UserID", else the first user of the data.
        public static UserInfo Current
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("WELRIRIX_USER");
                if (string.IsNullOrEmpty(id)) id = System.Configuration.ConfigurationManager.AppSettings["UserID"];
                return new UserInfo(string.IsNullOrEmpty(id) ? null : id);
            }
        }

        // The user's row: by UserID, or the first real user (key > 1).
        DataRow Row()
        {
            foreach (DataRow r in DataStore.Rows("WelririxUser"))
            {
                int key = Converter.CastToInt(DataStore.Value(r, "WelririxUserKey"));
                if (key <= 1) continue;
                if (userId == null || string.Equals(DataStore.Value(r, "UserID"), userId, StringComparison.OrdinalIgnoreCase)) return r;
            }
            return null;
        }

        int UserKey()
        {
            DataRow r = Row();
            return r == null ? 0 : Converter.CastToInt(DataStore.Value(r, "WelririxUserKey"));
        }

        public Welririx.Resources.IEmployee Employee
        {
            get
            {
                int key;
                using (DataStore.Lock())
                {
                    DataRow r = Row();
                    key = r == null ? 1 : Converter.CastToInt(DataStore.Value(r, "Employee"));
                }
                var e = new Welririx.Resources.Employee();
                e.SetUserInfo(this);
                e.EmployeeKey = key > 0 ? key : 1;
                e.LoadByKey();
                return e;
            }
        }
        public IProvider GetProvider() { return DataStore.Provider; }
        public IProvider UsersDefaultProvider { get { return DataStore.Provider; } }

        // A right by its number: a UserAccess row of this user with that AccessID.
        public bool HasAccess(int accessId)
        {
            using (DataStore.Lock())
            {
                int user = UserKey();
                if (user <= 1) return false;
                foreach (DataRow r in DataStore.Rows("UserAccess"))
                    if (Converter.CastToInt(DataStore.Value(r, "WelririxUser")) == user
                        && Converter.CastToInt(DataStore.Value(r, "AccessID")) == accessId && accessId != 0)
                        return true;
                return false;
            }
        }

        // Licences stay in force: the stand-in never holds one.
        public bool HasLicense(string license) { return false; }

        // A right by its path ("Incident/Lookup Incident/Work Order/Create"): a UserAccess row of this user with that
        // AccessPath or one of its parent paths (case-insensitive).
        public bool HaveAccRight(string accessPath)
        {
            if (string.IsNullOrEmpty(accessPath)) return false;
            string wanted = accessPath.Trim().TrimEnd('/');
            using (DataStore.Lock())
            {
                int user = UserKey();
                if (user <= 1) return false;
                foreach (DataRow r in DataStore.Rows("UserAccess"))
                {
                    if (Converter.CastToInt(DataStore.Value(r, "WelririxUser")) != user) continue;
                    string held = (DataStore.Value(r, "AccessPath") ?? "").Trim().TrimEnd('/');
                    if (held.Length == 0) continue;
                    if (string.Equals(held, wanted, StringComparison.OrdinalIgnoreCase)
                        || wanted.StartsWith(held + "/", StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                return false;
            }
        }
    }
}
