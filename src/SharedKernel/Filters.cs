/*
 * Guards controller actions by the caller's token and, for DALTATOPermissionAction, by the actions
 * the caller holds on a menu. OnAuthorization turns the Authorization header into a user code and
 * answers 401 when that code is 0. Otherwise it asks the virtual IsAllowed, passing the MenuCode
 * header, and answers 403 when it returns false. Leaving Result unset lets the action run.
 */
using DALTATO.Integration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace SharedKernel.Global.Filters
{
    public enum PermissionActions { List, Add, Modify, InActive, Delete }

    /// <summary>
    /// 401 unless the Authorization header carries a user's token.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DALTATOAuthorizationAction : Attribute, IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            // Resolved per request, because an attribute is built from constant arguments and
            // cannot take constructor injection.
            var integrationManager = context.HttpContext.RequestServices.GetRequiredService<IIntegrationManagerForCore>();
            var userCode = integrationManager.GetUserCode(context.HttpContext.Request.Headers.Authorization);
            if (userCode == 0)
                context.Result = new UnauthorizedResult();
            else if (!IsAllowed(integrationManager, userCode, context.HttpContext.Request.Headers["MenuCode"]))
                context.Result = new StatusCodeResult(StatusCodes.Status403Forbidden);
        }

        /// <summary>
        /// The base check passes any signed-in user, so DALTATOAuthorizationAction on its own only
        /// demands a known token.
        /// </summary>
        protected virtual bool IsAllowed(IIntegrationManagerForCore integrationManager, int userCode, string menuCode) => true;
    }

    /// <summary>
    /// Signed in, then 403 unless the user holds one of the actions on the request's MenuCode.
    /// </summary>
    public class DALTATOPermissionAction : DALTATOAuthorizationAction
    {
        private readonly PermissionActions[] _actions;

        public DALTATOPermissionAction(params PermissionActions[] actions)
        {
            _actions = actions;
        }

        protected override bool IsAllowed(IIntegrationManagerForCore integrationManager, int userCode, string menuCode) =>
            integrationManager.HasPermission(userCode, menuCode, _actions);
    }
}
