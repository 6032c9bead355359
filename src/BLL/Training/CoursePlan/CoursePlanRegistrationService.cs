/*
 * Registrations of employees in course plans. Saving, status changes and deletes go through
 * AppService and then mail the employee through CoursePlanMailService, so both LogData and
 * SendMailData shape the side effects. Eligibility comes from CoursePlanService.OpenTo, which the
 * plan service shares, and the paged search reuses CoursePlanService.ToGrid, so it returns plans
 * rather than registrations.
 */
using System.ComponentModel.DataAnnotations;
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
    public class CoursePlanRegistrationService : CoursePlanMailService<CoursePlanRegistrationDto>, ICoursePlanRegistrationService
    {
        public CoursePlanRegistrationService(TrainingContext context, EmailSetting emailSetting) : base(context, emailSetting) { }

        /// <summary>
        /// Names come from a per-row subquery on Employees and are null when no employee has the
        /// code.
        /// </summary>
        public List<ListDto> GetList() =>
            Set.Select(r => new ListDto
            {
                Code = r.CoursePlanRegistrationCode,
                Name = Context.Employees.Where(e => e.EmployeeCode == r.EmployeeCode).Select(e => e.EmployeeName).FirstOrDefault()
            }).ToList();

        /// <summary>
        /// Adds the registration, Pending when no status is sent, when the plan is open to the employee.
        /// </summary>
        public void Save(CoursePlanRegistrationDto value)
        {
            // OpenTo already leaves out plans the employee is registered in, so this one check
            // covers both a plan that is not Open and a duplicate registration. The second lookup
            // only picks the message, and an existing registration wins even when the plan is also
            // not Open.
            if (!CoursePlanService.OpenTo(Context, value.EmployeeCode).Any(p => p.CoursePlanCode == value.CoursePlanCode))
                throw new ValidationException(GetCoursePlanRegistrationByEmployeeCode(value.CoursePlanCode, value.EmployeeCode) == null
                    ? "The course plan is not open for registration."
                    : "The employee is already registered in this course plan.");
            // A value of 0 means no status was sent. The enum starts at 1, so 0 is never a real
            // status.
            if (value.RegistrationStatusCode == 0)
                value.RegistrationStatusCode = (int)RegistrationStatus.Pending;
            // This is always an add: passing 0 makes Store ignore any CoursePlanRegistrationCode
            // already in value.
            Save(value, 0);
            Mail(value);
        }

        public override void Remove(int id)
        {
            // The registration is read before deleting because the mail needs its employee and
            // plan after the row is gone.
            var registration = GetById(id);
            base.Remove(id);
            Mail(registration, "your registration is cancelled");
        }

        public void ChangeCoursePlanRegistrationStatus(CoursePlanRegistrationDto value)
        {
            // AsNoTracking keeps this copy detached so that Update in Store can attach it. First
            // throws when no registration has the code.
            var registration = Set.AsNoTracking().First(r => r.CoursePlanRegistrationCode == value.CoursePlanRegistrationCode);
            registration.RegistrationStatusCode = value.RegistrationStatusCode;
            // The caller's Audit replaces the stored one, but Store keeps CreatedBy and
            // CreationDate from being written.
            registration.Audit = value.Audit;
            Save(registration, registration.CoursePlanRegistrationCode);
            Mail(registration);
        }

        /// <summary>
        /// Without news, the text names the status; for example, code 2 gives "your registration is
        /// Approved".
        /// </summary>
        private void Mail(CoursePlanRegistrationDto registration, string news = null) =>
            Mail(new List<int> { registration.EmployeeCode }, registration.CoursePlanCode, news ?? $"your registration is {(RegistrationStatus)registration.RegistrationStatusCode}");

        /// <summary>
        /// The plans that hold matching registrations.
        /// </summary>
        public PagingResult<CoursePlanGridDto> GetAllSearch(SearchCoursePlanRegistrationDto search) =>
            CoursePlanService.ToGrid(Context, Context.CoursePlans.Where(p => Context.CoursePlanRegistrations.Any(r => r.CoursePlanCode == p.CoursePlanCode
                && (search.EmployeeCode == null || r.EmployeeCode == search.EmployeeCode)
                && (search.RegistrationStatusCode == null || r.RegistrationStatusCode == search.RegistrationStatusCode)))).ToPagingResult(search);

        /// <summary>
        /// Returns null when the employee has no registration in the plan.
        /// </summary>
        public CoursePlanRegistrationDto GetCoursePlanRegistrationByEmployeeCode(int coursePlanCode, int employeeCode) =>
            Set.FirstOrDefault(r => r.CoursePlanCode == coursePlanCode && r.EmployeeCode == employeeCode);

        /// <summary>
        /// The manager's employees to whom the plan is open.
        /// </summary>
        public List<ListDto> GetCoursePlanAllowedToRegisterEmployees(int coursePlanCode, int managerUserCode) =>
            Context.Employees.Where(e => e.ManagerUserCode == managerUserCode).ToList()
                .Where(e => CoursePlanService.OpenTo(Context, e.EmployeeCode).Any(p => p.CoursePlanCode == coursePlanCode))
                .Select(e => new ListDto { Code = e.EmployeeCode, Name = e.EmployeeName }).ToList();

        /// <summary>
        /// Returns every registration of the plan, whatever its status.
        /// </summary>
        public List<CoursePlanRegistrationDto> GetByCoursePlan(int coursePlanCode) => Set.Where(r => r.CoursePlanCode == coursePlanCode).ToList();

        /// <summary>
        /// Every status gets a key, zero counts included, for example Pending 2, Approved 0,
        /// Rejected 1. A registration whose code is outside the enum is in no count.
        /// </summary>
        public Dictionary<string, int> GetCoursePlanRegistrationStatistics(int coursePlanCode)
        {
            var registrations = GetByCoursePlan(coursePlanCode);
            return Enum.GetValues<RegistrationStatus>().ToDictionary(s => s.ToString(), s => registrations.Count(r => r.RegistrationStatusCode == (int)s));
        }
    }
}
