/*
 * Hosts the program on a real Kestrel server for the tests. Its database file and mail pickup
 * folder sit inside a fresh temporary folder. Tests call it through clients that carry a bearer
 * token and fixed headers. The Http extensions check each answer's status and return its "data".
 * Db and MailsTo let a test set up or inspect the stored data and the sent mail directly, without
 * going through the API.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DAL.Training;
using DAL.Training.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace API.Training.Tests
{
    /// <summary>
    /// The program on Kestrel (so that a call has a remote IP address), on its own database and
    /// mail folder, with a second user who may only list academic years.
    /// </summary>
    public class TrainingFactory : WebApplicationFactory<Program>
    {
        public TrainingFactory()
        {
            // Port 0 lets the operating system pick a free port.
            UseKestrel(0);
        }

        /// <summary>
        /// Created once for each factory, so every factory instance starts with a new database file
        /// and an empty mail folder.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("training-tests").FullName;

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // The in-memory source is added last, so its keys override the program's own settings.
            // "Users:1" adds a second user, with UserCode 2, whose only permission is List on
            // AcademicYear.
            builder.ConfigureAppConfiguration(configuration => configuration.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:Training"] = $"Data Source={Path.Combine(Folder, "training.db")}",
                ["SendEmailSetting:PickupDirectory"] = Path.Combine(Folder, "mails"),
                ["Users:1:Token"] = "list-only-token",
                ["Users:1:UserCode"] = "2",
                ["Users:1:Permissions:AcademicYear:0"] = "List"
            }));
        }

        public HttpClient Client(string token = "admin-token")
        {
            var client = CreateClient();
            // Passing null sends no Authorization header, for calls made without a token.
            if (token != null)
                client.DefaultRequestHeaders.Add("Authorization", $"Bearer {token}");
            // Every client sends the MenuCode "AcademicYear" and the WinUserName "tester".
            client.DefaultRequestHeaders.Add("MenuCode", "AcademicYear");
            client.DefaultRequestHeaders.Add("WinUserName", "tester");
            return client;
        }

        public T Db<T>(Func<TrainingContext, T> query)
        {
            // The scope and its context are disposed when the method returns. SaveChanges runs
            // after the query, so anything the query adds is stored.
            using var scope = Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<TrainingContext>();
            var result = query(context);
            context.SaveChanges();
            return result;
        }

        public void AddEmployee(int code, string email = null, int? managerUserCode = null) =>
            Db(c => c.Employees.Add(new Employee { EmployeeCode = code, EmployeeName = $"Employee {code}", Email = email, ManagerUserCode = managerUserCode }));

        /// <summary>The text of the mails sent to that address.</summary>
        public string MailsTo(string email)
        {
            var folder = Path.Combine(Folder, "mails");
            // A missing folder means no mail has been written yet, so an empty string is returned.
            // Otherwise the text of each file containing "To: " plus the address is joined.
            return !Directory.Exists(folder) ? "" : string.Concat(Directory.GetFiles(folder).Select(File.ReadAllText).Where(m => m.Contains($"To: {email}")));
        }
    }

    public static class Http
    {
        /// <summary>The "data" of a successful GetOk answer.</summary>
        public static async Task<JsonElement> Data(this Task<HttpResponseMessage> call)
        {
            var response = await call;
            var body = await response.Content.ReadAsStringAsync();
            // The response body is the failure message, so a failed status shows the server's
            // answer.
            Assert.True(response.IsSuccessStatusCode, body);
            // GetProperty throws if the answer has no "data" member.
            return JsonDocument.Parse(body).RootElement.GetProperty("data");
        }

        public static Task<JsonElement> Post(this HttpClient client, string url, object value) => client.PostAsJsonAsync(url, value).Data();

        public static Task<JsonElement> Put(this HttpClient client, string url, object value) => client.PutAsJsonAsync(url, value).Data();

        public static Task<JsonElement> Get(this HttpClient client, string url) => client.GetAsync(url).Data();

        public static Task<JsonElement> Delete(this HttpClient client, string url) => client.DeleteAsync(url).Data();

        /// <summary>
        /// Each array element must carry the named integer property. Order is kept, so tests can
        /// compare whole sequences.
        /// </summary>
        public static int[] Codes(this JsonElement list, string name) => list.EnumerateArray().Select(e => e.GetProperty(name).GetInt32()).ToArray();
    }
}
