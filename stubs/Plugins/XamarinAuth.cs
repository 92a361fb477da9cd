// Stand-in for the Xamarin.Auth package (not served here): an account store kept in memory for the process.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public abstract class AccountStore
    {
        static readonly AccountStore Shared = new Memory();

        /// <summary>
        /// Every call returns the same store, so all callers see each other's accounts.
        /// </summary>
        public static AccountStore Create() => Shared;

        public abstract IEnumerable<Account> FindAccountsForService(string serviceId);

        public abstract void Save(Account account, string serviceId);

        class Memory : AccountStore
        {
            readonly Dictionary<string, List<Account>> _accounts = new Dictionary<string, List<Account>>();

            public override IEnumerable<Account> FindAccountsForService(string serviceId) =>
                _accounts.TryGetValue(serviceId, out var list) ? list.ToList() : Enumerable.Empty<Account>();

            public override void Save(Account account, string serviceId)
            {
                if (!_accounts.TryGetValue(serviceId, out var list))
                    _accounts[serviceId] = list = new List<Account>();
                if (!list.Contains(account))
                    list.Add(account);
            }
        }
    }
}
