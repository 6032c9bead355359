/*
 * Academic year queries on top of AppService: an active-only lookup list and a name search, with
 * save, lookup by code and delete inherited.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using Models.Training;
using SharedKernel.Global.Dto;

namespace BLL.Training.AppServices.Training
{
    public class AcademicYearService : AppService<AcademicYearDto>, IAcademicYearService
    {
        public AcademicYearService(TrainingContext context) : base(context) { }

        public List<ListDto> GetList() =>
            Set.Where(a => a.IsActive).Select(a => new ListDto { Code = a.AcademicYearCode, Name = a.AcademicYearName }).ToList();

        /// <summary>
        /// A null or empty SearchText returns every year, inactive ones included.
        /// </summary>
        public List<AcademicYearDto> GetAllSearch(QuickSearchDto search) =>
            Set.Where(a => string.IsNullOrEmpty(search.SearchText) || a.AcademicYearName.Contains(search.SearchText)).ToList();
    }
}
