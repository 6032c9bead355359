// Stand-in: a small working replacement of the maker's paging helpers, which cannot be had.
namespace DALTATO.ExtensionMethods.Paging
{
    public class PagingResult<T>
    {
        public List<T> Items { get; set; }
        public int TotalCount { get; set; }
    }

    public class PagingDto
    {
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }

    public static class PagingExtensions
    {
        public static PagingResult<T> ToPagingResult<T>(this IQueryable<T> query, PagingDto paging) => new PagingResult<T>
        {
            TotalCount = query.Count(),
            Items = query.Skip((paging.PageNumber - 1) * paging.PageSize).Take(paging.PageSize).ToList()
        };
    }
}
