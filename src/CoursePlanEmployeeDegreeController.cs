/*
 * Handles HTTP requests for course plan employee degree records. Every read, write and search is
 * delegated to ICoursePlanEmployeeDegreeService, with results wrapped by GetOk and exceptions
 * passed to GetProblem. Its POST takes a list instead of a single DTO and decides per item whether
 * the audit stamp is for a new or an updated record. It then saves the whole list in one service
 * call. LogData is set on the service before each save or delete.
 */
using API.Training.Filters;
using BLL.Training._IAppServices;
using DAL.Training.Model;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Models.Training;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Filters;
using SharedKernel.Global.Log;
using DALTATO.ApiCoreBase;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Integration;
using System.Net;

namespace API.Training.Controllers
{
    public class CoursePlanEmployeeDegreeController : DALTATOControllerBaseController
    {
        private readonly ICoursePlanEmployeeDegreeService _appService;
        public CoursePlanEmployeeDegreeController(ICoursePlanEmployeeDegreeService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
        { _appService = appService; }
        /// <summary>
        /// This full listing carries DALTATOAuthorizationAction, while GetList does not.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        public async Task<IActionResult> GetCoursePlanEmployeeDegrees()
        {
            try
            {
                var coursePlanEmployeeDegrees = _appService.GetAll();
                return GetOk(coursePlanEmployeeDegrees);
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
                // Here id comes from the route, whereas CoursePlanController's GetById reads it
                // from the query string.
                var coursePlanEmployeeDegree = _appService.GetById(id);
                return GetOk(coursePlanEmployeeDegree);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [DALTATOAuthorizationAction]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put(int id, CoursePlanEmployeeDegreeDto value)
        {
            // Stamped as an update before the try block, so a failure here is not handled by
            // GetProblem.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Update);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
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
        public async Task<IActionResult> Post(List<CoursePlanEmployeeDegreeDto> value)
        {
            // Each item is stamped separately: a null CoursePlanEmployeeDegreeCode gives
            // FillOptions.New, and any value gives FillOptions.Update. For a list of two items
            // with codes null and 7, the first is stamped New and the second Update. This runs
            // before the try block, so a null list throws without reaching GetProblem.
            value.ForEach(v => v.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, v.CoursePlanEmployeeDegreeCode == null ? FillOptions.New : FillOptions.Update));
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // The whole list goes to Save in a single call after LogData is set. The response
                // echoes the list with its audit stamps.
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
                _appService.Remove(id);
                // The response body is the HttpStatusCode.OK enum value.
                return GetOk(HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }

        [DALTATOAuthorizationAction]
        [HttpPost]
        [Route("GetCoursePlanEmployeeDegreesSearch")]
        public async Task<IActionResult> GetCoursePlanEmployeeDegreesSearch(SearchCoursePlanEmployeeDegreeDto search)
        {
            try
            {
                // Returns whatever GetAllSearch yields for the filter, with no further shaping
                // here.
                var result = _appService.GetAllSearch(search);
                return GetOk(result);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
    }
}
