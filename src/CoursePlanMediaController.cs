/*
 * Serves course plan media records over HTTP through ICoursePlanMediaService. It follows the same
 * try, GetOk and GetProblem pattern as the other controllers. Here, though, reading by id and
 * saving are awaited asynchronous service calls, while listing, removal and search are called
 * synchronously. Writes stamp the DTO with audit data and set LogData on the service before
 * saving.
 */
using API.Training.Filters;
using BLL.Training._IAppServices;
using DAL.Training.Model;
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
    public class CoursePlanMediaController : DALTATOControllerBaseController
    {
        private readonly ICoursePlanMediaService _appService;
        public CoursePlanMediaController(ICoursePlanMediaService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
        { _appService = appService; }
        [DALTATOAuthorizationAction]
        [HttpGet]
        public async Task<IActionResult> GetCoursePlanMedias()
        {
            try
            {
                var coursePlanMedias = _appService.GetAll();
                return GetOk(coursePlanMedias);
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
        [HttpGet]
        [Route("GetById")]
        public async Task<IActionResult> Get(int id, int clientCode, int branchId)
        {
            try
            {
                // GetById is awaited here, and all three parameters are bound from the query
                // string.
                var coursePlanMedia = await _appService.GetById(id, clientCode, branchId);
                return GetOk(coursePlanMedia);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [DALTATOAuthorizationAction]
        [HttpPut("{id}")]
        public async Task<IActionResult> Put(int id, CoursePlanMediaDto value)
        {
            // Stamped as an update outside the try block, so a null value throws without going
            // through GetProblem.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Update);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

                 // Awaiting SaveAsync inside the try means a faulted save is caught and reported
                 // through GetProblem.
                 await _appService.SaveAsync(value, id);
                return GetOk(value);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
        [DALTATOAuthorizationAction]
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] CoursePlanMediaDto value)
        {
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.New);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // As in the other Post actions, 0 takes the place of the route id that Put
                // supplies.
                await _appService.SaveAsync(value, 0);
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
                // Remove is called synchronously, unlike SaveAsync, and the response carries
                // HttpStatusCode.OK.
                _appService.Remove(id);
                return GetOk(HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }


        [DALTATOAuthorizationAction]
        [HttpPost]
        [Route("GetCoursePlanMediasSearch")]
        public async Task<IActionResult> GetCoursePlanMediasSearch(SearchCoursePlanMediaDto search)
        {
            try
            {
                // Although the service method is named GetAllSearch, its result is typed as a
                // PagingResult of CoursePlanMediaGridDto rows.
                PagingResult<CoursePlanMediaGridDto> r = _appService.GetAllSearch(search);
                return GetOk(r);
            }
            catch (Exception e)
            {
                return await GetProblem(e);
            }
        }
    }
}
