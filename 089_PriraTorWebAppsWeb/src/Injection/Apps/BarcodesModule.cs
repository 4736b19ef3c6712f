/*
 * Registers the barcode generator and the coversheet service under every interface they implement,
 * and the PDF generator under its own class, all three as one shared instance.
 */
using PriraTor.WebApps.Barcodes;
using PriraTor.WebApps.Barcodes.Apps;
using PriraTor.WebApps.Barcodes.Apps.Coversheet;
using PriraTor.WebApps.Barcodes.Coversheet;
using PriraTor.WebApps.Barcodes.Generation;
using Autofac;

namespace PriraTor.WebApps.Web.Injection.Apps;

public class BarcodesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<DefaultBarcodeGenerator>()
               .AsImplementedInterfaces()
               .SingleInstance();

        builder.RegisterType<BarcodeCoversheetService>()
               .AsImplementedInterfaces()
               .SingleInstance();
               
        // Consumers must ask for PdfGenerator by its concrete type, since no interface is
        // registered for it.
        builder.RegisterType<PdfGenerator>()
               .AsSelf()
               .SingleInstance();
    }
}
