/*
 * Exposes course records over HTTP through ICourseService, with list filtering by course category
 * and a lookup that takes a client code and branch as well as the id. Each action forwards to the
 * service, returns the result through GetOk, and maps any exception inside its try block to
 * GetProblem. Put and Post stamp an Audit object on the CourseDto and set LogData on the service
 * before calling Save; Delete sets LogData before Remove. Search takes a SearchCourseDto instead
 * of the QuickSearchDto used by the category and academic year controllers.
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
    public class CourseController : DALTATOControllerBaseController
    {
        /// <summary>
        /// Every action reads this one injected service, and the write actions also assign its
        /// LogData property.
        /// </summary>
        private readonly ICourseService _appService;

        public CourseController(ICourseService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager)
             : base(configuration, integrationManager)
        {
            _appService = appService;
        }

        /// <summary>
        /// Get all
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        public async Task<IActionResult> GetCourses()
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

        public async Task<IActionResult> GetList(int? courseCategoryCode)
        {
            try
            {
                var entity = _appService.GetList(courseCategoryCode);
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
                var entity = _appService.GetById(id, clientCode, branchId);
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
        public async Task<IActionResult> Put(int id, CourseDto value)
        {
            // The Modify audit is attached before LogData and Save, so the DTO already carries it
            // when the service receives it.
            value.Audit = CreateModifyDto.CreateFactory(ActionBy, ActionDate, FillOptions.Modify);
            try
            {
                _appService.LogData = LogData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);
                // The route id selects the course to update; the response echoes the request DTO
                // rather than a re-read from storage.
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
        public async Task<IActionResult> Post([FromBody] CourseDto value)
        {
            // Built with FillOptions.Save, the add counterpart of Put's Modify.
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
                // Remove is keyed only by id; clientCode and branchId, which GetById takes, are
                // not passed here.
                _appService.Remove(id);
                return GetOk(System.Net.HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        [DALTATOAuthorizationAction]
        [HttpPost]
        [Route("GetCoursesSearch")]
        public async Task<IActionResult> GetCoursesSearch(SearchCourseDto search)
        {
            try
            {
                // The SearchCourseDto goes to GetAllSearch as received.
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
