/*
 * Course category queries on top of AppService: an active-only lookup list and a name search, with
 * the rest inherited.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using Models.Training;
using SharedKernel.Global.Dto;

namespace BLL.Training.AppServices.Training
{
    public class CourseCategoryService : AppService<CourseCategoryDto>, ICourseCategoryService
    {
        public CourseCategoryService(TrainingContext context) : base(context) { }

        public List<ListDto> GetList() =>
            Set.Where(c => c.IsActive).Select(c => new ListDto { Code = c.CourseCategoryCode, Name = c.CourseCategoryName }).ToList();

        /// <summary>
        /// A null or empty SearchText returns every category, inactive ones included.
        /// </summary>
        public List<CourseCategoryDto> GetAllSearch(QuickSearchDto search) =>
            Set.Where(c => string.IsNullOrEmpty(search.SearchText) || c.CourseCategoryName.Contains(search.SearchText)).ToList();
    }
}
