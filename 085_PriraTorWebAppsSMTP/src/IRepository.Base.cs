// Missing from the shipped part: the non-generic base that IRepository<TEntity> names.
namespace PriraTor.WebApps.SMTP
{
    public interface IRepository
    {
    }
}
