/*
 * Course media queries: an active-only list, a lookup scoped by client and branch, and a search.
 * Saving is inherited as SaveAsync.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using Models.Training;
using SharedKernel.Global.Dto;

namespace BLL.Training.AppServices.Training
{
    public class CourseMediaService : AppService<CourseMediaDto>, ICourseMediaService
    {
        public CourseMediaService(TrainingContext context) : base(context) { }

        public List<ListDto> GetList() =>
            Set.Where(m => m.IsActive).Select(m => new ListDto { Code = m.CourseMediaCode, Name = m.MediaName }).ToList();

        /// <summary>
        /// Returns null when the code exists but belongs to another client or branch.
        /// </summary>
        public Task<CourseMediaDto> GetById(int id, int clientCode, int branchId) =>
            Set.FirstOrDefaultAsync(m => m.CourseMediaCode == id && m.ClientCode == clientCode && m.BranchId == branchId);

        /// <summary>
        /// Returns whole rows, MediaContent bytes included. Each filter that is null or empty is
        /// skipped.
        /// </summary>
        public List<CourseMediaDto> GetAllSearch(SearchCourseMediaDto search) =>
            Set.Where(m => (search.CourseCode == null || m.CourseCode == search.CourseCode)
                && (string.IsNullOrEmpty(search.MediaName) || m.MediaName.Contains(search.MediaName))).ToList();
    }
}
