/*
 * Exercises employee registration in course plans over HTTP. Each test adds its own plans through
 * AddPlan and its own employees with codes of its own (201 to 209), so the registrations it counts
 * or lists are only its own. The tests cover the stored Pending status, audit rows, mails, the 400
 * answers to duplicate or closed-plan registrations, reads and statistics, manager eligibility,
 * and paged search.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Models.Training;

namespace API.Training.Tests
{
    public class CoursePlanRegistrationTests : IClassFixture<TrainingFactory>
    {
        private readonly TrainingFactory _factory;
        private readonly HttpClient _client;

        public CoursePlanRegistrationTests(TrainingFactory factory)
        {
            _factory = factory;
            _client = factory.Client();
        }

        /// <summary>
        /// Asks the server for the next plan number, then adds a plan for course 1 with the given
        /// status, Open by default. The number is returned alongside the code because the mail
        /// subjects quote it.
        /// </summary>
        private async Task<(int Code, int Number)> AddPlan(CoursePlanStatus status = CoursePlanStatus.Open)
        {
            var number = (await _client.Get("/api/CoursePlan/GetNextCoursePlanNumber")).GetInt32();
            var plan = await _client.Post("/api/CoursePlan", new { coursePlanNumber = number, courseCode = 1, coursePlanStatusCode = (int)status });
            return (plan.GetProperty("coursePlanCode").GetInt32(), number);
        }

        /// <summary>
        /// No status is sent. The test that reads the stored row expects the server to set Pending.
        /// </summary>
        private Task<JsonElement> Register(int plan, int employee) => _client.Post("/api/CoursePlanRegistration", new { coursePlanCode = plan, employeeCode = employee });

        /// <summary>
        /// Looks straight in the audit table for a row on CoursePlanRegistrations with this record
        /// code and action name.
        /// </summary>
        private bool Audited(int code, string actionName) =>
            _factory.Db(c => c.AuditLogs.Any(a => a.TableName == "CoursePlanRegistrations" && a.RecordCode == code && a.ActionName == actionName));

        [Fact]
        public async Task RegisteringInAnOpenPlanIsStoredPendingAuditedAndMailed()
        {
            var plan = await AddPlan();
            // The employee gets an address so that MailsTo can find the mail sent for the
            // registration.
            _factory.AddEmployee(201, "e201@example.com");
            var code = (await Register(plan.Code, 201)).GetProperty("coursePlanRegistrationCode").GetInt32();

            Assert.Equal((int)RegistrationStatus.Pending, _factory.Db(c => c.CoursePlanRegistrations.Find(code).RegistrationStatusCode));
            Assert.True(Audited(code, "Add"));
            // The subject quotes the plan number and the registration status name.
            Assert.Contains($"Subject: Course plan {plan.Number}: your registration is Pending", _factory.MailsTo("e201@example.com"));

            // PostAsJsonAsync is used here, not Post, so that the 400 status and its message body
            // can be read. Registering the same employee in the same plan twice is refused.
            var again = await _client.PostAsJsonAsync("/api/CoursePlanRegistration", new { coursePlanCode = plan.Code, employeeCode = 201 });
            Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
            Assert.Contains("already registered", await again.Content.ReadAsStringAsync());
            // A plan added as Closed refuses registration with a "not open" message.
            var closed = await _client.PostAsJsonAsync("/api/CoursePlanRegistration", new { coursePlanCode = (await AddPlan(CoursePlanStatus.Closed)).Code, employeeCode = 201 });
            Assert.Equal(HttpStatusCode.BadRequest, closed.StatusCode);
            Assert.Contains("not open", await closed.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task CancellingARegistrationRemovesItAndMailsTheEmployee()
        {
            var plan = await AddPlan();
            _factory.AddEmployee(202, "e202@example.com");
            var code = (await Register(plan.Code, 202)).GetProperty("coursePlanRegistrationCode").GetInt32();

            await _client.Delete($"/api/CoursePlanRegistration/{code}");
            // After the cancellation the read answers the JSON literal null.
            Assert.Equal("null", (await _client.Get($"/api/CoursePlanRegistration/{code}")).GetRawText());
            Assert.Contains($"Subject: Course plan {plan.Number}: your registration is cancelled", _factory.MailsTo("e202@example.com"));
        }

        [Fact]
        public async Task ChangingARegistrationStatusIsStoredAuditedAndMailed()
        {
            var plan = await AddPlan();
            _factory.AddEmployee(203, "e203@example.com");
            var code = (await Register(plan.Code, 203)).GetProperty("coursePlanRegistrationCode").GetInt32();

            // Approving the registration must change only its status: the employee stays 203, a
            // Modify audit row appears, and a mail names Approved.
            await _client.Post("/api/CoursePlanRegistration/ChangeCoursePlanRegistrationStatus", new { coursePlanRegistrationCode = code, registrationStatusCode = (int)RegistrationStatus.Approved });
            var stored = await _client.Get($"/api/CoursePlanRegistration/{code}");
            Assert.Equal((int)RegistrationStatus.Approved, stored.GetProperty("registrationStatusCode").GetInt32());
            Assert.Equal(203, stored.GetProperty("employeeCode").GetInt32());
            Assert.True(Audited(code, "Modify"));
            Assert.Contains($"Subject: Course plan {plan.Number}: your registration is Approved", _factory.MailsTo("e203@example.com"));
        }

        [Fact]
        public async Task RegistrationsAreReadListedAndCounted()
        {
            var plan = await AddPlan();
            _factory.AddEmployee(204);
            _factory.AddEmployee(205);
            var first = (await Register(plan.Code, 204)).GetProperty("coursePlanRegistrationCode").GetInt32();
            var second = (await Register(plan.Code, 205)).GetProperty("coursePlanRegistrationCode").GetInt32();
            // Only the second registration is rejected, so the first stays Pending and none is
            // Approved.
            await _client.Post("/api/CoursePlanRegistration/ChangeCoursePlanRegistrationStatus", new { coursePlanRegistrationCode = second, registrationStatusCode = (int)RegistrationStatus.Rejected });

            Assert.Contains(first, (await _client.Get("/api/CoursePlanRegistration")).Codes("coursePlanRegistrationCode"));
            Assert.Contains("Employee 205", (await _client.Get("/api/CoursePlanRegistration/GetList")).GetRawText());
            // Equal compares in order, so GetByCoursePlan must return the two registrations in the
            // order they were added.
            Assert.Equal(new[] { first, second }, (await _client.Get($"/api/CoursePlanRegistration/GetByCoursePlan?coursePlanCode={plan.Code}")).Codes("coursePlanRegistrationCode"));
            Assert.Equal(second, (await _client.Get($"/api/CoursePlanRegistration/GetCoursePlanRegistrationByEmployeeCode?coursePlanCode={plan.Code}&employeeCode=205"))
                .GetProperty("coursePlanRegistrationCode").GetInt32());
            var statistics = await _client.Get($"/api/CoursePlanRegistration/GetCoursePlanRegistrationStatistics?coursePlanCode={plan.Code}");
            // The raw text is compared, so key order (Pending, Approved, Rejected), absent keys
            // and spacing all matter. The counts come out as Pending 1, Approved 0, Rejected 1.
            Assert.Equal("""{"Pending":1,"Approved":0,"Rejected":1}""", statistics.GetRawText());
        }

        [Fact]
        public async Task AManagerMayRegisterOnlyUnregisteredEmployeesInAnOpenPlan()
        {
            var plan = await AddPlan();
            var closed = await AddPlan(CoursePlanStatus.Closed);
            // Employees 206 and 207 report to manager 7 and 208 reports to manager 8. Only 206
            // gets registered.
            _factory.AddEmployee(206, managerUserCode: 7);
            _factory.AddEmployee(207, managerUserCode: 7);
            _factory.AddEmployee(208, managerUserCode: 8);
            await Register(plan.Code, 206);

            // Manager 7 may still register 207 only: 206 is already registered and 208 belongs to
            // manager 8.
            Assert.Equal(new[] { 207 }, (await _client.Get($"/api/CoursePlanRegistration/GetCoursePlanAllowedToRegisterEmployees?coursePlanCode={plan.Code}&managerUserCode=7")).Codes("code"));
            // A closed plan offers no employees at all, even unregistered ones.
            Assert.Empty((await _client.Get($"/api/CoursePlanRegistration/GetCoursePlanAllowedToRegisterEmployees?coursePlanCode={closed.Code}&managerUserCode=7")).Codes("code"));
        }

        [Fact]
        public async Task SearchGivesThePlansOfTheMatchingRegistrationsPaged()
        {
            var first = await AddPlan();
            var second = await AddPlan();
            _factory.AddEmployee(209);
            await Register(first.Code, 209);
            await Register(second.Code, 209);

            // Employee 209 is in both plans. With a page size of 1, page 2 holds one of them.
            var page = await _client.Post("/api/CoursePlanRegistration/GetCoursePlanRegistrationsSearch", new { employeeCode = 209, pageNumber = 2, pageSize = 1 });
            // totalCount counts every match, not just the page. The page itself must hold the
            // later plan.
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { second.Code }, page.GetProperty("items").Codes("coursePlanCode"));
        }
    }
}
