/*
 * Generic persistence for one entity type. The key property and the table name are read from the
 * EF model, so subclasses only add queries. Save and SaveAsync go through Store, which either adds
 * the row or attaches it as an update, then commit, then pass the row's key to Log. Remove commits
 * and logs with the id it was given. Audit rows go through the same context in a second
 * SaveChanges, so the data change is already committed when its audit row is written.
 */
using DAL.Training;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Log;

namespace BLL.Training.AppServices
{
    /// <summary>
    /// The generic base of the services: reads, saves and removes rows of one table, and writes an
    /// AuditLog row for each save and delete when LogData.IsAuditingDataEnabled.
    /// </summary>
    public abstract class AppService<T> where T : class
    {
        protected readonly TrainingContext Context;

        protected AppService(TrainingContext context)
        {
            Context = context;
        }

        public LogData LogData { get; set; }

        protected DbSet<T> Set => Context.Set<T>();

        private IEntityType EntityType => Context.Model.FindEntityType(typeof(T));

        /// <summary>
        /// Only the first key property is used, and Store and Log read and write it as an int.
        /// </summary>
        private IProperty Key => EntityType.FindPrimaryKey().Properties[0];

        public List<T> GetAll() => Set.ToList();

        /// <summary>
        /// Find looks in the rows this context already tracks before it queries, so a row loaded
        /// earlier in the same context comes back without a database call.
        /// </summary>
        public T GetById(int id) => Set.Find(id);

        /// <summary>
        /// Adds the value when id is 0; else it replaces the row with that code, keeping its
        /// creation stamp.
        /// </summary>
        public void Save(T value, int id = 0)
        {
            Store(value, id);
            Context.SaveChanges();
            // Log runs after SaveChanges so that, for an add, the key generated by the database is
            // already set on value.
            Log(id == 0 ? "Add" : "Modify", value);
        }

        public async Task SaveAsync(T value, int id = 0)
        {
            Store(value, id);
            await Context.SaveChangesAsync();
            Log(id == 0 ? "Add" : "Modify", value);
        }

        public virtual void Remove(int id)
        {
            Set.Remove(Set.Find(id));
            Context.SaveChanges();
            Log("Delete", id);
        }

        private void Store(T value, int id)
        {
            if (id == 0)
            {
                Set.Add(value);
                return;
            }
            // The id is written into the entity's key so that Update targets that row, whatever
            // key the caller sent.
            Key.PropertyInfo.SetValue(value, id);
            var audit = Set.Update(value).Reference("Audit").TargetEntry;
            // Update marks every property as modified, including those of the owned Audit.
            // Clearing these two flags keeps the stored creator and creation date out of the
            // UPDATE.
            audit.Property(nameof(CreateModifyDto.CreatedBy)).IsModified = false;
            audit.Property(nameof(CreateModifyDto.CreationDate)).IsModified = false;
        }

        private void Log(string actionName, T value) => Log(actionName, (int)Key.PropertyInfo.GetValue(value));

        private void Log(string actionName, int recordCode)
        {
            // A null LogData counts as auditing disabled, so nothing is logged until a caller sets
            // it.
            if (LogData?.IsAuditingDataEnabled != true)
                return;
            Context.AuditLogs.Add(new AuditLog
            {
                TableName = EntityType.GetTableName(),
                RecordCode = recordCode,
                ActionName = actionName,
                ActionBy = LogData.ActionBy,
                ActionDate = DateTime.Now,
                IPAddress = LogData.IPAddress,
                MenuCode = LogData.MenuCode,
                WinUserName = LogData.WinUserName
            });
            Context.SaveChanges();
        }
    }
}
