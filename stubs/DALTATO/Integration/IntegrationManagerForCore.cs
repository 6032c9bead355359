// Stand-in: replaces the maker's sign-in and permission service, which cannot be had.
// It reads its users from the "Users" section of the configuration:
// [ { "Token": "...", "UserCode": 1, "Permissions": { "<MenuCode>": [ "List", "Add" ] } } ]
using SharedKernel.Global.Filters;

namespace DALTATO.Integration
{
    public interface IIntegrationManagerForCore
    {
        int GetUserCode(string authorization);
        bool HasPermission(int userCode, string menuCode, PermissionActions[] actions);
    }

    public class IntegrationManagerForCore : IIntegrationManagerForCore
    {
        private readonly IConfiguration _configuration;

        public IntegrationManagerForCore(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        private List<User> Users => _configuration.GetSection("Users").Get<List<User>>() ?? new List<User>();

        public int GetUserCode(string authorization)
        {
            var token = authorization?.Replace("Bearer ", "").Trim();
            return Users.FirstOrDefault(u => !string.IsNullOrEmpty(token) && u.Token == token)?.UserCode ?? 0;
        }

        public bool HasPermission(int userCode, string menuCode, PermissionActions[] actions)
        {
            var user = Users.FirstOrDefault(u => u.UserCode == userCode);
            return menuCode != null && user?.Permissions != null
                && user.Permissions.TryGetValue(menuCode, out var held) && held.Intersect(actions).Any();
        }

        private class User
        {
            public string Token { get; set; }
            public int UserCode { get; set; }
            public Dictionary<string, PermissionActions[]> Permissions { get; set; }
        }
    }
}
