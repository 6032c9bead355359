/*
 * Entity and transfer types of the data layer. Employee and AuditLog map to tables of
 * TrainingContext, the Search*Dto classes carry filters into the services' queries, and the grid
 * types are the rows projected by the plan and plan media searches. The searches that page derive
 * from PagingDto, so one object supplies both the filters and the page settings to ToPagingResult.
 */
using System.ComponentModel.DataAnnotations;
using DALTATO.ExtensionMethods.Paging;

namespace DAL.Training.Model
{
    /// <summary>
    /// The back end's employees: only read here, the HR part of the back end fills the table.
    /// </summary>
    public class Employee
    {
        [Key] public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Matched against managerUserCode by GetCoursePlanAllowedToRegisterEmployees. It may be
        /// null, and such an employee matches no manager.
        /// </summary>
        public int? ManagerUserCode { get; set; }
    }

    public class AuditLog
    {
        [Key] public int AuditLogCode { get; set; }
        /// <summary>
        /// Filled from the EF model's table name for the changed entity.
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Holds the key of the changed row: the generated code after an add, or the given id after
        /// an update or delete.
        /// </summary>
        public int RecordCode { get; set; }
        /// <summary>
        /// Holds "Add", "Modify" or "Delete", as AppService writes them.
        /// </summary>
        public string ActionName { get; set; }
        public int ActionBy { get; set; }
        /// <summary>
        /// Local server time, taken from DateTime.Now.
        /// </summary>
        public DateTime ActionDate { get; set; }
        public string IPAddress { get; set; }
        public string MenuCode { get; set; }
        public string WinUserName { get; set; }
    }

    // Search filters: a null filter filters nothing; names match by "contains".
    public class SearchCourseDto
    {
        public int? CourseCategoryCode { get; set; }
        public string CourseName { get; set; }
    }

    public class SearchCourseMediaDto
    {
        public int? CourseCode { get; set; }
        public string MediaName { get; set; }
    }

    /// <summary>
    /// The plan service uses this for both its paged and its unpaged search.
    /// </summary>
    public class SearchCoursePlanDto : PagingDto
    {
        public int? CourseCode { get; set; }
        public int? AcademicYearCode { get; set; }
        public int? CoursePlanStatusCode { get; set; }
    }

    public class SearchCoursePlanEmployeeDegreeDto
    {
        public int? CoursePlanCode { get; set; }
        public int? EmployeeCode { get; set; }
    }

    public class SearchCoursePlanMediaDto : PagingDto
    {
        public int? CoursePlanCode { get; set; }
    }

    /// <summary>
    /// These filters select registrations, but the search returns the plans that hold them.
    /// </summary>
    public class SearchCoursePlanRegistrationDto : PagingDto
    {
        public int? EmployeeCode { get; set; }
        public int? RegistrationStatusCode { get; set; }
    }

    public class CoursePlanGridDto
    {
        public int CoursePlanCode { get; set; }
        public int CoursePlanNumber { get; set; }
        public string CourseName { get; set; }
        /// <summary>
        /// Null when no academic year has the plan's code.
        /// </summary>
        public string AcademicYearName { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int CoursePlanStatusCode { get; set; }
    }

    public class CoursePlanMediaGridDto
    {
        public int CoursePlanMediaCode { get; set; }
        public int CoursePlanCode { get; set; }
        /// <summary>
        /// 0 when no plan has the code.
        /// </summary>
        public int CoursePlanNumber { get; set; }
        public string MediaName { get; set; }
    }
}
