// Stand-in for the account sign-in service client (profile query and logout by ticket), which can't
// be had here. It answers from the ticket it is given: the ticket identifies the customer.
using System.Threading.Tasks;
using GamingCenterIII.Backend.Common;

namespace AldeDex.CommonDefine
{
    public static class AcManager
    {
        public static Task<BriveriaAccountData> QueryUserData(string ticket, bool isChina)
        {
            return Task.FromResult(new BriveriaAccountData { cus_id = ticket, ticket = ticket, login = ticket, login_name = ticket });
        }

        public static Task Logout(string ticket, bool isChina)
        {
            return Task.CompletedTask;
        }
    }
}
