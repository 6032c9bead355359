/*
 * Serves lookup lists (course plan statuses, registration statuses, semester types, maximum course
 * level, languages) by calling one ICommonAppService method per GET route. Each action returns the
 * service result through the framework's Ok rather than the base GetOk used by the other
 * controllers, and sends any exception to GetProblem. None of these actions carries a DALTATO
 * permission or authorization attribute.
 */
using BLL.Training._IAppServices;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.Training;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Filters;
using DALTATO.Integration;
using System;
using System.Threading.Tasks;
using DALTATO.ApiCoreBase;

namespace API.Training.Controllers
{
    public class CommonListController : DALTATOControllerBaseController
    {
        private readonly ICommonAppService _AppService;
        public CommonListController(ICommonAppService appService, IConfiguration configuration, IIntegrationManagerForCore integrationManager)
             : base(configuration, integrationManager)
        {
            _AppService = appService;
        }

        [HttpGet]
        [Route("GetCoursePlanStatus")]
        public async Task<IActionResult> GetCoursePlanStatus()
        {
            try
            {
                var entity = _AppService.GetCoursePlanStatus();
                // Ok is ControllerBase.Ok, giving a 200 response with the entity as its body, so
                // this output does not go through GetOk.
                return Ok(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        [HttpGet]
        [Route("GetRegistrationStatus")]
        public async Task<IActionResult> GetRegistrationStatus()
        {
            try
            {
                var entity = _AppService.GetRegistrationStatus();
                return Ok(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        [HttpGet]
        [Route("GetSemesterType")]
        public async Task<IActionResult> GetSemesterType()
        {
            try
            {
                var entity = _AppService.GetSemesterType();
                // Nothing is awaited except GetProblem, so the service call runs synchronously on
                // the request thread until it returns.
                return Ok(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }

        [HttpGet]
        [Route("GetMaximumCourseLevel")]
        public async Task<IActionResult> GetMaximumCourseLevel()
        {
            try
            {
                var entity = _AppService.GetMaximumCourseLevel();
                return Ok(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }
        /// <summary>
        /// Same pattern as the routes above; the try/catch is repeated in each action rather than
        /// shared.
        /// </summary>
        [HttpGet]
        [Route("GetLanguages")]
        public async Task<IActionResult> GetLanguages()
        {
            try
            {
                var entity = _AppService.GetLanguages();
                return Ok(entity);
            }
            catch (Exception ex)
            {
                return await GetProblem(ex);
            }
        }
    }
}
