// The shipped files name these namespaces in using lines; none of their types was shipped or is used, so they are
// declared empty.
namespace PriraTor.Connectors.IxmeVex.Infrastructure.Mediator { }
namespace PriraTor.Connectors.IxmeVex.UI.WPF.Common.Presenters { }
namespace PriraTor.Connectors.IxmeVex.UI.WPF.Common.Command { }
namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.Presenters { }
