/*
 * Exposes course media records over HTTP through ICourseMediaService. The flow matches the other
 * controllers: service call, GetOk on success, GetProblem on exception, and Audit and LogData set
 * before writes. Lookup by id and both saves use task-returning service methods that are awaited,
 * while GetAll, GetList, Remove and GetAllSearch are called synchronously. GetList and the media
 * search carry no DALTATO attribute; every other action requires DALTATOAuthorizationAction.
 */
using BLL.Training._IAppServices;
using DAL.Training.Model;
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
    public class CourseMediaController : DALTATOControllerBaseController
    {
        /// <summary>
        /// One injected service; each write action overwrites its LogData before the service method
        /// runs.
        /// </summary>
        private readonly ICourseMediaService _appService;

        public CourseMediaController(ICourseMediaService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager)
             : base(configuration, integrationManager)
        {
            // Only the service is kept here; configuration and the integration manager go to the
            // base controller.
            _appService = appService;
        }

        /// <summary>
        /// Get all
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        public async Task<IActionResult> GetCourseMedias()
        {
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
        [HttpGet]
        [Route("GetById")]
        public async Task<IActionResult> Get(int id, int clientCode, int branchId)
        {
            try
            {
                // GetById is awaited inside the try, so a fault in the returned task is caught
                // below and passed to GetProblem; id, clientCode and branchId are not route
                // segments here.
                var entity = await _appService.GetById(id, clientCode, branchId);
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
        public async Task<IActionResult> Put(int id, CourseMediaDto value)
        {
            // Attached before the try and before SaveAsync, so the DTO handed to the service
            // already carries the Modify stamp.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Modify);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Awaiting SaveAsync holds the response until the save finishes and lets its
                // failures reach the catch block.
                await _appService.SaveAsync(value, id);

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
        public async Task<IActionResult> Post([FromBody] CourseMediaDto value)
        {
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Save);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // Add path: the same awaited SaveAsync without an id, after a FillOptions.Save
                // audit stamp.
                await _appService.SaveAsync(value);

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
                // Remove is called synchronously, unlike SaveAsync, and the response carries only
                // HttpStatusCode.OK.
                _appService.Remove(id);
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        /// <summary>
        /// Passes the SearchCourseMediaDto to GetAllSearch unchanged; an exception from the search
        /// comes back through GetProblem like the other actions.
        /// </summary>
        [HttpPost]
        [Route("GetCourseMediasSearch")]
        public async Task<IActionResult> GetCourseMediasSearch(SearchCourseMediaDto search)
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
