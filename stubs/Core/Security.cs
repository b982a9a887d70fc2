using System;
using System.Collections;
using System.Data;

namespace Welririx.Core.Security
{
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
}
