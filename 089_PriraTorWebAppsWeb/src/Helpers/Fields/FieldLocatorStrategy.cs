// Written for the build: the field locator the fields API's handlers take (IFieldLocatorStrategy, shipped with no
// implementation). A page's fields as its configuration holds them, read through the page service (017) by the page's
// id; a field by its name, on the page or inside one of its page separators.
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Barcode;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Upload;

namespace PriraTor.WebApps.Web.Helpers.Fields {
  public class FieldLocatorStrategy : IFieldLocatorStrategy {
    private readonly IPageManagementService _pageService;

    public FieldLocatorStrategy(IPageManagementService pageService) {
      _pageService = pageService;
    }

    public TField GetField<TField>(string pageId, string fieldId)
      where TField : Field {
      return (TField)GetField(pageId, fieldId);
    }

    public Field GetField(string pageId, string fieldId) {
      var fields = GetFields(pageId).ToList();
      return fields.FirstOrDefault(f => f.FieldName == fieldId)
             ?? fields.OfType<PageSeperator>().SelectMany(s => s.Fields).FirstOrDefault(f => f.FieldName == fieldId);
    }

    public IEnumerable<Field> GetFields(string pageId) {
      return _pageService.GetPage(pageId) switch {
        IFormsPage page => page.Fields,
        IIndexingPage page => page.Fields,
        IUploadPage page => page.Fields,
        IBarcodeCoversheetPage page => page.Fields,
        IDashboardPage page => page.Fields,
        _ => Enumerable.Empty<Field>()
      };
    }
  }
}
