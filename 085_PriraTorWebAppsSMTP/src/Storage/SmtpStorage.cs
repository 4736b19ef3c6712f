// Written for the build: 089's SmtpModule registers SmtpStorage and its factory (one per dependency); no shipped
// file resolves either or calls a member. The factory hands out a new storage object; neither holds more.
namespace PriraTor.WebApps.SMTP.Storage;

public class SmtpStorage
{
}

public interface ISmtpStorageFactory
{
    SmtpStorage Create();
}

public class SmtpStorageFactory : ISmtpStorageFactory
{
    public SmtpStorage Create() => new SmtpStorage();
}
