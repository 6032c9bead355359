/*
 * Entity classes of the training tables, used both as EF entities and as the services' transfer
 * objects, plus the enums whose int values are stored in the status and type columns. Each entity
 * has a single key and an owned Audit stamp. Where an entity carries ClientCode and BranchId, its
 * service's GetById is scoped to them.
 */
using System.ComponentModel.DataAnnotations;
using SharedKernel.Global.Dto;

namespace Models.Training
{
    public class AcademicYearDto
    {
        [Key] public int AcademicYearCode { get; set; }
        public string AcademicYearName { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Owned by the row; on an update, Store keeps its CreatedBy and CreationDate.
        /// </summary>
        public CreateModifyDto Audit { get; set; }
    }

    public class CourseCategoryDto
    {
        [Key] public int CourseCategoryCode { get; set; }
        public string CourseCategoryName { get; set; }
        public bool IsActive { get; set; }
        public CreateModifyDto Audit { get; set; }
    }

    public class CourseDto
    {
        [Key] public int CourseCode { get; set; }
        public string CourseName { get; set; }
        public int CourseCategoryCode { get; set; }
        /// <summary>
        /// GetMaximumCourseLevel returns the highest value of this column.
        /// </summary>
        public int CourseLevel { get; set; }
        public int ClientCode { get; set; }
        public int BranchId { get; set; }
        public bool IsActive { get; set; }
        public CreateModifyDto Audit { get; set; }
    }

    public class CourseMediaDto
    {
        [Key] public int CourseMediaCode { get; set; }
        public int CourseCode { get; set; }
        public string MediaName { get; set; }
        /// <summary>
        /// Raw media bytes kept in the row and returned by searches.
        /// </summary>
        public byte[] MediaContent { get; set; }
        public int ClientCode { get; set; }
        public int BranchId { get; set; }
        public bool IsActive { get; set; }
        public CreateModifyDto Audit { get; set; }
    }

    public class CoursePlanDto
    {
        [Key] public int CoursePlanCode { get; set; }
        /// <summary>
        /// Separate from the key; GetNextCoursePlanNumber proposes the current maximum plus one.
        /// </summary>
        public int CoursePlanNumber { get; set; }
        public int CourseCode { get; set; }
        public int AcademicYearCode { get; set; }
        public int SemesterTypeCode { get; set; }
        public int LanguageCode { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Holds a CoursePlanStatus value; only Open plans accept registrations.
        /// </summary>
        public int CoursePlanStatusCode { get; set; }
        public int ClientCode { get; set; }
        public int BranchId { get; set; }
        public CreateModifyDto Audit { get; set; }
    }

    public class CoursePlanMediaDto
    {
        [Key] public int CoursePlanMediaCode { get; set; }
        /// <summary>
        /// Joined to CoursePlanDto.CoursePlanCode by the media search to show the plan number.
        /// </summary>
        public int CoursePlanCode { get; set; }
        public string MediaName { get; set; }
        public byte[] MediaContent { get; set; }
        public int ClientCode { get; set; }
        public int BranchId { get; set; }
        public CreateModifyDto Audit { get; set; }
    }

    public class CoursePlanEmployeeDegreeDto
    {
        /// <summary>Null for a row to add.</summary>
        [Key] public int? CoursePlanEmployeeDegreeCode { get; set; }
        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }
        public decimal Degree { get; set; }
        public CreateModifyDto Audit { get; set; }
    }

    public class CoursePlanRegistrationDto
    {
        [Key] public int CoursePlanRegistrationCode { get; set; }
        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }
        /// <summary>
        /// Holds a RegistrationStatus value. It is 0 when unset, and Save turns that into Pending.
        /// </summary>
        public int RegistrationStatusCode { get; set; }
        public CreateModifyDto Audit { get; set; }
    }

    /// <summary>
    /// Values start at 1, so 0 never names a member. Open is 2, the value OpenTo filters on.
    /// </summary>
    public enum CoursePlanStatus { New = 1, Open, Closed, Cancelled }

    /// <summary>
    /// Pending is 1, Approved 2 and Rejected 3; the statistics report one entry per member.
    /// </summary>
    public enum RegistrationStatus { Pending = 1, Approved, Rejected }

    /// <summary>
    /// Served as a lookup list by CommonAppService, and plans store the value in SemesterTypeCode.
    /// </summary>
    public enum SemesterType { First = 1, Second, Summer }

    /// <summary>
    /// Served as a lookup list, and plans store the value in LanguageCode.
    /// </summary>
    public enum Languages { Arabic = 1, English }
}
