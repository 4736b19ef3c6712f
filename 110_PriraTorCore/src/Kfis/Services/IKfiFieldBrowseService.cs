// Written for the build (not shipped): the services a KFI field calls on its host (browse for a value,
// read a window title); the routing server and the desktop each implement them.
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis.Services;

public interface IKfiFieldBrowseService
{
    Task BrowseForValue(AppContext app_context, KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, CancellationToken cancellation_token);
}

public interface IWindowTitleQueryService
{
    string Query(string window_title_pattern);
}
