/*
 * EF Core context for the training tables. The DTO classes are mapped directly as entities, so
 * services query and save them without any mapping step.
 */
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using Models.Training;
using SharedKernel.Global.Dto;

namespace DAL.Training
{
    public class TrainingContext : DbContext
    {
        public TrainingContext(DbContextOptions<TrainingContext> options) : base(options) { }

        public DbSet<AcademicYearDto> AcademicYears { get; set; }
        public DbSet<CourseCategoryDto> CourseCategories { get; set; }
        public DbSet<CourseDto> Courses { get; set; }
        public DbSet<CourseMediaDto> CourseMedias { get; set; }
        public DbSet<CoursePlanDto> CoursePlans { get; set; }
        public DbSet<CoursePlanMediaDto> CoursePlanMedias { get; set; }
        public DbSet<CoursePlanEmployeeDegreeDto> CoursePlanEmployeeDegrees { get; set; }
        public DbSet<CoursePlanRegistrationDto> CoursePlanRegistrations { get; set; }
        /// <summary>
        /// The services only read Employees and only add rows to AuditLogs.
        /// </summary>
        public DbSet<Employee> Employees { get; set; }
        public DbSet<AuditLog> AuditLogs { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Makes every CreateModifyDto property an owned type stored with its owner, which is
            // why Store can reach it as the reference named Audit.
            modelBuilder.Owned<CreateModifyDto>();
        }
    }
}
