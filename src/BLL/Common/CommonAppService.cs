/*
 * Serves fixed lookup lists built from enums, plus one aggregate over the course table, and keeps
 * no state beyond the context.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using Models.Training;
using SharedKernel.Global.Dto;

namespace BLL.Training.AppServices.Common
{
    /// <summary>
    /// The lookup lists: each enum as code and name, and the highest stored course level.
    /// </summary>
    public class CommonAppService : ICommonAppService
    {
        private readonly TrainingContext _context;

        public CommonAppService(TrainingContext context)
        {
            _context = context;
        }

        public List<ListDto> GetCoursePlanStatus() => ToList<CoursePlanStatus>();
        public List<ListDto> GetRegistrationStatus() => ToList<RegistrationStatus>();
        public List<ListDto> GetSemesterType() => ToList<SemesterType>();
        public List<ListDto> GetLanguages() => ToList<Languages>();

        /// <summary>
        /// The cast to int? lets Max return null on an empty table instead of throwing, and ??
        /// turns that null into 0.
        /// </summary>
        public int GetMaximumCourseLevel() => _context.Courses.Max(c => (int?)c.CourseLevel) ?? 0;

        /// <summary>
        /// Each enum member becomes a code and a name. For example, CoursePlanStatus gives 1 New, 2
        /// Open, 3 Closed and 4 Cancelled.
        /// </summary>
        private static List<ListDto> ToList<TEnum>() where TEnum : struct, Enum =>
            Enum.GetValues<TEnum>().Select(e => new ListDto { Code = Convert.ToInt32(e), Name = e.ToString() }).ToList();
    }
}
