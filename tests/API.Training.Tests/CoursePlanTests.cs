/*
 * Exercises course plans over HTTP: numbering, client and branch scoping, reads, paged and full
 * searches, update and delete. It also covers a status change with its audit row and mails, the
 * count of plans an employee may still register in, media content round trips, and the batch
 * saving of degrees. Each test adds its own plans through AddPlan, all for client 1 and branch 1.
 */
using System.Net;
using System.Net.Http.Json;
using Models.Training;

namespace API.Training.Tests
{
    public class CoursePlanTests : IClassFixture<TrainingFactory>
    {
        private readonly TrainingFactory _factory;
        private readonly HttpClient _client;

        public CoursePlanTests(TrainingFactory factory)
        {
            _factory = factory;
            _client = factory.Client();
        }

        /// <summary>
        /// Takes the number from GetNextCoursePlanNumber just before adding, so successive calls
        /// give consecutive numbers.
        /// </summary>
        private async Task<int> AddPlan(int courseCode, CoursePlanStatus status = CoursePlanStatus.Open, int academicYearCode = 1)
        {
            var number = (await _client.Get("/api/CoursePlan/GetNextCoursePlanNumber")).GetInt32();
            var plan = await _client.Post("/api/CoursePlan", new { coursePlanNumber = number, courseCode, academicYearCode, coursePlanStatusCode = (int)status, clientCode = 1, branchId = 1 });
            return plan.GetProperty("coursePlanCode").GetInt32();
        }

        [Fact]
        public async Task CoursePlansAreAddedReadSearchedModifiedAndDeleted()
        {
            var year = (await _client.Post("/api/AcademicYear", new { academicYearName = "2031/2032" })).GetProperty("academicYearCode").GetInt32();
            var course = (await _client.Post("/api/Course", new { courseName = "Excel", clientCode = 1, branchId = 1 })).GetProperty("courseCode").GetInt32();
            // The number is read before three plans are added. With next = N, the plans get N, N+1
            // and N+2, so afterwards the next number is N+3 and the second plan's number is N+1.
            var next = (await _client.Get("/api/CoursePlan/GetNextCoursePlanNumber")).GetInt32();
            var first = await AddPlan(course, CoursePlanStatus.New, year);
            var second = await AddPlan(course, CoursePlanStatus.New, year);
            var other = await AddPlan(901, CoursePlanStatus.Closed, year);
            Assert.Equal(next + 3, (await _client.Get("/api/CoursePlan/GetNextCoursePlanNumber")).GetInt32());

            Assert.Equal(next + 1, (await _client.Get($"/api/CoursePlan/GetById?id={second}&clientCode=1&branchId=1")).GetProperty("coursePlanNumber").GetInt32());
            // The same id asked for under branch 2 gives null, so GetById matches on client and
            // branch as well as on id.
            Assert.Equal("null", (await _client.Get($"/api/CoursePlan/GetById?id={second}&clientCode=1&branchId=2")).GetRawText());
            // Only first and second belong to this course, since other was added under course 901.
            // Equal requires them in code order.
            Assert.Equal(new[] { first, second }, (await _client.Get($"/api/CoursePlan/GetList/{course}")).Codes("code"));
            // Page 2 of size 1 holds the second of the course's two plans. totalCount still
            // reports both.
            var page = await _client.Post("/api/CoursePlan/GetPagedCoursePlansSearch", new { courseCode = course, pageNumber = 2, pageSize = 1 });
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            var row = Assert.Single(page.GetProperty("items").EnumerateArray());
            // The row carries the course name and the academic year name next to the plan code.
            Assert.Equal((second, "Excel", "2031/2032"), (row.GetProperty("coursePlanCode").GetInt32(), row.GetProperty("courseName").GetString(), row.GetProperty("academicYearName").GetString()));
            // The filter uses course 901 and status code 3, and must return only the plan this
            // test added there.
            Assert.Equal(new[] { other }, (await _client.Post("/api/CoursePlan/GetAllCoursePlansSearch", new { courseCode = 901, coursePlanStatusCode = 3 })).Codes("coursePlanCode"));

            // The update sets number 20, which the full list shows once the delete has run.
            await _client.Put($"/api/CoursePlan/{second}", new { coursePlanNumber = 20, courseCode = course, academicYearCode = year, clientCode = 1, branchId = 1 });
            await _client.Delete($"/api/CoursePlan/{first}");
            var all = (await _client.Get("/api/CoursePlan")).EnumerateArray().ToDictionary(p => p.GetProperty("coursePlanCode").GetInt32());
            Assert.False(all.ContainsKey(first));
            Assert.Equal(20, all[second].GetProperty("coursePlanNumber").GetInt32());
        }

        [Fact]
        public async Task ChangingAPlanStatusIsStoredAuditedAndMailedToItsRegisteredEmployees()
        {
            var plan = await AddPlan(900);
            _factory.AddEmployee(101, "e101@example.com");
            // The registration is written straight to the store, so only the status change sends
            // mail to this employee.
            _factory.Db(c => c.CoursePlanRegistrations.Add(new CoursePlanRegistrationDto { CoursePlanCode = plan, EmployeeCode = 101, RegistrationStatusCode = 1 }));

            // Changing status needs a token. Without one the request answers 401 and the plan
            // stays Open.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.Client(null).PostAsJsonAsync("/api/CoursePlan/ChangeCoursePlanStatus", new { coursePlanCode = plan, coursePlanStatusCode = (int)CoursePlanStatus.Closed })).StatusCode);
            await _client.Post("/api/CoursePlan/ChangeCoursePlanStatus", new { coursePlanCode = plan, coursePlanStatusCode = (int)CoursePlanStatus.Cancelled });

            var stored = _factory.Db(c => c.CoursePlans.Single(p => p.CoursePlanCode == plan));
            Assert.Equal((int)CoursePlanStatus.Cancelled, stored.CoursePlanStatusCode);
            // The status change leaves the created pair of the audit stamp in place.
            Assert.NotNull(stored.Audit.CreatedBy);
            Assert.True(_factory.Db(c => c.AuditLogs.Any(a => a.TableName == "CoursePlans" && a.RecordCode == plan && a.ActionName == "Modify")));
            // Each employee registered in the plan gets a mail that names the plan number and the
            // new status.
            Assert.Contains($"Subject: Course plan {stored.CoursePlanNumber}: its status is now Cancelled", _factory.MailsTo("e101@example.com"));
        }

        [Fact]
        public async Task AllowedToRegisterCountIsTheOpenPlansWithoutTheEmployee()
        {
            // Taken first because other tests in this class add open plans too. Only the
            // difference is checked.
            var before = (await _client.Get("/api/CoursePlan/GetCoursePlanAllowedToRegisterEmployeesCount?employeeCode=102")).GetInt32();
            var registered = await AddPlan(900);
            await AddPlan(900);
            await AddPlan(900, CoursePlanStatus.Closed);
            _factory.Db(c => c.CoursePlanRegistrations.Add(new CoursePlanRegistrationDto { CoursePlanCode = registered, EmployeeCode = 102 }));
            // Of the three new plans, one is closed and employee 102 is registered in one of the
            // open ones, so just one more plan counts: before + 1.
            Assert.Equal(before + 1, (await _client.Get("/api/CoursePlan/GetCoursePlanAllowedToRegisterEmployeesCount?employeeCode=102")).GetInt32());
        }

        [Fact]
        public async Task CoursePlanMediaKeepsItsContentAndIsSearchedPaged()
        {
            var plan = await AddPlan(900);
            // The byte array travels as a base64 string in JSON and is read back with
            // GetBytesFromBase64.
            var code = (await _client.Post("/api/CoursePlanMedia", new { coursePlanCode = plan, mediaName = "Schedule", mediaContent = new byte[] { 7, 8 }, clientCode = 1, branchId = 1 }))
                .GetProperty("coursePlanMediaCode").GetInt32();
            Assert.Equal(new byte[] { 7, 8 }, (await _client.Get($"/api/CoursePlanMedia/GetById?id={code}&clientCode=1&branchId=1")).GetProperty("mediaContent").GetBytesFromBase64());

            await _client.Put($"/api/CoursePlanMedia/{code}", new { coursePlanCode = plan, mediaName = "Agenda", mediaContent = new byte[] { 9 }, clientCode = 1, branchId = 1 });
            Assert.Contains(code, (await _client.Get("/api/CoursePlanMedia/GetList")).Codes("code"));
            // The search answers a paged shape with items, and each row carries the plan number of
            // its media.
            var page = await _client.Post("/api/CoursePlanMedia/GetCoursePlanMediasSearch", new { coursePlanCode = plan });
            var row = Assert.Single(page.GetProperty("items").EnumerateArray());
            Assert.Equal("Agenda", row.GetProperty("mediaName").GetString());
            Assert.True(row.GetProperty("coursePlanNumber").GetInt32() > 0);

            await _client.Delete($"/api/CoursePlanMedia/{code}");
            Assert.DoesNotContain(code, (await _client.Get("/api/CoursePlanMedia")).Codes("coursePlanMediaCode"));
        }

        [Fact]
        public async Task DegreesWithoutACodeAreAddedAndTheOthersUpdated()
        {
            _factory.AddEmployee(103);
            // The body is an array. An item without a coursePlanEmployeeDegreeCode is added, and
            // the answer gives back the stored items with their codes.
            var added = await _client.Post("/api/CoursePlanEmployeeDegree", new[] { new { coursePlanCode = 50, employeeCode = 103, degree = 70.5m } });
            var code = added[0].GetProperty("coursePlanEmployeeDegreeCode").GetInt32();

            // Sends one item with the existing code and one with a null code. The first updates
            // the 70.5 degree to 80, and the second adds a degree for employee 104.
            var saved = await _client.Post("/api/CoursePlanEmployeeDegree", new object[]
            {
                new { coursePlanEmployeeDegreeCode = code, coursePlanCode = 50, employeeCode = 103, degree = 80m },
                new { coursePlanEmployeeDegreeCode = (int?)null, coursePlanCode = 50, employeeCode = 104, degree = 60m }
            });
            // Answers are taken by position, so the added item's code is read from index 1,
            // matching its place in the request.
            var other = saved[1].GetProperty("coursePlanEmployeeDegreeCode").GetInt32();
            Assert.Equal(80m, (await _client.Get($"/api/CoursePlanEmployeeDegree/{code}")).GetProperty("degree").GetDecimal());
            await _client.Put($"/api/CoursePlanEmployeeDegree/{other}", new { coursePlanCode = 50, employeeCode = 104, degree = 65m });
            // Both degrees of plan 50 are expected, in code order.
            Assert.Equal(new[] { code, other }, (await _client.Post("/api/CoursePlanEmployeeDegree/GetCoursePlanEmployeeDegreesSearch", new { coursePlanCode = 50 })).Codes("coursePlanEmployeeDegreeCode"));
            Assert.Contains("Employee 103", (await _client.Get("/api/CoursePlanEmployeeDegree/GetList")).GetRawText());

            await _client.Delete($"/api/CoursePlanEmployeeDegree/{code}");
            var all = await _client.Get("/api/CoursePlanEmployeeDegree");
            // After the delete only the added degree remains. It holds 65, set by the Put.
            Assert.Equal(new[] { other }, all.Codes("coursePlanEmployeeDegreeCode"));
            Assert.Equal(65m, all[0].GetProperty("degree").GetDecimal());
        }
    }
}
