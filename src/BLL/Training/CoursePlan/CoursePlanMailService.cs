using DAL.Training;
using SharedKernel.Global.SendEmailSetting;

namespace BLL.Training.AppServices.Training.CoursePlan
{
    /// <summary>
    /// The base of the services that mail employees the news of a course plan.
    /// </summary>
    public abstract class CoursePlanMailService<T> : AppService<T> where T : class
    {
        private readonly EmailSetting _emailSetting;

        protected CoursePlanMailService(TrainingContext context, EmailSetting emailSetting) : base(context)
        {
            _emailSetting = emailSetting;
        }

        public SendMailData SendMailData { get; set; }

        /// <summary>
        /// When SendMailData.IsSendMail, mails each of the employees that has an Email the news of the plan.
        /// </summary>
        protected void Mail(List<int> employeeCodes, int coursePlanCode, string news)
        {
            if (SendMailData?.IsSendMail != true)
                return;
            var number = Context.CoursePlans.Where(p => p.CoursePlanCode == coursePlanCode).Select(p => p.CoursePlanNumber).FirstOrDefault();
            foreach (var employee in Context.Employees.Where(e => employeeCodes.Contains(e.EmployeeCode) && e.Email != null && e.Email != "").ToList())
                _emailSetting.Send(employee.Email, $"Course plan {number}: {news}", $"Dear {employee.EmployeeName}, course plan {number}: {news}.");
        }
    }
}
