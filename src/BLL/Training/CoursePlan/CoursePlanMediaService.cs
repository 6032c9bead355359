/*
 * Media attached to course plans: a list, a lookup scoped by client and branch, and a paged search
 * that joins each item to its plan number.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Model;
using DALTATO.ExtensionMethods.Paging;
using Microsoft.EntityFrameworkCore;
using Models.Training;
using SharedKernel.Global.Dto;

namespace BLL.Training.AppServices.Training.CoursePlan
{
    public class CoursePlanMediaService : AppService<CoursePlanMediaDto>, ICoursePlanMediaService
    {
        public CoursePlanMediaService(TrainingContext context) : base(context) { }

        /// <summary>
        /// This entity has no active flag, so every row is listed.
        /// </summary>
        public List<ListDto> GetList() =>
            Set.Select(m => new ListDto { Code = m.CoursePlanMediaCode, Name = m.MediaName }).ToList();

        /// <summary>
        /// Returns null when the code belongs to another client or branch.
        /// </summary>
        public Task<CoursePlanMediaDto> GetById(int id, int clientCode, int branchId) =>
            Set.FirstOrDefaultAsync(m => m.CoursePlanMediaCode == id && m.ClientCode == clientCode && m.BranchId == branchId);

        /// <summary>
        /// Ordered by code so that pages stay consistent between requests. The plan number comes
        /// from a subquery and is 0 when no plan has the code, because FirstOrDefault of an int
        /// yields 0. The search object is itself the PagingDto that ToPagingResult reads.
        /// </summary>
        public PagingResult<CoursePlanMediaGridDto> GetAllSearch(SearchCoursePlanMediaDto search) =>
            Set.Where(m => search.CoursePlanCode == null || m.CoursePlanCode == search.CoursePlanCode)
                .OrderBy(m => m.CoursePlanMediaCode)
                .Select(m => new CoursePlanMediaGridDto
                {
                    CoursePlanMediaCode = m.CoursePlanMediaCode,
                    CoursePlanCode = m.CoursePlanCode,
                    CoursePlanNumber = Context.CoursePlans.Where(p => p.CoursePlanCode == m.CoursePlanCode).Select(p => p.CoursePlanNumber).FirstOrDefault(),
                    MediaName = m.MediaName
                }).ToPagingResult(search);
    }
}
