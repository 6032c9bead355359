namespace SharedKernel.Global.Dto
{
    /// <summary>
    /// The audit stamp of a stored row: Save/New fills the created pair, Modify/Update the modified pair.
    /// </summary>
    public class CreateModifyDto
    {
        public int? CreatedBy { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }

        public static CreateModifyDto CreateFactory(int actionBy, DateTime actionDate, FillOptions fillOptions) =>
            fillOptions == FillOptions.Save
                ? new CreateModifyDto { CreatedBy = actionBy, CreationDate = actionDate }
                : new CreateModifyDto { ModifiedBy = actionBy, ModificationDate = actionDate };
    }

    public class QuickSearchDto
    {
        public string SearchText { get; set; }
    }

    public class ListDto
    {
        public int Code { get; set; }
        public string Name { get; set; }
    }
}
