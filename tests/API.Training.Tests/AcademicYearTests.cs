/*
 * Drives the training API over HTTP through a TrainingFactory fixture that xUnit shares among the
 * tests of this class. The tests cover the academic year lifecycle, the 401 and 403 guards, course
 * category actions that need only sign-in, the enum lists, the audit rows left by a save and a
 * delete, and the problem response to a failing call. Most list checks look for the codes the test
 * itself added rather than at whole lists.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace API.Training.Tests
{
    public class AcademicYearTests : IClassFixture<TrainingFactory>
    {
        private readonly TrainingFactory _factory;
        private readonly HttpClient _client;

        public AcademicYearTests(TrainingFactory factory)
        {
            _factory = factory;
            _client = factory.Client();
        }

        [Fact]
        public async Task AcademicYearIsAddedModifiedReadSearchedAndDeleted()
        {
            var code = (await _client.Post("/api/AcademicYear", new { academicYearName = "2030/2031", isActive = true })).GetProperty("academicYearCode").GetInt32();
            // GetList is read with the null-token client, which gets 401 on the guarded list, so
            // GetList is expected to answer without sign-in.
            Assert.Contains(code, (await _factory.Client(null).Get("/api/AcademicYear/GetList")).Codes("code"));

            // Renaming the year and setting isActive false lets the next checks see both changes.
            // The read shows the new name, and the row drops out of GetList but stays in the full
            // list.
            await _client.Put($"/api/AcademicYear/{code}", new { academicYearName = "2030-2031", isActive = false });
            var stored = await _client.Get($"/api/AcademicYear/{code}");
            Assert.Equal("2030-2031", stored.GetProperty("academicYearName").GetString());
            // Both stamps name user 1, the user the default client is expected to act as, and the
            // created pair survives the update.
            Assert.Equal(1, stored.GetProperty("audit").GetProperty("createdBy").GetInt32());
            Assert.NotEqual(JsonValueKind.Null, stored.GetProperty("audit").GetProperty("creationDate").ValueKind);
            Assert.Equal(1, stored.GetProperty("audit").GetProperty("modifiedBy").GetInt32());
            Assert.DoesNotContain(code, (await _client.Get("/api/AcademicYear/GetList")).Codes("code"));
            // The text matches only the renamed value, not the original "2030/2031". Because Equal
            // compares whole lists, no other row may match it.
            Assert.Equal(new[] { code }, (await _client.Post("/api/AcademicYear/GetAcademicYearsSearch", new { searchText = "2030-" })).Codes("academicYearCode"));
            Assert.Contains(code, (await _client.Get("/api/AcademicYear")).Codes("academicYearCode"));

            // The delete answers 200 as its data. Reading the code afterwards gives a JSON null
            // rather than an error.
            Assert.Equal(200, (await _client.Delete($"/api/AcademicYear/{code}")).GetInt32());
            Assert.Equal(JsonValueKind.Null, (await _client.Get($"/api/AcademicYear/{code}")).ValueKind);
        }

        [Fact]
        public async Task GuardedActionsNeedATokenAndThePermission()
        {
            // Without a token the guarded list answers 401 before any permission is looked at.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.Client(null).GetAsync("/api/AcademicYear")).StatusCode);
            var listOnly = _factory.Client("list-only-token");
            // list-only-token can read the list but gets 403 on add, so permissions are checked
            // per action.
            await listOnly.Get("/api/AcademicYear");
            Assert.Equal(HttpStatusCode.Forbidden, (await listOnly.PostAsJsonAsync("/api/AcademicYear", new { academicYearName = "x" })).StatusCode);
            // The default client is refused once MenuCode names Course, so permissions are also
            // checked per menu.
            Assert.Equal(HttpStatusCode.Forbidden, (await _factory.Client().SendAsync(new HttpRequestMessage(HttpMethod.Get, "/api/AcademicYear") { Headers = { { "MenuCode", "Course" } } })).StatusCode);
        }

        [Fact]
        public async Task CourseCategoryActionsCheckSignInOnly()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.Client(null).PostAsJsonAsync("/api/CourseCategory", new { courseCategoryName = "x" })).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.Client(null).PostAsJsonAsync("/api/CourseCategory/GetCourseCategorysSearch", new { searchText = "x" })).StatusCode);
            // This token is refused an academic year add, yet it adds, modifies and deletes course
            // categories. These actions therefore check sign-in alone.
            var client = _factory.Client("list-only-token");
            var code = (await client.Post("/api/CourseCategory", new { courseCategoryName = "Languages", isActive = true })).GetProperty("courseCategoryCode").GetInt32();
            Assert.Contains(code, (await _factory.Client(null).Get("/api/CourseCategory/GetList")).Codes("code"));

            await client.Put($"/api/CourseCategory/{code}", new { courseCategoryName = "Foreign languages", isActive = false });
            Assert.Equal("Foreign languages", (await client.Get($"/api/CourseCategory/{code}")).GetProperty("courseCategoryName").GetString());
            // As with academic years, isActive false removes the category from GetList but not
            // from the full list.
            Assert.DoesNotContain(code, (await client.Get("/api/CourseCategory/GetList")).Codes("code"));
            Assert.Equal(new[] { code }, (await client.Post("/api/CourseCategory/GetCourseCategorysSearch", new { searchText = "Foreign" })).Codes("courseCategoryCode"));
            Assert.Contains(code, (await client.Get("/api/CourseCategory")).Codes("courseCategoryCode"));

            await client.Delete($"/api/CourseCategory/{code}");
            Assert.DoesNotContain(code, (await client.Get("/api/CourseCategory")).Codes("courseCategoryCode"));
        }

        [Fact]
        public async Task CommonListsAnswerTheEnumsAsCodeAndName()
        {
            // Each item is a code/name pair. Code 2 of the course plan statuses is named Open, and
            // the counts pin the number of members each list returns.
            var statuses = await _client.GetFromJsonAsync<JsonElement>("/api/CommonList/GetCoursePlanStatus");
            Assert.Equal("Open", statuses.EnumerateArray().Single(s => s.GetProperty("code").GetInt32() == 2).GetProperty("name").GetString());
            Assert.Equal(3, (await _client.GetFromJsonAsync<JsonElement>("/api/CommonList/GetRegistrationStatus")).GetArrayLength());
            Assert.Equal(3, (await _client.GetFromJsonAsync<JsonElement>("/api/CommonList/GetSemesterType")).GetArrayLength());
            Assert.Equal(2, (await _client.GetFromJsonAsync<JsonElement>("/api/CommonList/GetLanguages")).GetArrayLength());
        }

        [Fact]
        public async Task SaveAndDeleteLeaveAuditRowsWithTheCaller()
        {
            var code = (await _client.Post("/api/AcademicYear", new { academicYearName = "Audited" })).GetProperty("academicYearCode").GetInt32();
            await _client.Delete($"/api/AcademicYear/{code}");

            var rows = _factory.Db(c => c.AuditLogs.Where(a => a.TableName == "AcademicYears" && a.RecordCode == code).ToList());
            // Equal compares in order, so the Add row must come before the Delete row.
            Assert.Equal(new[] { "Add", "Delete" }, rows.Select(r => r.ActionName));
            // Every row carries the caller: user 1, menu AcademicYear, Windows user tester, and
            // some IP address.
            Assert.All(rows, r => Assert.True(r.ActionBy == 1 && r.MenuCode == "AcademicYear" && r.WinUserName == "tester" && r.IPAddress != null));
        }

        [Fact]
        public async Task AFailingServiceCallAnswersAProblem()
        {
            // Deleting code 9999, which this class never adds, is expected to fail. A 500 with
            // problem JSON is what GetProblem gives for any exception other than a
            // ValidationException.
            var response = await _client.DeleteAsync("/api/AcademicYear/9999");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("application/problem+json", response.Content.Headers.ContentType.MediaType);
        }
    }
}
