/*
 * Runs the course and course-media endpoints end to end over HTTP. Each test adds records, reads
 * them back by id, list and search, changes and deletes them, and checks the codes and fields in
 * the "data" of each answer. Both tests use one shared factory, so they also share its database.
 */
using System.Net.Http.Json;

namespace API.Training.Tests
{
    public class CourseTests : IClassFixture<TrainingFactory>
    {
        /// <summary>
        /// Built by the factory with its default admin token, so every call here is authorised.
        /// </summary>
        private readonly HttpClient _client;

        public CourseTests(TrainingFactory factory)
        {
            _client = factory.Client();
        }

        /// <summary>
        /// Every course is created for clientCode 1 and branchId 1; the code the server assigns is
        /// read from the "data" of the answer.
        /// </summary>
        private async Task<int> AddCourse(string name, int categoryCode, int level, bool isActive = true) =>
            (await _client.Post("/api/Course", new { courseName = name, courseCategoryCode = categoryCode, courseLevel = level, clientCode = 1, branchId = 1, isActive }))
                .GetProperty("courseCode").GetInt32();

        [Fact]
        public async Task CoursesAreAddedReadListedSearchedModifiedAndDeleted()
        {
            // Two courses fall in category 1 (one of them inactive), one in category 2, with
            // levels 7, 2 and 3.
            var firstAid = await AddCourse("First aid", 1, 7);
            var old = await AddCourse("Old first aid", 1, 2, isActive: false);
            var fire = await AddCourse("Fire safety", 2, 3);

            Assert.Equal("First aid", (await _client.Get($"/api/Course/GetById?id={firstAid}&clientCode=1&branchId=1")).GetProperty("courseName").GetString());
            // The same id asked for under another clientCode, or at 28 another branchId, gives
            // JSON null as data, so GetById matches on client and branch as well as id.
            Assert.Equal("null", (await _client.Get($"/api/Course/GetById?id={firstAid}&clientCode=2&branchId=1")).GetRawText());
            Assert.Equal("null", (await _client.Get($"/api/Course/GetById?id={firstAid}&clientCode=1&branchId=2")).GetRawText());
            // GetList leaves out the inactive "Old first aid", while the name search at 30 returns
            // it too.
            Assert.Equal(new[] { firstAid }, (await _client.Get("/api/Course/GetList?courseCategoryCode=1")).Codes("code"));
            Assert.Equal(new[] { firstAid, old }, (await _client.Post("/api/Course/GetCoursesSearch", new { courseCategoryCode = 1, courseName = "aid" })).Codes("courseCode"));
            // 7 is the highest of the levels 7, 2 and 3 added above.
            Assert.Equal(7, await _client.GetFromJsonAsync<int>("/api/CommonList/GetMaximumCourseLevel"));

            await _client.Put($"/api/Course/{fire}", new { courseName = "Fire drill", courseCategoryCode = 2, courseLevel = 9, clientCode = 1, branchId = 1, isActive = true });
            // Changing "Fire safety" to level 9 raises the maximum from 7 to 9.
            Assert.Equal(9, await _client.GetFromJsonAsync<int>("/api/CommonList/GetMaximumCourseLevel"));
            await _client.Delete($"/api/Course/{old}");
            var all = await _client.Get("/api/Course");
            // This exact comparison holds only while these two courses are the only ones left in
            // the shared database, in this order.
            Assert.Equal(new[] { firstAid, fire }, all.Codes("courseCode"));
            // Index 1 is "Fire drill", so the rename from the update is kept.
            Assert.Equal("Fire drill", all[1].GetProperty("courseName").GetString());
        }

        [Fact]
        public async Task CourseMediaKeepsItsContent()
        {
            // The bytes include 0 and values above 127, so any change in the round trip through
            // JSON shows up.
            var content = new byte[] { 0, 1, 2, 250, 255 };
            var code = (await _client.Post("/api/CourseMedia", new { courseCode = 1, mediaName = "Slides", mediaContent = content, clientCode = 1, branchId = 1, isActive = true }))
                .GetProperty("courseMediaCode").GetInt32();
            // The byte array comes back as a base64 string, so it is decoded before it is
            // compared.
            Assert.Equal(content, (await _client.Get($"/api/CourseMedia/GetById?id={code}&clientCode=1&branchId=1")).GetProperty("mediaContent").GetBytesFromBase64());
            Assert.Equal("null", (await _client.Get($"/api/CourseMedia/GetById?id={code}&clientCode=2&branchId=1")).GetRawText());

            await _client.Put($"/api/CourseMedia/{code}", new { courseCode = 1, mediaName = "Handout", mediaContent = new byte[] { 9 }, clientCode = 1, branchId = 1, isActive = true });
            Assert.Equal(new byte[] { 9 }, (await _client.Get($"/api/CourseMedia/GetById?id={code}&clientCode=1&branchId=1")).GetProperty("mediaContent").GetBytesFromBase64());
            // Contains is used here, not equality, so other media rows in the list do not fail the
            // test.
            Assert.Contains(code, (await _client.Get("/api/CourseMedia/GetList")).Codes("code"));
            Assert.Equal(new[] { code }, (await _client.Post("/api/CourseMedia/GetCourseMediasSearch", new { courseCode = 1, mediaName = "Hand" })).Codes("courseMediaCode"));
            // After the rename to "Handout", searching for "Slides" finds nothing.
            Assert.Empty((await _client.Post("/api/CourseMedia/GetCourseMediasSearch", new { mediaName = "Slides" })).Codes("courseMediaCode"));

            await _client.Delete($"/api/CourseMedia/{code}");
            Assert.DoesNotContain(code, (await _client.Get("/api/CourseMedia")).Codes("courseMediaCode"));
        }
    }
}
