/*
 * Course queries: an active-only list that can be narrowed to one category, a lookup scoped by
 * client and branch, and a search.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Model;
using Models.Training;
using SharedKernel.Global.Dto;

namespace BLL.Training.AppServices.Training
{
    public class CourseService : AppService<CourseDto>, ICourseService
    {
        public CourseService(TrainingContext context) : base(context) { }

        /// <summary>
        /// A null courseCategoryCode lists the active courses of every category.
        /// </summary>
        public List<ListDto> GetList(int? courseCategoryCode) =>
            Set.Where(c => c.IsActive && (courseCategoryCode == null || c.CourseCategoryCode == courseCategoryCode))
                .Select(c => new ListDto { Code = c.CourseCode, Name = c.CourseName }).ToList();

        /// <summary>
        /// Returns null when the course belongs to another client or branch.
        /// </summary>
        public CourseDto GetById(int id, int clientCode, int branchId) =>
            Set.FirstOrDefault(c => c.CourseCode == id && c.ClientCode == clientCode && c.BranchId == branchId);

        /// <summary>
        /// Unlike GetList, the search also returns inactive courses; each null or empty filter is
        /// skipped.
        /// </summary>
        public List<CourseDto> GetAllSearch(SearchCourseDto search) =>
            Set.Where(c => (search.CourseCategoryCode == null || c.CourseCategoryCode == search.CourseCategoryCode)
                && (string.IsNullOrEmpty(search.CourseName) || c.CourseName.Contains(search.CourseName))).ToList();
    }
}
