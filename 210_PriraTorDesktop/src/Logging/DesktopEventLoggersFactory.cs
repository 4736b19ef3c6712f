/*
 * Produces two event loggers, an on-screen one and a console one, each time CreateLoggers is
 * enumerated. The listener reaches the screen logger only when it is a
 * WindowsEventLogPropertiesListener; otherwise the `as` cast passes null.
 */
using System.Collections.Generic;
using PriraTor.Core.Logging;

namespace PriraTor.Desktop.Logging
{
   internal class DesktopEventLoggersFactory : IEventLoggersFactory
   {
      private readonly IEventLogPropertiesListener _propertiesListener;

      public DesktopEventLoggersFactory(IEventLogPropertiesListener properties_listener)
      {
         _propertiesListener = properties_listener;
      }

      public IEnumerable<IEventLogger> CreateLoggers()
      {
         yield return new ScreenLogger("Screen", OILogController.Instance, _propertiesListener as WindowsEventLogPropertiesListener);
         yield return new ConsoleLogger("Console");
      }
   }
}
