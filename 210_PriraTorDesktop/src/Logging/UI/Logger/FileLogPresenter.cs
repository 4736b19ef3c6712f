/*
 * Presents one log file by wrapping a LogPresenter fed by the file-based message and
 * application-info queries, and nests that presenter's view model inside its own. The inner
 * presenter is initialised without a view and gets one only when GetView is called.
 */
using PriraTor.UI.Wpf;

namespace PriraTor.Desktop.Logging.UI.Logger
{
   internal class FileLogPresenter : PresenterBase<FileLogViewModel, FileLogView>
   {
      private readonly LogPresenter _logPresenter;
      private readonly string _name;
      private readonly string _path;

      public FileLogPresenter(string name, string path, ILoggedApplicationInfoQuery app_info_query)
      {
         _name = name;
         _path = path;
         _logPresenter = new LogPresenter(name, new FileLogMessageViewModelQuery(path), new FileLogApplicationInfoQuery(path, app_info_query));
      }

      protected override void OnInitialise()
      {
         _logPresenter.InitialiseWithoutView();
         ViewModel = new FileLogViewModel()
         {
            Path = _path,
            Log = _logPresenter.GetViewModel()
         };
      }

      protected override void OnAttachViewEvents()
      {
      }

      protected override void OnAttachViewModelEvents()
      {
      }

      public FileLogView GetView()
      {
         // Attaches the inner presenter to the LogView child of this view, reassigning it only
         // when it points elsewhere.
         if (_logPresenter.AttachedView != View.LogView)
            _logPresenter.AttachedView = View.LogView;
         return View;
      }

      public FileLogViewModel GetViewModel()
      {
         return ViewModel;
      }
   }
}
