/*
 * Exposes course plan operations over HTTP by forwarding each request to the injected
 * ICoursePlanService and wrapping the result with GetOk. Every action has the same shape: it calls
 * the service inside a try block and sends any exception to GetProblem. Write actions first stamp
 * the incoming DTO with an audit record built from the base controller's ActionBy and ActionDate.
 * They then set LogData on the service, and for status changes SendMailData too, before making the
 * call.
 */
using API.Training.Filters;
using BLL.Training._IAppServices;
using DAL.Training.Model;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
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
    public class CoursePlanController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Injected service behind every action. Write actions assign its LogData and SendMailData
        /// properties just before calling it.
        /// </summary>
        private readonly ICoursePlanService _appService;
        public CoursePlanController(ICoursePlanService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
        { _appService = appService; }
        [HttpGet]
        public async Task<IActionResult> GetCoursePlans()
        {
            try
            {
                // GetAll runs synchronously. The only awaited call in this action is GetProblem in
                // the catch block.
                var coursePlans = _appService.GetAll();
                return GetOk(coursePlans);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [HttpGet]
        [Route("GetList/{courseCode}")]
        public async Task<IActionResult> GetList(int? courseCode)
        {
            try
            {
                // The nullable courseCode taken from the route is forwarded unchanged, so any
                // filtering on it is left to the service.
                var c = _appService.GetList(courseCode);
                return GetOk(c);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        /// <summary>
        /// Unlike the GetCoursePlans listing, this action carries DALTATOAuthorizationAction. The
        /// route template has no placeholders, so id, clientCode and branchId are all bound from
        /// the query string.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("GetById")]
        public async Task<IActionResult> Get(int id, int clientCode, int branchId)
        {
            try
            {
                var coursePlan = _appService.GetById(id, clientCode, branchId);
                return GetOk(coursePlan);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [DALTATOAuthorizationAction]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put(int id, CoursePlanDto value)
        {
            // The audit stamp is built before the try block, so an exception raised here, such as
            // one from a null value, propagates without going through GetProblem.
            // FillOptions.Update marks a modification, where Post uses FillOptions.New.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Update);
            try
            {
                // LogData carries the IP address, user, menu code, Windows user name and auditing
                // flag. It is assigned before Save so that it is already on the service when the
                // save runs.
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Put passes the route id where Post passes 0. The response echoes the DTO as
                // received, plus the audit stamp added above.
                _appService.Save(value, id);
                return GetOk(value);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [DALTATOAuthorizationAction]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] CoursePlanDto value)
        {
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.New);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Post always passes 0 in the id position that Put fills from the route.
                _appService.Save(value, 0);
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
                _appService.Remove(id);
                // The response body is the HttpStatusCode.OK enum value, not the removed record.
                return GetOk(HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [HttpPost]
        [Route("GetPagedCoursePlansSearch")]
        [DALTATOAuthorizationAction]
        public async Task<IActionResult> GetPagedCoursePlansSearch(SearchCoursePlanDto search)
        {
            try
            {
                // Takes the same SearchCoursePlanDto as GetAllCoursePlansSearch. This one returns
                // a PagingResult of CoursePlanGridDto rows and carries the authorization
                // attribute.
                PagingResult<CoursePlanGridDto> r = _appService.GetPagedSearch(search);
                return GetOk(r);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [HttpPost]
        [Route("GetAllCoursePlansSearch")]
        public async Task<IActionResult> GetAllCoursePlansSearch(SearchCoursePlanDto search)
        {
            try
            {
                var r = _appService.GetAllSearch(search);
                return GetOk(r);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [HttpGet]
        [Route("GetNextCoursePlanNumber")]
        public async Task<IActionResult> GetNextCoursePlanNumber()
        {
            try
            {
                // The number comes straight from the service and is returned as a plain int.
                int coursePlanNumber = _appService.GetNextCoursePlanNumber();
                return GetOk(coursePlanNumber);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [DALTATOAuthorizationAction]
        [HttpPost]
        [Route("ChangeCoursePlanStatus")]
        public async Task<IActionResult> ChangeCoursePlanStatus([FromBody] CoursePlanDto value)
        {
            // Status changes are stamped as updates, before the try block.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Update);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // SendMailData is built from the base controller's IsSendMail and
                // IsGeneralPassword values. It is assigned alongside LogData so that both are set
                // before ChangeCoursePlanStatus runs.
                _appService.SendMailData = SendMailData.CreateFactory(IsSendMail, IsGeneralPassword);
                _appService.ChangeCoursePlanStatus(value);
                return GetOk(value);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [HttpGet]
        [Route("GetCoursePlanAllowedToRegisterEmployeesCount")]
        public async Task<IActionResult> GetCoursePlanAllowedToRegisterEmployeesCount(int employeeCode)
        {
            try
            {                
                // employeeCode is bound from the query string, and the count is returned as a
                // plain integer.
                int count = _appService.GetCoursePlanAllowedToRegisterEmployeesCount(employeeCode);
                return GetOk(count);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

    }
}
