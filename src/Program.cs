/*
 * Starts the web API: registers the EF context over SQLite, the mail settings and one scoped
 * service per interface, creates the database if it is missing, then maps the controllers and
 * runs.
 */
using BLL.Training._IAppServices;
using BLL.Training.AppServices.Common;
using BLL.Training.AppServices.Training;
using BLL.Training.AppServices.Training.CoursePlan;
using DAL.Training;
using DALTATO.Integration;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global.SendEmailSetting;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
// Uses the connection string named "Training" in configuration.
builder.Services.AddDbContext<TrainingContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Training")));
builder.Services.AddSingleton<IIntegrationManagerForCore, IntegrationManagerForCore>();
// Binds the "SendEmailSetting" section once; this singleton EmailSetting is shared by every
// service that sends mail.
builder.Services.AddSingleton(services => services.GetRequiredService<IConfiguration>().GetSection("SendEmailSetting").Get<EmailSetting>());
// Scoped, so services resolved within one request share that request's TrainingContext and its
// tracked rows.
builder.Services.AddScoped<IAcademicYearService, AcademicYearService>();
builder.Services.AddScoped<ICourseCategoryService, CourseCategoryService>();
builder.Services.AddScoped<ICommonAppService, CommonAppService>();
builder.Services.AddScoped<ICourseService, CourseService>();
builder.Services.AddScoped<ICourseMediaService, CourseMediaService>();
builder.Services.AddScoped<ICoursePlanService, CoursePlanService>();
builder.Services.AddScoped<ICoursePlanMediaService, CoursePlanMediaService>();
builder.Services.AddScoped<ICoursePlanEmployeeDegreeService, CoursePlanEmployeeDegreeService>();
builder.Services.AddScoped<ICoursePlanRegistrationService, CoursePlanRegistrationService>();

var app = builder.Build();

// EnsureCreated builds the schema from the model only when the database does not exist; it never
// changes an existing one.
using (var scope = app.Services.CreateScope())
    scope.ServiceProvider.GetRequiredService<TrainingContext>().Database.EnsureCreated();

app.MapControllers();
app.Run();

// The controllers import this namespace; it holds nothing of its own.
namespace API.Training.Filters { }
