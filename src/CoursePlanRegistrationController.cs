/*
 * Exposes course plan registration operations over HTTP, forwarding to
 * ICoursePlanRegistrationService and wrapping results with GetOk or exceptions with GetProblem.
 * Besides plain reads and searches, it offers lookups by employee and by course plan, the
 * employees a manager may register for a plan, and registration statistics. Every action that
 * changes data, including Delete, assigns both LogData and SendMailData on the service before
 * calling it. As a result, the settings from IsSendMail and IsGeneralPassword are present for
 * creation, removal and status changes alike. There is no PUT action, so status updates go through
 * ChangeCoursePlanRegistrationStatus.
 */
using API.Training.Filters;
using BLL.Training._IAppServices;
using BLL.Training.AppServices.Common;
using BLL.Training.AppServices.Training.CoursePlan;
using DAL.Training.Model;
using Microsoft.AspNetCore.Mvc;
using Models.Training;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Filters;
using SharedKernel.Global.Log;
using SharedKernel.Global.SendEmailSetting;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using System.Net;

namespace API.Training.Controllers
{
    public class CoursePlanRegistrationController : DALTATOControllerBaseController
    {
        private readonly ICoursePlanRegistrationService _appService;
        public CoursePlanRegistrationController(ICoursePlanRegistrationService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
        { _appService = appService; }
        [HttpGet]
        public async Task<IActionResult> GetCoursePlanRegistrations()
        {
            try
            {
                // Unlike Get by id, this full listing has no DALTATOAuthorizationAction attribute.
                var coursePlanRegistrations = _appService.GetAll();
                return GetOk(coursePlanRegistrations);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [HttpGet]
        [Route("GetList")]
        public async Task<IActionResult> GetList()
        {
            try
            {
                var c = _appService.GetList();
                return GetOk(c);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [DALTATOAuthorizationAction]
        [HttpGet("{id}")]
        public async Task<IActionResult> Get(int id)
        {
            try
            {
                // id is taken from the route segment.
                var coursePlanRegistration = _appService.GetById(id);
                return GetOk(coursePlanRegistration);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [DALTATOAuthorizationAction]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] CoursePlanRegistrationDto value)
        {
            // New registrations are stamped with FillOptions.New before the try block, so a null
            // body throws outside the GetProblem handling.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.New);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Mail settings are assigned together with LogData before Save runs.
                _appService.SendMailData = SendMailData.CreateFactory(IsSendMail, IsGeneralPassword);
                // Save takes only the DTO, with no id argument, unlike the Post actions in the
                // other controllers.
                _appService.Save(value);
                return GetOk(value);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [DALTATOAuthorizationAction]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Delete also sets SendMailData before Remove, which the delete actions of the
                // other controllers do not do.
                _appService.SendMailData = SendMailData.CreateFactory(IsSendMail, IsGeneralPassword);
                _appService.Remove(id);
                return GetOk(HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [HttpPost]
        [Route("GetCoursePlanRegistrationsSearch")]
        [DALTATOAuthorizationAction]
        public async Task<IActionResult> GetCoursePlanRegistrationsSearch(SearchCoursePlanRegistrationDto search)
        {
            try
            {
                // The paged result reuses CoursePlanGridDto, the grid type returned by course plan
                // searches, not a registration-specific type.
                PagingResult<CoursePlanGridDto> r = _appService.GetAllSearch(search);
                return GetOk(r);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }


        [HttpGet]
        [Route("GetCoursePlanRegistrationByEmployeeCode")]
        public async Task<IActionResult> GetCoursePlanRegistrationByEmployeeCode(int coursePlanCode, int employeeCode)
        {
            try
            {
                // Both codes are bound from the query string, and the registration the service
                // finds for the pair is returned unchanged.
                var coursePlanRegistration = _appService.GetCoursePlanRegistrationByEmployeeCode(coursePlanCode, employeeCode);
                return GetOk(coursePlanRegistration);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [HttpGet]
        [Route("GetCoursePlanAllowedToRegisterEmployees")]
        public async Task<IActionResult> GetCoursePlanAllowedToRegisterEmployees(int coursePlanCode,  int managerUserCode)
        {
            try
            {
                // coursePlanCode and managerUserCode are both query parameters, and the service
                // decides which employees are listed.
                var employeesList = _appService.GetCoursePlanAllowedToRegisterEmployees(coursePlanCode, managerUserCode);
                return GetOk(employeesList);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [DALTATOAuthorizationAction]
        [HttpPost]
        [Route("ChangeCoursePlanRegistrationStatus")]
        public async Task<IActionResult> ChangeCoursePlanRegistrationStatus(CoursePlanRegistrationDto value)
        {
            // Status updates are stamped with FillOptions.Update, outside the try block.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Update);

            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.SendMailData = SendMailData.CreateFactory(IsSendMail, IsGeneralPassword);
                // The response is the DTO as posted, plus the audit stamp set above.
                _appService.ChangeCoursePlanRegistrationStatus(value);
                return GetOk(value);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [HttpGet]
        [Route("GetByCoursePlan")]
        public async Task<IActionResult> GetByCoursePlan(int coursePlanCode)
        {
            try
            {
                // Returns the list the service yields for one course plan code.
                var list = _appService.GetByCoursePlan(coursePlanCode);
                return GetOk(list);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [HttpGet]
        [Route("GetCoursePlanRegistrationStatistics")]
        public async Task<IActionResult> GetCoursePlanRegistrationStatistics(int coursePlanCode)
        {
            try
            {
                // The statistics for the given plan come from the service and are passed back
                // without change.
                var coursePlanRegistrationStatistics = _appService.GetCoursePlanRegistrationStatistics(coursePlanCode);
                return GetOk(coursePlanRegistrationStatistics);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
    }
}
