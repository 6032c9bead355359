/*
 * Contracts for the training services. Each entity interface extends IAppService<T> for listing
 * all rows and deleting by code. GetById and Save are declared per interface because their
 * signatures differ, and the AppService base satisfies the ones whose signatures match its own.
 * Lookup lists come back as ListDto code and name pairs, and searches come back as full lists or
 * as PagingResult pages.
 */
using DAL.Training.Model;
using DALTATO.ExtensionMethods.Paging;
using Models.Training;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Log;
using SharedKernel.Global.SendEmailSetting;

namespace BLL.Training._IAppServices
{
    /// <summary>
    /// LogData must be set by the caller before Remove or a save for that change to be audited.
    /// </summary>
    public interface IAppService<T>
    {
        LogData LogData { get; set; }
        List<T> GetAll();
        void Remove(int id);
    }

    /// <summary>
    /// The implementing class declares only GetList and GetAllSearch; GetById(int) and Save come
    /// from AppService.
    /// </summary>
    public interface IAcademicYearService : IAppService<AcademicYearDto>
    {
        List<ListDto> GetList();
        AcademicYearDto GetById(int id);
        void Save(AcademicYearDto value, int id = 0);
        List<AcademicYearDto> GetAllSearch(QuickSearchDto search);
    }

    public interface ICourseCategoryService : IAppService<CourseCategoryDto>
    {
        List<ListDto> GetList();
        CourseCategoryDto GetById(int id);
        void Save(CourseCategoryDto value, int id = 0);
        List<CourseCategoryDto> GetAllSearch(QuickSearchDto search);
    }

    public interface ICommonAppService
    {
        List<ListDto> GetCoursePlanStatus();
        List<ListDto> GetRegistrationStatus();
        List<ListDto> GetSemesterType();
        List<ListDto> GetLanguages();
        int GetMaximumCourseLevel();
    }

    /// <summary>
    /// GetById here also requires the client code and branch id to match, so it returns null for a
    /// course of another client or branch.
    /// </summary>
    public interface ICourseService : IAppService<CourseDto>
    {
        List<ListDto> GetList(int? courseCategoryCode);
        CourseDto GetById(int id, int clientCode, int branchId);
        void Save(CourseDto value, int id = 0);
        List<CourseDto> GetAllSearch(SearchCourseDto search);
    }

    /// <summary>
    /// Lookup by code and saving are asynchronous here, with SaveAsync inherited from AppService.
    /// </summary>
    public interface ICourseMediaService : IAppService<CourseMediaDto>
    {
        List<ListDto> GetList();
        Task<CourseMediaDto> GetById(int id, int clientCode, int branchId);
        Task SaveAsync(CourseMediaDto value, int id = 0);
        List<CourseMediaDto> GetAllSearch(SearchCourseMediaDto search);
    }

    public interface ICoursePlanService : IAppService<CoursePlanDto>
    {
        /// <summary>
        /// Set this before ChangeCoursePlanStatus; when it is null or IsSendMail is false, no mail
        /// goes out.
        /// </summary>
        SendMailData SendMailData { get; set; }
        List<ListDto> GetList(int? courseCode);
        CoursePlanDto GetById(int id, int clientCode, int branchId);
        void Save(CoursePlanDto value, int id = 0);
        /// <summary>
        /// Takes the same filters as GetAllSearch; this one returns a page and the other returns
        /// all matches.
        /// </summary>
        PagingResult<CoursePlanGridDto> GetPagedSearch(SearchCoursePlanDto search);
        List<CoursePlanGridDto> GetAllSearch(SearchCoursePlanDto search);
        /// <summary>
        /// Returns the highest stored plan number plus one, or 1 when no plans exist.
        /// </summary>
        int GetNextCoursePlanNumber();
        void ChangeCoursePlanStatus(CoursePlanDto value);
        /// <summary>
        /// Counts the plans open to the employee: plans that are Open and that this employee has
        /// not yet registered in.
        /// </summary>
        int GetCoursePlanAllowedToRegisterEmployeesCount(int employeeCode);
    }

    public interface ICoursePlanMediaService : IAppService<CoursePlanMediaDto>
    {
        List<ListDto> GetList();
        Task<CoursePlanMediaDto> GetById(int id, int clientCode, int branchId);
        Task SaveAsync(CoursePlanMediaDto value, int id = 0);
        PagingResult<CoursePlanMediaGridDto> GetAllSearch(SearchCoursePlanMediaDto search);
    }

    public interface ICoursePlanEmployeeDegreeService : IAppService<CoursePlanEmployeeDegreeDto>
    {
        List<ListDto> GetList();
        CoursePlanEmployeeDegreeDto GetById(int id);
        void Save(CoursePlanEmployeeDegreeDto value, int id = 0);
        /// <summary>
        /// Each item is added or updated by its own Save call.
        /// </summary>
        void Save(List<CoursePlanEmployeeDegreeDto> values);
        List<CoursePlanEmployeeDegreeDto> GetAllSearch(SearchCoursePlanEmployeeDegreeDto search);
    }

    public interface ICoursePlanRegistrationService : IAppService<CoursePlanRegistrationDto>
    {
        SendMailData SendMailData { get; set; }
        List<ListDto> GetList();
        CoursePlanRegistrationDto GetById(int id);
        /// <summary>
        /// Only adds a registration, since there is no id; status changes go through
        /// ChangeCoursePlanRegistrationStatus.
        /// </summary>
        void Save(CoursePlanRegistrationDto value);
        PagingResult<CoursePlanGridDto> GetAllSearch(SearchCoursePlanRegistrationDto search);
        CoursePlanRegistrationDto GetCoursePlanRegistrationByEmployeeCode(int coursePlanCode, int employeeCode);
        /// <summary>
        /// Returns employees whose ManagerUserCode equals managerUserCode and who can still
        /// register in the plan.
        /// </summary>
        List<ListDto> GetCoursePlanAllowedToRegisterEmployees(int coursePlanCode, int managerUserCode);
        void ChangeCoursePlanRegistrationStatus(CoursePlanRegistrationDto value);
        List<CoursePlanRegistrationDto> GetByCoursePlan(int coursePlanCode);
        /// <summary>
        /// Keyed by registration status name, with a count for every status.
        /// </summary>
        Dictionary<string, int> GetCoursePlanRegistrationStatistics(int coursePlanCode);
    }
}
