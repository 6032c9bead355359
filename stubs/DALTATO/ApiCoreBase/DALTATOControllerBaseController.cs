// Stand-in: a small working replacement of the maker's API base controller, which cannot be had.
// It gives the controllers GetOk, GetProblem and the caller details of the request.
using System.ComponentModel.DataAnnotations;
using DALTATO.Integration;
using Microsoft.AspNetCore.Mvc;

namespace DALTATO.ApiCoreBase
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class DALTATOControllerBaseController : ControllerBase
    {
        private readonly IConfiguration _configuration;
        private readonly IIntegrationManagerForCore _integrationManager;

        protected DALTATOControllerBaseController(IConfiguration configuration, IIntegrationManagerForCore integrationManager)
        {
            _configuration = configuration;
            _integrationManager = integrationManager;
        }

        protected int ActionBy => _integrationManager.GetUserCode(Request.Headers.Authorization);
        protected DateTime ActionDate => DateTime.Now;
        protected string IPAddress => HttpContext.Connection.RemoteIpAddress?.ToString();
        protected string MenuCode => Request.Headers["MenuCode"];
        protected string WinUserName => Request.Headers["WinUserName"];
        protected bool IsAuditingDataEnabled => _configuration.GetValue<bool>("IsAuditingDataEnabled");
        protected bool IsSendMail => _configuration.GetValue<bool>("IsSendMail");
        protected bool IsGeneralPassword => _configuration.GetValue<bool>("IsGeneralPassword");

        protected IActionResult GetOk(object data) => Ok(new { data });

        protected Task<IActionResult> GetProblem(Exception ex)
        {
            HttpContext.RequestServices.GetRequiredService<ILogger<DALTATOControllerBaseController>>().LogError(ex, "{Message}", ex.Message);
            return Task.FromResult<IActionResult>(Problem(ex.Message, statusCode: ex is ValidationException ? StatusCodes.Status400BadRequest : StatusCodes.Status500InternalServerError));
        }
    }
}
