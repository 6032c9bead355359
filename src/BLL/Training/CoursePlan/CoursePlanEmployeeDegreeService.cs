/*
 * Stores employees' degrees per course plan. List names come from the Employees table, and a batch
 * save passes each item through the inherited single-row Save.
 */
using BLL.Training._IAppServices;
using DAL.Training;
using DAL.Training.Model;
using Models.Training;
using SharedKernel.Global.Dto;

namespace BLL.Training.AppServices.Training.CoursePlan
{
    public class CoursePlanEmployeeDegreeService : AppService<CoursePlanEmployeeDegreeDto>, ICoursePlanEmployeeDegreeService
    {
        public CoursePlanEmployeeDegreeService(TrainingContext context) : base(context) { }

        /// <summary>
        /// Takes .Value on the nullable key, which stored rows carry. The name subquery yields null
        /// when no employee has the code.
        /// </summary>
        public List<ListDto> GetList() =>
            Set.Select(d => new ListDto
            {
                Code = d.CoursePlanEmployeeDegreeCode.Value,
                Name = Context.Employees.Where(e => e.EmployeeCode == d.EmployeeCode).Select(e => e.EmployeeName).FirstOrDefault()
            }).ToList();

        /// <summary>
        /// Adds the rows without a code and updates the others.
        /// </summary>
        public void Save(List<CoursePlanEmployeeDegreeDto> values)
        {
            // Each item commits and is audited on its own, so a failure midway leaves the earlier
            // items saved. For example, with codes [null, 7] the first item is added and the
            // second replaces row 7.
            foreach (var value in values)
                Save(value, value.CoursePlanEmployeeDegreeCode ?? 0);
        }

        public List<CoursePlanEmployeeDegreeDto> GetAllSearch(SearchCoursePlanEmployeeDegreeDto search) =>
            Set.Where(d => (search.CoursePlanCode == null || d.CoursePlanCode == search.CoursePlanCode)
                && (search.EmployeeCode == null || d.EmployeeCode == search.EmployeeCode)).ToList();
    }
}
