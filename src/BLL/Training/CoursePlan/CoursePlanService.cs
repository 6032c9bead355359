/*
 * Course plans: lookups, searches and the status change, which saves through AppService and then
 * mails every employee registered in the plan. Search holds the filters shared by the paged and
 * the full search, and ToGrid turns plans into grid rows. ToGrid and OpenTo are static over a
 * given context so that the registration service can compose them into its own queries.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Model;
using DALTATO.ExtensionMethods.Paging;
using Microsoft.EntityFrameworkCore;
using Models.Training;
using SharedKernel.Global.Dto;
using SharedKernel.Global.SendEmailSetting;

namespace BLL.Training.AppServices.Training.CoursePlan
{
    public class CoursePlanService : CoursePlanMailService<CoursePlanDto>, ICoursePlanService
    {
        public CoursePlanService(TrainingContext context, EmailSetting emailSetting) : base(context, emailSetting) { }

        /// <summary>
        /// Lists plans labelled by their number as text, either all of them or only those of one
        /// course.
        /// </summary>
        public List<ListDto> GetList(int? courseCode) =>
            Set.Where(p => courseCode == null || p.CourseCode == courseCode)
                .Select(p => new ListDto { Code = p.CoursePlanCode, Name = p.CoursePlanNumber.ToString() }).ToList();

        /// <summary>
        /// Returns null when the plan belongs to another client or branch.
        /// </summary>
        public CoursePlanDto GetById(int id, int clientCode, int branchId) =>
            Set.FirstOrDefault(p => p.CoursePlanCode == id && p.ClientCode == clientCode && p.BranchId == branchId);

        public PagingResult<CoursePlanGridDto> GetPagedSearch(SearchCoursePlanDto search) => ToGrid(Context, Search(search)).ToPagingResult(search);

        public List<CoursePlanGridDto> GetAllSearch(SearchCoursePlanDto search) => ToGrid(Context, Search(search)).ToList();

        /// <summary>
        /// Returns a query that has not yet run, so the caller's paging or ToList decides what is
        /// fetched.
        /// </summary>
        private IQueryable<CoursePlanDto> Search(SearchCoursePlanDto search) =>
            Set.Where(p => (search.CourseCode == null || p.CourseCode == search.CourseCode)
                && (search.AcademicYearCode == null || p.AcademicYearCode == search.AcademicYearCode)
                && (search.CoursePlanStatusCode == null || p.CoursePlanStatusCode == search.CoursePlanStatusCode));

        /// <summary>
        /// The cast to int? makes an empty table give 1; for example, a highest number of 41 gives
        /// 42. The number is computed here, not stored.
        /// </summary>
        public int GetNextCoursePlanNumber() => (Set.Max(p => (int?)p.CoursePlanNumber) ?? 0) + 1;

        public void ChangeCoursePlanStatus(CoursePlanDto value)
        {
            // Loads a detached copy so Store's Update can attach it, and First throws for an
            // unknown code. Only the status and Audit change, and Store keeps the creation stamp.
            var plan = Set.AsNoTracking().First(p => p.CoursePlanCode == value.CoursePlanCode);
            plan.CoursePlanStatusCode = value.CoursePlanStatusCode;
            plan.Audit = value.Audit;
            Save(plan, plan.CoursePlanCode);
            // Every registered employee is mailed, whatever their registration status.
            var employeeCodes = Context.CoursePlanRegistrations.Where(r => r.CoursePlanCode == plan.CoursePlanCode).Select(r => r.EmployeeCode).ToList();
            Mail(employeeCodes, plan.CoursePlanCode, $"its status is now {(CoursePlanStatus)plan.CoursePlanStatusCode}");
        }

        /// <summary>
        /// Counts what OpenTo returns, so plans the employee already registered in are left out.
        /// </summary>
        public int GetCoursePlanAllowedToRegisterEmployeesCount(int employeeCode) => OpenTo(Context, employeeCode).Count();

        /// <summary>
        /// The plans open to an employee: Open, with no registration of that employee.
        /// </summary>
        internal static IQueryable<CoursePlanDto> OpenTo(TrainingContext context, int employeeCode) =>
            context.CoursePlans.Where(p => p.CoursePlanStatusCode == (int)CoursePlanStatus.Open
                && !context.CoursePlanRegistrations.Any(r => r.CoursePlanCode == p.CoursePlanCode && r.EmployeeCode == employeeCode));

        /// <summary>
        /// Ordered by code for stable paging. Course and year names come from subqueries and are
        /// null when no row matches.
        /// </summary>
        internal static IQueryable<CoursePlanGridDto> ToGrid(TrainingContext context, IQueryable<CoursePlanDto> plans) =>
            plans.OrderBy(p => p.CoursePlanCode).Select(p => new CoursePlanGridDto
            {
                CoursePlanCode = p.CoursePlanCode,
                CoursePlanNumber = p.CoursePlanNumber,
                CourseName = context.Courses.Where(c => c.CourseCode == p.CourseCode).Select(c => c.CourseName).FirstOrDefault(),
                AcademicYearName = context.AcademicYears.Where(a => a.AcademicYearCode == p.AcademicYearCode).Select(a => a.AcademicYearName).FirstOrDefault(),
                StartDate = p.StartDate,
                EndDate = p.EndDate,
                CoursePlanStatusCode = p.CoursePlanStatusCode
            });
    }
}
