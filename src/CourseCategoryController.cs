/*
 * Handles HTTP requests for course categories by forwarding each one to ICourseCategoryService and
 * returning its result through GetOk, or the result of GetProblem when the service throws. Writes
 * follow a fixed order: stamp an Audit object on the incoming DTO, assign LogData on the service,
 * then call Save or Remove. Reads and the quick search go straight to the service without LogData.
 * Put and Post answer with the same CourseCategoryDto object they received.
 */
using BLL.Training._IAppServices;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.Training;
using SharedKernel.Global;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Filters;
using SharedKernel.Global.Log;
using DALTATO.Integration;
using System;
using System.Threading.Tasks;
using DALTATO.ApiCoreBase;

namespace API.Training.Controllers
{
    /// <summary>
    /// Course categories follow the same pattern as academic years, but every action except GetList
    /// checks only DALTATOAuthorizationAction, not a specific permission action.
    /// </summary>
    public class CourseCategoryController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Injected service; LogData is set on this same instance before each write, so it carries
        /// request-specific state from the assignment to the call.
        /// </summary>
        private readonly ICourseCategoryService _appService;
        public CourseCategoryController(ICourseCategoryService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager)
             : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        /// <summary>
        /// Get all
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        public async Task<IActionResult> GetCourseCategorys()
        {
            try
            {
                // GetAll is called synchronously and its result handed to GetOk as is; an empty
                // result still goes through GetOk, not GetProblem.
                var entity = _appService.GetAll();
                return GetOk(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        [HttpGet]
        [Route("GetList")]
        public async Task<IActionResult> GetList()
        {
            try
            {
                var entity = _appService.GetList();
                return GetOk(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        /// <summary>
        /// Get By Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [DALTATOAuthorizationAction]
        [HttpGet("{id}")]
        public async Task<IActionResult> Get(int id)
        {
            try
            {
                // The id comes from the route segment; whatever GetById returns for an id with no
                // record, null included, is passed to GetOk unchanged.
                var entity = _appService.GetById(id);
                return GetOk(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }


        /// <summary>
        /// Put: for Modify and InActive
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [DALTATOAuthorizationAction]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put(int id, CourseCategoryDto value)
        {
            // Stamped with FillOptions.Modify before the try, so a failure while building it
            // reaches the caller without passing through GetProblem.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Modify);
            try
            {
                // Assigned before Save on every write so the service holds the current IP address,
                // user, menu code, Windows user name and auditing flag for that operation.
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Save with the route id performs the update; nothing here checks that the DTO's
                // own contents agree with that id.
                _appService.Save(value, id);
                return GetOk(value);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        /// <summary>
        /// Post: for Add
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [DALTATOAuthorizationAction]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] CourseCategoryDto value)
        {
            // FillOptions.Save and a Save call without an id are what separate this add from the
            // Put update.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Save);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.Save(value);

                return GetOk(value);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        /// <summary>
        /// Delete By Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [DALTATOAuthorizationAction]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.Remove(id);
                // Success returns the HttpStatusCode.OK value as the body rather than the deleted
                // entity.
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        /// <summary>
        /// POST so the QuickSearchDto can be sent in the body.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpPost]
        [Route("GetCourseCategorysSearch")]
        public async Task<IActionResult> GetCourseCategorysSearch(QuickSearchDto search)
        {
            try
            {
                // The QuickSearchDto goes to GetAllSearch unchanged, so all filtering is left to
                // the service.
                var entity = _appService.GetAllSearch(search);
                return GetOk(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }
    }
}
