// Stand-in for the account sign-in service client (profile query and logout by ticket), which can't
// be had here. It answers from the ticket it is given: the ticket identifies the customer.
using System.Threading.Tasks;

namespace AldeDex.CommonDefine
{
    public static class AcManager
    {
        public static Task<BRIVERIAAccountData> QueryUserData(string ticket, bool isChina)
        {
            return Task.FromResult(new BRIVERIAAccountData { cus_id = ticket, ticket = ticket, login = ticket, login_name = ticket });
        }

        public static Task Logout(string ticket, bool isChina)
        {
            return Task.CompletedTask;
        }
    }
}
