/*
 * Exposes academic-year records over HTTP by handing each request to the injected
 * IAcademicYearService and returning its result through GetOk. Reads (all, list, by id, quick
 * search) call the service directly. The write actions first stamp an Audit object on the incoming
 * DTO and assign LogData on the service, then call Save or Remove. Exceptions thrown inside each
 * try block come back as whatever GetProblem produces. Permission requirements differ per action
 * and are declared with the DALTATO attributes.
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
    public class AcademicYearController : DALTATOControllerBaseController
    {
        /// <summary>
        /// One injected service instance; the write actions set its LogData property just before
        /// calling it, so that property holds per-request state.
        /// </summary>
        private readonly IAcademicYearService _appService;
        public AcademicYearController(IAcademicYearService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager)
             : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        /// <summary>
        /// Get all
        /// </summary>
        [DALTATOPermissionAction(PermissionActions.List)]
        [HttpGet]
        public async Task<IActionResult> GetAcademicYears()
        {
            // The service call is synchronous; the action is async only because the catch block
            // awaits the task from GetProblem.
            try
            {
                var entity = _appService.GetAll();
                return GetOk(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }
        /// <summary>
        /// GetList carries no DALTATO permission or authorization attribute, unlike the other
        /// actions here.
        /// </summary>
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
        [DALTATOPermissionAction(PermissionActions.Modify, PermissionActions.InActive)]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put(int id, AcademicYearDto value)
        {
            // Built with FillOptions.Modify from the base controller's ActionBy and ActionDate.
            // This line sits outside the try, so an exception here, such as a null body, does not
            // pass through GetProblem.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Modify);
            try
            {
                // Set before Save on every write so the service holds this request's IP address,
                // user, menu code, Windows user name and auditing flag; reads skip this step.
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.Save(value, id);
                // Responds with the request DTO itself, now carrying the Audit stamp, not a
                // reloaded record.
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
        [DALTATOPermissionAction(PermissionActions.Add, PermissionActions.InActive)]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] AcademicYearDto value)
        {
            // FillOptions.Save here, against Modify in Put, marks this audit stamp as an add
            // rather than an edit.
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
        [DALTATOPermissionAction(PermissionActions.Delete)]
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                _appService.Remove(id);
                // The body is the HttpStatusCode.OK enum value, not the removed record.
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        /// <summary>
        /// Gated by the same List permission as GetAcademicYears; the QuickSearchDto is passed to
        /// GetAllSearch unchanged.
        /// </summary>
        [DALTATOPermissionAction(PermissionActions.List)]
        [HttpPost]
        [Route("GetAcademicYearsSearch")]
        public async Task<IActionResult> GetAcademicYearsSearch(QuickSearchDto search)
        {
            try
            {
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
